/*
 * Runs a single game session as a state machine, and is reachable through the static inst_. Awake
 * sets the singleton and starts the data manager and Facebook SDK. Start preloads the boat, water
 * plane, road, effects and skins, then enters kLoading. Update dispatches to a per-state update,
 * and change_state runs the entry handler for the new state. Around a run it handles rewards,
 * levels, skins, achievements, leaderboards, ads, analytics and offline gold saved across app
 * pauses in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class InGameMgr : MonoBehaviour 
{
	public static InGameMgr inst_ = null;
    private Coroutine offline_gold_check_run_ = null;

    private NativeVivrate vivrate_;

    void Awake() 
	{
        // Set before any other component's Start, so BalanceGuide and others can reach the boat
        // through inst_.
        inst_ = this;

        vivrate_ = gameObject.AddComponent<NativeVivrate>();

        // JsonDataMgr must exist before Start, because preloading reads road and skin data from
        // it.
        JsonDataMgr.create_instance();

        if (FB.IsInitialized == false)
            FB.Init();
    }
	
	void Start() 
	{
        //logo_intro 씬에서 Active 해놔서 여기서 풀어줘야 됨.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("in_game"));
        
        SoundManager.create_instance();
        
		// Preloading happens before the first state change, because the loading handler resets the
		// boat it creates.
		pre_cache_objects();

        change_state(eGameState.kLoading);
    }

	/// <summary>
	/// Forwards the landing balance ratio to the water plane.
	/// </summary>
	public void set_water_bounce_event(float _ratio) 
	{
		water_buttom_.on_water_bounce_event(_ratio);
	}

    public void vivrate()
    {
        // The user's vibration setting suppresses the call entirely.
        if (JsonDataMgr.inst_.game_.is_vivarate_off) {
            return;
        }

        vivrate_.Vibrate(1000);
    }
    //================================
    #region play data field
    [SerializeField]
    private RoadManager road_mgr_;

    /// <summary>
    /// Both are set in cache_boat. Nearly every state handler dereferences boat_, so cache_boat
    /// must run before the first change_state.
    /// </summary>
    private BoatController boat_;
    private BoatButtom water_buttom_;

    public RoadManager road_mgr {
        get { return (road_mgr_); }
    }

    public BoatController boat {
        get { return (boat_); }
    }

    /// <summary>
    /// kError until Start enters kLoading.
    /// </summary>
    eGameState game_state_ = eGameState.kError;
    public eGameState game_state {
        get { return (game_state_); }
    }

    //광고를 본 상태에서 Result 에서 더블로 돈을 받아왔는지 여부
    private bool is_double_reward_ = false;
    /// <summary>
    /// Write-only. update_reset_play reads it to skip the interstitial ad and then clears it.
    /// </summary>
    public bool set_double_reward 
    {
        set {
            is_double_reward_ = value;
        }
    }

    private bool is_banner_ad_show_ = false;

    //광고 본 플레이 카운트
    private int full_complete_cnt_ = 0;
    /// <summary>
    /// Counted up elsewhere. Once it reaches Setup.inst_.ADS_UPGRADE_PLAY_CNT, the ready state
    /// offers a random ad upgrade and resets it to 0.
    /// </summary>
    public int full_complete_cnt {
        get { return (full_complete_cnt_); }
        set { full_complete_cnt_ = value; }
    }

    //게임 플레이 수
    private int game_play_cnt_ = 0;
    /// <summary>
    /// Incremented on each reset after a result. Used for analytics, the forced upgrade check and
    /// the ad and review conditions.
    /// </summary>
    public int game_play_cnt {
        get { return (game_play_cnt_); }
    }
    #endregion
    //================================
    #region preloaded object control field
	private const string JUMP_BOARD = "Prefab/jump_board";

    private const string BOAT = "Prefab/boat/boat_root";
    private const string BOAT_BUTTOM = "Prefab/boat/boat_buttom";
    private const string BOAT_DESTROY = "Prefab/boat/boat_destroy";
    private const string BALANCE_GUIDE = "Prefab/balance_guide";
    private const string BOAT_SKIN_ATLAS = "Atlas/atlas_boat_icon";
    #endregion

    private void pre_cache_objects() 
    {
        // Order matters: cache_boat creates boat_, which cache_effect then uses as the parent for
        // the boat effects.
        ObjectMgr.inst_.precache_atlas(BOAT_SKIN_ATLAS);
        cache_boat();
        cache_road();
        cache_effect();
        
		create_boat_skin_items();
        
        SoundData.preacache_sound();
    }

    private void cache_boat() 
    {
        // Each prefab is cached, then one instance is made. The destroy effect and balance guide
        // instances are handed to ObjectMgr for other scripts to reach.
        ObjectMgr.inst_.cache_object(BOAT);
        ObjectMgr.inst_.cache_object(BOAT_BUTTOM);
        ObjectMgr.inst_.cache_object(BOAT_DESTROY);
        ObjectMgr.inst_.cache_object(BALANCE_GUIDE);


        GameObject obj_boat = ObjectMgr.inst_.instantiate_obj(null, BOAT);
        GameObject obj_buttom = ObjectMgr.inst_.instantiate_obj(null, BOAT_BUTTOM);
        ObjectMgr.inst_.boat_destroy_ = ObjectMgr.inst_.instantiate_obj(null, BOAT_DESTROY);
        ObjectMgr.inst_.balance_guide_ = ObjectMgr.inst_.instantiate_obj(null, BALANCE_GUIDE);

        //Boat 생성.

        obj_boat.transform.localPosition = Vector3.up;
        obj_boat.SetActive(true);
        obj_buttom.SetActive(true);

        ObjectMgr.inst_.cam_script_.set_boat(obj_boat.transform);

        // BoatController is added at runtime, not taken from the prefab. The water plane's
        // BoatButtom, by contrast, comes with its prefab.
        boat_ = obj_boat.AddComponent<BoatController>();
        water_buttom_ = obj_buttom.GetComponent<BoatButtom>();

        water_buttom_.set_boat(obj_boat.transform);

        //event System에 투입킄 이벜트 잡긐.
        UnityEngine.EventSystems.EventTrigger.Entry _event = new UnityEngine.EventSystems.EventTrigger.Entry();
        _event.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
        _event.callback.AddListener(
            (UnityEngine.EventSystems.BaseEventData data) => {
            boat_.on_boat_touch();
        }
        );
        ObjectMgr.inst_.tap_event_.triggers.Add(_event);
    }

    private void cache_road() 
    {
        // Each road row's prefab is cached and its name registered with the road manager, in row
        // order.
        int _road_cnt = JsonDataMgr.inst_.road_.JsonData_.Count;
        for (int i = 0; i < _road_cnt; ++i)
		{
			ObjectMgr.inst_.cache_object(JsonDataMgr.inst_.road_.Getprefab(i));

            road_mgr_.add_road_prefab_name(JsonDataMgr.inst_.road_.Getprefab(i));
		}

        ObjectMgr.inst_.cache_object(JUMP_BOARD);
        GameObject _obj_jump_board = ObjectMgr.inst_.instantiate_obj(null, JUMP_BOARD);
        ObjectMgr.inst_.jump_board_ = _obj_jump_board.GetComponent<JumpBoardData>();

        ObjectMgr.inst_.cache_object(Def.DIST_MARKER);
    }

    private void cache_effect() 
    {
        ObjectMgr.inst_.cache_object(Def.BOAT_EFF_1);
        ObjectMgr.inst_.cache_object(Def.BOOST_EFF_1);
        ObjectMgr.inst_.cache_object(Def.BOOST_EFF_2);
        ObjectMgr.inst_.cache_object(Def.BOOST_EFF_3);
        ObjectMgr.inst_.cache_object(Def.COIN_EFF_1_UI);
        ObjectMgr.inst_.cache_object(Def.COIN_EFF_2);
        ObjectMgr.inst_.cache_object(Def.BOAT_UPGRADE);
        ObjectMgr.inst_.cache_object(Def.LANDING_EFFECT);
        ObjectMgr.inst_.cache_object(Def.SKIN_ADD_EFF);

        // The level-up presentation object sits at the road manager's origin, and its LevelProduce
        // is stored for the reset state.
        GameObject _obj_level_up = ObjectMgr.inst_.instantiate_obj(road_mgr_.transform, Def.SKIN_ADD_EFF);
        _obj_level_up.transform.localPosition = Vector3.zero;
        ObjectMgr.inst_.level_produce_ = _obj_level_up.GetComponent<LevelProduce>();

        // The move and three boost effects are parented to the boat and passed to it to control.
        GameObject _move_eff = ObjectMgr.inst_.instantiate_obj(boat_.transform, Def.BOAT_EFF_1);
        GameObject _boost_eff1 = ObjectMgr.inst_.instantiate_obj(boat_.transform, Def.BOOST_EFF_1);
        GameObject _boost_eff2 = ObjectMgr.inst_.instantiate_obj(boat_.transform, Def.BOOST_EFF_2);
        GameObject _boost_eff3 = ObjectMgr.inst_.instantiate_obj(boat_.transform, Def.BOOST_EFF_3);

        boat_.attach_effects(_move_eff, _boost_eff1, _boost_eff2, _boost_eff3);
    }

    private void create_boat_skin_items() 
    {
        //진행중엔 어차피 설정 못하므로 캐시하지 말아보자.
        InGameUIMgr.inst_.boat_selector.initialize_skin_list();
    }

    // Update is called once per frame
    void Update() 
	{
		// Each frame runs only the update for the current state. kStart lasts exactly one frame
		// before moving to kPlay.
		switch (game_state_) {
		case eGameState.kLoading:
			update_loading();
			break;
		case eGameState.kReady:
			update_ready();
			break;
		case eGameState.kStart:
			update_start();
        break;
		case eGameState.kPlay:
			update_play();
			break;
		case eGameState.kInputEnd:
			update_input_end();
			break;
		case eGameState.kResult:
			update_result();
			break;
		case eGameState.kResetPlay:
			update_reset_play();
			break;
		}
	}

    /// <summary>
    /// The entry handler runs before game_state_ is assigned, so inside a handler game_state still
    /// reports the previous state. The assignment also happens for states with no matching case.
    /// </summary>
    public void change_state(eGameState _state) 
    {
        switch (_state) {
        case eGameState.kLoading:
                on_change_state_loading();
                break;

        case eGameState.kReady:
			on_change_state_ready();
            break;

        case eGameState.kStart:
			on_change_state_start();
			break;

        case eGameState.kPlay:
			on_change_state_play();
			break;

        case eGameState.kInputEnd:
			on_change_state_input_end();
			break;

        case eGameState.kResult:
			on_change_state_result();
			break;

        case eGameState.kResetPlay:
			on_change_state_reset_play();
			break;
        }

        game_state_ = _state;
    }

	private void update_loading() 
	{
		// Loading lasts a single frame. The intro scene is unloaded only if it is still loaded.
		change_state(eGameState.kReady);

        if (SceneManager.GetSceneByName("logo_intro").isLoaded) {
            SceneManager.UnloadSceneAsync("logo_intro");
        }

        if (JsonDataMgr.inst_.game_.is_ad_clear) {
            InGameUIMgr.inst_.up_contents.set_ad_clear_pos(true);
        }
	}

    private float next_tutorial_check_time_ = 0f;

    private void update_ready() 
    {
        boat_.on_update_ready();

        // The forced upgrade check runs once per real-time second, unaffected by time scale. It
        // fires only for a player who has already played, has no boost level, has no selector or
        // upgrade popup open, and has more gold than the first boost level costs.
        if (Time.realtimeSinceStartup > next_tutorial_check_time_)
        {
            next_tutorial_check_time_ = Time.realtimeSinceStartup + 1f;

            if (JsonDataMgr.inst_.user_.boost_lv <= 0
            && false == InGameUIMgr.inst_.boat_selector.is_opened
            && false == InGameUIMgr.inst_.force_upgrade_ui.is_open
            && 0 < game_play_cnt_
            && JsonDataMgr.inst_.lv_boost_.Getgold_cost(0) < JsonDataMgr.inst_.user_.gold
            ) 
            {
                InGameUIMgr.inst_.show_force_upgrade();
            }
        }
    }

    private List<int> lv_up_added_skins_ = new List<int>();

    private void update_start() 
	{
        change_state(eGameState.kPlay);
	}

    private void update_play() 
	{
        boat_.on_update_play();

        // A best distance of 0 means no record yet, so a first run never shows the new record
        // banner.
        if (0 != JsonDataMgr.inst_.user_.best_dist
        && JsonDataMgr.inst_.user_.best_dist < boat_.total_move
        ) {
            InGameUIMgr.inst_.show_new_record(true);
        }
	}

	private void update_input_end() 
    {
        boat_.on_update_input_end();

        if (0 != JsonDataMgr.inst_.user_.best_dist
        && JsonDataMgr.inst_.user_.best_dist < boat_.total_move
        ) {
            InGameUIMgr.inst_.show_new_record(true);
        }
    }

    private void update_result() 
    {
        
    }

    private void on_change_state_loading() 
    {
        // Resets the camera and boat. A best distance marker is placed on the road only if a best
        // exists. The offline gold check starts from here on launch.
        InGameUIMgr.inst_.on_loading_state();

        SoundManager.s_Inst.SetMute(JsonDataMgr.inst_.game_.is_sound_off);
        ObjectMgr.inst_.cam_script_.reset_game();
        boat_.reset_game();

        //유저의 비스트 거리 마커 생성.
        if (0f < JsonDataMgr.inst_.user_.best_dist)
        {
            road_mgr_.add_result_dist_marker(JsonDataMgr.inst_.user_.best_dist, true);
        }
        road_mgr_.on_load_game();

        StartCoroutine(check_offline_gold_reward());
    }

	private void on_change_state_ready() 
	{
        InGameUIMgr.inst_.on_ready_state();

        set_boat_skin();

        // Once enough full plays have accumulated, a random ad upgrade is offered and the counter
        // restarts.
        if (Setup.inst_.ADS_UPGRADE_PLAY_CNT <= full_complete_cnt_) {
            InGameUIMgr.inst_.up_contents.set_random_ads_upgrdade();

            full_complete_cnt_ = 0;
        }

        // Banner ads are shown only if the player has not cleared ads, a banner is loaded, and the
        // local flag is false.
        if (false == JsonDataMgr.inst_.game_.is_ad_clear
            && TORREREN_Helper.Instance.isBannerLoaded
            && false == is_banner_ad_show_
        ) {
            //Banner 사용가능한지 체크해서 사용
            TORREREN_Helper.Instance.SetVisibleBannerAds(true);
        }

        //Main menu로 돌아온 것이 아니면 BGM 시작
        if (string.IsNullOrEmpty(SoundManager.s_Inst._CurrBGM)) {
            SoundManager.s_Inst.PlayBGM("Sound/Lobby_Seaside", true);
        }

        Resources.UnloadUnusedAssets();
    }
    
	private void set_boat_skin() 
	{
        Vector3 _col_pos = Vector3.zero;
        Vector2 _col_size = Vector2.zero;
        float _height_offset = 0f;

        string _boat_rc_name = string.Empty;

        // A negative select_skin means no skin has been chosen yet, so a random one is used.
        int _selected_boat_id = JsonDataMgr.inst_.game_.select_skin;

        //0보다 작으면 처음 플레이 하는 놈.
        if (0 > _selected_boat_id) {
            _selected_boat_id = JsonDataMgr.inst_.game_.get_random_skin_id();
        }

        // On a failed lookup the error is logged, and set_boat still gets the empty name and zero
        // sizes.
        if (false == JsonDataMgr.inst_.get_boat_skin_data(_selected_boat_id, ref _boat_rc_name, ref _col_pos, ref _col_size, ref _height_offset)) {
            Debug.LogErrorFormat("Boat Skin Not Found! - {0}", _selected_boat_id);
        }

		boat_.set_boat(_boat_rc_name, _col_pos, _col_size, _height_offset);
	}

    private void on_change_state_start() 
    {
        InGameUIMgr.inst_.on_start_state();

        boat_.on_start_game();

        SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Start", false, 0.6f);

        // Logs the start with the selected skin, plus an extra first-game event on the first run.
        TORREREN_Helper.Instance.FA_LogEvent("Game_Start", "Game_Start"
            , JsonDataMgr.inst_.game_.select_skin.ToString());

        Dictionary<string, object> dic = new Dictionary<string, object>();//이벤트의 파라미터
        dic["Skin"] = JsonDataMgr.inst_.game_.select_skin.ToString();
        dic["Count"] = game_play_cnt_;
        FB.LogAppEvent("Game_Start", 0f, dic);

        if (JsonDataMgr.inst_.is_first_run_) {
            FB.LogAppEvent("FirstGame_Count", 0f, dic);
        }
    }

    private void on_change_state_play() 
    {
        boat_.on_play_state();
    }

    private void on_change_state_input_end() 
    {
        
    }

    private void on_change_state_result() 
    {
        // The result UI gets this run's distance before the best is compared.
        InGameUIMgr.inst_.on_result_state(boat_.total_move);

        TORREREN_Helper.Instance.FA_LogEvent("Game_Result");

        Dictionary<string, object> dic = new Dictionary<string, object>();//이벤트의 파라미터
        dic["Count"] = game_play_cnt_;
        FB.LogAppEvent("Game_Result", 0f, dic);

        if (JsonDataMgr.inst_.is_first_run_) {
            FB.LogAppEvent("FirstGame_Result", 0f, dic);
        }

        bool _is_new_best_dist = false;
        // Only a run beating the stored best saves it, levels up, posts to leaderboards and checks
        // achievements.
        if (JsonDataMgr.inst_.user_.best_dist < boat_.total_move) 
        {
            JsonDataMgr.inst_.user_.best_dist = boat_.total_move;
            _is_new_best_dist = true;

            try_level_up();
            update_leader_boards(JsonDataMgr.inst_.user_.best_dist);
            check_dist_achievements(JsonDataMgr.inst_.user_.best_dist);
          
            // The event value reads as level and distance to one decimal; for example, level 3 and
            // 1234.56 give "3:1234.6".
            string _event_value = string.Format("{0}:{1:0.0}", JsonDataMgr.inst_.user_.level, JsonDataMgr.inst_.user_.best_dist);
            TORREREN_Helper.Instance.FA_LogEvent("High_Score", "Level_Dist"
                , _event_value);
        }

        // Every run leaves a marker at its distance, flagged when it set a new best.
        road_mgr_.add_result_dist_marker(boat_.total_move, _is_new_best_dist);
    }

    private void try_level_up() 
    {
        JsonDataMgr _data = JsonDataMgr.inst_;

        int _prev_level = _data.user_.level;
        // The new level comes from the current level and this run's distance.
        _data.user_.level = _data.get_level_by_distance(_data.user_.level, boat_.total_move);

        if (_prev_level < _data.user_.level) 
        {
            int _skin_id = 0;
            // Rewards are granted for each level passed, from the old level up to one below the
            // new one. Going from 2 to 4 checks levels 2 and 3. A skin id of 0 or less means that
            // level has no skin reward.
            for (int i = _prev_level; i < _data.user_.level; ++i) {
                _skin_id = _data.get_reward_skin_id_by_level(i);

                if (0 < _skin_id) {
                    _data.game_.add_skin(_skin_id);
                    InGameUIMgr.inst_.boat_selector.on_unlock_skin(_skin_id);
                    // Queued so the reset state can play the unlock presentation.
                    lv_up_added_skins_.Add(_skin_id);
                }
            }

            // Skin count achievements and the game save are only touched when the level rose. User
            // data is saved and stats recalculated every time.
            check_boat_cnt_achievements(JsonDataMgr.inst_.game_.skin_list.Count);
            _data.game_.save_game_info();
        }

        _data.user_.save_user_info();
        _data.user_.calculate_stat_data();
    }

    private void check_dist_achievements(float _dist) 
    {
        // Thresholds are cumulative: a best of 6000 requests both the 1000 and 5000 achievements,
        // and they are requested again on every later new best.
        if (1000f <= _dist) {
            TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_ID_DIST_1000", 100);
        }

        if (5000f <= _dist) {
            TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_ID_DIST_5000", 100);
        }

        if (10000f <= _dist) {
            TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_ID_DIST_10000", 100);
        }
    }

    private void check_boat_cnt_achievements(int _boat_skin_count) 
    {
        if (10 <= _boat_skin_count) {
            TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_ID_SKIN_10", 100);
        }
        if (20 <= _boat_skin_count) {
            TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_ID_SKIN_20", 100);
        }
        if (30 <= _boat_skin_count) {
            TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_ID_SKIN_30", 100);
        }
    }

    private void update_leader_boards(float _best_dist) 
    {
        //GPGS leader boards post
        TORREREN_Helper.Instance.GPGS_AGC_SendLeaderboardScore((long)_best_dist, "YOUR_LEADERBOARD_ID");

        string uid = TORREREN_Helper.Instance.PP_GuestID;
        // The rank API is called only if a guest id exists. When logged in to GPGS_AGC, it first
        // waits for the async nickname. An empty nickname falls back to the stored one, and a
        // non-empty one is cut to Def.NICK_LIMIT.
        if (!string.IsNullOrEmpty(uid)) {
            if (TORREREN_Helper.Instance.isLoginGPGS_AGC) {
                TORREREN_Helper.Instance.GPGS_AGC_GetUserNickName((string _nick) => {
                    string nick = TORREREN_Helper.Instance.PP_UserNickName;
                    if (!string.IsNullOrEmpty(_nick)) {
                        nick = Util.get_limit_nick(_nick, Def.NICK_LIMIT);
                    }
                    send_to_rank_api(uid, nick, _best_dist);
                });
            } else {
                send_to_rank_api(uid, TORREREN_Helper.Instance.PP_UserNickName, _best_dist);
            }
        }
    }

    private void send_to_rank_api(string _gsn, string _nick, float _best_dist) 
    {
        Dictionary<string, object> _Url_Parm = new Dictionary<string, object>();
        _Url_Parm.Add("pg", "rank_bestscore");
        _Url_Parm.Add("gsn", _gsn);
        _Url_Parm.Add("appId", Def.RANK_APP_ID);
        // The point is sent with two decimals, so 1234.5 becomes "1234.50".
        _Url_Parm.Add("point", _best_dist.ToString("0.00"));
        _Url_Parm.Add("nickname", _nick);

        Debug.LogFormat("send_rank_api gsn:{0} id:{1} pt:{2}", _gsn, Def.RANK_APP_ID, _best_dist.ToString("0.00"));

        TORREREN_Helper.Instance.NetRequestUrl(Def.get_net_url(), _Url_Parm, (bool _result, object _response) => 
        {
            if (false == _result) {
                //Retry 1회 한다.
                TORREREN_Helper.Instance.NetRequestRetry(false);
            }
        });
    }

    private void on_change_state_reset_play() 
    {
        // Clears the result, resets the camera, boat, road and jump board for the next run, and
        // then counts the finished game.
        InGameUIMgr.inst_.on_clear_game_result();
        ObjectMgr.inst_.cam_script_.reset_game();
        boat_.reset_game();
        road_mgr_.on_reset_game();
        ObjectMgr.inst_.jump_board_.hide_jump_board();

        ++game_play_cnt_;

        // Pending level-up skins trigger the unlock presentation and boat selection. The list is
        // passed by reference to LevelProduce.
        if (0 < lv_up_added_skins_.Count) {
            InGameUIMgr.inst_.on_ready_state();
            ObjectMgr.inst_.level_produce_.skin_add_event(ref lv_up_added_skins_);
            InGameUIMgr.inst_.on_boat_select_mode(true);
        }
    }

	private void update_reset_play() 
	{
        // The state waits here while the level-up presentation runs, so ads and dialogs never
        // overlap it.
        if (ObjectMgr.inst_.level_produce_.is_levelup_produceing) {
            return;
        }

        // At most one of three prompts is shown, in this priority: review dialog, then more-games
        // popup, then interstitial. The interstitial is skipped for a player who already watched
        // an ad for the double reward.
        if (false == JsonDataMgr.inst_.game_.is_review && JsonDataMgr.inst_.is_review_game_count(game_play_cnt_)) {
            InGameUIMgr.inst_.review_dlg.show_dlg();
        }
        else if (false == JsonDataMgr.inst_.game_.is_ad_clear && TORREREN_Helper.Instance.isLoadedMoreGame && JsonDataMgr.inst_.is_more_game_view_condition(game_play_cnt_)) 
        {
            TORREREN_Helper.Instance.ShowPopup_MoreGame();
            TORREREN_Helper.Instance.FA_LogEvent("View_MoreGame");
        }
        else if (false == is_double_reward_ && false == JsonDataMgr.inst_.game_.is_ad_clear && TORREREN_Helper.Instance.isViewInterAdsAble 
            && JsonDataMgr.inst_.is_interad_condition(game_play_cnt_) 
            ) 
        {
            TORREREN_Helper.Instance.ShowInterAds();
        }

        // The double reward flag applies to one result only, and is cleared before returning to
        // kReady.
        is_double_reward_ = false;
        change_state(eGameState.kReady);
	}

    private void OnApplicationFocus(bool focus)
    {
        // Regaining focus checks for offline gold and keeps the handle. Losing focus stops the
        // check and stores the exit time for the next check.
        if (focus) {
            offline_gold_check_run_ = StartCoroutine(check_offline_gold_reward());

        } else {
            Debug.Log("Offline Focus Out");

            if (null != offline_gold_check_run_) {
                StopCoroutine(offline_gold_check_run_);
                offline_gold_check_run_ = null;
            }

            PlayerPrefs.SetString("exit_time", System.DateTime.Now.ToString());
            PlayerPrefs.Save();

            TORREREN_Helper.Instance.FA_LogEvent("App_Pause");
        }
    }

    private void OnApplicationQuit()
    {
        // Stores the exit time on quit as well, so the next launch can pay offline gold.
        if (null != offline_gold_check_run_) {
            StopCoroutine(offline_gold_check_run_);
            offline_gold_check_run_ = null;
        }

        TORREREN_Helper.Instance.FA_LogEvent("App_Close");

        PlayerPrefs.SetString("exit_time", System.DateTime.Now.ToString());
        PlayerPrefs.Save();

        Debug.Log("Offline App Quit");
    }

    private IEnumerator check_offline_gold_reward() 
    {
        // The key is deleted before the reward is computed, so one exit time can pay out only
        // once.
        string _str_time = PlayerPrefs.GetString("exit_time", string.Empty);

        if (false == string.IsNullOrEmpty(_str_time)) {
            PlayerPrefs.DeleteKey("exit_time");
            PlayerPrefs.Save();

            System.DateTime _last_time = System.DateTime.Parse(_str_time);

            // The amount comes from Formula.offline_gold, using the exit time ticks and the user's
            // offline_gold_ value.
            int _gold = Formula.offline_gold(_last_time.Ticks, JsonDataMgr.inst_.user_.offline_gold_);

            Debug.LogFormat("Offline - Last:{0} Gold:{1}", _last_time, _gold);

            // Rewards above 20 wait frame by frame until the game reaches kReady before the popup
            // is shown. Smaller amounts skip both the wait and the popup.
            while (game_state_ != eGameState.kReady 
            && 20 < _gold) {
                yield return null;
            }

            if (20 < _gold) {
                InGameUIMgr.inst_.show_offline_reward(_gold);
            }
        }

        // Clearing the handle tells the focus and quit handlers there is nothing left to stop.
        offline_gold_check_run_ = null;
        yield return null;
    }
}
