/*
 * Debug panel that edits saved user and game data directly: adding gold, lowering upgrade levels,
 * shifting the player level and clearing the best distance. Each change is followed by a save and
 * a refresh of the visible UI. on_btn_cheat_open must be pressed first, because it caches the data
 * manager and user object that the other buttons use.
 */
using UnityEngine;

public class CheatUI : MonoBehaviour
{
    [SerializeField] private GameObject group_;
    private UserInfo user_;
    private JsonDataMgr json_;

    // Use this for initialization
    void Awake()
    {
        this.group_.SetActive(false);
    }

    #region onclick callback
    public void on_btn_cheat_open()
    {
        this.json_ = JsonDataMgr.inst_;
        this.user_ = this.json_.user_;
        this.group_.SetActive(true);
    }
    public void on_btn_gold_add(int _gold_add)
    {
        user_.add_gold(_gold_add);
        user_.save_user_info();
        InGameUIMgr.inst_.update_top_ui_info();
    }
    public void on_btn_speed_down()
    {
        // Levels stop at zero; a press at zero does nothing at all, with no save and no refresh.
        if (0 >= this.user_.speed_lv)
            return;

        this.user_.speed_lv--;
        this.user_.save_user_info();
        this.user_.calculate_stat_data();
        InGameUIMgr.inst_.up_contents.show_contents();
    }
    public void on_btn_boost_down()
    {
        if (0 >= this.user_.boost_lv)
            return;

        this.user_.boost_lv--;
        this.user_.calculate_stat_data();
        this.user_.save_user_info();
        InGameUIMgr.inst_.up_contents.show_contents();
    }
    public void on_btn_bounce_down()
    {
        if (0 >= this.user_.bounce_lv)
            return;

        this.user_.bounce_lv--;
        this.user_.calculate_stat_data();
        this.user_.save_user_info();
        InGameUIMgr.inst_.up_contents.show_contents();
    }
    public void on_btn_offline_down()
    {
        if (0 >= this.user_.offline_lv)
            return;

        this.user_.offline_lv--;
        this.user_.calculate_stat_data();
        this.user_.save_user_info();
        InGameUIMgr.inst_.up_contents.show_contents();
    }
    public void on_btn_level_up(int _lv)
    {
        // _lv may be negative, e.g. level 5 with -2 targets 3; a target below 0, or at or past the
        // level table's row count, is ignored.
        int target_lv = this.user_.level + _lv;

        if(0 > target_lv)
            return;

        if( json_.lv_obj_.JsonData_.Count <= target_lv )
            return;

        int last_lv = this.user_.level;
        if( target_lv > last_lv )
        {
            int skin_id = 0;
            // Rewards are granted only on upward moves. Each level from the old one up to, but not
            // including, the target is checked, e.g. 3 to 6 checks 3, 4 and 5. Each skin found is
            // added, flagged on the selector and applied to the boat, so the last one found stays
            // on the boat.
            for(int i=last_lv; target_lv > i; i++)
            {
                skin_id = this.json_.get_reward_skin_id_by_level(i);
                if(0 < skin_id )
                {
                    this.json_.game_.add_skin(skin_id);
                    InGameUIMgr.inst_.boat_selector.on_unlock_skin(skin_id);
                    Vector3 col_pos = Vector3.zero;
                    Vector2 col_size = Vector2.zero;
                    float height_offset = 0f;
                    string prefab_name = string.Empty;
                    JsonDataMgr.inst_.get_boat_skin_data(skin_id, ref prefab_name, ref col_pos, ref col_size, ref height_offset);
                    InGameMgr.inst_.boat.set_boat(prefab_name, col_pos, col_size, height_offset);
                }
            }
            // Game info is saved once after the loop, and only when levels were gained.
            this.json_.game_.save_game_info();
        }

        this.user_.level = target_lv;
        this.user_.save_user_info();
        this.user_.calculate_stat_data();
        InGameUIMgr.inst_.update_top_ui_info();
    }
    public void on_btn_best_score_del()
    {
        this.user_.best_dist = 0f;
        this.user_.save_user_info();
        InGameUIMgr.inst_.update_top_ui_info();
    }
    #endregion
    
}
