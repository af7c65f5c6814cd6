/*
 * Reads the offline upgrade table from a JSON text asset as a list of row dictionaries and returns
 * one field of one row, chosen by list position. LoadAndCache parses the asset once and keeps the
 * list in JsonData_. Until it is called, every getter loads and parses the whole asset again for
 * that single read. A field whose value is null gives -1, -1f or an empty string. A missing key or
 * an index outside the list throws.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Offline reward upgrade table, one row per upgrade step, read by array position.
/// </summary>
public class JSONlv_offlineJsonLoader
{
    /// <summary>
    /// Stays null until LoadAndCache runs. It also stays null if the asset's top level is not a
    /// JSON array, because the as cast then yields null.
    /// </summary>
    public List<object>  JsonData_ = null;

    private string LoadJsonText()
    {
        TextAsset jsonObj = (TextAsset)Resources.Load("Json/JSONlv_offline");
        return jsonObj.text;
    }

    public void LoadAndCache()
    {
        JsonData_ = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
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

        // Convert.ChangeType turns whatever numeric type the parser produced into an int; a
        // fractional value is rounded by Convert, not cut.
        return (int)System.Convert.ChangeType(result, typeof(int));
    }

    public float Getoffline_gold(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["offline_gold"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["offline_gold"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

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
