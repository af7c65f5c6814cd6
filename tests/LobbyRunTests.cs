/*
 * Plays the lobby and whole runs through the Game harness, steering only by typed commands (wait,
 * tap, press, drag, show) and reading back scene objects, the save and the printed log. Small
 * helpers find objects by name, list a transform's direct children and count log lines. Two
 * routines cover the common paths: a run wrecked by never tapping, and a run tapped in the perfect
 * band at fixed times. Timings assume 50 frames a second, the rate WaitFor uses to turn seconds
 * into frames.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyRunTests
{
    /// <summary>
    /// Read anew on every use, because Launch clears InGameMgr.inst_ and the relaunch makes a new
    /// boat.
    /// </summary>
    static BoatController Boat { get { return InGameMgr.inst_.boat; } }
    static Transform Find(Component _root, string _name) { return Util.find_game_object(_root.gameObject, _name).transform; }
    /// <summary>
    /// Uses the transform's own enumerator, which walks a copy of the child list taken when
    /// enumeration starts, so only direct children are returned.
    /// </summary>
    static IEnumerable<Transform> Children(Component _c) { foreach (Transform t in _c.transform) yield return t; }
    /// <summary>
    /// Road pieces are the road manager's direct children that carry a RoadPariticlsUpdator, in
    /// child-list order; the distance marker and other children are left out.
    /// </summary>
    static List<Transform> RoadPieces() { return Children(InGameMgr.inst_.road_mgr).Where(t => t.GetComponent<RoadPariticlsUpdator>()).ToList(); }
    /// <summary>
    /// Counts the log lines that contain the text, so a message printed twice counts 2.
    /// </summary>
    static int Lines(string _log, string _part) { return _log.Split('\n').Count(l => l.Contains(_part)); }

    // A run without taps (the gauge runs empty), its result collected, back in the lobby.
    static void WreckRunAndCollect(Game g, GameObject _never_shown = null)
    {
        g.Do("press InGameUIMgr.on_btn_start_play");
        // WaitFor evaluates the condition before every frame and once after its loop, so the
        // assertion inside checks on each frame that the given object never became active. A null
        // object makes the && give false. Three seconds is 150 frames.
        Assert.True(g.WaitFor(() => { Assert.False(_never_shown && _never_shown.activeInHierarchy); return g.State == eGameState.kResult; }, 3f));
        // 1.6 s pass on the result screen before its gold button is pressed; the lobby must then
        // be back within 5 s.
        g.Do("wait 1.6");
        g.Do("press ResultUI.on_btn_gold_get");
        Assert.True(g.WaitFor(() => g.State == eGameState.kReady, 5f));
    }

    // Taps each gear in the perfect band (a gauge restarts when the boost ends).
    static void PerfectTaps(Game g, string _first_wait = "wait 1.4")
    {
        g.Do(_first_wait);
        g.Do("tap");
        // At most ten taps in all. The loop stops as soon as the state leaves kPlay, which after
        // the fourth gear is kInputEnd.
        for (int i = 0; i < 9 && g.State == eGameState.kPlay; i++) { g.Do("wait 2.2"); g.Do("tap"); }
    }

    [Fact]
    public void lobby_shows_saved_skin_best_marker_road_music_banner_top_panel_and_boost_prompt_after_a_run()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            string log = g.Log();
            Assert.Contains("[ads] banner shown", log);
            Assert.Contains("[sound] play Sound/Lobby_Seaside (loop", log);
            // Three road pieces start 200 apart, at z 0, 200 and 400.
            Assert.Equal(new[] { 0f, 200f, 400f }, RoadPieces().Select(r => r.localPosition.z));
            Assert.Equal("boat_01(Clone)", Boat.boat_ani.name);
            // show prints the current UI texts; at the start the level-up distance reads 150M.
            Assert.Contains("text txt_lv_up_dist: 150M", g.Do("show"));

            WreckRunAndCollect(g);
            g.Do("wait 1.1");
            Assert.True(InGameUIMgr.inst_.force_upgrade_ui.is_open);

            // The skin is changed in the save and written to disk, so only the next launch can
            // wear it.
            GameSaveInfo save = JsonDataMgr.inst_.game_;
            save.add_skin(3);
            save.select_skin = 3;
            save.save_game_info();
            // The best distance after the wrecked run, read before Launch because the relaunch
            // reads it back from the same folder.
            float best = JsonDataMgr.inst_.user_.best_dist;
            g.Launch();
            g.ToLobby();
            g.Do("wait 1.1");
            Assert.Equal("boat_03(Clone)", Boat.boat_ani.name);
            Transform marker = Children(InGameMgr.inst_.road_mgr).Single(t => t.name == "dist_marker(Clone)");
            // The marker sits on the road exactly at the best distance, compared as floats.
            Assert.Equal(best, marker.localPosition.z);
            Assert.True(Find(marker, "best").gameObject.activeSelf);
            string show = g.Do("show");
            // The format {0:0} rounds the best distance to a whole number, as the UI shows it:
            // 87.6 gives 88M.
            foreach (string s in new[] { "text txt_gold: 100", "text txt_best_dist: {0:0}M", "mesh font: {0:0}M" })
                Assert.Contains(string.Format(s, best), show);
            Assert.False(InGameUIMgr.inst_.force_upgrade_ui.is_open);   // no run finished in this launch
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void a_run_tapped_in_the_perfect_band_reaches_the_board_flies_lands_and_arrives()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            // Called directly instead of through press, so the state can be seen before any frame
            // runs: kStart now, then kPlay after one frame.
            InGameUIMgr.inst_.on_btn_start_play();
            Assert.Equal(eGameState.kStart, g.State);
            Host.Frame();
            Assert.Equal(eGameState.kPlay, g.State);
            Assert.Contains("text txt_gear_info: 0/4", g.Do("show"));
            PerfectTaps(g);
            string log = g.Log();
            Assert.Contains("[sound] play Sound/Start", log);
            // Four gears, each graded kPerfect, after which the state is kInputEnd and PerfectTaps
            // stops tapping.
            Assert.Equal(4, Lines(log, "GearGrade=kPerfect"));
            Assert.Contains("text txt_gear_info: 4/4", g.Do("show"));
            Assert.Equal(eGameState.kInputEnd, g.State);

            JumpBoardData board = ObjectMgr.inst_.jump_board_;
            Assert.False(board.active_self);   // the last boost still runs
            float speed = 0f;
            // speed keeps the boat speed from the last evaluation, the one that found the board
            // active, because WaitFor checks the condition once more after its loop.
            Assert.True(g.WaitFor(() => { speed = Boat.cur_speed; return board.active_self; }, 3f));
            // The board appears 19 to 20 units ahead of the boat in local z.
            Assert.InRange(board.transform.localPosition.z - Boat.transform.localPosition.z, 19f, 20f);
            Assert.True(speed < 60f && Find(board, "collision").gameObject.activeSelf);

            Assert.True(g.WaitFor(() => g.State == eGameState.kResult, 40f));
            log = g.Log();
            foreach (string s in new[] { "play Sound/Jump", "play Sound/Air_wind", "play Sound/Bounce", "Game_Landing", "GameoverReason=Arrive" })
                Assert.Contains(s, log);
            Assert.True(Boat.total_move > 200f);   // counted across the rebase
            // The format {0:0} rounds total_move to the whole metres the UI shows.
            Assert.Contains(string.Format("text txt_cur_dist: {0:0}M", Boat.total_move), g.Do("show"));
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Theory]
    [InlineData("0.5", eInputResult.kOk, 1f, false, 0f)]
    [InlineData("1.0", eInputResult.kGood, 1.5f, false, -1f)]
    [InlineData("1.4", eInputResult.kPerfect, 2f, true, -2f)]
    [InlineData("1.7", eInputResult.kCrazy, 3f, true, -3f)]
    public void A_tap_is_graded_by_the_gauge_bands_with_boost_effect_turbo_and_zoom(string _wait, eInputResult _grade, float _boost, bool _turbo, float _zoom)
    {
        using (var g = new Game())
        {
            g.ToLobby();
            g.Do("press InGameUIMgr.on_btn_start_play");
            // The wait before the tap picks the band: 0.5 s grades kOk, 1.0 kGood, 1.4 kPerfect
            // and 1.7 kCrazy, as the rows above give.
            g.Do("wait " + _wait);
            // Clears the log, so only the tap's own output is checked.
            g.Log();
            g.Do("tap");
            string log = g.Log();
            Assert.Contains("GearGrade=" + _grade, log);
            Assert.Equal(_turbo, log.Contains("play Sound/Turbo"));
            Assert.Equal(_boost, Boat.cur_boost);
            // The effect child is named after the grade without its leading k, in lower case:
            // kPerfect looks for perfect.
            Assert.True(Find(Boat, _grade.ToString().Substring(1).ToLowerInvariant()).gameObject.activeSelf);   // its effect

            float z = Boat.transform.localPosition.z;
            Host.Frame();
            // One frame moves the boat cur_speed × 0.02 × boost. For cur_speed 30 and boost 2 the
            // step is 1.2, and 1.2 / (30 × 0.02) gives back 2, checked to 2 decimal places.
            Assert.Equal(_boost, (Boat.transform.localPosition.z - z) / (Boat.cur_speed * 0.02f), 2);
            g.Do("wait 0.4");
            // 0.4 s later the main camera has moved to the grade's zoom, within 0.5.
            Assert.Equal(_zoom, Find(ObjectMgr.inst_.cam_script_, "Main Camera").localPosition.z, 0.5f);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void An_empty_gauge_wrecks_the_boat_and_ends_the_run_in_the_result_with_Destroy()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            g.Do("press InGameUIMgr.on_btn_start_play");
            // At 1.7 s the gauge is in the crazy band and the run still plays; one more second
            // with no tap empties it.
            g.Do("wait 1.7");
            Assert.Equal(eGameState.kPlay, g.State);
            g.Log();
            g.Do("wait 1");
            Assert.Equal(eGameState.kResult, g.State);
            string log = g.Log();
            // The newline right after [vibrate] requires that nothing else is printed on that
            // line.
            Assert.Contains("[vibrate]\n", log);
            Assert.Contains("play Sound/Break", log);
            Assert.Equal(1, Lines(log, "GameoverReason=Destroy"));
            Assert.False(Boat.gameObject.activeSelf);
            Assert.True(ObjectMgr.inst_.boat_destroy_.activeSelf);
            // The wreck is placed exactly where the boat stopped; Vector3.Equals compares each
            // component exactly.
            Assert.Equal(Boat.transform.localPosition, ObjectMgr.inst_.boat_destroy_.transform.localPosition);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void New_record_marker_shows_only_past_a_best_and_the_rebase_keeps_road_and_distance()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            // Found once and kept, since this test has no relaunch to replace the UI manager.
            GameObject record = Find(InGameUIMgr.inst_, "NewRecord").gameObject;
            WreckRunAndCollect(g, record);   // no best before this run: never shown
            float best = JsonDataMgr.inst_.user_.best_dist;

            g.Do("press InGameUIMgr.on_btn_start_play");
            // WaitFor runs 69 frames (1.38 s) and finds the marker still hidden. With the 0.02 s
            // first wait below, the first tap comes at 70 frames, the same 1.4 s as in the other
            // perfect runs.
            Assert.False(g.WaitFor(() => record.activeInHierarchy, 1.38f));   // still short of the best
            PerfectTaps(g, "wait 0.02");
            Assert.True(record.activeInHierarchy && Boat.total_move > best);
            // The pieces before the rebase, kept to compare with the pieces after it.
            List<Transform> road = RoadPieces();
            // A rebase shifts the boat back: the total distance is past 200 while the local z is
            // below 200.
            Assert.True(g.WaitFor(() => Boat.total_move > 200f && Boat.transform.localPosition.z < 200f, 10f));
            // After the one shift, total_move equals the local z plus 200: a z of 15 goes with a
            // total of 215.
            Assert.Equal(Boat.total_move, Boat.transform.localPosition.z + 200f, 3);
            Assert.Equal(new[] { 0f, 200f, 400f }, RoadPieces().Select(r => r.localPosition.z));
            // A destroyed piece compares equal to null through Unity's == on objects, so road[0]
            // == null holds once the first piece is gone.
            Assert.True(road.Skip(1).SequenceEqual(RoadPieces().Take(2)) && road[0] == null);   // the passed piece went
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Water_landings_splash_smaller_each_time_and_only_a_level_one_pays_bonus_gold(bool _level)
    {
        using (var g = new Game())
        {
            g.ToLobby();
            g.Do("press InGameUIMgr.on_btn_start_play");
            PerfectTaps(g);
            Assert.True(g.WaitFor(() => ObjectMgr.inst_.jump_board_.active_self, 3f));
            g.Do("drag 0 -300");   // on the water, below height 2: no rotation
            Assert.Equal(Quaternion.identity, Boat.transform.localRotation);
            // Gold before the landings and the bonus one balanced landing pays, kept to check the
            // total at the end.
            long gold = JsonDataMgr.inst_.user_.gold, bonus = Formula.balance_landing_bonus();
            // The water's material is read every frame to spot the flash of the bounce-balance
            // colour.
            Material water = Find(Object.FindObjectOfType<BoatButtom>(), "water").GetComponent<MeshRenderer>().material;
            Color f = Setup.inst_.BOUNCE_BALANCE_COLOR;
            var splashes = new List<EffectData>();
            bool coin = false, flash = false, tilted = false;
            float px = float.NaN, pz = 0f;
            // Up to 3000 frames (60 s) while the state stays kInputEnd.
            for (int i = 0; i < 3000 && g.State == eGameState.kInputEnd; i++)
            {
                // The boat's x angle and its model's z angle, mapped by the Util helper, sampled
                // each frame.
                float x = Util.make_rotate_360_to_180_degree(Boat.transform.localEulerAngles.x);
                float z = Util.make_rotate_360_to_180_degree(Boat.boat_ani.transform.localEulerAngles.z);
                // Above 2.1 in local y the boat counts as airborne for the steering below.
                bool air = Boat.transform.localPosition.y > 2.1f;
                if (air && !_level && !tilted) { g.Do("drag 0 -150"); tilted = true; }   // nose down
                else if (air && _level && !float.IsNaN(px) && (x != px || z != pz))   // a player stopping its turning
                    g.Do(string.Format(CultureInfo.InvariantCulture, "drag {0} {1}", (z - pz) / 0.006f, -(x - px) / 0.006f));
                else Host.Frame();
                // px starts as NaN, so the level case steers only from the second frame on, once a
                // previous angle exists. The drag sizes are the angle changes divided by 0.006: a
                // z change of 0.3 gives a drag of 50.
                px = x; pz = z;
                // Except keeps only the splashes not seen before, so each effect instance is
                // recorded once, in the order it appeared.
                splashes.AddRange(Object.FindObjectsOfType<EffectData>().Where(e => e.name == "effect_jump00(Clone)").Except(splashes));
                coin |= Children(Boat).Any(e => e.name == "coin_effect02(Clone)");
                Color c = water.GetColor("_Color");
                // The water counts as flashing when its colour is within 0.3 of the balance
                // colour, summed over red, green and blue.
                flash |= Mathf.Abs(c.r - f.r) + Mathf.Abs(c.g - f.g) + Mathf.Abs(c.b - f.b) < 0.3f;
            }
            string log = g.Log();
            // Each water landing splashes smaller: scales 1, then 0.7, then 0.6, rounded to 2
            // decimals.
            Assert.Equal(new[] { 1f, 0.7f, 0.6f }, splashes.Take(3).Select(e => (float)System.Math.Round(e.transform.localScale.x, 2)));
            Assert.Contains("play Sound/Bounce (vol 0.30)", log);
            int paid = Lines(log, "LandingGrade=Balance");
            // Level flights are paid for two balanced landings, nose-down flights for none.
            Assert.Equal(_level ? 2 : 0, paid);
            Assert.Equal(!_level, log.Contains("LandingGrade=Falied"));
            // Gold grows by the bonus once for each paid landing: a bonus of 20 and 2 landings add
            // 40.
            Assert.Equal(gold + paid * bonus, JsonDataMgr.inst_.user_.gold);
            Assert.True(coin == _level && flash == _level);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Theory]
    [InlineData(1, 0L, false)]
    [InlineData(0, -50L, false)]   // gold 50: not above the first boost cost
    public void Boost_prompt_needs_a_finished_run_boost_level_0_and_gold_above_the_first_cost(int _boost_lv, long _gold_change, bool _shown)
    {
        using (var g = new Game())
        {
            g.ToLobby();
            // Set before the run, so the lobby's check after the run sees this boost level.
            JsonDataMgr.inst_.user_.boost_lv = _boost_lv;
            WreckRunAndCollect(g);
            JsonDataMgr.inst_.user_.add_gold(_gold_change);   // before the lobby's first check
            g.Do("wait 1.1");
            // Neither row shows the prompt: one has boost level 1, the other leaves only 50 gold.
            Assert.Equal(_shown, InGameUIMgr.inst_.force_upgrade_ui.is_open);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void Random_skin_choice_wears_an_owned_skin_picked_anew_each_launch()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            GameSaveInfo save = JsonDataMgr.inst_.game_;
            save.add_skin(4);
            save.add_skin(7);
            // A select_skin of -1 asks for the random choice.
            save.select_skin = -1;
            save.save_game_info();
            var worn = new HashSet<string>();
            // Ten launches on the same folder, each picking a skin again.
            for (int i = 0; i < 10; i++)
            {
                g.Launch();
                g.ToLobby();
                worn.Add(Boat.boat_ani.name);
            }
            // Every skin worn is an owned one: the starting boat_01 or the added 4 and 7.
            Assert.Subset(new HashSet<string> { "boat_01(Clone)", "boat_04(Clone)", "boat_07(Clone)" }, worn);
            Assert.True(worn.Count > 1 && Host.ErrorCount == 0);   // owned ones only, not always the same
        }
    }
}
