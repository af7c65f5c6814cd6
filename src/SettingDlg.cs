/*
 * Settings dialog that mirrors and edits saved options: each toggle shows an on or off object from
 * its saved flag and writes the flag back with a save. It also holds the no-ads purchase, a store
 * review link, achievements, leaderboards and a restore mail. The last three first log in through
 * the helper when no guest ID exists. A no-ads purchase goes through the store, then its receipt
 * goes to the server, and only a server data result of 1 disables the button.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingDlg : UIMenuSequence
{
    private const string NO_ADS_ITEM_ID = "crashyboat.noads.aos";
    private const string VERSION_FORMAT = "VER : {0}";

    [SerializeField] private GameObject sound_opt_on_;
    [SerializeField] private GameObject sound_opt_off_;
    [SerializeField] private GameObject vive_opt_on_;
    [SerializeField] private GameObject vive_opt_off_;

    [SerializeField] private GameObject ios_group_;
    [SerializeField] private GameObject android_group_;

    [SerializeField] private UnityEngine.UI.Button btn_no_ads_;
    [SerializeField] private GameObject no_ads_disable_;
    [SerializeField] private UnityEngine.UI.Image no_ads_icon_;
    [SerializeField] private UnityEngine.UI.Text txt_ver_;

    /// <summary>
    /// Icon tint: full white while no-ads can be bought, 60% alpha once ads are cleared.
    /// </summary>
    private readonly Color NO_ADS_ENABLE_COLOR = Color.white;
    private readonly Color NO_ADS_DISABLE_COLOR = new Color(1,1,1,0.6f);

    public void show_dlg()
    {
        this.gameObject.SetActive(true);
        InGameUIMgr.inst_.last_menu_ui = this;
        this.sound_opt_off_.SetActive(JsonDataMgr.inst_.game_.is_sound_off);
        this.sound_opt_on_.SetActive(!JsonDataMgr.inst_.game_.is_sound_off);
        this.vive_opt_off_.SetActive(JsonDataMgr.inst_.game_.is_vivarate_off);
        this.vive_opt_on_.SetActive(!JsonDataMgr.inst_.game_.is_vivarate_off);

        // The button state comes from the saved ad-clear flag on each opening.
        set_ads_disable(JsonDataMgr.inst_.game_.is_ad_clear);

        // Every platform other than the iPhone player, the editor included, shows the Android
        // group.
        bool is_android = true;
        if(RuntimePlatform.IPhonePlayer == Application.platform)
        {
            is_android = false;
        }
        this.ios_group_.SetActive(!is_android);
        this.android_group_.SetActive(is_android);

        Def.set_tween_out_bounce_scale(this.gameObject);
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);

        this.txt_ver_.text = string.Format(VERSION_FORMAT, Application.version);
    }

    public void hide_dlg()
    {
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);

        if (!Def.is_tween_complete(this.gameObject))
            return;

        this.gameObject.SetActive(false);
    }
    #region onclick callback
    public void on_btn_sound_opt(bool _on)
    {
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);

        // _on is the new state and the saved flag stores its inverse, e.g. turning sound on saves
        // is_sound_off = false and unmutes.
        this.sound_opt_off_.SetActive(!_on);
        this.sound_opt_on_.SetActive(_on);
        JsonDataMgr.inst_.game_.is_sound_off = !_on;
        JsonDataMgr.inst_.game_.save_game_info();
        // Mute is applied at once from the saved flag; vibration has no such call here and is only
        // saved.
        SoundManager.s_Inst.SetMute(JsonDataMgr.inst_.game_.is_sound_off);
    }
    public void on_btn_vive_opt(bool _on)
    {
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);

        this.vive_opt_off_.SetActive(!_on);
        this.vive_opt_on_.SetActive(_on);
        JsonDataMgr.inst_.game_.is_vivarate_off = !_on;
        JsonDataMgr.inst_.game_.save_game_info();
    }

    public void on_btn_no_ads()
    {
        // Does nothing once ads are cleared; set_ads_disable also disables the button in that
        // case.
        if (false == JsonDataMgr.inst_.game_.is_ad_clear)
        {
            TORREREN_Helper.Instance.IAP_PurchaseItem(NO_ADS_ITEM_ID, (_iapResult, _data) => 
            {
                // Only a successful store purchase sends the receipt, with its payload and token
                // taken from the purchase result dictionary.
                if (_iapResult)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>();

                    data.Add("pg", "shop_receipt");
                    data.Add("appId", "YOUR_SHOP_APP_ID");
                    data.Add("gsn", TORREREN_Helper.Instance.PP_GuestID);
                    data.Add("productId", NO_ADS_ITEM_ID);
                    data.Add("developerPayload", _data["developer_payload"]);
                    data.Add("purchaseToken", _data["purchase_token"]);
                    data.Add("nickname", TORREREN_Helper.Instance.PP_UserNickName);

                    TORREREN_Helper.Instance.NetRequestUrl(Def.get_net_url(), data, (_result, _pay_data) =>
                    {
                        this.on_no_ads_api_result(_result, _pay_data);
                    });
                }
            });
        }
    }

    public void on_btn_review()
    {
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        TORREREN_Helper.Instance.FA_LogEvent("Click_Rateus");
        Application.OpenURL("market://details?id=com.obberex.crashyboat.racing.games");
    }

    public void on_btn_achievements()
    {
        // Without a guest ID the press starts a log-in first and plays no click; the achievements
        // UI then opens from the callback.
        if (string.IsNullOrEmpty(TORREREN_Helper.Instance.PP_GuestID))
        {
            TORREREN_Helper.Instance.PPPlugin_LoginGameCenter((_result) =>
            {
                // After a log-in the UI opens only if this dialog is still active, so a log-in
                // that finishes after closing shows nothing.
                if (_result && this.gameObject.activeSelf)
                {
                    TORREREN_Helper.Instance.GPGS_AGC_ShowAchievementUI();
                }
            });
        }
        else
        {
            SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
            TORREREN_Helper.Instance.GPGS_AGC_ShowAchievementUI();
        }        
    }

    public void on_btn_leader_boards()
    {
        if (string.IsNullOrEmpty(TORREREN_Helper.Instance.PP_GuestID))
        {
            TORREREN_Helper.Instance.PPPlugin_LoginGameCenter((_result) =>
            {
                if (_result && this.gameObject.activeSelf)
                {
                    TORREREN_Helper.Instance.GPGS_AGC_ShowLeaderboardUI(string.Empty);
                }
            });
        }
        else
        {
            SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
            TORREREN_Helper.Instance.GPGS_AGC_ShowLeaderboardUI(string.Empty);
        }
        
    }
    public void on_btn_restore()
    {
        // The restore mail carries the guest ID and app version; without an ID it is sent only
        // after a successful log-in.
        if (string.IsNullOrEmpty(TORREREN_Helper.Instance.PP_GuestID))
        {
            TORREREN_Helper.Instance.PPPlugin_LoginGameCenter((_result) =>
            {
                if (_result)
                {
                    TORREREN_Helper.Instance.TORREREN_MailCS("Crashy Boat Restore Request", TORREREN_Helper.Instance.PP_GuestID, Application.version);
                }
            });
        }
        else
        {
            TORREREN_Helper.Instance.TORREREN_MailCS("Crashy Boat Restore Request", TORREREN_Helper.Instance.PP_GuestID, Application.version);
        }        
    }
    #endregion

    public override bool close_by_back_press()
    {
        if (!Def.is_tween_complete(this.gameObject))
            return false;

        hide_dlg();
        return true;
    }

    private void set_ads_disable(bool _is_ads_clear)
    {
        // Cleared ads disable the button component, show the disabled overlay and dim the icon,
        // and the false case restores all three.
        this.btn_no_ads_.enabled = !_is_ads_clear;
        this.no_ads_disable_.SetActive(_is_ads_clear);
        if (_is_ads_clear)
        {
            this.no_ads_icon_.color = this.NO_ADS_DISABLE_COLOR;
        }
        else
        {
            this.no_ads_icon_.color = this.NO_ADS_ENABLE_COLOR;
        }
    }

    private void on_no_ads_api_result(bool _r, object _pay)
    {
        if (_r)
        {
            Dictionary<string, object> parse_info = _pay as Dictionary<string, object>;
            Debug.LogFormat("NOADS - Check Record - result {0}", parse_info["result"].ToString());
            // Two layers must both succeed: the outer "success" result, then an integer data
            // result of 1. A non-integer data result is logged as an error and changes nothing.
            if ("success" == parse_info["result"].ToString())
            {
                //data(json)
                Dictionary<string, object> data = parse_info["data"] as Dictionary<string, object>;
                // Every key and value of the data is logged before its result is checked.
                foreach (var item in data)
                {
                    Debug.LogFormat("NOADS - Check Record - Key:{0}, V:{1}", item.Key, item.Value.ToString());
                }

                int r = 0;
                if (!int.TryParse(data["result"].ToString(), out r))
                {
                    Debug.LogErrorFormat("NOADS CheckResult:{0} data_result:{1}", parse_info["result"].ToString(), data["result"].ToString());
                    return;
                }

                if (1 == r)
                {
                    // The button is disabled first. The purchase is then consumed, logged as 2.49
                    // USD to both analytics services and passed to Def.
                    this.set_ads_disable(true);
                    TORREREN_Helper.Instance.IAP_Consume_NowPurchase();
                    TORREREN_Helper.Instance.FA_LogEventPurchase("2.49");
                    Facebook.Unity.FB.LogPurchase(2.49f, "USD");
                    Def.on_no_ads_purcashe_success(true);
                }
            }
        }
    }
}
