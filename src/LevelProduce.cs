/*
 * Plays the level-up reveal of newly added boat skins. skin_add_event hides the boat, blocks
 * screen touches and starts a 3.2 second effect. After that, Update shows each added boat in turn
 * for 1.5 seconds, or 2 for the last one. Once the list is empty and both timers have passed, the
 * reveal hides itself and the last shown skin is saved as selected and built as the boat. The boat
 * is then shown again, the boat selector opens and touches are unblocked.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelProduce : MonoBehaviour
{
    private const float BOAT_ADD_EFFECT_TIME = 3.2f;
    private const float BOAT_NEXT_SHOW_TIME  = 1.5f;
    private const float BOAT_LAST_SHOW_TIME = 2.0f;

    private readonly Vector3 BOAT_SHOW_POS = new Vector3(0, 0.3f, 0);

    /// <summary>
    /// Holds the caller's list object itself, so each shown skin is also removed from the caller's
    /// list.
    /// </summary>
    private List<int> ref_produce_skins_;

    private float produce_effect_end_time_ = 0;
    private float produce_boat_show_end_time_ = 0;

    private Transform cur_produce_boat_ = null;
    private int cur_skin_id_ = 0;
    private bool is_produceing_ = false;

    void Update ()
    {
        // Both end times must pass. produce_boat_show_end_time_ is 0 until the first boat appears,
        // so the first reveal waits only for the effect time.
        if (Time.time >= produce_effect_end_time_ &&
            Time.time >= produce_boat_show_end_time_)
        {
            if (null != cur_produce_boat_)
            {
                // The previous boat is destroyed before the next one is shown or the reveal ends.
                Destroy(cur_produce_boat_.gameObject);
                cur_produce_boat_ = null;
            }

            if (0 >= ref_produce_skins_.Count)
            {
                complte_levelup_produce();
            }
            else
            {
                show_up_next_added_boat();
            }
        }
    }

    public void skin_add_event(ref List<int> _added_skins)
    {
        is_produceing_ = true;
        ref_produce_skins_ = _added_skins;
        InGameMgr.inst_.boat.gameObject.SetActive(false);
        gameObject.SetActive(true);
        ObjectMgr.inst_.screen_touch_block_obj_.SetActive(true);

        produce_effect_end_time_ = Time.time + BOAT_ADD_EFFECT_TIME;
    }

    void show_up_next_added_boat()
    {
        cur_skin_id_ = ref_produce_skins_[0];
        Vector3 col_pos = Vector3.zero;
        Vector2 col_size = Vector2.zero;
        float height_offset = 0;
        string path = string.Empty;
        JsonDataMgr.inst_.get_boat_skin_data(ref_produce_skins_[0], ref path, ref col_pos, ref col_size, ref height_offset);

        // The prefab is cached first because instantiate_obj returns null for paths not in the
        // cache.
        ObjectMgr.inst_.cache_object(path);
        cur_produce_boat_ = ObjectMgr.inst_.instantiate_obj(null, path).transform;
        cur_produce_boat_.gameObject.SetActive(true);
        cur_produce_boat_.transform.localPosition = BOAT_SHOW_POS;
        
        ref_produce_skins_.RemoveAt(0);
        if (0 >= ref_produce_skins_.Count)
            produce_boat_show_end_time_ = Time.time + BOAT_LAST_SHOW_TIME;
        else
            produce_boat_show_end_time_ = Time.time + BOAT_NEXT_SHOW_TIME;

        SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Level_up", false, 0.6f);
    }

    void complte_levelup_produce()
    {
        produce_effect_end_time_ = 0;
        produce_boat_show_end_time_ = 0;

        gameObject.SetActive(false);

        is_produceing_ = false;

        // cur_skin_id_ holds the last revealed skin, which becomes the selected one.
        JsonDataMgr.inst_.game_.select_skin = cur_skin_id_;
        JsonDataMgr.inst_.game_.save_game_info();
        Vector3 col_pos = Vector3.zero;
        Vector2 col_size = Vector2.zero;
        float height_offset = 0;
        string path = string.Empty;
        JsonDataMgr.inst_.get_boat_skin_data(cur_skin_id_, ref path, ref col_pos, ref col_size, ref height_offset);

        InGameMgr.inst_.boat.set_boat(path, col_pos, col_size, height_offset);
        InGameMgr.inst_.boat.gameObject.SetActive(true);
        InGameUIMgr.inst_.boat_selector.on_btn_open_ui();
        ObjectMgr.inst_.screen_touch_block_obj_.SetActive(false);
    }

    public bool is_levelup_produceing { get { return is_produceing_;  } }
}
