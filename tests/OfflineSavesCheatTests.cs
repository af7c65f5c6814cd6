/*
 * Drives a Game harness through lobby, focus, quit and relaunch commands, then checks offline pay,
 * save persistence, the server game_load check, the hidden cheat panel and the FPS readout against
 * the shared JsonDataMgr singleton. User and Save read the live objects from JsonDataMgr.inst_.
 * ExitTime backdates the exit_time PlayerPrefs key. Users and Games flatten both saves into
 * comma-joined strings, so a single Assert.Equal compares every field before and after a relaunch.
 * Each test opens its own Game in a using block and brings it to the lobby; NewDir gives a test
 * its own save folder to seed or delete files in before launching.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class OfflineSavesCheatTests
{
    /// <summary>
    /// Read through JsonDataMgr.inst_ on each access rather than cached, so after g.Launch they
    /// return whatever the singleton holds at that point.
    /// </summary>
    static UserInfo User { get { return JsonDataMgr.inst_.user_; } }
    static GameSaveInfo Save { get { return JsonDataMgr.inst_.game_; } }
    /// <summary>
    /// Passing true includes inactive objects, so the panel is found even while hidden; indexing
    /// [0] throws when no ResultUI exists.
    /// </summary>
    static GameObject Result() { return ((ResultUI)UnityEngine.Object.FindObjectsOfType(typeof(ResultUI), true)[0]).gameObject; }
    /// <summary>
    /// Regex.Escape makes the brackets and dots in log lines such as "[net] pg=game_load -&gt;
    /// failed" match literally; Matches counts non-overlapping occurrences.
    /// </summary>
    static int Count(string _text, string _part) { return Regex.Matches(_text, Regex.Escape(_part)).Count; }

    /// <summary>
    /// Writes a stamp _ago before now in DateTime.ToString's current-culture form, which the first
    /// test reads back with DateTime.Parse; an _ago of 30 minutes makes the game see half an hour
    /// away.
    /// </summary>
    static void ExitTime(TimeSpan _ago)
    {
        PlayerPrefs.SetString("exit_time", DateTime.Now.Subtract(_ago).ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Field order is level, best_dist, gold, speed_lv, boost_lv, bounce_lv, offline_lv, so a fresh
    /// save holding 500 gold reads "0,0,500,0,0,0,0".
    /// </summary>
    static string Users()
    {
        var u = User;
        return string.Join(",", u.level, u.best_dist, u.gold, u.speed_lv, u.boost_lv, u.bounce_lv, u.offline_lv);
    }

    /// <summary>
    /// Booleans print as True or False, and skin_list is joined with | so it stays one field among
    /// the commas; skins 1 and 2 give "1|2".
    /// </summary>
    static string Games()
    {
        var s = Save;
        return string.Join(",", s.is_eula_agree, s.is_vivarate_off, s.is_review, s.is_sound_off, s.is_ad_clear, s.langage,
            s.select_skin, string.Join("|", s.skin_list), s.api_data_check, s.tutorial_play_cnt);
    }

    /// <summary>
    /// The N format gives 32 hex digits with no dashes, so each call makes a fresh, empty folder.
    /// BOAT_SAVE_DIR is set for the whole process before any Game is built, which lets the test
    /// seed or delete files there first; the folder is not removed afterwards.
    /// </summary>
    static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "boat-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("BOAT_SAVE_DIR", dir);
        return dir;
    }

    [Fact]
    public void focus_loss_keeps_the_exit_time_and_regaining_focus_pays_the_time_away()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            g.Do("focus out");
            // Focus out stores the current time as exit_time; the check only requires it to be
            // less than five seconds old.
            Assert.True((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("exit_time"))).TotalSeconds < 5);
            // Backdate the stamp so that focus in sees 30 minutes away.
            ExitTime(TimeSpan.FromMinutes(30));
            g.Do("focus in");
            // Thirty minutes is half of the one-hour cap, so the expected pay is half of
            // offline_gold_, truncated to int as the reward text prints it.
            int gold = (int)(User.offline_gold_ / 2);
            string screen = g.Do("show");
            Assert.Contains("text txt_info: YOU EARNED WHILE OFFLINE", screen);
            Assert.Contains("text txt_reward_gold: " + gold, screen);
            Assert.False(PlayerPrefs.HasKey("exit_time"));   // pays once

            g.Do("press ResultUI.on_btn_gold_get");
            g.Do("wait 2");
            // Gold starts at zero in a fresh save, so User.gold equals the collected pay exactly.
            Assert.Equal(gold, User.gold);
            Assert.False(Result().activeSelf);
            Assert.Equal(eGameState.kReady, g.State);   // closed in place, no reset
            Assert.Contains("text txt_gold: " + gold, g.Do("show"));
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void quit_keeps_the_exit_time_and_pay_needs_a_minute_caps_at_an_hour_shows_over_20()
    {
        // Formula.offline_gold with 3600 as the hourly amount: 59 s away pays 0 because a minute
        // is needed, 90 s pays 90, and 5 h pays 3600 because time counts for at most an hour.
        Assert.Equal(0, Formula.offline_gold(DateTime.Now.AddSeconds(-59).Ticks, 3600f));
        Assert.Equal(90, Formula.offline_gold(DateTime.Now.AddSeconds(-90).Ticks, 3600f));
        Assert.Equal(3600, Formula.offline_gold(DateTime.Now.AddHours(-5).Ticks, 3600f));

        using (var g = new Game())
        {
            g.ToLobby();
            Host.SendQuit();   // the app is closed
            // Quitting writes exit_time into playerprefs.json in the game's save folder, so the
            // stamp outlasts the process.
            Assert.Contains("exit_time", File.ReadAllText(Path.Combine(g.dir, "playerprefs.json")));
            // Backdating two hours before g.Launch makes the new launch pay on reaching the lobby,
            // with no focus event involved.
            ExitTime(TimeSpan.FromHours(2));
            g.Launch();
            g.ToLobby();
            g.Do("wait 1");
            int gold = (int)User.offline_gold_;   // one hour's worth, not two
            Assert.True(Result().activeSelf);
            Assert.Contains("text txt_reward_gold: " + gold, g.Do("show"));
            // The ad button pays twice the shown amount, so gold ends at 2 * gold.
            g.Do("press ResultUI.on_btn_ad_gold");
            g.Do("wait 2");
            Assert.Equal(2 * gold, User.gold);
            Assert.False(Result().activeSelf);
            Assert.Equal(eGameState.kReady, g.State);

            // The second round, in the same session, uses focus out and focus in instead of a
            // relaunch.
            g.Do("focus out");
            ExitTime(TimeSpan.FromMinutes(20));   // 20 gold is not more than 20: nothing shown or paid
            g.Do("focus in");
            g.Do("wait 1");
            Assert.False(Result().activeSelf);
            Assert.Equal(2 * gold, User.gold);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void once_a_guest_id_exists_game_load_is_asked_once_the_flag_saved_and_later_launches_make_no_checker()
    {
        using (var g = new Game())
        {
            // Without sign-in no guest id is made, so a 31-second wait, longer than the checker's
            // 30-second period, logs no game_load at all.
            GOS_Helper.Instance.SetSignInAvailable(false);
            g.ToLobby();
            g.Do("wait 31");
            Assert.DoesNotContain("pg=game_load", g.Log());   // no guest id yet
            GOS_Helper.Instance.SetSignInAvailable(true);
            // Logging on creates the guest id; within the next 31 seconds game_load is asked and
            // answered exactly once.
            g.Do("press RankingDlg.on_btn_logon");
            g.Do("wait 31");
            Assert.Equal(1, Count(g.Log(), "[net] pg=game_load -> success"));
            Assert.True(Save.api_data_check);
            Assert.True(FirstAPIDataChecker.inst_ == null);   // destroyed after the answer

            // With api_data_check saved as true, a fresh launch makes no checker, so 31 seconds
            // pass without any game_load.
            g.Launch();
            g.ToLobby();
            g.Do("wait 31");
            Assert.DoesNotContain("pg=game_load", g.Log());
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void game_load_every_30_s_until_an_answer_and_NOADS_TRUE_restores_ad_removal_without_a_save()
    {
        string dir = NewDir();
        File.WriteAllText(Path.Combine(dir, "server.json"), "[]");   // the server fails every request
        using (var g = new Game(dir))
        {
            g.ToLobby();
            g.Do("wait 29");
            // g.Log returns only the lines since its previous call: after 29 s one failed ask is
            // logged, and the further 2 s hold only the next ask.
            Assert.Equal(1, Count(g.Log(), "[net] pg=game_load -> failed"));
            g.Do("wait 2");
            Assert.Equal(1, Count(g.Log(), "[net] pg=game_load -> failed"));   // the next ask, 30 s later
            // Failed answers leave api_data_check false, so the checker keeps asking.
            Assert.False(Save.api_data_check);

            File.Delete(Path.Combine(dir, "server.json"));   // the server is back: buy no-ads there
            // With the store reporting payment, the no-ads button records the purchase on the
            // server through game_save.
            GOS_Helper.Instance.SetStorePaid(true);
            g.Do("press SettingDlg.on_btn_no_ads");
            Assert.Contains("[net] pg=game_save -> success", g.Log());

            // a new install on the same account: the saves are gone, the server keeps the purchase
            File.Delete(Path.Combine(dir, "game_0.dat"));
            File.Delete(Path.Combine(dir, "user_0.dat"));
            // The relaunch finds no local saves, so the checker's game_load answer alone restores
            // is_ad_clear and hides the banner; no game_save follows it.
            g.Launch();
            g.ToLobby();
            string log = g.Log();
            Assert.Contains("[net] pg=game_load -> success", log);
            Assert.Contains("[ads] banner hidden", log);
            Assert.DoesNotContain("pg=game_save", log);
            Assert.True(Save.is_ad_clear);
            Assert.True(Save.api_data_check);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void game_and_user_data_outlive_a_launch()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            g.Do("press InGameUIMgr.on_btn_start_play");
            for (int i = 0; i < 4; i++) { g.Do("wait 1.5"); g.Do("tap"); }   // past level 1's 150 m
            Assert.True(g.WaitFor(() => g.State == eGameState.kResult));
            g.Do("wait 2");
            g.Do("press ResultUI.on_btn_gold_get");
            Assert.True(g.WaitFor(() => g.State == eGameState.kReady));
            // Tab 1 is boost, and its level-up gives boost_lv 1. Option 0 on sound and on
            // vibration turns both off, "no" in ReviewDlg sets is_review, and no-ads sets
            // is_ad_clear.
            g.Do("press UpgradeContentsUI.on_btn_tab 1");
            g.Do("press UpgradeContentsUI.on_btn_contents_lv_up");
            g.Do("press SettingDlg.on_btn_sound_opt 0");
            g.Do("press SettingDlg.on_btn_vive_opt 0");
            g.Do("press ReviewDlg.on_btn_click_no");
            GOS_Helper.Instance.SetStorePaid(true);
            g.Do("press SettingDlg.on_btn_no_ads");
            // Inactive items are included; with skins 1 and 2 owned, select_skin ends at 2.
            foreach (BoatItemUIData b in UnityEngine.Object.FindObjectsOfType(typeof(BoatItemUIData), true))
                if (b.is_enabled()) b.on_btn_selected_self();   // ends on the last owned boat
            string user = Users(), game = Games();
            // Expected game save: eula, vibration off, is_review, sound off and ad clear all true,
            // language 10, skin 2, skins 1|2, api check true, one tutorial play.
            Assert.StartsWith("True,True,True,True,True,10,2,1|2,True,1", game);
            Assert.Matches(@"^1,[0-9.]+,[1-9][0-9]*,0,1,0,0$", user);   // level 1, best, gold, boost 1

            g.Launch();
            g.ToLobby();
            Assert.Equal(user, Users());
            Assert.Equal(game, Games());
            // The reloaded sound-off flag mutes sound at launch.
            Assert.Contains("[sound] mute on", g.Log());
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void saves_use_their_own_string_formats_and_an_older_game_save_keeps_later_defaults()
    {
        string dir = NewDir();
        // eula,vib,review,sound,ad,lang,skin,Skin|count|ids,api,tutorial and level,best,gold,speed,boost,bounce,offline
        Util.SaveBinaryFile("1,1,1,1,1,10,3,Skin|2|1|3,1,2", "game_0");
        Util.SaveBinaryFile("2,412.5,1300,1,2,3,4", "user_0");
        using (var g = new Game(dir))
        {
            g.ToLobby();
            Assert.Equal("True,True,True,True,True,10,3,1|3,True,2", Games());
            Assert.Equal("2,412.5,1300,1,2,3,4", Users());
            string log = g.Log();
            Assert.Contains("[sound] mute on", log);
            Assert.DoesNotContain("[ads] banner shown", log);

            // Option 1 turns sound on and rewrites the game save at once; only the fourth field
            // changes, to 0.
            g.Do("press SettingDlg.on_btn_sound_opt 1");
            Assert.Equal("1,1,1,0,1,10,3,Skin|2|1|3,1,2", Util.LoadBinaryData("game_0"));
            // The speed cost at level 1 is read before the upgrade spends it.
            long cost = JsonDataMgr.inst_.lv_speed_.Getgold_cost(1);
            g.Do("press UpgradeContentsUI.on_btn_tab 0");
            g.Do("press UpgradeContentsUI.on_btn_contents_lv_up");
            // Tab 0 is speed: level 1 becomes 2 and gold drops from 1300 by that cost, while the
            // other fields stay as loaded.
            Assert.Equal("2,412.5," + (1300 - cost) + ",2,2,3,4", Util.LoadBinaryData("user_0"));

            Util.SaveBinaryFile("1,0,0,0,0,10,1,Skin|1|1", "game_0");   // from before the api check and tutorial count
            g.Launch();
            g.ToLobby();
            // Fields missing from the older save keep their defaults: zero tutorial plays, and the
            // run counts as a first run.
            Assert.Equal(0, Save.tutorial_play_cnt);
            Assert.True(JsonDataMgr.inst_.is_first_run_);
            Assert.Contains("[net] pg=game_load -> success", g.Log());   // no api check saved: a checker again
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void the_hidden_cheat_panel_opens_its_group_and_its_buttons_add_gold_and_clear_the_best()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            var cheat = (CheatUI)UnityEngine.Object.FindObjectsOfType(typeof(CheatUI), true)[0];
            Assert.False(cheat.gameObject.activeSelf);   // kept hidden in this build
            // Opening activates the panel's child named group.
            g.Do("press CheatUI.on_btn_cheat_open");
            Assert.True(cheat.transform.Find("group").gameObject.activeSelf);
            // The argument is the amount, so 500 on a fresh save gives exactly 500 gold, and
            // txt_gold shows it too.
            g.Do("press CheatUI.on_btn_gold_add 500");
            Assert.Equal(500, User.gold);
            Assert.Contains("text txt_gold: 500", g.Do("show"));
            // A nonzero best is set by hand so that clearing it can be seen; only best_dist drops
            // to 0, both in memory and in the saved file.
            User.best_dist = 321f;
            g.Do("press CheatUI.on_btn_best_score_del");
            Assert.Equal("0,0,500,0,0,0,0", Users());
            Assert.Equal("0,0,500,0,0,0,0", Util.LoadBinaryData("user_0"));   // saved
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void cheats_lower_upgrades_not_below_0_and_move_the_level_within_the_table_granting_boats()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            g.Do("press CheatUI.on_btn_cheat_open");
            // Enough gold to buy the first level of every upgrade.
            g.Do("press CheatUI.on_btn_gold_add 100000");
            // Tabs 0 to 3 are speed, boost, bounce and offline, matching Users' field order, so
            // each reaches level 1.
            for (int tab = 0; tab < 4; tab++)
            {
                g.Do("press UpgradeContentsUI.on_btn_tab " + tab);
                g.Do("press UpgradeContentsUI.on_btn_contents_lv_up");
            }
            Assert.Matches("^0,0,[0-9]+,1,1,1,1$", Users());
            // Two presses from level 1 end at 0, not at -1.
            foreach (string stat in new[] { "speed", "boost", "bounce", "offline" })
            {
                g.Do("press CheatUI.on_btn_" + stat + "_down");
                g.Do("press CheatUI.on_btn_" + stat + "_down");
            }
            Assert.Matches("^0,0,[0-9]+,0,0,0,0$", Users());

            g.Do("press CheatUI.on_btn_level_up 3");
            Assert.Equal(3, User.level);
            Assert.Equal("1|2|3|4", string.Join("|", Save.skin_list));   // rewards of levels 0, 1 and 2
            // At level 3 the target distance shown is 1000 m.
            Assert.Contains("text txt_lv_up_dist: 1000M", g.Do("show"));
            g.Do("press CheatUI.on_btn_level_up -2");
            Assert.Equal(1, User.level);
            Assert.Equal(4, Save.skin_list.Count);   // lowering takes nothing back
            // Index of the level table's last row.
            int last = JsonDataMgr.inst_.lv_obj_.JsonData_.Count - 1;
            // From level 1, a step of last - 1 reaches last. Neither of the next steps moves it
            // off last: +1, nor -(last + 1), which would give -1.
            foreach (int step in new[] { last - 1, 1, -(last + 1) })   // to the last row, then past either end
                g.Do("press CheatUI.on_btn_level_up " + step);
            Assert.Equal(last, User.level);

            g.Launch();
            g.ToLobby();
            Assert.Equal(last, User.level);
            // After the relaunch the save owns as many boats as the boat table has rows.
            Assert.Equal(JsonDataMgr.inst_.boat_.JsonData_.Count, Save.skin_list.Count);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void the_FPS_readout_draws_the_frame_rate_each_frame_and_show_prints_it()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            g.Do("wait 3");
            // show lists the readout as a label entry.
            Assert.Contains("label 50fps", g.Do("show"));
            Host.Frame();
            Assert.Equal(new[] { "50fps" }, Host.GuiLabels);   // drawn again this frame
        }
    }
}
