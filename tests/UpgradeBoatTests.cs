/*
 * Covers the lobby's upgrade tabs, the boat list, and the forced and ad-paid upgrades by pressing
 * UI methods on a Game. It then reads both the visible texts and the saved UserInfo values. The
 * path helpers find children by name under the upgrade panel or the boat selector, so a renamed
 * child throws at the lookup rather than failing an assertion. RunAndCollect plays a whole run and
 * waits until the lobby is back and any level-up presentation has ended, which the boat-list and
 * offer checks need first. Relaunching inside a test checks that levels, gold and choices were
 * saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeBoatTests
{
    static UserInfo User { get { return JsonDataMgr.inst_.user_; } }
    static Transform UpUi { get { return InGameUIMgr.inst_.up_contents.transform; } }
    static Transform List { get { return InGameUIMgr.inst_.boat_selector.transform; } }
    static string Txt(Transform root, string path) { return root.Find(path).GetComponent<Text>().text; }
    static bool On(Transform root, string path) { return root.Find(path).gameObject.activeSelf; }
    /// <summary>
    /// An upgrade counts as available only when the button is enabled and its disable overlay is
    /// hidden. Either one alone makes this false.
    /// </summary>
    static bool UpgradeEnabled { get { return UpUi.Find("btn_upgrade").GetComponent<Button>().enabled && !On(UpUi, "btn_upgrade/upgrade_disable"); } }
    /// <summary>
    /// Cell(i) is the i-th child under SelectWindow/Items. In the press commands, BoatItemUIData#1
    /// is the first cell, so Cell(0) maps to #1 and to skin 1.
    /// </summary>
    static BoatItemUIData Cell(int i) { return List.Find("SelectWindow/Items").GetChild(i).GetComponent<BoatItemUIData>(); }

    static void AddGold(Game g, int gold)
    {
        // The cheat panel is opened before each gold press, because the add-gold button is pressed
        // through it.
        g.Do("press CheatUI.on_btn_cheat_open");
        g.Do("press CheatUI.on_btn_gold_add " + gold);
    }

    static void RunAndCollect(Game g)
    {
        g.Do("press InGameUIMgr.on_btn_start_play");
        // Four taps, 1.5 s apart, fill the run before the result screen is awaited.
        for (int i = 0; i < 4; i++) { g.Do("wait 1.5"); g.Do("tap"); }   // four gears, as README's session
        Assert.True(g.WaitFor(() => InGameUIMgr.inst_.transform.Find("Result").gameObject.activeSelf));
        g.Do("press ResultUI.on_btn_gold_get");
        // Waiting for the level-up presentation to finish matters because it can open the boat
        // list or change the upgrade offers after the state is already ready.
        Assert.True(g.WaitFor(() => g.State == eGameState.kReady && !ObjectMgr.inst_.level_produce_.is_levelup_produceing));
    }

    [Fact]
    public void an_upgrade_spends_the_cost_raises_the_level_saves_and_recalculates_the_run_stats()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            Assert.Equal("Speed [0]", Txt(UpUi, "txt_desc_main"));
            g.Do("press UpgradeContentsUI.on_btn_tab 3");
            // Tab 3 is offline rewards: at level 0 it costs 100 and would raise gold per hour from
            // 60 to 100.
            Assert.Equal("Offline rewards [0]", Txt(UpUi, "txt_desc_main"));
            Assert.Equal("100", Txt(UpUi, "btn_upgrade/upgrade_cost"));
            Assert.Equal("Gold per hour 60 -> 100", Txt(UpUi, "txt_desc_opt"));
            AddGold(g, 1000);
            g.Do("press UpgradeContentsUI.on_btn_tab 0");
            Assert.True(UpgradeEnabled);
            g.Log();
            g.Do("press UpgradeContentsUI.on_btn_contents_lv_up");
            Assert.NotNull(InGameMgr.inst_.boat.transform.Find("upgrade_effect(Clone)"));
            g.Do("wait 2");
            // The first speed level costs 80, so 1000 - 80 = 920. Speed acceleration becomes 3.15
            // and the rotate range 22, and the next level costs 200.
            Assert.Equal(920, User.gold);
            Assert.Equal(1, User.speed_lv);
            Assert.Equal(3.15f, User.speed_accel_);
            Assert.Equal(22f, User.random_rotate_range_);
            Assert.Equal("Speed [1]", Txt(UpUi, "txt_desc_main"));
            Assert.Equal("200", Txt(UpUi, "btn_upgrade/upgrade_cost"));
            // The gold label in the top panel must show the same 920 as the save.
            Assert.Equal("920", Txt(InGameUIMgr.inst_.transform, "TopPannel/gold_label/txt_gold"));
            Assert.Contains("[sound] play Sound/Upgrade", g.Log());

            g.Launch();
            g.ToLobby();
            Assert.Equal(1, User.speed_lv);
            Assert.Equal(920, User.gold);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void boat_list_shows_owned_and_locked_boats_and_choosing_one_saves_it_and_puts_it_on_the_boat()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            Transform cam = ObjectMgr.inst_.cam_script_.transform.Find("CamPivot/Main Camera");
            g.Do("press BoatSelectUI.on_btn_open_ui");
            g.Do("wait 1");
            // After one second the window has slid fully in to y 0 and the player is at level 1
            // with a 0% gold bonus.
            Assert.Equal(0f, List.Find("SelectWindow").localPosition.y, 2);
            Assert.Equal("1", Txt(List, "level_info/txt_level"));
            Assert.Equal("Gold bonus +0%", Txt(List, "level_info/txt_currency"));
            Assert.Equal("Classic", Txt(Cell(0).transform, "txt_desc"));
            // Locked cells show the level that unlocks them, one more than the cell index. For
            // example, Cell(1) needs level 2 and Cell(8) needs level 9.
            Assert.Equal("LEVEL 2", Txt(Cell(1).transform, "txt_desc"));
            Assert.Equal("LEVEL 9", Txt(Cell(8).transform, "txt_desc"));
            Assert.True(On(Cell(0).transform, "equip"));
            // In select mode the camera is detached from its pivot. Closing the list has to put it
            // back, which the closing test checks.
            Assert.Null(cam.parent);   // the camera in select mode
            g.Do("press BoatSelectUI.on_btn_open_ui");

            RunAndCollect(g);   // passes level 1: Speedy is unlocked, shown and chosen, the list opens
            Assert.True(InGameUIMgr.inst_.boat_selector.is_opened);
            Assert.Equal("Speedy", Txt(Cell(1).transform, "txt_desc"));
            // Reaching level 2 unlocks the second boat and selects it as skin 2, so the boat model
            // becomes boat_02.
            Assert.Equal(2, JsonDataMgr.inst_.game_.select_skin);
            Assert.Equal("boat_02(Clone)", InGameMgr.inst_.boat.boat_ani.gameObject.name);
            g.Do("press BoatItemUIData#1.on_btn_selected_self");
            // Only one cell carries the equip mark at a time, and switching the skin also swaps
            // the boat model at once.
            Assert.True(On(Cell(0).transform, "equip"));
            Assert.False(On(Cell(1).transform, "equip"));
            Assert.Equal("boat_01(Clone)", InGameMgr.inst_.boat.boat_ani.gameObject.name);
            g.Do("press BoatItemUIData#2.on_btn_selected_self");
            Assert.False(On(Cell(0).transform, "equip"));
            Assert.True(On(Cell(1).transform, "equip"));

            g.Launch();
            g.ToLobby();
            Assert.Equal(2, JsonDataMgr.inst_.game_.select_skin);
            Assert.Equal("boat_02(Clone)", InGameMgr.inst_.boat.boat_ani.gameObject.name);

            // the fourth boat, on the second of four rows, scrolls the list a third of the way; the list
            // reopened while it slides shut stays open
            g.Do("press CheatUI.on_btn_cheat_open");
            // Three level-ups from level 2 bring the fourth boat within reach of BoatItemUIData#4.
            g.Do("press CheatUI.on_btn_level_up 3");
            g.Do("press BoatSelectUI.on_btn_open_ui");
            g.Do("press BoatItemUIData#4.on_btn_selected_self");
            g.Do("wait 1");
            g.Do("press BoatSelectUI.on_btn_open_ui");
            g.Do("wait 0.1");
            g.Do("press BoatSelectUI.on_btn_open_ui");
            g.Do("wait 1");
            // The fourth boat sits on row 2 of 4. Scrolling to it moves a third of the way down,
            // and with 1 meaning the top, 1 - 1/3 = 2/3.
            Assert.Equal(2f / 3f, List.Find("SelectWindow").GetComponent<ScrollRect>().verticalNormalizedPosition, 3);
            Assert.True(On(List, "SelectWindow"));
            Assert.Equal(0f, List.Find("SelectWindow").localPosition.y, 2);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void upgrade_is_refused_without_enough_gold_and_at_the_last_row()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            AddGold(g, 79);
            // The first speed level costs 80, so 79 gold leaves the button disabled and the press
            // below changes neither gold nor level.
            g.Do("press UpgradeContentsUI.on_btn_tab 0");   // speed costs 80
            Assert.False(UpgradeEnabled);
            g.Do("press UpgradeContentsUI.on_btn_contents_lv_up");
            Assert.Equal(79, User.gold);
            Assert.Equal(0, User.speed_lv);

            // 7330 is the sum of the ten speed costs, so ten upgrades end with exactly 0 gold.
            AddGold(g, 7330 - 79);   // the ten costs of the speed table: exactly up to the last row
            for (int i = 0; i < 10; i++)
            {
                // The tab is pressed again before each upgrade, so the cost and button state shown
                // are refreshed for the new level.
                g.Do("press UpgradeContentsUI.on_btn_tab 0");
                Assert.True(UpgradeEnabled);
                g.Do("press UpgradeContentsUI.on_btn_contents_lv_up");
            }
            Assert.Equal(0, User.gold);
            Assert.Equal(10, User.speed_lv);
            // Reaching level 10 unlocks the achievement.
            Assert.Contains("[achievement] unlock ACHIEVEMENT_ID_CONTENT_LV_10", g.Log());
            AddGold(g, 1000);
            g.Do("press UpgradeContentsUI.on_btn_tab 0");
            Assert.Equal("Speed [10]", Txt(UpUi, "txt_desc_main"));
            // At level 10 the option text reads MAX and the button stays disabled even with 1000
            // gold, and pressing it spends nothing.
            Assert.Equal("MAX", Txt(UpUi, "txt_desc_opt"));
            Assert.False(UpgradeEnabled);
            g.Do("press UpgradeContentsUI.on_btn_contents_lv_up");
            Assert.Equal(1000, User.gold);
            Assert.Equal(10, User.speed_lv);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void forced_boost_prompt_upgrades_boost_and_every_third_full_run_offers_one_ad_upgrade()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            RunAndCollect(g);
            // The first run's level-up opened the boat list, and the forced boost prompt is only
            // checked two seconds after the list is closed.
            g.Do("press BoatSelectUI.on_btn_open_ui");   // the level-up opened the list; close it
            g.Do("wait 2");
            ForceBoostUpgradeUI force = InGameUIMgr.inst_.force_upgrade_ui;
            Assert.True(force.is_open);
            Assert.Equal("Boost [0]", force.transform.Find("txt_force_title").GetComponent<Text>().text);
            long gold = User.gold;
            g.Do("press ForceBoostUpgradeUI.on_btn_force_boost_upgrade");
            Assert.False(force.is_open);
            Assert.Equal(1, User.boost_lv);
            // The forced boost upgrade costs 50 gold and raises the boost time to 1.1 seconds. The
            // prompt must not reopen after another two seconds.
            Assert.Equal(gold - 50, User.gold);
            Assert.Equal(1.1f, User.boost_sec_);
            g.Do("wait 2");
            Assert.False(force.is_open);

            RunAndCollect(g);
            Assert.False(On(UpUi, "btn_upgrade_ads"));
            // After the second run no tab shows the ad button or its marker, which sits on the
            // first four children of the panel.
            for (int i = 0; i < 4; i++) Assert.False(On(UpUi.GetChild(i), "ads_marker"));
            RunAndCollect(g);   // the third full run
            // Each tab is opened in turn, and exactly one of the four may show the ad upgrade
            // button after the third full run.
            int offered = -1, count = 0;
            for (int i = 0; i < 4; i++)
            {
                g.Do("press UpgradeContentsUI.on_btn_tab " + i);
                if (On(UpUi, "btn_upgrade_ads")) { offered = i; count++; }
            }
            Assert.Equal(1, count);
            int[] before = { User.speed_lv, User.boost_lv, User.bounce_lv, User.offline_lv };
            gold = User.gold;
            g.Do("press UpgradeContentsUI.on_btn_tab " + offered);
            g.Log();
            g.Do("press UpgradeContentsUI.on_btn_ads_contents_lv_up");
            Assert.Contains("[ads] rewarded video watched to the end", g.Log());
            int[] after = { User.speed_lv, User.boost_lv, User.bounce_lv, User.offline_lv };
            // The ad upgrade raises only the offered stat by one level and leaves gold unchanged.
            for (int i = 0; i < 4; i++) Assert.Equal(before[i] + (i == offered ? 1 : 0), after[i]);
            Assert.Equal(gold, User.gold);
            Assert.False(On(UpUi, "btn_upgrade_ads"));

            // Three more runs make the sixth full run, which must bring a new offer.
            for (int i = 0; i < 3; i++) RunAndCollect(g);   // a new offer, then its stat bought to the cap
            // Steps through the tabs until the ad button appears. The assertion below fails if
            // none of the four shows it.
            for (offered = 0; offered < 4 && !On(UpUi, "btn_upgrade_ads"); offered++) g.Do("press UpgradeContentsUI.on_btn_tab " + offered);
            Assert.True(On(UpUi, "btn_upgrade_ads"));
            AddGold(g, 10000000);
            while (UpgradeEnabled) g.Do("press UpgradeContentsUI.on_btn_contents_lv_up");
            Assert.False(On(UpUi, "btn_upgrade_ads"));   // a capped stat keeps no ad offer
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void random_saves_minus_one_and_unmarks_the_boats_and_a_locked_boat_cannot_be_chosen()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            g.Do("press BoatSelectUI.on_btn_open_ui");
            g.Do("press BoatRandomUIData.on_btn_selected_self");
            // The random choice is saved as skin -1 and moves the equip mark from the cells to the
            // random entry.
            Assert.Equal(-1, JsonDataMgr.inst_.game_.select_skin);
            Assert.True(On(List, "SelectWindow/BoatRandom/equip"));
            Assert.False(On(Cell(0).transform, "equip"));
            GameObject boat = InGameMgr.inst_.boat.boat_ani.gameObject;
            // Cell(2) needs level 3 and the player is at level 1, so this call must change neither
            // the saved skin nor the boat object, nor the marks.
            Cell(2).on_btn_selected_self();   // locked
            Assert.Equal(-1, JsonDataMgr.inst_.game_.select_skin);
            Assert.Same(boat, InGameMgr.inst_.boat.boat_ani.gameObject);
            Assert.False(On(Cell(2).transform, "equip"));
            Assert.True(On(List, "SelectWindow/BoatRandom/equip"));
            Cell(0).on_btn_selected_self();
            Assert.Equal(1, JsonDataMgr.inst_.game_.select_skin);
            Assert.False(On(List, "SelectWindow/BoatRandom/equip"));
            // Random is chosen again just before the relaunch, so the next session must read -1
            // from the save.
            g.Do("press BoatRandomUIData.on_btn_selected_self");
            g.Launch();
            g.ToLobby();
            Assert.Equal(-1, JsonDataMgr.inst_.game_.select_skin);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    /// <summary>
    /// The list must close the same way whether the open button is pressed again, the back key is
    /// sent or the screen is tapped.
    /// </summary>
    [Theory]
    [InlineData("press BoatSelectUI.on_btn_open_ui")]
    [InlineData("back")]
    [InlineData("tap")]
    public void the_list_closes_by_its_button_the_back_key_or_a_tap_and_the_camera_comes_back(string close)
    {
        using (var g = new Game())
        {
            g.ToLobby();
            Transform ui = InGameUIMgr.inst_.transform, pivot = ObjectMgr.inst_.cam_script_.transform.Find("CamPivot"), cam = pivot.Find("Main Camera");
            g.Do("press BoatSelectUI.on_btn_open_ui");
            g.Do("wait 1");
            Assert.True(On(List, "SelectWindow"));
            // While the list is open the camera sits at the select-mode position and the lobby's
            // upgrade panel and start button are hidden.
            Assert.Equal(Setup.inst_.SELECT_MODE_POS, cam.localPosition);
            Assert.False(On(ui, "UpgradeContents"));
            Assert.False(On(ui, "LobbyContents/BtnStart"));
            g.Do(close);
            g.Do("wait 1");
            Assert.False(InGameUIMgr.inst_.boat_selector.is_opened);
            Assert.False(On(List, "SelectWindow"));
            Assert.False(On(List, "level_info"));
            // Closing puts the camera back under its pivot with zero local position and no
            // rotation, and shows the lobby controls again.
            Assert.Same(pivot, cam.parent);
            Assert.Equal(Vector3.zero, cam.localPosition);
            Assert.True(Quaternion.identity == cam.localRotation);
            Assert.True(On(ui, "UpgradeContents"));
            Assert.True(On(ui, "LobbyContents/BtnStart"));
            g.Do("back");   // the list is closed: the back key asks to quit and leaves the list shut
            Assert.False(InGameUIMgr.inst_.boat_selector.is_opened);
            Assert.True(On(ui, "QuitDlg"));
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void new_boat_marks_stay_through_the_unlocking_game_and_clear_on_a_later_one()
    {
        using (var g = new Game())
        {
            g.ToLobby();
            RunAndCollect(g);   // unlocks Speedy
            // The run that unlocks the boat leaves a new mark on both the list button and the
            // boat's cell.
            Assert.True(On(List, "new_btn_mark"));
            Assert.True(On(Cell(1).transform, "new_boat"));
            g.Do("press BoatSelectUI.on_btn_open_ui");
            // The list is closed and another run is played, after which both new marks must be
            // gone.
            RunAndCollect(g);
            Assert.False(On(List, "new_btn_mark"));
            Assert.False(On(Cell(1).transform, "new_boat"));
            Assert.Equal(0, Host.ErrorCount);
        }
    }
}
