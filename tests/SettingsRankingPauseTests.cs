/*
 * Drives the game through settings, ranking, pause and the no-ads purchase by pressing its UI
 * methods, waiting and reading the log. It then checks dialog fields read by reflection, the save
 * data and the replies from the net endpoint. The helpers at the top find dialogs even when
 * inactive, read their private fields, build request dictionaries and send requests straight to
 * the game's net URL, so a test can seed rankings or read a save the way the game would. Each test
 * first reaches the lobby and ends by asserting that Host counted no errors. Tests that call
 * g.Launch() check what survives into the next session.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsRankingPauseTests
{
    /// <summary>
    /// Passing true to FindObjectsOfType includes inactive objects, so a dialog that is still
    /// hidden can be fetched before its show_dlg is pressed. Index 0 throws if the scene holds no
    /// such component.
    /// </summary>
    static T Dlg<T>() where T : Component { return (T)Object.FindObjectsOfType(typeof(T), true)[0]; }

    /// <summary>
    /// Reads a private instance field by reflection. A misspelt name makes GetField return null, so
    /// the test fails with a NullReferenceException rather than an assertion.
    /// </summary>
    static object Field(object _o, string _name) { return _o.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_o); }

    static GameObject Obj(Component _c, string _name) { return (GameObject)Field(_c, _name); }
    static string Txt(Component _c, string _name) { return ((Text)Field(_c, _name)).text; }
    /// <summary>
    /// Pairs the arguments as key, value, key, value. For example, P("pg", "game_load", "gsn", "x")
    /// gives two entries. An odd count throws on the missing value, and a repeated key keeps its
    /// last value.
    /// </summary>
    static Dictionary<string, object> P(params string[] _kv)
    {
        var d = new Dictionary<string, object>();
        for (int i = 0; i < _kv.Length; i += 2) d[_kv[i]] = _kv[i + 1];
        return d;
    }

    /// <summary>
    /// Counts only ranking rows that are active in the hierarchy, so rows hidden under an inactive
    /// parent do not add to the totals the tests assert.
    /// </summary>
    static List<RankDefaultItem> Rows() { return Object.FindObjectsOfType<RankDefaultItem>().Where(r => r.gameObject.activeInHierarchy).ToList(); }

    /// <summary>
    /// The music source is the child named BGM under the SoundManager, so the mute checks read that
    /// one AudioSource.
    /// </summary>
    static AudioSource Bgm() { return SoundManager.s_Inst.transform.Find("BGM").GetComponent<AudioSource>(); }

    // A request to the stand-in server as the game sends it (test setup and checks).
    static Dictionary<string, object> Ask(Dictionary<string, object> _param)
    {
        Dictionary<string, object> answer = null;
        // answer is only set if the callback runs before NetRequestUrl returns. Otherwise this
        // helper returns null.
        GOS_Helper.Instance.NetRequestUrl(Def.get_net_url(), _param, (r, d) => answer = d as Dictionary<string, object>);
        return answer;
    }

    /// <summary>
    /// Plays a run to the end, collects the gold on the result screen and waits for the lobby. It
    /// is used wherever a best distance has to reach the server first.
    /// </summary>
    static void RunToLobby(Game g)
    {
        g.PerfectRun();
        // WaitFor's result is asserted, so a run that never reaches the result state fails here
        // and not at a later, less clear check.
        Assert.True(g.WaitFor(() => g.State == eGameState.kResult));
        g.Do("press ResultUI.on_btn_gold_get");
        Assert.True(g.WaitFor(() => g.State == eGameState.kReady));
    }

    [Fact]
    public void settings_show_the_options_and_version_and_the_buttons_answer()
    {
        using var g = new Game();
        g.ToLobby();
        var s = Dlg<SettingDlg>();
        g.Do("press SettingDlg.show_dlg");
        // Both toggles start in their on state on a fresh save, which later tests rely on when
        // they switch them off.
        Assert.True(Obj(s, "sound_opt_on_").activeSelf && Obj(s, "vive_opt_on_").activeSelf);
        Assert.Equal("VER : " + Application.version, Txt(s, "txt_ver_"));
        // The Android group is the one shown and the iOS group stays hidden.
        Assert.True(Obj(s, "android_group_").activeSelf && !Obj(s, "ios_group_").activeSelf);
        // The test relies on g.Log() returning only the lines since its last call, so this call
        // drops the lobby start-up lines before the four presses.
        g.Log();
        g.Do("press SettingDlg.on_btn_review");
        g.Do("press SettingDlg.on_btn_achievements");
        g.Do("press SettingDlg.on_btn_leader_boards");
        g.Do("press SettingDlg.on_btn_restore");
        string log = g.Log();
        Assert.Contains("[open] market://details?id=com.obberex.crashyboat.racing.games", log);
        Assert.Contains("[achievement] show achievements", log);
        Assert.Contains("[achievement] show leaderboard", log);
        // The restore mail carries the guest id and the app version, so it must match the values
        // GOS_Helper and Application hold at this moment.
        Assert.Contains("[mail] Crashy Boat Restore Request id=" + GOS_Helper.Instance.PP_GuestID + " version=" + Application.version, log);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void after_a_best_was_sent_the_ranking_shows_the_player_with_rank_and_distance()
    {
        using var g = new Game();
        g.ToLobby();
        RunToLobby(g);
        var r = Dlg<RankingDlg>();
        g.Do("press RankingDlg.show_dlg");
        // The best distance is formatted with two decimals, which is the same text the dialog and
        // the row are expected to show.
        string best = JsonDataMgr.inst_.user_.best_dist.ToString("0.00");
        // The player's best is the only entry on the board, so the rank is 1 and the list has
        // exactly one row.
        Assert.Equal("1", Txt(r, "my_rank_"));
        Assert.Equal(best, Txt(r, "my_dist_"));
        Assert.Equal(GOS_Helper.Instance.PP_UserNickName, Txt(r, "my_nick_"));
        RankDefaultItem row = Assert.Single(Rows());
        // The row adds an m after the same two-decimal distance, and its own-record background
        // marks it as the player's.
        Assert.Equal(best + "m", Txt(row, "distance_"));
        Assert.True(Obj(row, "my_record_bg_").activeSelf);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void back_in_a_run_pauses_and_resume_lets_the_run_go_on()
    {
        using var g = new Game();
        g.ToLobby();
        g.Do("press InGameUIMgr.on_btn_start_play");
        // The taps and waits put the run in full motion before the back key is sent, so the pause
        // has movement to stop.
        g.Do("wait 1.5");
        g.Do("tap");
        g.Do("wait 0.5");
        g.Log();
        var p = Dlg<PauseDlg>();
        g.Do("back");
        Assert.True(p.gameObject.activeSelf);
        // The pause stops game time entirely, and the log must show the acceleration sound stopped
        // before the lobby music.
        Assert.Equal(0f, Time.timeScale);
        Assert.Matches("stop Sound/Acceleration(.|\\n)*stop Sound/Lobby_Seaside", g.Log());
        // The distance is taken after the pause; the wait below must leave it unchanged while
        // timeScale is 0.
        float dist = InGameMgr.inst_.boat.total_move;
        g.Do("wait 1");
        Assert.Equal(Vector3.one, p.transform.localScale);   // bounced in while time stands still
        Assert.Equal(dist, InGameMgr.inst_.boat.total_move);
        g.Do("press PauseDlg.on_btn_resume");
        Assert.False(p.gameObject.activeSelf);
        // Resuming restores normal time and starts the acceleration sound again. Half a second
        // later the run is still playing and the boat has moved past the paused distance.
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("[sound] play Sound/Acceleration", g.Log());
        g.Do("wait 0.5");
        Assert.Equal(eGameState.kPlay, g.State);
        Assert.True(InGameMgr.inst_.boat.total_move > dist);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void Sound_off_mutes_all_at_once_and_with_vibration_off_is_kept_for_the_next_launch()
    {
        using var g = new Game();
        g.ToLobby();
        g.Do("press SettingDlg.show_dlg");
        // PlayEffectAttach returns the name of the child it creates, so that name is later passed
        // to transform.Find to reach the looping source.
        string loop_id = SoundManager.s_Inst.PlayEffectAttach(SoundManager.s_Inst.transform, "Sound/Turbo", true, 0.6f);
        // The argument 0 switches an option off and 1 switches it on. Vibration goes off here and
        // is never switched back on.
        g.Do("press SettingDlg.on_btn_vive_opt 0");
        g.Do("press SettingDlg.on_btn_sound_opt 0");
        Assert.True(Bgm().mute);
        // The already-looping effect has to be muted as well as the music, by the same press.
        Assert.True(SoundManager.s_Inst.transform.Find(loop_id).GetComponent<AudioSource>().mute);
        g.Do("press SettingDlg.on_btn_sound_opt 1");
        Assert.False(Bgm().mute);
        // Sound is left off before the relaunch, so the next session must read both options off
        // from the save.
        g.Do("press SettingDlg.on_btn_sound_opt 0");

        g.Launch();
        g.ToLobby();
        // The music still plays after the relaunch but muted, so switching sound back on would not
        // need to restart it.
        Assert.True(Bgm().mute && Bgm().isPlaying);
        g.Do("press SettingDlg.show_dlg");
        var s = Dlg<SettingDlg>();
        Assert.True(Obj(s, "sound_opt_off_").activeSelf && Obj(s, "vive_opt_off_").activeSelf);
        g.Log();
        RunToLobby(g);   // the run ends with the boat's set_dead, which asks InGameMgr.vivrate
        string log = g.Log();
        // The mute has to be applied before the run's start sound plays, so the two lines must
        // follow each other in this order.
        Assert.Contains("[sound] mute on" + System.Environment.NewLine + "[sound] play Sound/Start", log);
        Assert.DoesNotContain("[vibrate]", log);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void No_ads_changes_nothing_unpaid_or_for_a_foreign_token_and_removes_ads_when_paid()
    {
        using var g = new Game();
        g.ToLobby();
        var s = Dlg<SettingDlg>();
        // The panel's y position is read before the purchase, because a successful no-ads purchase
        // moves it down by a fixed height.
        var panel = InGameUIMgr.inst_.up_contents.GetComponent<RectTransform>();
        float y = panel.anchoredPosition.y;
        g.Do("press SettingDlg.show_dlg");
        g.Log();
        g.Do("press SettingDlg.on_btn_no_ads");
        // a receipt token the store never issued, checked by the server and handed to the dialog
        var forged = Ask(P("pg", "shop_receipt", "appId", "YOUR_SHOP_APP_ID", "gsn", GOS_Helper.Instance.PP_GuestID, "purchaseToken", "forged"));
        // The private result handler is called with a success flag of true but with the server's
        // reply to an unknown token. The checks below expect nothing consumed, no ad-clear flag
        // set and the button still usable.
        typeof(SettingDlg).GetMethod("on_no_ads_api_result", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(s, new object[] { true, forged });
        Assert.DoesNotContain("consume", g.Log());
        Assert.False(JsonDataMgr.inst_.game_.is_ad_clear);
        Assert.True(((Button)Field(s, "btn_no_ads_")).enabled);

        // With the store reporting a paid purchase, the same button goes through the real receipt
        // request, and the log must show success, the banner hidden and the item consumed.
        GOS_Helper.Instance.SetStorePaid(true);
        g.Do("press SettingDlg.on_btn_no_ads");
        string log = g.Log();
        Assert.Contains("[net] pg=shop_receipt -> success", log);
        Assert.Contains("[ads] banner hidden", log);
        Assert.Contains("[store] consume crashyboat.noads.aos", log);
        Assert.True(JsonDataMgr.inst_.game_.is_ad_clear);
        // For example, a panel at y 0 ends at -130 once the ads are removed.
        Assert.Equal(y - 130f, panel.anchoredPosition.y);   // NO_ADS_UI_HEIGHT
        Assert.False(((Button)Field(s, "btn_no_ads_")).enabled);
        Assert.True(Obj(s, "no_ads_disable_").activeSelf);
        var load = Ask(P("pg", "game_load", "appId", Def.APP_ID, "gsn", GOS_Helper.Instance.PP_GuestID));
        // The save on the server must hold the no-ads marker string, which is what lets g.Launch()
        // below restore is_ad_clear without a new purchase.
        Assert.Equal(Def.NO_ADS_SAVE_STR, ((Dictionary<string, object>)load["data"])["contents"].ToString());

        g.Launch();
        g.ToLobby();
        Assert.True(JsonDataMgr.inst_.game_.is_ad_clear);
        Assert.DoesNotContain("[ads] banner shown", g.Log());
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void Ranking_highlights_the_top_three_marks_only_the_player_and_reuses_the_list_for_60_s()
    {
        using var g = new Game();
        g.ToLobby();
        // Seeds four rivals with 10001 to 10004 points under other gsn values. The player's best
        // from the run below is lower, so the player ranks fifth of five rows.
        for (int i = 1; i <= 4; i++)
            Ask(P("pg", "rank_bestscore", "appId", Def.RANK_APP_ID, "gsn", "other" + i, "point", (10000 + i).ToString(), "nickname", "Rival" + i));
        RunToLobby(g);
        var r = Dlg<RankingDlg>();
        g.Log();
        g.Do("press RankingDlg.show_dlg");
        Assert.Equal("5", Txt(r, "my_rank_"));
        var rows = Rows();
        Assert.Equal(5, rows.Count);
        foreach (var row in rows)
        {
            int rank = int.Parse(Txt(row, "rank_"));
            // Only ranks 1 to 3 get the highlighted background, and only the player's row, rank 5,
            // shows the own-record background.
            Assert.Equal(rank <= 3, ((Image)Field(row, "bg_image_")).enabled);
            Assert.Equal(rank == 5, Obj(row, "my_record_bg_").activeSelf);
        }
        // Timeline: shown at about 0 s, reopened at about 31 s, when no rank_realnumber request
        // may go out and the five rows come from the kept list. It is reopened again at about 62
        // s, past 60 s, when a new request must succeed.
        g.Do("wait 1");
        g.Do("back");
        g.Do("wait 30");
        g.Log();
        g.Do("press RankingDlg.show_dlg");
        Assert.DoesNotContain("rank_realnumber", g.Log());
        Assert.Equal(5, Rows().Count);
        g.Do("wait 1");
        g.Do("back");
        g.Do("wait 30");
        g.Do("press RankingDlg.show_dlg");
        Assert.Contains("[net] pg=rank_realnumber -> success", g.Log());
        Assert.Equal(5, Rows().Count);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void Without_a_guest_id_ranking_offers_log_on_and_settings_sign_in_before_showing()
    {
        using var g = new Game();
        // The rival is posted before the lobby loads, so the list fetched without a guest id still
        // has one row to show.
        Ask(P("pg", "rank_bestscore", "appId", Def.RANK_APP_ID, "gsn", "other", "point", "500", "nickname", "Rival"));
        // With sign-in unavailable the game reaches the lobby with an empty guest id, and the rank
        // request is sent with gsn:0.
        GOS_Helper.Instance.SetSignInAvailable(false);
        g.ToLobby();
        Assert.True(string.IsNullOrEmpty(GOS_Helper.Instance.PP_GuestID));
        var r = Dlg<RankingDlg>();
        g.Log();
        g.Do("press RankingDlg.show_dlg");
        Assert.Contains("Request RankList gsn:0", g.Log());
        Assert.True(Obj(r, "logon_btn_group_").activeSelf);   // the net error it also sets is cleared by the list's reply
        Assert.Equal("Rival", Txt(Assert.Single(Rows()), "nick_"));

        GOS_Helper.Instance.SetSignInAvailable(true);
        // Signing in through the ranking's own button must assign a guest id, request the list
        // again with it and hide both the error message and the log-on group.
        g.Do("press RankingDlg.on_btn_logon");
        string guest = GOS_Helper.Instance.PP_GuestID;
        Assert.False(string.IsNullOrEmpty(guest));
        Assert.Contains("Request RankList gsn:" + guest, g.Log());
        Assert.False(Obj(r, "net_error_msg_").activeSelf || Obj(r, "logon_btn_group_").activeSelf);
        Assert.Equal("Rival", Txt(Assert.Single(Rows()), "nick_"));   // the new list replaces the rows

        g.Launch();
        // The relaunch again starts without sign-in. Sign-in is only made available after the
        // lobby, so the achievements button has to sign in first and the log must show that before
        // the achievements.
        GOS_Helper.Instance.SetSignInAvailable(false);
        g.ToLobby();
        GOS_Helper.Instance.SetSignInAvailable(true);
        g.Do("press SettingDlg.show_dlg");
        g.Log();
        g.Do("press SettingDlg.on_btn_achievements");
        Assert.Matches("signed in(.|\\n)*show achievements", g.Log());
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void Home_from_pause_returns_to_the_lobby_through_reset_and_the_run_does_not_go_on()
    {
        using var g = new Game();
        g.ToLobby();
        g.Do("press InGameUIMgr.on_btn_start_play");
        g.Do("wait 1.5");
        g.Do("back");
        g.Do("wait 0.3");
        // This press comes 0.3 s after the back key, while the dialog is still animating in. It
        // must leave the run playing.
        g.Do("press PauseDlg.on_btn_home");   // refused while the dialog still bounces in
        Assert.Equal(eGameState.kPlay, g.State);
        g.Do("wait 1");
        g.Log();
        g.Do("press PauseDlg.on_btn_home");
        Assert.Contains("[sound] play Sound/Lobby_Seaside", g.Log());
        Assert.Equal(eGameState.kReady, g.State);
        // The play count is 1 once back in the lobby through the reset path.
        Assert.Equal(1, InGameMgr.inst_.game_play_cnt);   // counted on the reset state
        Assert.Equal(1f, Time.timeScale);
        // Five more seconds in the lobby must not end the dropped run; no Gameover_Reason line may
        // appear and the state stays ready.
        g.Do("wait 5");
        Assert.Equal(eGameState.kReady, g.State);
        Assert.DoesNotContain("Gameover_Reason", g.Log());
        Assert.Equal(0, Host.ErrorCount);
    }
}
