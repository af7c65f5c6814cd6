/*
 * Drives the boat skin picker, a window that slides down by a fixed offset when opened and back to
 * its resting height when closed. The level and currency labels show only while it is open. Each
 * skin unlock lights a "new" badge and records the play count at that moment, and a reset in a
 * later play hides the badge again. initialize_skin_list must run before any unlock, reset or
 * opening, since all of them use the scroll component it caches.
 */
using DG.Tweening;
using UnityEngine;

public class BoatSelectUI : UIMenuSequence
{
    /// <summary>
    /// Added to the resting height on opening, e.g. a window resting at y = 200 slides to -1000.
    /// </summary>
    private const float Y_MOVE_VALUE = -1200.0f;
    private const float TWEEN_DURATION = 0.3f;
    [SerializeField] private Transform select_window_;
    [SerializeField] private GameObject new_btn_mark_;
    [SerializeField] private GameObject level_info_;
    [SerializeField] private UnityEngine.UI.Text txt_level_;
    [SerializeField] private UnityEngine.UI.Text txt_currency_;

    private BoatScrollUI scroll_ui_;
    /// <summary>
    /// Play count when the badge was lit; on_reset_game keeps the badge while the count still
    /// matches, so the badge survives the reset that ends that same play.
    /// </summary>
    private int new_marked_play_cnt_;
    private float window_start_y_;
    private bool is_open_;


    private void Awake()
    {
        this.is_open_ = false;
        // Captured before any tween runs, so both the open target and the close target are
        // computed from the resting position.
        this.window_start_y_ = this.select_window_.localPosition.y;
        this.level_info_.SetActive(false);
        this.select_window_.gameObject.SetActive(false);
    }

    public void initialize_skin_list()
    {
        this.scroll_ui_ = this.select_window_.GetComponent<BoatScrollUI>();
        this.scroll_ui_.create_skin_list(JsonDataMgr.inst_.game_.skin_list);
    }

    public void on_unlock_skin(int _skin_id)
    {
        this.scroll_ui_.on_unlock_skin(_skin_id);
        // Only the first unlock while the badge is off records the play count; later unlocks leave
        // the recorded count unchanged.
        if (false == this.new_btn_mark_.activeSelf)
        {
            this.new_btn_mark_.SetActive(true);
            this.new_marked_play_cnt_ = InGameMgr.inst_.game_play_cnt;
        }
    }
    public void on_reset_game()
    {
        if (this.new_marked_play_cnt_ != InGameMgr.inst_.game_play_cnt)
        {
            this.new_btn_mark_.SetActive(false);
            this.scroll_ui_.set_hide_new_mark();
        }
    }
    #region onclick callback
    public void on_btn_open_ui()
    {
        if (false == this.is_open_)
        {
            this.select_window_.gameObject.SetActive(true);
            this.select_window_.DOLocalMoveY(window_start_y_ + Y_MOVE_VALUE, TWEEN_DURATION);
            this.level_info_.SetActive(true);

            InGameUIMgr.inst_.last_menu_ui = this;
            this.txt_currency_.text = JsonDataMgr.inst_.get_currency_txt_by_lv(JsonDataMgr.inst_.user_.level);
            // The stored level is shown plus one, e.g. a stored 4 displays as 5.
            this.txt_level_.text = (JsonDataMgr.inst_.user_.level + 1).ToString();
            this.is_open_ = true;

            this.scroll_ui_.on_open_view();
            InGameUIMgr.inst_.on_boat_select_mode(true);
        }
        else
        {
            // The window is deactivated only after the slide back finishes, otherwise it would
            // vanish before the animation plays, and not if it was reopened meanwhile.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(this.select_window_.DOLocalMoveY(window_start_y_, TWEEN_DURATION));
            sequence.AppendCallback(() => {
                if (false == this.is_open_) this.select_window_.gameObject.SetActive(false);
            });
            sequence.Play();

            this.level_info_.SetActive(false);
            this.is_open_ = false;
            InGameUIMgr.inst_.last_menu_ui = null;
            InGameUIMgr.inst_.on_boat_select_mode(false);
        }

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
    }
    #endregion

    /// <summary>
    /// A back press runs the same toggle as the button and always reports the press as handled.
    /// </summary>
    public override bool close_by_back_press()
    {
        this.on_btn_open_ui();
        return true;
    }

    public bool is_opened
    {
        get { return this.is_open_; }
    }
   
}
