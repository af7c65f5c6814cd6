/*
 * Serves the bounce upgrade table, read from a JSON array asset in Resources, with one typed
 * getter per field. After LoadAndCache each getter indexes the cached list directly; before it,
 * every call loads and parses the whole asset again. Rows are addressed by array position, and
 * each getter converts one key's boxed value to int, float or string.
 */
using UnityEngine;
using System.Collections.Generic;

public class JSONlv_bounceJsonLoader
{
    /// <summary>
    /// Filled by LoadAndCache; a null here selects the reparse branch in every getter.
    /// </summary>
    public List<object>  JsonData_ = null;

    private string LoadJsonText()
    {
        TextAsset jsonObj = (TextAsset)Resources.Load("Json/JSONlv_bounce");
        return jsonObj.text;
    }

    public void LoadAndCache()
    {
        JsonData_ = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
    }

    public int Getindex(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            // Throws ArgumentOutOfRangeException when _Index is negative or not below the row
            // count, in either branch.
            result = (deserialized[_Index] as Dictionary<string, object>)["index"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["index"];
        }

        if (result == null)
            return -1;

        return (int)System.Convert.ChangeType(result, typeof(int));
    }

    public int Getlv(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["lv"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["lv"];
        }

        if (result == null)
            return -1;

        return (int)System.Convert.ChangeType(result, typeof(int));
    }

    public int Getgold_cost(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["gold_cost"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["gold_cost"];
        }

        if (result == null)
            return -1;

        return (int)System.Convert.ChangeType(result, typeof(int));
    }
            
    /// <summary>
    /// Float fields share -1f as the null result, so a caller that treats a missing value specially
    /// compares against -1f.
    /// </summary>
    public float Getbounce_value(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["bounce_value"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["bounce_value"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    /// <summary>
    /// The key must match the JSON field name exactly, case included; a row without landing_speed
    /// makes the indexer throw KeyNotFoundException.
    /// </summary>
    public float Getlanding_speed(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["landing_speed"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["landing_speed"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    /// <summary>
    /// Text getters return string.Empty rather than null for a JSON null, so callers can use the
    /// result without a null check.
    /// </summary>
    public string Getdescription(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["description"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["description"];
        }

        if (result == null)
            return string.Empty;

        return (string)System.Convert.ChangeType(result, typeof(string));
    }
}
