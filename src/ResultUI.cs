/*
 * Shows the reward panel both after a run and on return from offline play, works out the gold, and
 * lets the player take it as is or doubled after a rewarded video. While shown, it registers with
 * InGameUIMgr as the back-press handler. Collecting, by button or by the back key, credits the
 * gold and saves user data. A 1.5 s Invoke then calls change_to_reset, which unregisters the
 * panel. After a run it requests kResetPlay; after an offline reward it hides the panel and
 * refreshes the top panel. Later handlers tell the two modes apart only by whether offline_label_
 * is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : UIMenuSequence
{
    const string INFO_RECORD_FORMAT = "YOUR RECORD <color=white>{0:0}m</color>";
    const string INFO_OFFLINE_FORMAT = "YOU EARNED WHILE OFFLINE";

    [SerializeField] Text txt_info_;
    [SerializeField] Text txt_gold_;
    [SerializeField] Text txt_ad_gold_;
    [SerializeField] Button btn_collect_;
    [SerializeField] Button btn_double_;
    [SerializeField] Image img_ad_btn_disable_;
    [SerializeField] GameObject run_label_;
    [SerializeField] GameObject offline_label_;

    /// <summary>
    /// Base reward for the current showing; the video path grants twice this amount.
    /// </summary>
    int gold_for_reward_;
    /// <summary>
    /// Set to false each time a reward is shown and to true once a back press has collected it, so
    /// a repeated back press does nothing.
    /// </summary>
    bool is_close_by_back_ = true;

    public void show_result(float _total_dist)
    {
        is_close_by_back_ = false;
        run_label_.SetActive(true);
        offline_label_.SetActive(false);

        InGameUIMgr.inst_.last_menu_ui = this;

        //튜토리얼 모드라면
        if ( 0 >= JsonDataMgr.inst_.game_.tutorial_play_cnt )
        {
            gold_for_reward_ = (int)Setup.inst_.FIRST_GAME_GOLD_GIVE;
        }
        else
        {
            float currency = JsonDataMgr.inst_.lv_obj_.Getcurrency(JsonDataMgr.inst_.user_.level);
            gold_for_reward_ = Formula.gold_by_dist(currency, _total_dist);
        }
        
        txt_gold_.text = Util.GetDisplayGoldBeginM(gold_for_reward_, false);
        txt_ad_gold_.text = Util.GetDisplayGoldBeginM(gold_for_reward_ * 2, false);

        // The {0:0} format rounds the distance to a whole number, so 123.6 is shown as 124m inside
        // the white colour tag.
        txt_info_.text = string.Format(INFO_RECORD_FORMAT, _total_dist);
        set_ad_btn_enable(GOS_Helper.Instance.isVideoAdsAble);

        // Re-enables the collect button, which the previous collection left disabled.
        btn_collect_.enabled = true;

        // The texts are filled now, but the panel appears 1.5 s later through show_invoke_func
        // with a bounce tween; the offline path shows it at once.
        Invoke("show_invoke_func", 1.5f);
    }

    //오프라인에서 돌아왔을 때
    public void show_offline_reward(int _reward_gold)
    {
        InGameUIMgr.inst_.last_menu_ui = this;
        is_close_by_back_ = false;

        run_label_.SetActive(false);
        offline_label_.SetActive(true);

        gameObject.SetActive(true);
        gold_for_reward_ = _reward_gold;
        txt_gold_.text = Util.GetDisplayGoldBeginM(gold_for_reward_, false);
        txt_ad_gold_.text = Util.GetDisplayGoldBeginM(gold_for_reward_ * 2, false);
        txt_info_.text = INFO_OFFLINE_FORMAT;
        set_ad_btn_enable(GOS_Helper.Instance.isVideoAdsAble);

        btn_collect_.enabled = true;

        Def.set_tween_out_bounce_scale(gameObject);
    }

    public void hide_result()
    {
        gameObject.SetActive(false);
    }

    public void on_btn_gold_get()
    {
        // Both buttons are disabled first, so neither a second tap nor the video button can grant
        // again during the 1.5 s delay before change_to_reset.
        btn_collect_.enabled = false;
        set_ad_btn_enable(false);

        GameObject coin_effect = ObjectMgr.inst_.instantiate_obj(InGameUIMgr.inst_.ui_cam, Def.COIN_EFF_1_UI);
        coin_effect.SetActive(true);
        Vector3 effect_pos = txt_gold_.transform.position;
        // The effect takes the gold text's world position as its local position under the UI
        // camera, with z fixed at -25.
        effect_pos.z = -25f;
        coin_effect.transform.localPosition = effect_pos;

        JsonDataMgr.inst_.user_.add_gold(gold_for_reward_);
        JsonDataMgr.inst_.user_.save_user_info();

        // The first-game counter advances only when a reward is actually collected, so the fixed
        // first-game reward applies until then.
        if (0 >= JsonDataMgr.inst_.game_.tutorial_play_cnt)
        {
            JsonDataMgr.inst_.game_.tutorial_play_cnt++;
            JsonDataMgr.inst_.game_.save_game_info();
        }

        if(offline_label_.activeSelf)
        {
            GOS_Helper.Instance.FA_LogEvent("Offline_Rewards_Choice", "Choice", "Collect");
        }
        else
        {
            GOS_Helper.Instance.FA_LogEvent("Result_Choice", "Choice", "Collect");
        }
        

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Collect_button", false, 0.6f);

        Invoke("change_to_reset", 1.5f);
    }

    public void on_btn_ad_gold()
    {
        // Ignores the tap if the double button is off or no video ad is available at that moment.
        if (!btn_double_.enabled || !GOS_Helper.Instance.isVideoAdsAble) return;

        set_ad_btn_enable(false);
        btn_collect_.enabled = false;

        if (offline_label_.activeSelf)
        {
            GOS_Helper.Instance.FA_LogEvent("Offline_Rewards_Choice", "Choice", "Double");
        }
        else
        {
            GOS_Helper.Instance.FA_LogEvent("Result_Choice", "Choice", "Double");
        }

        // When the video completes, twice the base gold is granted, the first-game counter
        // advances, and set_double_reward is set. When it does not complete, only the collect
        // button is re-enabled; the double button stays off, leaving the base reward as the only
        // choice.
        GOS_Helper.Instance.ShowRewardedAds((bool _is_completed) =>
        {
            if (_is_completed)
            {
                JsonDataMgr.inst_.user_.add_gold(gold_for_reward_ * 2);
                JsonDataMgr.inst_.user_.save_user_info();

                if (0 >= JsonDataMgr.inst_.game_.tutorial_play_cnt)
                {
                    JsonDataMgr.inst_.game_.tutorial_play_cnt++;
                    JsonDataMgr.inst_.game_.save_game_info();
                }

                GameObject coin_effect = ObjectMgr.inst_.instantiate_obj(InGameUIMgr.inst_.ui_cam, Def.COIN_EFF_1_UI);
                coin_effect.SetActive(true);
                Vector3 effect_pos = txt_ad_gold_.transform.position;
                effect_pos.z = -25f;
                coin_effect.transform.localPosition = effect_pos;
                InGameMgr.inst_.set_double_reward = true;

                if(offline_label_.activeSelf)
                {
                    GOS_Helper.Instance.FA_LogEvent("Offline_Ads_Complete");
                }
                else
                {
                    GOS_Helper.Instance.FA_LogEvent("Result_Ads_Complete");
                }

                SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Collect_button", false, 0.6f);

                Invoke("change_to_reset", 1.5f);
            }
            else
            {
                btn_collect_.enabled = true;
            }
        });
    }

    /// <summary>
    /// Returns false while the panel is active, so InGameUIMgr keeps sending back presses here;
    /// returns true once it is hidden, which lets the manager drop the registration.
    /// </summary>
    public override bool close_by_back_press()
    {
        if(gameObject.activeSelf)
        {
            if(is_close_by_back_ || !btn_collect_.enabled) { return false; }

            // A first back press collects the base reward. Later presses, or any after a button
            // was used, do nothing while the 1.5 s close delay runs.
            on_btn_gold_get();
            is_close_by_back_ = true;
            return false;
        }

        return true;
    }

    void show_invoke_func()
    {
        gameObject.SetActive(true);
        Def.set_tween_out_bounce_scale(gameObject);
    }

    /// <summary>
    /// Runs 1.5 s after a grant. In offline mode it refreshes the top panel, which animates the new
    /// gold, and hides this panel; after a run it requests kResetPlay and leaves hiding to the
    /// state handlers.
    /// </summary>
    void change_to_reset()
    {
        InGameUIMgr.inst_.last_menu_ui = null;

        if (offline_label_.activeSelf)
        {
            InGameUIMgr.inst_.update_top_ui_info();
            gameObject.SetActive(false);
        }
        else
        {
            InGameMgr.inst_.change_state(eGameState.kResetPlay);
        }
    }

    void set_ad_btn_enable(bool _enable)
    {
        // The disable overlay always shows the opposite state of the double button.
        btn_double_.enabled = _enable;
        img_ad_btn_disable_.enabled = !_enable;
    }
}
