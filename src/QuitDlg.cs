/*
 * Quit confirmation that bounces in, registers itself as the last menu and quits the application
 * on Yes. show_dlg and on_btn_close skip the click sound and the menu registration when those
 * managers are null.
 */
using UnityEngine;

public class QuitDlg : UIMenuSequence
{
	public void show_dlg()
    {
        if (null != SoundManager.s_Inst) SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        this.gameObject.SetActive(true);
        if (null != InGameUIMgr.inst_) InGameUIMgr.inst_.last_menu_ui = this;
        Def.set_tween_out_bounce_scale(this.gameObject);
    }

    public void hide_dlg()
    {
        if (!Def.is_tween_complete(this.gameObject))
            return;

        this.gameObject.SetActive(false);
    }

    #region onclick callback
    public void on_btn_close()
    {
        if (null != SoundManager.s_Inst) SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        hide_dlg();
    }
    public void on_btn_yes()
    {
        Application.Quit();
    }
    #endregion

    public override bool close_by_back_press()
    {
        // Returns false while the tween is still playing, leaving the back press unhandled.
        if (!Def.is_tween_complete(this.gameObject))
            return false;

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        hide_dlg();
        return true;
    }
}
