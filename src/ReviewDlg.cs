/*
 * Rating prompt. Yes and No both set and save the review flag, and Yes then opens the store page.
 * Later only closes, so the flag stays unset.
 */
using UnityEngine;

public class ReviewDlg : UIMenuSequence
{
    public void show_dlg()
    {
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        this.gameObject.SetActive(true);
        Def.set_tween_out_bounce_scale(this.gameObject);
    }

    public void hide_dlg()
    {
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        this.gameObject.SetActive(false);
    }

    public void on_btn_click_yes()
    {
        JsonDataMgr.inst_.game_.is_review = true;
        JsonDataMgr.inst_.game_.save_game_info();
        this.gameObject.SetActive(false);
        TORREREN_Helper.Instance.FA_LogEvent("Click_Rateus");
        Application.OpenURL("market://details?id=com.obberex.crashyboat.racing.games");
    }

    public void on_btn_click_no()
    {
        JsonDataMgr.inst_.game_.is_review = true;
        JsonDataMgr.inst_.game_.save_game_info();
        hide_dlg();
    }

    public void on_btn_click_later()
    {
        hide_dlg();
    }
    public override bool close_by_back_press()
    {
        // A back press acts like Later once the tween reports complete, closing without touching
        // the review flag.
        if (!Def.is_tween_complete(this.gameObject))
            return false;

        hide_dlg();
        return true;
    }
}
