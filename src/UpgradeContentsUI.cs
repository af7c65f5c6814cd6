/*
 * Runs a four-tab upgrade panel (speed, boost, bounce, offline gold) that shows each stat's level,
 * description and gold cost from the JsonDataMgr level tables and recolours itself per tab. A tab
 * click sets cur_contents_, then update_button_select restyles the tabs and fill_update_contents
 * recomputes the cost and the is_enabled_ flag that gates the gold upgrade. A rewarded-ad path
 * runs beside it: set_random_ads_upgrdade flags one random uncapped tab, and
 * on_btn_ads_contents_lv_up spends that flag on a free upgrade. Both paths end in
 * upgrade_contents, which raises the level, refreshes the panel, saves, recomputes stats, checks
 * achievements and updates the boat and top UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeContentsUI : MonoBehaviour
{
    /// <summary>
    /// Widgets for one tab; tab_groups_ is indexed by the eUpgradeContents value, so it needs at
    /// least kMax entries in enum order. is_ads_enable_ marks a pending free ad upgrade for that
    /// tab.
    /// </summary>
    [System.Serializable]
    public class TabGroup
    {
        public GameObject ads_enanbled_marker_;
        public GameObject disabled_;
        public Button btn_;
        public Image icon_;

        public bool is_ads_enable_;
    }

    /// <summary>
    /// Tab name and current level, e.g. "Speed [3]".
    /// </summary>
    private const string STR_DESC_MAIN_FORMAT = "{0} [{1}]";

    private const float BTN_TW_TIME = 1f;

    /// <summary>
    /// Added to the panel's anchored y in set_ad_clear_pos, moving it 130 units down.
    /// </summary>
    private const float NO_ADS_UI_HEIGHT = -130f;

    [SerializeField]
    private List<TabGroup> tab_groups_;

    [SerializeField]
    private List<Image> contents_bg_;
    [SerializeField]
    private Button btn_upgrade_;
    [SerializeField]
    private GameObject upgrade_disable_;
    [SerializeField]
    private GameObject btn_upgrade_ads_;

    [SerializeField]
    private Text txt_up_;
    [SerializeField]
    private Text upgrade_cost_;
    [SerializeField]
    private Image upgrade_icon_;

    [SerializeField]
    private Image title_bar_;

    [SerializeField]
    private Text txt_desc_main_;
    [SerializeField]
    private Text txt_desc_opt_;

    /// <summary>
    /// Indexed by the eUpgradeContents value, so the order must match the enum from kSpeed up to
    /// kMax.
    /// </summary>
    private readonly string[] STR_CONTENTS_TYPE = new string[(int)eUpgradeContents.kMax]
    {
        "Speed",
        "Boost",
        "Bounciness",
        "Offline rewards"
    };

    private readonly Color SPEED_BG_COLOR = new Color(0.96f, 0.341f, 0.364f, 1f);
    private readonly Color BOOST_BG_COLOR = new Color(0.996f, 0.678f, 0.372f, 1f);
    private readonly Color BOUNCE_BG_COLOR = new Color(0.219f, 0.737f, 0.611f, 1f);
    private readonly Color OFFLINE_BG_COLOR = new Color(0.709f, 0.333f, 0.984f, 1f);

    private readonly Color SPEED_TITLE_COLOR = new Color(0.854f, 0.239f, 0.262f, 1f);
    private readonly Color BOOST_TITLE_COLOR = new Color(0.96f, 0.596f, 0.247f, 1f);
    private readonly Color BOUNCE_TITLE_COLOR = new Color(0.074f, 0.623f, 0.49f, 1f);
    private readonly Color OFFLINE_TITLE_COLOR = new Color(0.627f, 0.282f, 0.874f, 1f);

    private readonly Color DISABLED_ICON_COLOR = new Color(1f, 1f, 1f, 0.6f);
    private readonly Color ENABLED_ICON_COLOR = Color.white;

    private readonly Color ENABLED_GOLD_COLOR = new Color(0.858f, 0.368f, 0.101f);
    private readonly Color ENABLED_UP_ICON_COLOR = new Color(0.984f, 0.537f, 0.298f);

    private readonly Color DISABLED_UP_TXT_COLOR = new Color(0.396f, 0.388f, 0.368f);

    private readonly Color DISABLED_ICON_GOLD_TXT_COLOR = new Color(0.756f, 0.756f, 0.756f);



    /// <summary>
    /// kError means no tab has been chosen yet; show_contents swaps it for kSpeed on first display.
    /// </summary>
    private eUpgradeContents cur_contents_ = eUpgradeContents.kError;

    /// <summary>
    /// Gold price of the next level of the current tab, cached by fill_update_contents and then
    /// compared and deducted in on_btn_contents_lv_up.
    /// </summary>
    private long cur_gold_cost_ = 0;

    /// <summary>
    /// True only when the current stat is below its cap and the player can afford cur_gold_cost_.
    /// </summary>
    private bool is_enabled_ = false;
    

    private void Awake()
    {
        btn_upgrade_.transform.localScale = Vector3.one;
    }

    public void show_contents()
    {
        // Only the first show picks a default tab and styles the tab row; later shows keep the
        // last tab and just refresh its contents.
        if (cur_contents_ == eUpgradeContents.kError)
        {
            cur_contents_ = eUpgradeContents.kSpeed;
            update_button_select();
        }
        fill_update_contents();
        gameObject.SetActive(true);

        btn_upgrade_.transform.localScale = Vector3.one;
    }


    public void hide_contents()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each call with true shifts the panel another 130 units, so two calls move it 260; false
    /// leaves it where it is and does not undo an earlier shift.
    /// </summary>
    public void set_ad_clear_pos(bool _is_clear)
    {
        var rect = gameObject.GetComponent<RectTransform>();
        if(_is_clear == true)
        {
            var anchored_pos = rect.anchoredPosition;
            anchored_pos.y += NO_ADS_UI_HEIGHT;
            rect.anchoredPosition = anchored_pos;
        }
    }

    /// <summary>
    /// _type indexes tab_groups_ and STR_CONTENTS_TYPE, so it must be between kSpeed and kMax minus
    /// one.
    /// </summary>
    public void on_btn_tab(int _type)
    {
        cur_contents_ = (eUpgradeContents)_type;

        update_button_select();
        fill_update_contents();

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
    }


    public void on_btn_contents_lv_up()
    {
        var data_mgr = JsonDataMgr.inst_;
        // Uses the cost cached by the last fill_update_contents; gold is taken off before the
        // level rises.
        if (data_mgr.user_.gold < cur_gold_cost_)
            return;

        if (is_enabled_ == false)
            return;
        data_mgr.user_.add_gold(-cur_gold_cost_);

        upgrade_contents(cur_contents_);
    }

    public void on_btn_ads_contents_lv_up()
    {
        // The offer is consumed before the ad is checked or shown, so it is gone even if no video
        // is available or the ad is not completed. The callback reads cur_contents_ when it runs,
        // so it upgrades whichever tab is selected at that moment, at no gold cost.
        btn_upgrade_ads_.SetActive(false);
        tab_groups_[(int)cur_contents_].is_ads_enable_ = false;
        InGameMgr.inst_.full_complete_cnt = 0;

        if (GOS_Helper.Instance.isVideoAdsAble)
        {
            GOS_Helper.Instance.ShowRewardedAds((bool _complete) =>
            {
                if (_complete == true)
                    upgrade_contents(cur_contents_);
            });
        }
    }

    /// <summary>
    /// Does nothing while ads are unavailable or while any tab already has an offer.
    /// </summary>
    public void set_random_ads_upgrdade()
    {
        if (GOS_Helper.Instance.isVideoAdsAble == false)
            return;

        foreach (var group in tab_groups_)
            if (group.is_ads_enable_ == true)
                return;

        // Integer Random.Range excludes its maximum, so target runs from kSpeed to the value just
        // below kMax.
        eUpgradeContents target = (eUpgradeContents)Random.Range((int)eUpgradeContents.kSpeed, (int)eUpgradeContents.kMax);

        var data_mgr = JsonDataMgr.inst_;
        bool is_enable = false;
        switch (target)
        {
            case eUpgradeContents.kSpeed:
                // A level can rise while it is below Count minus one; with an 11-entry table,
                // levels 0 to 9 can be upgraded and 10 is the cap. A capped pick gets no offer,
                // and its flag is set false.
                is_enable = data_mgr.lv_speed_.JsonData_.Count - 1 > data_mgr.user_.speed_lv;
                break;
            case eUpgradeContents.kBoost:
                is_enable = data_mgr.lv_boost_.JsonData_.Count - 1 > data_mgr.user_.boost_lv;
                break;
            case eUpgradeContents.kBounce:
                is_enable = data_mgr.lv_bounce_.JsonData_.Count - 1 > data_mgr.user_.bounce_lv;
                break;
            case eUpgradeContents.kOfflineGold:
                is_enable = data_mgr.lv_offline_.JsonData_.Count - 1 > data_mgr.user_.offline_lv;
                break;

        }

        tab_groups_[(int)target].is_ads_enable_ = is_enable;
        update_button_select();
        fill_update_contents();
    }

    private void fill_update_contents()
    {
        var data_mgr = JsonDataMgr.inst_;

        int cur_lv = 0;
        switch(cur_contents_)
        {
            case eUpgradeContents.kSpeed:
                cur_lv = data_mgr.user_.speed_lv;
                cur_gold_cost_ = data_mgr.lv_speed_.Getgold_cost(cur_lv);
                txt_desc_opt_.text = data_mgr.lv_speed_.Getdescription(cur_lv);
                // With 5 entries, level 3 gives 4 > 3 and stays enabled; level 4 gives 4 > 4,
                // false, so the stat is maxed.
                is_enabled_ = data_mgr.lv_speed_.JsonData_.Count - 1 > cur_lv;
                break;

            case eUpgradeContents.kBoost:
                cur_lv = data_mgr.user_.boost_lv;
                cur_gold_cost_ = data_mgr.lv_boost_.Getgold_cost(cur_lv);
                txt_desc_opt_.text = data_mgr.lv_boost_.Getdescription(cur_lv);
                is_enabled_ = data_mgr.lv_boost_.JsonData_.Count - 1 > cur_lv;

                break;

            case eUpgradeContents.kBounce:
                cur_lv = data_mgr.user_.bounce_lv;
                cur_gold_cost_ = data_mgr.lv_bounce_.Getgold_cost(cur_lv);
                txt_desc_opt_.text = data_mgr.lv_bounce_.Getdescription(cur_lv);
                is_enabled_ = data_mgr.lv_bounce_.JsonData_.Count - 1 > cur_lv;

                break;

            case eUpgradeContents.kOfflineGold:
                cur_lv = data_mgr.user_.offline_lv;
                cur_gold_cost_ = data_mgr.lv_offline_.Getgold_cost(cur_lv);
                txt_desc_opt_.text = data_mgr.lv_offline_.Getdescription(cur_lv);
                is_enabled_ = data_mgr.lv_offline_.JsonData_.Count - 1 > cur_lv;

                break;

        }
        // A capped stat keeps no ad offer.
        if (is_enabled_ == false)
            tab_groups_[(int)cur_contents_].is_ads_enable_ = false;
        // Affordability is folded in only after the capped check above, so a stat the player
        // merely cannot afford keeps its ad offer.
        if (is_enabled_ == true && cur_gold_cost_ > data_mgr.user_.gold)
            is_enabled_ = false;

        upgrade_cost_.text = Util.GetDisplayGoldBeginM(cur_gold_cost_, false);
        txt_desc_main_.text = string.Format(STR_DESC_MAIN_FORMAT, STR_CONTENTS_TYPE[(int)cur_contents_], cur_lv);

        btn_upgrade_ads_.SetActive(tab_groups_[(int)cur_contents_].is_ads_enable_);
        btn_upgrade_.enabled = is_enabled_;
        upgrade_disable_.SetActive(is_enabled_ == false);

        // Cost text and icons look active when either the gold or the ad upgrade is available.
        if(is_enabled_ == true || tab_groups_[(int)cur_contents_].is_ads_enable_ == true)
        {
            txt_up_.color = ENABLED_ICON_COLOR;
            upgrade_cost_.color = ENABLED_GOLD_COLOR;
            upgrade_icon_.color = ENABLED_UP_ICON_COLOR;
        }
        else
        {
            txt_up_.color = DISABLED_UP_TXT_COLOR;
            upgrade_cost_.color = DISABLED_ICON_GOLD_TXT_COLOR;
            upgrade_icon_.color = DISABLED_ICON_GOLD_TXT_COLOR;
        }
    }

    private void update_button_select()
    {
        // The selected tab's button is disabled so it cannot be clicked again, its ad marker is
        // hidden, and it sets the shared title and background colours; the other tabs stay
        // clickable and dimmed and show their markers.
        for(int i = 0; (int)eUpgradeContents.kMax > i; ++i)
        {
            if((int)cur_contents_ == i)
            {
                tab_groups_[i].btn_.enabled = false;
                tab_groups_[i].disabled_.SetActive(false);
                tab_groups_[i].icon_.color = ENABLED_ICON_COLOR;
                title_bar_.color = get_title_color(cur_contents_);
                var color = get_bg_color(cur_contents_);
                foreach (var bg in contents_bg_)
                    bg.color = color;
                tab_groups_[i].ads_enanbled_marker_.SetActive(false);
            }
            else
            {
                tab_groups_[i].btn_.enabled = true;
                tab_groups_[i].disabled_.SetActive(true);
                tab_groups_[i].icon_.color = DISABLED_ICON_COLOR;
                tab_groups_[i].ads_enanbled_marker_.SetActive(tab_groups_[i].is_ads_enable_);
            }

        }

    }

    /// <summary>
    /// The level is raised before fill_update_contents so the cost, description and cap shown are
    /// for the new level. The analytics events log cur_contents_ rather than _target; both callers
    /// pass cur_contents_.
    /// </summary>
    private void upgrade_contents(eUpgradeContents _target)
    {
        var data_mgr = JsonDataMgr.inst_;
        switch (_target)
        {
            case eUpgradeContents.kSpeed:
                ++data_mgr.user_.speed_lv;
                break;

            case eUpgradeContents.kBoost:
                ++data_mgr.user_.boost_lv;
                break;

            case eUpgradeContents.kBounce:
                ++data_mgr.user_.bounce_lv;
                break;

            case eUpgradeContents.kOfflineGold:
                ++data_mgr.user_.offline_lv;
                break;
        }

        GOS_Helper.Instance.FA_LogEvent("Game_Upgrade", "Upgrade", cur_contents_.ToString());

        var param = new Dictionary<string, object>();
        param["Upgrade"] = cur_contents_.ToString();
        Facebook.Unity.FB.LogAppEvent("Game_Upgrade", 0, param);
        
        fill_update_contents();
        data_mgr.user_.save_user_info();
        data_mgr.user_.calculate_stat_data();

        check_upgrade_achievements();

        
        ani_upgrade();

        InGameMgr.inst_.boat.on_boat_upgrade();
        InGameUIMgr.inst_.update_top_ui_info();


        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Upgrade", false, 0.6f);
    }

    /// <summary>
    /// Uses the highest of the four levels; for example speed 12, boost 5, bounce 31 and offline 0
    /// give 31, which unlocks all three tiers. Every upgrade past a threshold calls unlock again
    /// for each tier already reached.
    /// </summary>
    private void check_upgrade_achievements()
    {
        int highest_lv = JsonDataMgr.inst_.user_.speed_lv;
        if (highest_lv < JsonDataMgr.inst_.user_.boost_lv)
            highest_lv = JsonDataMgr.inst_.user_.boost_lv;
        if (highest_lv < JsonDataMgr.inst_.user_.bounce_lv)
            highest_lv = JsonDataMgr.inst_.user_.bounce_lv;
        if (highest_lv < JsonDataMgr.inst_.user_.offline_lv)
            highest_lv = JsonDataMgr.inst_.user_.offline_lv;

        if (highest_lv >= 10)
            GOS_Helper.Instance.GPGS_AGC_UnlockAchievement("ACHIEVEMENT_ID_CONTENT_LV_10", 100f);
        if (highest_lv >= 20)
            GOS_Helper.Instance.GPGS_AGC_UnlockAchievement("ACHIEVEMENT_ID_CONTENT_LV_20", 100f);
        if (highest_lv >= 30)
            GOS_Helper.Instance.GPGS_AGC_UnlockAchievement("ACHIEVEMENT_ID_CONTENT_LV_30", 100f);
    }


    /// <summary>
    /// Colours for kError or any other value fall through to white.
    /// </summary>
    Color get_title_color(eUpgradeContents _type)
    {
        switch(_type)
        {
            case eUpgradeContents.kSpeed:
                return SPEED_TITLE_COLOR;
         
            case eUpgradeContents.kBoost:
                return BOOST_TITLE_COLOR;
             
            case eUpgradeContents.kBounce:
                return BOUNCE_TITLE_COLOR;
            
            case eUpgradeContents.kOfflineGold:
                return OFFLINE_TITLE_COLOR;
            
        }

        return Color.white;
    }

    /// <summary>
    /// Same fallback to white as get_title_color.
    /// </summary>
    Color get_bg_color(eUpgradeContents _type)
    {
        switch (_type)
        {
            case eUpgradeContents.kSpeed:
                return SPEED_BG_COLOR;
            case eUpgradeContents.kBoost:
                return BOOST_BG_COLOR;
            case eUpgradeContents.kBounce:
                return BOUNCE_BG_COLOR;
            case eUpgradeContents.kOfflineGold:
                return OFFLINE_BG_COLOR;

        }

        return Color.white;
    }

    void ani_upgrade()
    {
        // Plays "run" on layer 0 from normalized time 0, so quick repeat upgrades restart the
        // animation instead of letting it finish.
        Animator anim = btn_upgrade_.GetComponent<Animator>();
        anim.Play("run", 0, 0);
    }
}
