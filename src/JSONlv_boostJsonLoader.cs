/*
 * Gives typed, row-indexed access to the boost level table, stored as a JSON array in Resources.
 * JsonDataMgr.preload_jsons calls LoadAndCache so that the getters read the cached rows; a getter
 * called before that reparses the asset on every call. Integer fields return -1 and text returns
 * an empty string when the stored value is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class JSONlv_boostJsonLoader
{
    /// <summary>
    /// Public cache shared with callers; replacing it changes what every getter reads.
    /// </summary>
    public List<object>  JsonData_ = null;

    private string LoadJsonText()
    {
        TextAsset jsonObj = (TextAsset)Resources.Load("Json/JSONlv_boost");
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

    /// <summary>
    /// Returns the lv field of the row at position _Index; row position and lv need not match, so a
    /// caller looking up a level must scan.
    /// </summary>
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

    /// <summary>
    /// A cost stored as 150.0 is converted to 150 by the int conversion; a null cost returns -1.
    /// </summary>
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
    /// Converted to float, so a double from the parser keeps only about seven significant digits.
    /// </summary>
    public float Getboost_time(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["boost_time"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["boost_time"];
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
