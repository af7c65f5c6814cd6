/*
 * Loads the level table from Resources and serves per-row level data such as distance thresholds,
 * reward boat ids and descriptions. As in the other loaders, LoadAndCache fills JsonData_ once,
 * and each getter falls back to reparsing the asset when the cache is null. JsonDataMgr walks
 * these rows to turn a travelled distance into a level and to find a level's description and
 * reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class JSONlevel_objectJsonLoader
{
    /// <summary>
    /// Its Count is the level ceiling in get_level_by_distance and the bound in the level lookups,
    /// so LoadAndCache must run before those.
    /// </summary>
    public List<object>  JsonData_ = null;

    private string LoadJsonText()
    {
        TextAsset jsonObj = (TextAsset)Resources.Load("Json/JSONlevel_object");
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
    /// The level field can differ from the row position; get_currency_txt_by_lv and
    /// get_reward_skin_id_by_level match on this value, not on the position.
    /// </summary>
    public int Getlevel(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["level"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["level"];
        }

        if (result == null)
            return -1;

        return (int)System.Convert.ChangeType(result, typeof(int));
    }
            
    /// <summary>
    /// Used as a threshold: get_level_by_distance moves past a row while the travelled distance is
    /// greater than this value.
    /// </summary>
    public float Getdistance(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["distance"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["distance"];
        }

        // A JSON null distance yields -1f, which any travelled distance of zero or more exceeds.
        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    public float Getcurrency(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["currency"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["currency"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    public float Getoff_gold_ratio(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["off_gold_ratio"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["off_gold_ratio"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    /// <summary>
    /// A JSON null gives -1 here, while JsonDataMgr's own not-found result for a level is 0.
    /// </summary>
    public int Getreward_boat_id(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["reward_boat_id"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["reward_boat_id"];
        }

        if (result == null)
            return -1;

        return (int)System.Convert.ChangeType(result, typeof(int));
    }

    /// <summary>
    /// This is the text that get_currency_txt_by_lv returns for a matching level.
    /// </summary>
    public string Getlv_desc(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["lv_desc"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["lv_desc"];
        }

        if (result == null)
            return string.Empty;

        return (string)System.Convert.ChangeType(result, typeof(string));
    }

    /// <summary>
    /// A non-integral stored number is rounded by ChangeType's conversion to int, not truncated.
    /// </summary>
    public int Getmax_gear(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["max_gear"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["max_gear"];
        }

        if (result == null)
            return -1;

        return (int)System.Convert.ChangeType(result, typeof(int));
    }
}
