/*
 * Plays runs through the Game harness and checks the result screen, reward gold, level-ups with
 * their reward boats, distance markers with their best badge, and which of ReviewDlg, more games
 * or an interstitial follows a run. ReadmeRun plays a fixed four-tap run. Quick starts a run that
 * ends on an empty gauge, reads the result screen and passes the chosen command to Finish. Finish
 * waits for kReady with is_levelup_produceing false. The last test calls JsonDataMgr's config
 * rules directly with hand-made remote config dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ResultTests
{
    static JsonDataMgr Data { get { return JsonDataMgr.inst_; } }
    /// <summary>
    /// Passing true includes inactive objects, so hidden dialogs are found too; the first match is
    /// taken.
    /// </summary>
    static T One<T>() where T : Object { return (T)Object.FindObjectsOfType(typeof(T), true)[0]; }
    static GameObject Result { get { return One<ResultUI>().gameObject; } }
    static GameObject Review { get { return One<ReviewDlg>().gameObject; } }
    static int Count(string s, string part) { return Regex.Matches(s, Regex.Escape(part)).Count; }
    /// <summary>
    /// Reads the digits after "txt_reward_gold: "; if the text is missing, Value is empty and
    /// int.Parse throws.
    /// </summary>
    static int Reward(string shown) { return int.Parse(Regex.Match(shown, @"txt_reward_gold: (\d+)").Groups[1].Value); }

    /// <summary>
    /// Direct children of road_mgr whose names start with dist_marker, in child order; the badge
    /// test relies on the newest marker coming last.
    /// </summary>
    static List<GameObject> Markers() { return InGameMgr.inst_.road_mgr.transform.Cast<Transform>().Where(t => t.name.StartsWith("dist_marker")).Select(t => t.gameObject).ToList(); }
    /// <summary>
    /// A marker carries the badge when its child named best is active.
    /// </summary>
    static bool Badge(GameObject marker) { return Util.find_game_object(marker, "best").activeSelf; }

    // README's four gear taps: about 155 m, past level 0's 150 m
    static void ReadmeRun(Game g)
    {
        g.Do("press InGameUIMgr.on_btn_start_play");
        for (int i = 0; i < 4; i++) { g.Do("wait 1.5"); g.Do("tap"); }
        Assert.True(g.WaitFor(() => g.State == eGameState.kResult));
    }

    // A run ended by an empty gauge: what the result shows, then _finish (if any) and back to the lobby
    static string Quick(Game g, string _finish = "press ResultUI.on_btn_gold_get")
    {
        g.Do("press InGameUIMgr.on_btn_start_play");
        Assert.True(g.WaitFor(() => g.State == eGameState.kResult));
        Assert.True(g.WaitFor(() => Result.activeSelf, 2));
        string shown = g.Do("show");
        if (null != _finish) Finish(g, _finish);
        return shown;
    }
    static void Finish(Game g, string _cmd)
    {
        g.Do(_cmd);
        // kReady alone is not enough, because the level-up sequence can still be running after the
        // state returns.
        Assert.True(g.WaitFor(() => g.State == eGameState.kReady && !ObjectMgr.inst_.level_produce_.is_levelup_produceing));
    }

    [Fact]
    public void new_best_result_collect_reset_level_up_show()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            ReadmeRun(g);
            float dist = InGameMgr.inst_.boat.total_move;
            // The result panel is still hidden 1.4 s after the run ends and is shown by 1.6 s.
            g.Do("wait 1.4");
            Assert.False(Result.activeSelf);
            g.Do("wait 0.2");
            string shown = g.Do("show");
            // {0:0} rounds the distance to whole metres, as the record line prints it.
            Assert.Contains(string.Format("txt_info: YOUR RECORD <color=white>{0:0}m</color>", dist), shown);
            Assert.Contains("txt_reward_gold: 100", shown);
            Assert.Contains("txt_reward_ad_gold: 200", shown);
            // Passing 150 m saves the distance as best, raises level 0 to 1 and grants boat 2.
            Assert.Equal(new object[] { dist, 1, 2 }, new object[] { Data.user_.best_dist, Data.user_.level, Data.game_.skin_list.Last() });
            string log = g.Log();
            Assert.Contains("[achievement] leaderboard YOUR_LEADERBOARD_ID " + (long)dist, log);
            Assert.Contains("[net] pg=rank_bestscore -> success", log);
            Assert.True(Badge(Markers().Single()));

            long gold = Data.user_.gold;
            g.Do("press ResultUI.on_btn_gold_get");
            // The first game pays a fixed 100, and collecting counts one tutorial play.
            Assert.Equal(gold + 100, Data.user_.gold);
            Assert.Equal(1, Data.game_.tutorial_play_cnt);
            Assert.Contains(Object.FindObjectsOfType<EffectData>(), e => e.name.StartsWith("coin_effect01"));
            // After collecting, the state stays kResult for about 1.5 s, then moves to kResetPlay
            // with the touch block shown and the boat hidden.
            g.Do("wait 1.4");
            Assert.Equal(eGameState.kResult, g.State);
            g.Do("wait 0.2");
            Assert.Equal(eGameState.kResetPlay, g.State);
            Assert.True(ObjectMgr.inst_.screen_touch_block_obj_.activeSelf && !InGameMgr.inst_.boat.gameObject.activeSelf);
            Assert.True(g.WaitFor(() => g.State == eGameState.kReady, 10));
            // One level gained plays the level-up sound once, selects the new boat and opens the
            // boat selector.
            Assert.Equal(1, Count(g.Log(), "play Sound/Level_up"));
            Assert.Equal(2, Data.game_.select_skin);
            Assert.True(InGameUIMgr.inst_.boat_selector.is_opened && !ObjectMgr.inst_.screen_touch_block_obj_.activeSelf);

            g.Launch();
            g.ToLobby();
            // Gold, best, level, skin, play count and skin count all survive a relaunch.
            Assert.Equal(new object[] { gold + 100, dist, 1, 2, 1, 2 }, new object[] { Data.user_.gold, Data.user_.best_dist,
                Data.user_.level, Data.game_.select_skin, Data.game_.tutorial_play_cnt, Data.game_.skin_list.Count });
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void review_dialog_later_closes_yes_saves_and_opens_the_store_then_never_again()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            // The dialog appears only after the fourth play.
            for (int i = 1; i <= 4; i++) { Quick(g); Assert.Equal(4 == i, Review.activeSelf); }
            // "Later" only closes it: is_review stays false, so four more plays after a relaunch
            // bring it back.
            g.Do("press ReviewDlg.on_btn_click_later");
            Assert.False(Review.activeSelf);
            Assert.False(Data.game_.is_review);

            g.Launch();
            g.ToLobby();
            for (int i = 1; i <= 4; i++) Quick(g);
            Assert.True(Review.activeSelf);
            g.Do("press ReviewDlg.on_btn_click_yes");
            Assert.False(Review.activeSelf);
            Assert.Contains("[open] market://details?id=com.obberex.crashyboat.racing.games", g.Log());

            g.Launch();
            g.ToLobby();
            // "Yes" saved is_review, so no later run opens the dialog.
            Assert.True(Data.game_.is_review);
            for (int i = 1; i <= 4; i++) Quick(g);
            Assert.False(Review.activeSelf);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void reward_fixed_first_then_by_distance_and_level_currency_paid_once_by_collect_double_or_back()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            ReadmeRun(g);                       // first game, back key collects the fixed sum
            Assert.True(g.WaitFor(() => Result.activeSelf, 2));
            long gold = Data.user_.gold;
            // Clears the log so the Collect count covers only this result.
            g.Log();
            g.Do("back");
            g.Do("back");
            Finish(g, "back");
            Assert.Equal(gold + 100, Data.user_.gold);
            Assert.Equal(1, Count(g.Log(), "Result_Choice Choice=Collect"));

            ReadmeRun(g);                       // at level 1, whose currency is 5
            Assert.True(g.WaitFor(() => Result.activeSelf, 2));
            string shown = g.Do("show");
            // At level 1 the reward comes from Formula.gold_by_dist with that level's currency and
            // the run's distance; the ad button offers twice that.
            int reward = Formula.gold_by_dist(Data.lv_obj_.Getcurrency(1), InGameMgr.inst_.boat.total_move);
            Assert.Equal(reward, Reward(shown));
            Assert.Contains("txt_reward_ad_gold: " + reward * 2, shown);
            gold = Data.user_.gold;
            g.Do("press ResultUI.on_btn_gold_get");
            Finish(g, "back");
            Assert.Equal(gold + reward, Data.user_.gold);

            // The result stays open so the ad button can be pressed.
            reward = Reward(Quick(g, null));
            gold = Data.user_.gold;
            g.Log();
            g.Do("press ResultUI.on_btn_ad_gold");
            Finish(g, "back");
            Assert.Equal(gold + 2 * reward, Data.user_.gold);
            string log = g.Log();
            Assert.Contains("[ads] rewarded video watched to the end", log);
            Assert.DoesNotContain("Choice=Collect", log);
            Assert.DoesNotContain("interstitial shown", log);   // the third play, after a double
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void long_new_best_passes_levels_adds_and_shows_each_reward_boat()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            Data.user_.speed_accel_ = 12f;      // a boat far faster than the upgrade tables give
            g.PerfectRun();
            Assert.True(g.WaitFor(() => g.State == eGameState.kResult));
            float dist = InGameMgr.inst_.boat.total_move;
            Assert.InRange(dist, 1000f, 1400f);
            // Over 1000 m the distance maps to level 4 from level 0, so four levels pass in one
            // run and boats 2 to 5 are added.
            Assert.Equal(new[] { 4, 4 }, new[] { Data.get_level_by_distance(0, dist), Data.user_.level });
            Assert.Equal(new List<int> { 1, 2, 3, 4, 5 }, Data.game_.skin_list);
            Assert.Contains("[achievement] unlock YOUR_ACHIEVEMENT_ID_DIST_1000", g.Log());
            Assert.True(g.WaitFor(() => Result.activeSelf, 2));
            Finish(g, "press ResultUI.on_btn_gold_get");
            // One level-up sound per level passed, and the last reward boat ends up selected.
            Assert.Equal(4, Count(g.Log(), "play Sound/Level_up"));
            Assert.Equal(5, Data.game_.select_skin);
            string shown = g.Do("show");
            foreach (string name in new[] { "Classic", "Speedy", "Banana", "Duck", "Pirate" })
                Assert.Contains("txt_desc: " + name, shown);
            // Each of the five boats shows one LEVEL description.
            Assert.Equal(5, Count(shown, "txt_desc: LEVEL"));

            Data.user_.speed_accel_ = 40f;      // a run past level 8, whose reward is the tenth boat
            g.PerfectRun();
            Assert.True(g.WaitFor(() => g.State == eGameState.kResult));
            Assert.Equal(10, Data.game_.skin_list.Count);
            Assert.Contains("[achievement] unlock YOUR_ACHIEVEMENT_ID_SKIN_10", g.Log());
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void markers_at_most_30_and_the_best_badge_moves()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            g.PerfectRun();
            Assert.True(g.WaitFor(() => Result.activeSelf));
            Finish(g, "press ResultUI.on_btn_gold_get");
            // The first run is the best, so its single marker carries the badge.
            GameObject best = Markers().Single();
            Quick(g);
            Assert.Equal(2, Markers().Count);
            // A shorter run adds a marker, but the badge stays on the best one.
            Assert.Equal(new[] { best }, Markers().Where(Badge));
            for (int i = 0; i < 29; i++) Quick(g);   // the 31st marker drops the oldest, the best
            Assert.Equal(30, Markers().Count);

            // A faster boat sets a new best: the count stays at 30, and the badge moves to the
            // newest, last marker.
            Data.user_.speed_accel_ = 6f;
            g.PerfectRun();
            Assert.True(g.WaitFor(() => g.State == eGameState.kResult));
            Assert.Equal(30, Markers().Count);
            Assert.Same(Markers().Last(), Assert.Single(Markers(), m => Badge(m)));
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void review_else_more_games_else_interstitial_by_remote_config()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            string seen = "";
            for (int play = 1; play <= 15; play++)
            {
                // Ads are removed only for play 9.
                Data.game_.is_ad_clear = 9 == play;
                // Play 6 takes the doubled reward; every other play collects.
                Quick(g, 6 == play ? "press ResultUI.on_btn_ad_gold" : "press ResultUI.on_btn_gold_get");
                string log = g.Log();
                seen += Review.activeSelf ? "R" : log.Contains("[ads] more games shown") ? "M" : log.Contains("[ads] interstitial shown") ? "I" : ".";
                Assert.False(log.Contains("more games shown") && log.Contains("interstitial shown"));
                if (Review.activeSelf) g.Do("press ReviewDlg.on_btn_click_no");
                // Closes the more-games view so the next run starts from the lobby.
                if (GOS_Helper.Instance.isShowMoreGame) g.Do("back");
            }
            // moregame 5, interad 3, Review 4; play 6 doubled, play 9 with ads removed
            Assert.Equal("..IRM....M.I..M", seen);
            // A fresh GameSaveInfo loads from storage, which proves is_review was saved, not just
            // set in memory.
            var saved = new GameSaveInfo();
            saved.load_data();
            Assert.True(saved.is_review);   // by "no"
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void Config_rules_for_review_more_games_and_interstitial()
    {
        using (var g = new Game())
        {
            JsonDataMgr d = Data;
            d.config_ = MiniJSON.Json.Deserialize("{\"moregame\": 5, \"interad\": 3, \"Review\": 4}") as Dictionary<string, object>;
            // With moregame 5, plays 5 and 10 qualify but 4 does not; with interad 3, plays 3 and
            // 6 qualify but 4 does not.
            Assert.Equal(new[] { true, true, false }, new[] { 5, 10, 4 }.Select(d.is_more_game_view_condition));
            Assert.Equal(new[] { true, true, false }, new[] { 3, 6, 4 }.Select(d.is_interad_condition));
            // Review matches only the exact count: 4 qualifies, 8 and 2 do not.
            Assert.Equal(new[] { true, false, false }, new[] { 4, 8, 2 }.Select(d.is_review_game_count));
            // A string "2" still acts as 2, so 4 qualifies; interad 0 and Review -1 never qualify,
            // not even at -1.
            d.config_ = MiniJSON.Json.Deserialize("{\"moregame\": \"2\", \"interad\": 0, \"Review\": -1}") as Dictionary<string, object>;
            Assert.Equal(new[] { true, false, false }, new[] { d.is_more_game_view_condition(4), d.is_interad_condition(3), d.is_review_game_count(-1) });
            // An empty config and a null config both turn all three rules off.
            foreach (var c in new[] { new Dictionary<string, object>(), null })
            {
                d.config_ = c;
                Assert.False(d.is_more_game_view_condition(5) || d.is_interad_condition(3) || d.is_review_game_count(4));
            }
        }
    }
}
