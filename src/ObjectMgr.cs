/*
 * Holds the scene-wide singleton for shared objects. It keeps a cache of Resources assets keyed by
 * load path, a sprite table filled from atlases, and references to the camera, touch blocker and
 * other in-game objects. Other code loads a path with cache_object and then creates copies with
 * instantiate_obj.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectMgr : MonoBehaviour
{
    // singleton
    public static ObjectMgr inst_ = null;

    private Dictionary<string, Object> cached_dic_;

    [SerializeField]
    public EventTrigger tap_event_;
    [SerializeField]
    public GameObject screen_touch_block_obj_;

    [SerializeField]
    public CamScript cam_script_;

    [HideInInspector]
    public JumpBoardData jump_board_;

    [HideInInspector]
    public GameObject boat_destroy_;

    [HideInInspector]
    public GameObject balance_guide_;

    [HideInInspector]
    public Dictionary<string, Sprite> map_item_icon_;

    [HideInInspector]
    public LevelProduce level_produce_;

    void Awake()
    {
        // Awake sets the static instance, so other scripts can use inst_ only after this has run;
        // OnDestroy clears it.
        inst_ = this;
        cached_dic_ = new Dictionary<string, Object>();
        map_item_icon_ = new Dictionary<string, Sprite>();
    }

    void OnDestroy()
    {
        inst_ = null;
        if (null != cached_dic_)
        {
            cached_dic_.Clear();
            cached_dic_ = null;
        }
    }

    public bool cache_object(string _path)
    {
        // 캐쉬됨
        if (cached_dic_.ContainsKey(_path))
            return false;

        Object res = Resources.Load(_path);
        if (null == res)
        {
            Debug.LogError(string.Format("Object Load Failed! - {0}", _path));
            return false;
        }

        GameObject go = res as GameObject;
        // Loaded prefabs are set inactive, so their copies start inactive and callers activate
        // them.
        if (null != go)
            go.SetActive(false);
        cached_dic_.Add(_path, res);
        return true;
    }

    public GameObject instantiate_obj(Transform _parent, string _key)
    {
        Object go_resource = null;
        // Uncached keys return null rather than loading on demand.
        if (false == cached_dic_.TryGetValue(_key, out go_resource))
            return null;

        GameObject inst_obj = Instantiate(go_resource, _parent) as GameObject;
        inst_obj.transform.SetParent(_parent);
        inst_obj.transform.localScale = Vector3.one;
        // Copies get unit local scale and identity local rotation whatever the prefab holds.
        inst_obj.transform.localRotation = Quaternion.identity;

        return inst_obj;
    }

    public bool uncache_object(string _key)
    {
        if (false == cached_dic_.ContainsKey(_key))
            return false;

        // Only the dictionary entry is removed; copies already created remain.
        cached_dic_.Remove(_key);
        return true;
    }

    public void precache_atlas(string _atlas_path)
    {
        Sprite[] atlas_arr = Resources.LoadAll<Sprite>(_atlas_path);
        foreach (Sprite sprite in atlas_arr)
            map_item_icon_.Add(sprite.name, sprite);
    }

    public Vector3 cam_pos { get { return cam_script_.transform.localPosition; } }
}
