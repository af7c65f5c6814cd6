/*
 * Pause dialog that freezes the game by setting the time scale to zero, pauses the boat and stops
 * the music; closing restores the time scale to one. Resume also resumes the boat. Home sends the
 * camera home and moves the game to the reset state. A back press only closes the dialog.
 */
using UnityEngine;

public class PauseDlg : UIMenuSequence
{
    public void show_dlg()
    {
        this.gameObject.SetActive(true);
        InGameUIMgr.inst_.last_menu_ui = this;
        InGameMgr.inst_.boat.on_pause();
        SoundManager.s_Inst.StopBGM();
        Def.set_tween_out_bounce_scale(this.gameObject);
        Time.timeScale = 0.0f;
        TORREREN_Helper.Instance.FA_LogEvent("Click_Pause");
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
    }

    public void hide_dlg()
    {
        // Does nothing until the dialog's tween reports complete, and the time scale then stays at
        // zero.
        if (!Def.is_tween_complete(this.gameObject))
            return;

        this.gameObject.SetActive(false);
        Time.timeScale = 1.0f;
    }
    #region onclick callback
    public void on_btn_resume()
    {
        if (!Def.is_tween_complete(this.gameObject))
            return;

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        hide_dlg();
        InGameMgr.inst_.boat.on_resume();
        TORREREN_Helper.Instance.FA_LogEvent("Pause_Choice", "PauseChoice", "Resume");
    }

    public void on_btn_home()
    {
        if (!Def.is_tween_complete(this.gameObject))
            return;

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        hide_dlg();
        ObjectMgr.inst_.cam_script_.on_pause_to_home();
        InGameMgr.inst_.change_state(eGameState.kResetPlay);
        TORREREN_Helper.Instance.FA_LogEvent("Pause_Choice", "PauseChoice", "Home");
    }
    #endregion

    public override bool close_by_back_press()
    {
        // Returning false leaves the back press unhandled while the tween is still running.
        if (!Def.is_tween_complete(this.gameObject))
            return false;

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        hide_dlg();
        return true;
    }
}
