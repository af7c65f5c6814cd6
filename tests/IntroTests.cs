/*
 * Drives the intro scene through the Game harness and checks what each launch leaves behind: the
 * policy agreement, saved data that a second launch on the same folder reuses, a no-ads purchase
 * left unfinished at start, and the back key on each screen. Each test builds its own Game, so
 * every test starts from a new temporary save folder. Each test ends by checking that Host counted
 * no errors.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class IntroTests
{
    [Fact]
    public void first_launch_asks_for_the_policy_then_reaches_the_lobby_and_the_second_does_not()
    {
        using (var g = new Game())
        {
            // Eight seconds of intro leave the policy dialog waiting, so no InGameMgr exists yet
            // and State reports kError.
            g.Do("wait 8");
            Assert.Equal(eGameState.kError, g.State);
            // On the first launch each item click prints an [open] line; the log checks below
            // expect one for the terms page and one for the privacy page.
            g.Do("press LogoMgr.on_btn_agree_item_click 1");
            g.Do("press LogoMgr.on_btn_agree_item_click 2");
            g.Do("press LogoMgr.on_btn_agree_1");
            g.Do("wait 2");
            Assert.Null(InGameMgr.inst_);   // waits for both agreements
            g.Do("press LogoMgr.on_btn_agree_2");
            Assert.True(g.WaitFor(() => g.State == eGameState.kReady));
            // Log returns everything printed so far and clears it, so the relaunch below is
            // checked on its own output only.
            string log = g.Log();
            Assert.Contains("[open] https://policy.example/terms_en", log);
            Assert.Contains("[open] https://policy.example/privacy_en", log);
            Assert.Contains("Agree_Policy", log);
            Assert.True(JsonDataMgr.inst_.game_.is_eula_agree);
            Assert.False(string.IsNullOrEmpty(GOS_Helper.Instance.PP_GuestID));
            Assert.Equal("4", JsonDataMgr.inst_.config_["Review"].ToString());
            // GetSceneByName looks only at scenes still in the scene list, so once logo_intro is
            // unloaded it gives a default Scene, whose isLoaded is false.
            Assert.Equal("in_game", SceneManager.GetActiveScene().name);
            Assert.False(SceneManager.GetSceneByName("logo_intro").isLoaded);
            // The guest id is kept so the relaunch can be checked to read it back instead of
            // making a new one.
            string guest = GOS_Helper.Instance.PP_GuestID;

            // Launch resets the host and the singletons but reuses the same save folder, so the
            // agreement and the guest id saved above are what this launch finds.
            g.Launch();
            g.Do("wait 10");
            g.Do("press LogoMgr.on_btn_agree_item_click 1");   // both agreed: opens nothing
            Assert.True(g.WaitFor(() => g.State == eGameState.kReady));
            Assert.DoesNotContain("[open]", g.Log());
            Assert.Equal(guest, GOS_Helper.Instance.PP_GuestID);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void an_unfinished_no_ads_purchase_at_start_removes_ads_and_the_game_starts()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            GOS_Helper.Instance.AddUnfinishedPurchase("crashyboat.noads.aos");
            g.Launch();
            // Queued after Launch has reset the helper with ResetForTest and run its first five
            // frames, so the purchase is waiting when this launch goes on to the lobby.
            GOS_Helper.Instance.AddUnfinishedPurchase("crashyboat.noads.aos");
            g.ToLobby();
            // Both the stored flag in the save and the banner line in the log are checked.
            Assert.True(JsonDataMgr.inst_.game_.is_ad_clear);
            Assert.Contains("[ads] banner hidden", g.Log());
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void back_key_opens_and_closes_the_quit_dialog_on_the_logo_and_in_the_lobby()
    {
        using (var g = new Game())
        {
            // Passing true makes FindObjectsOfType include inactive objects, so the dialog is
            // found while it is still closed.
            var quit = (QuitDlg)Object.FindObjectsOfType(typeof(QuitDlg), true)[0];
            g.Do("back");
            Assert.True(quit.gameObject.activeSelf);
            g.Do("wait 1");
            g.Do("back");
            Assert.False(quit.gameObject.activeSelf);
            g.ToLobby();

            // Looked up again after ToLobby, because the dialog found on the logo screen belonged
            // to the scene that has since been unloaded.
            var lobby_quit = (QuitDlg)Object.FindObjectsOfType(typeof(QuitDlg), true)[0];
            g.Do("back");
            Assert.True(lobby_quit.gameObject.activeSelf);
            g.Do("wait 1");
            g.Do("back");
            Assert.False(lobby_quit.gameObject.activeSelf);
            var setting = (SettingDlg)Object.FindObjectsOfType(typeof(SettingDlg), true)[0];
            g.Do("press SettingDlg.show_dlg");
            g.Do("wait 1");
            g.Do("back");   // an open menu closes
            Assert.False(setting.gameObject.activeSelf);
            GOS_Helper.Instance.ShowPopup_MoreGame();
            g.Do("back");   // the more-games popup closes first
            Assert.False(GOS_Helper.Instance.isShowMoreGame);
            Assert.False(lobby_quit.gameObject.activeSelf);

            // Found before the run starts, while the pause dialog is still inactive.
            var pause = (PauseDlg)Object.FindObjectsOfType(typeof(PauseDlg), true)[0];
            g.Do("press InGameUIMgr.on_btn_start_play");
            g.Do("wait 0.5");
            g.Do("back");   // during a run: the pause dialog
            Assert.True(pause.gameObject.activeSelf);
            // A time scale of 0 is the pause. Dispose sets it back to 1, so later tests do not
            // start frozen.
            Assert.Equal(0f, Time.timeScale);
            // The quit dialog's yes handler is pressed while paused, and the request shows up as
            // Host.QuitRequested.
            g.Do("press QuitDlg.on_btn_yes");
            Assert.True(Host.QuitRequested);
            Assert.Equal(0, Host.ErrorCount);
        }
    }
}
