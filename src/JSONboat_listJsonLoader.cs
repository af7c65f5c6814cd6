/*
 * Reads the boat list JSON from the Resources folder and gives typed access to each row's fields.
 * LoadAndCache parses the text once with MiniJSON into JsonData_, a list whose entries are treated
 * as string-keyed dictionaries. Each getter reads that cache if it is set, and otherwise loads and
 * reparses the whole asset on every call. A getter takes a row position, looks up one key and
 * converts the boxed value to int, float or string, returning -1, -1f or an empty string when the
 * stored value is null. JsonDataMgr scans these rows by their id field to resolve boat skins.
 */
using UnityEngine;
using System.Collections.Generic;

public class JSONboat_listJsonLoader
{
    /// <summary>
    /// Null until LoadAndCache runs; JsonDataMgr reads its Count directly, so the cache must be
    /// filled before those scans.
    /// </summary>
    public List<object>  JsonData_ = null;

    private string LoadJsonText()
    {
        // Resources.Load takes a path under a Resources folder without the file extension; a
        // missing asset leaves jsonObj null and the .text access throws.
        TextAsset jsonObj = (TextAsset)Resources.Load("Json/JSONboat_list");
        return jsonObj.text;
    }

    public void LoadAndCache()
    {
        // The as cast leaves JsonData_ null when the top-level JSON value is not an array, which
        // sends the getters down the reparse branch.
        JsonData_ = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
    }

    public int Getindex(int _Index)
    {
        object result = null;

        // _Index is the row's position in the array, not the index field this returns; the
        // uncached branch parses the full asset just to read one value.
        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["index"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["index"];
        }

        // -1 comes back only for a key whose value is JSON null; a key absent from the row makes
        // the dictionary indexer throw instead.
        if (result == null)
            return -1;

        // Convert.ChangeType is used because the parser's boxed number need not be an int, and a
        // plain (int) unboxing cast succeeds only for an exact boxed int.
        return (int)System.Convert.ChangeType(result, typeof(int));
    }

    /// <summary>
    /// JsonDataMgr matches skin ids against this id field; the row position itself is not the skin
    /// id.
    /// </summary>
    public int Getid(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["id"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["id"];
        }

        if (result == null)
            return -1;

        return (int)System.Convert.ChangeType(result, typeof(int));
    }

    public string Getname(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["name"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["name"];
        }

        if (result == null)
            return string.Empty;

        return (string)System.Convert.ChangeType(result, typeof(string));
    }

    /// <summary>
    /// The result becomes the collider's y offset in JsonDataMgr.get_boat_skin_data, and col_pos_z
    /// supplies the z offset.
    /// </summary>
    public float Getcol_pos_y(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["col_pos_y"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["col_pos_y"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    public float Getcol_pos_z(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["col_pos_z"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["col_pos_z"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    /// <summary>
    /// JsonDataMgr stores this value in the x of its size vector and col_height in y.
    /// </summary>
    public float Getcol_radius(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["col_radius"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["col_radius"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    public float Getcol_height(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["col_height"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["col_height"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    public float Getheight_offset(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["height_offset"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["height_offset"];
        }

        if (result == null)
            return -1f;

        return (float)System.Convert.ChangeType(result, typeof(float));
    }

    /// <summary>
    /// ChangeType to string formats a non-string value with the current culture; string values come
    /// back unchanged.
    /// </summary>
    public string Getprefab(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["prefab"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["prefab"];
        }

        if (result == null)
            return string.Empty;

        return (string)System.Convert.ChangeType(result, typeof(string));
    }

    public string Geticon(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["icon"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["icon"];
        }

        if (result == null)
            return string.Empty;

        return (string)System.Convert.ChangeType(result, typeof(string));
    }

    /// <summary>
    /// Returned instead of icon when get_boat_skin_icon is called with its unlock flag set.
    /// </summary>
    public string Getunlock_icon(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            result = (deserialized[_Index] as Dictionary<string, object>)["unlock_icon"];
        }
        else
        {
            result = (JsonData_[_Index] as Dictionary<string, object>)["unlock_icon"];
        }

        if (result == null)
            return string.Empty;

        return (string)System.Convert.ChangeType(result, typeof(string));
    }
}
