/*
 * Reads prefab paths from a JSON array of rows by row position. LoadAndCache keeps the parsed
 * rows; before it runs, each Getprefab call loads and parses the asset again. A null prefab value
 * gives an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Road piece table, one prefab path per row, read by array position.
/// </summary>
public class JSONroad_listJsonLoader
{
    public List<object>  JsonData_ = null;

    private string LoadJsonText()
    {
        TextAsset jsonObj = (TextAsset)Resources.Load("Json/JSONroad_list");
        return jsonObj.text;
    }

    public void LoadAndCache()
    {
        JsonData_ = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
    }

    public string Getprefab(int _Index)
    {
        object result = null;

        if(null == JsonData_)
        {
            List<object> deserialized = MiniJSON.Json.Deserialize(LoadJsonText()) as List<object>;
            // A row without a prefab key throws here rather than returning an empty string.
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
}
