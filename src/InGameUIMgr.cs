/*
 * Drives the in-game canvas and publishes itself as a static instance. On Awake it moves the edge
 * panels clear of the screen's safe-area insets. It then switches the lobby, in-game, result and
 * gear widgets as InGameMgr moves through its game states (loading, ready, start, result, clear).
 * During kPlay or kInputEnd it passes the boat's total_move to the top panel every frame. Escape
 * and on_back_press go first to last_menu_ui_, which an open UIMenuSequence such as ResultUI
 * registers through the last_menu_ui setter. With no menu registered, a back press opens the pause
 * dialog during play and the quit dialog otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class InGameUIMgr : MonoBehaviour
{
    /// <summary>
    /// Reference canvas height in UI units; safe-area insets are applied as fractions of this
    /// height, not as raw screen pixels.
    /// </summary>
    const float UI_HEIGHT = 1280f;

    /// <summary>
    /// Assigned in Awake, so it stays null until this component wakes; ResultUI and other callers
    /// reach the manager only through it.
    /// </summary>
    static public InGameUIMgr inst_ = null;

    [SerializeField] BoatSelectUI boat_selector_;
    [SerializeField] TopPannelUI top_;
    [SerializeField] UpgradeContentsUI up_contents_;
    [SerializeField] ResultUI result_;
    [SerializeField] QuitDlg quit_dlg_;
    [SerializeField] PauseDlg pause_dlg_;
    [SerializeField] ReviewDlg review_dlg_;
    [SerializeField] Text balance_bonus_gold_;
    [SerializeField] ForceBoostUpgradeUI force_upgrade_ui_;
    [SerializeField] GameObject in_game_group_;
    [SerializeField] GameObject lobby_contents_;
    [SerializeField] CheatUI cheat_;
    [SerializeField] GameObject jump_guide_;
    [SerializeField] GameObject new_record_marker_;
    [SerializeField] GameObject btn_start_;
    [SerializeField] BoatGearUI gear_ui_;
    [SerializeField] Transform ui_camera_;
    [SerializeField] List<RectTransform> rt_top_;
    [SerializeField] List<RectTransform> rt_buttom_;

    /// <summary>
    /// The menu that receives the next back press; null means no menu has claimed it.
    /// </summary>
    UIMenuSequence last_menu_ui_;

    private void Awake()
    {
        InGameUIMgr.inst_ = this;

        EventSystem event_sys = GameObject.FindObjectOfType<EventSystem>();
        if(null != event_sys)
        {
            // Screen.dpi / 2.54 gives pixels per centimetre, so a drag must move about 1 cm before
            // it counts; at 400 dpi the threshold is 157 pixels, and a reported dpi of 0 gives a
            // threshold of 0.
            event_sys.pixelDragThreshold = (int)(Screen.dpi / 2.54f);
            Debug.LogFormat("Dpi {0} Threshold {1} Pixcel - {2}, {3} / {4}",
                Screen.dpi, event_sys.pixelDragThreshold,
                Screen.width, Screen.height, Screen.safeArea);
        }

        // Inset fractions below and above the safe area; for a 2436-pixel-high screen with
        // safeArea y 102 and height 2202, bottom_ratio is about 0.0419 and top_ratio about 0.0542,
        // which puts top panels at y about -69.4 and bottom panels at about 53.6 on the 1280
        // reference.
        float bottom_ratio = Screen.safeArea.y / Screen.height;
        float top_ratio = 1f - (Screen.safeArea.y + Screen.safeArea.height) / Screen.height;

        // Panels in rt_top_ are moved down by the top inset.
        foreach (RectTransform rt in rt_top_)
        {
            // Only y is replaced, so any y set in the editor is overwritten while x is kept.
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -(UI_HEIGHT * top_ratio));
        }

        // Panels in rt_buttom_ are lifted by the bottom inset.
        foreach (RectTransform rt in rt_buttom_)
        {
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, UI_HEIGHT * bottom_ratio);
        }

        cheat_.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The distance readout changes only while the boat moves or input has ended; in other
        // states it keeps its last value.
        if (InGameMgr.inst_.game_state == eGameState.kPlay ||
            InGameMgr.inst_.game_state == eGameState.kInputEnd)
        {
            top_.on_update_move_dist(InGameMgr.inst_.boat.total_move);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            on_back_press();
        }
    }

    /// <summary>
    /// Returns to the lobby layout: the lobby and start button are shown, and the in-game group,
    /// result panel, record marker and gear are hidden.
    /// </summary>
    public void on_loading_state()
    {
        lobby_contents_.SetActive(true);
        btn_start_.SetActive(true);

        in_game_group_.SetActive(false);
        result_.hide_result();
        show_new_record(false);
        gear_ui_.show_gear(false);
    }

    public void on_ready_state()
    {
        top_.update_info();

        // The upgrade panel is shown only when the boat list is closed, so the two never overlap
        // on entering the ready state.
        if (!boat_selector_.is_opened)
        {
            up_contents_.show_contents();
        }
    }

    public void on_start_state()
    {
        gear_ui_.show_gear(true);

        up_contents_.hide_contents();
        btn_start_.SetActive(false);
    }

    /// <summary>
    /// The final distance goes to the result panel, which derives the reward from it, and to the
    /// top panel, so the bar stays at the run's end value.
    /// </summary>
    public void on_result_state(float _total_dist)
    {
        gear_ui_.show_gear(false);

        result_.show_result(_total_dist);
        in_game_group_.SetActive(false);
        show_new_record(false);

        top_.on_update_move_dist(_total_dist);
    }

    /// <summary>
    /// Does the same as on_loading_state, but also resets the boat selector and leaves the gear UI
    /// alone.
    /// </summary>
    public void on_clear_game_result()
    {
        if(in_game_group_.activeSelf)
        {
            in_game_group_.SetActive(false);
        }

        boat_selector_.on_reset_game();
        lobby_contents_.SetActive(true);
        btn_start_.SetActive(true);
        result_.hide_result();
        show_new_record(false);
    }

    public void on_boat_select_mode(bool _bset)
    {
        // Entering boat selection hides the start button and the upgrade contents and switches the
        // camera mode; leaving it restores all three.
        btn_start_.SetActive(!_bset);
        up_contents.gameObject.SetActive(!_bset);
        ObjectMgr.inst_.cam_script_.set_boat_select_mode(_bset);

        if(_bset)
        {
            GOS_Helper.Instance.FA_LogEvent("Click_Boatlist");
        }
    }

    public void on_setting_open(bool _bopen)
    {
        if (_bopen)
        {
            GOS_Helper.Instance.FA_LogEvent("Click_Settings");
        }
    }

    public void update_top_ui_info() { top_.update_info(); }

    public void show_jump_guide(bool _show)
    {
        // SetActive is called only when the requested visibility differs from the current one.
        if(_show != jump_guide_.activeSelf)
        {
            jump_guide_.SetActive(_show);
        }
    }

    public void show_new_record(bool _show)
    {
        if(_show != new_record_marker_.activeSelf)
        {
            new_record_marker_.SetActive(_show);
        }
    }

    public void show_offline_reward(int _gold)
    {
        result_.show_offline_reward(_gold);
    }

    public void show_force_upgrade()
    {
        // Switches the upgrade panel to the boost tab before the forced upgrade UI opens over it.
        up_contents_.on_btn_tab((int)eUpgradeContents.kBoost);
        force_upgrade_ui.show_ui();
    }
    
    public void on_btn_start_play()
    {
        // The state change to kStart is requested before the lobby is swapped for the in-game
        // group.
        InGameMgr.inst_.change_state(eGameState.kStart);

        lobby_contents_.SetActive(false);
        in_game_group_.SetActive(true);
    }

    public void on_back_press()
    {
        // Back presses are handled in priority order: an open more-game view is closed first, then
        // the registered menu gets the press, and only then does the pause or quit dialog open.
        if (GOS_Helper.Instance.isShowMoreGame)
        {
            GOS_Helper.Instance.Close_MoreGame();
        }
        else
        {
            if (null == last_menu_ui_)
            {
                if (InGameMgr.inst_.game_state == eGameState.kPlay ||
                   InGameMgr.inst_.game_state == eGameState.kInputEnd)
                {
                    pause_dlg_.show_dlg();
                }
                else
                {
                    quit_dlg_.show_dlg();
                }
            }
            else
            {
                // While close_by_back_press returns false, the menu stays registered and keeps
                // getting later presses; ResultUI returns false while visible and clears the
                // registration itself in change_to_reset.
                if(last_menu_ui_.close_by_back_press())
                {
                    last_menu_ui_ = null;
                }
            }
        }
    }

    public BoatGearUI gear { get { return gear_ui_; } }
    public BoatSelectUI boat_selector { get { return boat_selector_; } }
    public UpgradeContentsUI up_contents { get { return up_contents_; } }
    public Transform ui_cam { get { return ui_camera_; } }

    /// <summary>
    /// Write-only; menus set it when they open and clear it when they finish.
    /// </summary>
    public UIMenuSequence last_menu_ui { set { last_menu_ui_ = value; } }

    public ReviewDlg review_dlg { get { return review_dlg_; } }

    public Text balance_bonus_gold { get { return balance_bonus_gold_; } }
    public ForceBoostUpgradeUI force_upgrade_ui { get { return force_upgrade_ui_; } }
}
