/*
 * Drives the player boat through a run. Game managers call the on_update_* method for the current
 * state each frame, and each one moves the boat along local z by cur_speed_ times boost_speed_.
 * on_boat_touch reads a gear grade and starts a timed boost; once the gear limit is passed, the
 * game moves to kInputEnd. There the boat slows, launches from a "Finish" trigger, bounces on
 * "water" and dies when stopped. Boost, jump and bounce state is shared across these calls and
 * cleared by reset_game or set_dead, and effects_ must be filled by attach_effects after Awake.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BoatController : MonoBehaviour
{
	/// <summary>
	/// Child names under the goodjob node. attach_effects adds them in this order, so they line up
	/// with EFFECT_IDX_INPUT_EFF0 to EFFECT_IDX_INPUT_EFF3.
	/// </summary>
	private const string INPUT_OK_EFF_NAME = "ok";
	private const string INPUT_GOOD_EFF_NAME = "good";
	private const string INPUT_PERFECT_EFF_NAME = "perfect";
	private const string INPUT_CRAZY_EFF_NAME = "crazy";
	/// <summary>
	/// Name of the child that holds the input result Animator, and also the state name that
	/// play_boost_effect plays on it.
	/// </summary>
	private const string INPUT_ANI_NODE = "goodjob";

	/// <summary>
	/// Reference resolution. rotate_input_check divides the real screen size by these values, so a
	/// drag across the same fraction of the screen gives the same rotation.
	/// </summary>
	private const float DEFAULT_SCREEN_WIDTH = 720.0f;
	private const float DEFAULT_SCREEN_HEIGHT = 1280.0f;
	private const float DRAG_ROTATE_RATIO = 0.3f;
	/// <summary>
	/// Upper bound for the per-second speed change after input ends, so the boat always loses at
	/// least 1 unit of speed per second.
	/// </summary>
	private const float MIN_STOP_ACEEL = -1.0f;						//멈출때 가속도 최소값
	private const float BOUNCE_EFF_MIN_SCALE_SIZE = 0.4f;
	/// <summary>
	/// Drag rotation and rotate_vector_ are applied only while the boat is above this local height.
	/// </summary>
	private const float ROATE_APPLY_MIN_HEIGHT = 2.0f;

	/// <summary>
	/// Indices into effects_, fixed by the order in which attach_effects appends: four boat effects
	/// from the caller, then four input result children.
	/// </summary>
	private const int EFFECT_IDX_MOVE = 0;
	private const int EFFECT_IDX_BOOST1 = 1;
	private const int EFFECT_IDX_BOOST2 = 2;
	private const int EFFECT_IDX_BOOST3 = 3;
	private const int EFFECT_IDX_INPUT_EFF0 = 4;
	private const int EFFECT_IDX_INPUT_EFF1 = 5;
	private const int EFFECT_IDX_INPUT_EFF2 = 6;
	private const int EFFECT_IDX_INPUT_EFF3 = 7;
	//-----------------------------------------------------------------------------

	private Animator ani_;
	private Animator input_ani_;
	private Rigidbody rb_;
	private List<GameObject> effects_ = new List<GameObject>();
	private string cur_skin_prefab_ = string.Empty;

	private int cur_gear_cnt_;					//현재 기어 성공 횟수
	private int max_gear_cnt_;					//도달해야 할 기어 성공 횟수
	private int zone_move_cnt_;					//지역 이동 횟수
	private float cur_speed_;					//배 속도
	private float boost_speed_ = 1.0f;			//부스트 에너지(1,2,3)
	private float boost_end_time_;				//부스트 종료 시간
	private float total_move_;					//총 이동 거리

	/// <summary>
	/// Grade from the latest touch. on_resume checks it to decide whether the turbo loop should
	/// restart.
	/// </summary>
	private eInputResult last_input_result_ = eInputResult.kError;
	/// <summary>
	/// Water landings counted since on_start_game. The count sets the splash scale, the extra force
	/// on the first landing and how fast the rotation shrinks.
	/// </summary>
	private int bounce_count_;
	/// <summary>
	/// Set when the boat leaves the jump trigger. It picks the wind or engine sound on resume and
	/// decides whether set_dead counts a full completion.
	/// </summary>
	private bool is_jumped_;
	/// <summary>
	/// Degrees per second. x pitches the boat root and z rolls the skin model; the values are
	/// seeded at random on jumps and bounces and changed by drags.
	/// </summary>
	private Vector3 rotate_vector_ = Vector3.zero;

	/// <summary>
	/// Handles returned by SoundManager for looped sounds. An empty handle means nothing is
	/// playing, so every stop call checks it first.
	/// </summary>
	private string move_sound_id_ = string.Empty;
	private string fly_sound_id_ = string.Empty;
	private string boost_sound_id_ = string.Empty;
	//-----------------------------------------------------------------------------

	void Awake()
	{
		rb_ = GetComponent<Rigidbody>();

		GameObject input_ani = Util.find_game_object(gameObject, INPUT_ANI_NODE);
		input_ani_ = input_ani.GetComponent<Animator>();
		// Stays disabled until play_boost_effect replays it, and on_input_animation_end disables
		// it again.
		input_ani_.enabled = false;

		AniEventReceiver event_receiver = input_ani.GetComponent<AniEventReceiver>();
		// Gives the receiver a reference back to this boat for animation events.
		event_receiver.boat_ = this;
	}

	/// <summary>
	/// 경로가 빈 문자열, 이전 상황과 이름이 동일 한지 체크 후 처리한다
	/// </summary>
	public void set_boat(string _prefab_path, Vector3 _col_pos, Vector2 _size, float _height_offset)
	{
		// An empty cur_skin_prefab_ means no skin has been loaded, so there is nothing to destroy
		// or uncache. Asking for the current path again returns with no changes.
		if (string.Empty != cur_skin_prefab_)
		{
			if (_prefab_path == cur_skin_prefab_)
			{
				return;
			}

			// The old model and its cache entry are released before the new prefab is cached and
			// spawned.
			Destroy(ani_.gameObject);
			ani_ = null;
			ObjectMgr.inst_.uncache_object(cur_skin_prefab_);
		}

		ObjectMgr.inst_.cache_object(_prefab_path);
		GameObject ani_object = ObjectMgr.inst_.instantiate_obj(transform, _prefab_path);
		// _height_offset lifts the model above the root. The collider sits on the root object, so
		// it is resized separately.
		ani_object.transform.localPosition = new Vector3(0.0f, _height_offset, 0.0f);
		ani_object.SetActive(true);

		CapsuleCollider col = gameObject.GetComponent<CapsuleCollider>();
		col.center = _col_pos;
		col.radius = _size.x;
		col.height = _size.y;

		// ani_ must be set before on_start_game touches the model.
		ani_ = ani_object.GetComponent<Animator>();
		cur_skin_prefab_ = _prefab_path;
	}

	public void on_start_game()
	{
		// Counting starts at 1, so input ends after max_gear_cnt_ touches. For example, with a max
		// of 3, touches raise the count to 2, 3 and 4, and the third touch passes the limit.
		cur_gear_cnt_ = 1;
		max_gear_cnt_ = JsonDataMgr.inst_.user_.max_gear_cnt_;
		bounce_count_ = 0;

		// Clears both the root pitch and the model roll left over from the last run.
		transform.localRotation = Quaternion.identity;
		ani_.transform.localRotation = Quaternion.identity;
		InGameUIMgr.inst_.gear.set_next_gear(cur_gear_cnt_);
		InGameUIMgr.inst_.gear.update_gear_info(cur_gear_cnt_, max_gear_cnt_);
		effects_[EFFECT_IDX_MOVE].SetActive(true);
		ani_.Play("run");
	}

	public void on_play_state()
	{
		// The returned id is kept so on_pause, set_dead and the jump can stop this loop.
		move_sound_id_ = SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Acceleration", true, 0.6f);
	}

	public void reset_game()
	{
		is_jumped_ = false;
		zone_move_cnt_ = 0;
		total_move_ = 0.0f;
		cur_speed_ = 0.0f;
		boost_end_time_ = 0.0f;
		boost_speed_ = 1.0f;
		// Position and physics velocities are zeroed so the next run starts at the road origin
		// with no leftover jump motion.
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		rb_.velocity = Vector3.zero;
		rb_.angularVelocity = Vector3.zero; //회전 속도 리셋.

		// Reactivates the boat that set_dead hid and hides the wreck object shown in its place.
		gameObject.SetActive(true);

		ObjectMgr.inst_.boat_destroy_.SetActive(false);
		// ani_ is still null if set_boat has not run yet.
		if (null != ani_)
		{
			ani_.Play("idle");
			ani_.transform.localRotation = Quaternion.identity;
		}

		effects_[EFFECT_IDX_MOVE].SetActive(false);
		// kError only turns off the trailing boost effects and shows no input effect.
		play_boost_effect(eInputResult.kError);
	}

	public void on_pause()
	{
		//stop sound
		if (string.Empty != move_sound_id_)
		{
			// Each looping sound is stopped and its id cleared so on_resume can start fresh loops.
			SoundManager.s_Inst.StopSound(move_sound_id_);
			move_sound_id_ = string.Empty;
		}
		if (string.Empty != fly_sound_id_)
		{
			SoundManager.s_Inst.StopSound(fly_sound_id_);
			fly_sound_id_ = string.Empty;
		}
		if (string.Empty != boost_sound_id_)
		{
			SoundManager.s_Inst.StopSound(boost_sound_id_);
		}
	}

	public void on_resume()
	{
		// Sounds come back only in kPlay or kInputEnd. On the road the boat gets the engine loop
		// and move trail; in the air it gets the wind loop.
		if (InGameMgr.inst_.game_state == eGameState.kPlay || InGameMgr.inst_.game_state == eGameState.kInputEnd)
		{
			if (is_jumped_)
			{
				fly_sound_id_ = SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Air_wind", true, 0.6f);
			}
			else
			{
				move_sound_id_ = SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Acceleration", true, 0.6f);
				effects_[EFFECT_IDX_MOVE].SetActive(true);
			}
			// Turbo restarts only while a boost runs and its grade was kPerfect or kCrazy, the
			// same grades that start turbo in play_boost_effect.
			if (0.0f != boost_end_time_)
			{
				if (eInputResult.kPerfect == last_input_result_ || eInputResult.kCrazy == last_input_result_)
				{
					boost_sound_id_ = SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Turbo", true, 0.6f);
				}
			}
		}
	}

	/// <summary>
	/// Must run after Awake, which sets input_ani_, and must append in exactly this order so
	/// positions match the EFFECT_IDX constants.
	/// </summary>
	public void attach_effects(GameObject _move, GameObject _boost1, GameObject _boost2, GameObject _boost3)
	{
		effects_.Add(_move);
		effects_.Add(_boost1);
		effects_.Add(_boost2);
		effects_.Add(_boost3);

		effects_.Add(Util.find_game_object(input_ani_.gameObject, INPUT_OK_EFF_NAME));
		effects_.Add(Util.find_game_object(input_ani_.gameObject, INPUT_GOOD_EFF_NAME));
		effects_.Add(Util.find_game_object(input_ani_.gameObject, INPUT_PERFECT_EFF_NAME));
		effects_.Add(Util.find_game_object(input_ani_.gameObject, INPUT_CRAZY_EFF_NAME));

		// All eight effects start hidden; the state methods switch them on.
		foreach (GameObject eff in effects_)
		{
			eff.SetActive(false);
		}
	}

	public void set_dead()
	{
		// A death after leaving the jump trigger counts as a full run in InGameMgr.
		if (is_jumped_)
		{
			InGameMgr.inst_.full_complete_cnt++;
		}

		// Boost fields are cleared so on_resume and the update methods see no active boost.
		cur_speed_ = 0.0f;
		boost_end_time_ = 0.0f;
		boost_speed_ = 1.0f;

		effects_[EFFECT_IDX_MOVE].SetActive(false);
		play_boost_effect(eInputResult.kError);

		// The boat is hidden and the wreck object is placed at the boat's last local position.
		gameObject.SetActive(false);
		ObjectMgr.inst_.boat_destroy_.transform.localPosition = transform.localPosition;
		ObjectMgr.inst_.boat_destroy_.SetActive(true);

		InGameMgr.inst_.vivrate();

		//stop sound
		if (string.Empty != move_sound_id_)
		{
			SoundManager.s_Inst.StopSound(move_sound_id_);
			move_sound_id_ = string.Empty;
		}
		if (string.Empty != fly_sound_id_)
		{
			SoundManager.s_Inst.StopSound(fly_sound_id_);
			fly_sound_id_ = string.Empty;
		}
		if (string.Empty != boost_sound_id_)
		{
			SoundManager.s_Inst.StopSound(boost_sound_id_);
			boost_sound_id_ = string.Empty;
		}
		// The break sound is played at a position instead of being attached to the boat that was
		// just deactivated.
		SoundManager.s_Inst.PlayEffect(transform.localPosition, "Sound/Break", false, 0.6f);
	}

	public void on_update_ready()
	{
		//물속에 빠졌을 때 강제로 올림.
		if (-0.5f > transform.localPosition.y)
		{
			// If the boat sinks below -0.5 in the ready state, it is put back at height 0 with x
			// and z kept.
			Vector3 boat_pos = transform.localPosition;
			boat_pos.y = 0.0f;
			transform.localPosition = boat_pos;
		}
	}

	public void on_update_play()
	{
		//부스트 시간 만료 체크
		if (0.0f != boost_end_time_ && Time.time > boost_end_time_)
		{
			// On boost expiry, part of the boost is kept as base speed. For example, speed 20,
			// boost 2 and a ratio of 0.1 add 20*2*0.1 = 4, giving 24.
			InGameUIMgr.inst_.gear.set_next_gear(cur_gear_cnt_);
			cur_speed_ += (cur_speed_ * boost_speed_ * Setup.inst_.BOOST_SPEED_SAVE_RATIO);
			// A boost_end_time_ of 0 is the no-boost marker that every other method checks.
			boost_end_time_ = 0.0f;
			boost_speed_ = 1.0f;
			if (string.Empty != boost_sound_id_)
			{
				SoundManager.s_Inst.StopSound(boost_sound_id_);
				boost_sound_id_ = string.Empty;
			}
			play_boost_effect(eInputResult.kError);
		}

		//속도 증가
		cur_speed_ += (JsonDataMgr.inst_.user_.speed_accel_ * Time.deltaTime);

		// Speed grows by speed_accel_ per second while playing, and then the position advances.
		move_update();
	}

	public void on_update_input_end()
	{
		// While the boost from the last gear runs, the boat only moves at boosted speed and does
		// not slow down.
		if (0.0f != boost_end_time_)
		{
			if (Time.time > boost_end_time_) //부스트 시간 만료
			{
				// When that boost ends, the gear UI hides and the jump board is placed using the
				// current position and speed.
				InGameUIMgr.inst_.gear.show_gear(false);
				boost_end_time_ = 0.0f;
				boost_speed_ = 1.0f;

				play_boost_effect(eInputResult.kError);
				ObjectMgr.inst_.jump_board_.show_jump_board(transform.localPosition, cur_speed_);
				if (string.Empty != boost_sound_id_)
				{
					SoundManager.s_Inst.StopSound(boost_sound_id_);
					boost_sound_id_ = string.Empty;
				}
			}
			else //effect_time 유지
			{
				move_update();
				return;
			}
		}

		//감속 및 정지 체크
		float stop_speed = cur_speed_ * Setup.inst_.STOP_ACCEL_RATIO;
		// stop_speed is capped at MIN_STOP_ACEEL, so a value such as -0.3 becomes -1. This keeps
		// speed falling by at least 1 per second as it nears zero.
		if (MIN_STOP_ACEEL < stop_speed)
		{
			stop_speed = MIN_STOP_ACEEL;
		}

		cur_speed_ += (stop_speed * Time.deltaTime);
		// Speed never goes below zero, so the boat cannot move backward.
		if (0.0f > cur_speed_)
		{
			cur_speed_ = 0.0f;
		}

		move_update();
		// Stopped means zero speed and a vertical velocity of 0.05 or less, so a boat that is
		// still bouncing is not ended early. Then the run ends in kResult.
		if (0.0f >= cur_speed_)
		{
			//정지
			if (0.05f >= Mathf.Abs(rb_.velocity.y))
			{
				set_dead();
				InGameMgr.inst_.change_state(eGameState.kResult);
				GOS_Helper.Instance.FA_LogEvent("Gameover_Reason", "GameoverReason", "Arrive");
			}
		}

		//로테이션 시전
		//물 튕겨질때 마다 각도가 도달하지 않은 채로 덮어씌는 문제 방지. 높이가 낮으면 불가.
		if (ROATE_APPLY_MIN_HEIGHT < transform.localPosition.y)
		{
			// Drag input is added to rotate_vector_ before this frame's rotation is applied.
			rotate_input_check();
			rotate_update();
		}
	}

	public void on_boat_touch()
	{
		// Outside kPlay, a touch only closes an open boat selector.
		if (eGameState.kPlay != InGameMgr.inst_.game_state)
		{
			if (InGameUIMgr.inst_.boat_selector.is_opened)
			{
				InGameUIMgr.inst_.boat_selector.on_btn_open_ui();
			}
			return;
		}

		// During a running boost, the gear UI is moved to the next gear before the read. The new
		// grade does not replace boost_speed_ or extend boost_end_time_.
		if (0.0f != boost_end_time_)
		{
			InGameUIMgr.inst_.gear.set_next_gear(cur_gear_cnt_ + 1);
		}

		// get_gear_vaule returns the boost multiplier and writes the grade into
		// last_input_result_.
		float boost_speed = InGameUIMgr.inst_.gear.get_gear_vaule(out last_input_result_);
		cur_gear_cnt_++;
		InGameUIMgr.inst_.gear.update_gear_info(cur_gear_cnt_, max_gear_cnt_);
		GOS_Helper.Instance.FA_LogEvent("Game_Gear", "GearGrade", last_input_result_.ToString());

		//부스트 냄.
		if (0.0f == boost_end_time_)
		{
			// A boost starts only when none is running, and it lasts boost_sec_ seconds from now.
			boost_speed_ = boost_speed;
			boost_end_time_ = (JsonDataMgr.inst_.user_.boost_sec_ + Time.time);
		}
		// Effects and the input animation replay on every touch, even when the boost itself did
		// not restart.
		play_boost_effect(last_input_result_);

		if (max_gear_cnt_ < cur_gear_cnt_)
		{
			InGameMgr.inst_.change_state(eGameState.kInputEnd);
		}
	}

	public void on_boat_upgrade()
	{
		GameObject level_up = ObjectMgr.inst_.instantiate_obj(transform, Def.BOAT_UPGRADE);
		level_up.SetActive(true);
		level_up.transform.localPosition = Vector3.zero;
	}

	/*---------------------------------Event Call Fuucntion---------------------------------*/

	public void on_input_animation_end()
	{
		// Disables the input Animator and hides the four grade effects, leaving the trailing boost
		// effects as they are.
		input_ani_.enabled = false;
		for (int i = EFFECT_IDX_INPUT_EFF0; EFFECT_IDX_INPUT_EFF3 >= i; i++)
		{
			if (effects_[i].activeSelf)
			{
				effects_[i].SetActive(false);
			}
		}
	}

	/*---------------------------------Private Function---------------------------------*/

	private void move_update()
	{
		// z is wrapped first, so this frame's step is added to the already shifted position.
		Vector3 boat_pos = transform.localPosition;
		check_z_reset_event(ref boat_pos);

		// For example, speed 10, boost 2 and a 0.02 s frame move the boat 0.4 units along z.
		boat_pos.z += (cur_speed_ * boost_speed_ * Time.deltaTime);
		// y below 0 is clamped to keep the boat on the water surface.
		if (0.0f > boat_pos.y)
		{
			boat_pos.y = 0.0f;
		}
		transform.localPosition = boat_pos;
		// Each wrapped road length is added back to the distance. For example, two wraps plus z 30
		// give 30 + 2*ROAD_DIST.
		total_move_ = transform.localPosition.z + (zone_move_cnt_ * RoadManager.ROAD_DIST);
	}

	private void OnTriggerEnter(Collider other)
	{
		// A "Finish" trigger launches the boat and seeds a random pitch and roll within
		// random_rotate_range_.
		if ("Finish" == other.tag)
		{
			boat_push_up(cur_speed_);
			effects_[EFFECT_IDX_MOVE].SetActive(false);

			float rotate_range = JsonDataMgr.inst_.user_.random_rotate_range_;
			rotate_vector_ = new Vector3(Random.Range(-rotate_range, rotate_range), 0.0f, Random.Range(-rotate_range, rotate_range));
			SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Jump", false, 0.6f);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if ("Finish" == other.tag)
		{
			// Leaving the trigger marks the jump, hides the board and swaps the engine loop for
			// the wind loop.
			ObjectMgr.inst_.jump_board_.hide_jump_board();
			is_jumped_ = true;

			//stop sound
			if (string.Empty != move_sound_id_)
			{
				SoundManager.s_Inst.StopSound(move_sound_id_);
				move_sound_id_ = string.Empty;
			}
			fly_sound_id_ = SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Air_wind", true, 0.6f);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		//물속에 떨어질때 실행
		if (is_jumped_ && "water" == collision.collider.tag)
		{
			// 튀는 물방울 효과처리
			GameObject eff = ObjectMgr.inst_.instantiate_obj(null, Def.LANDING_EFFECT);
			// The splash is placed on the water surface under the boat.
			Vector3 water_pos = transform.localPosition;
			water_pos.y = 0.0f;
			eff.transform.localPosition = water_pos;
			eff.SetActive(true);

			// Incremented before use, so the first landing divides by 1.
			bounce_count_++;
			EffectData eff_data = eff.GetComponent<EffectData>();
			if (null != eff_data)
			{
				//첫 번 째 보다 이후 점프가 이펙트가 작은걸 처리. (바운스 횟수에 따라 스케일 감소)
				float scale_ratio = ((0.6f / bounce_count_) + BOUNCE_EFF_MIN_SCALE_SIZE);
				// Scale is 0.6/bounce + 0.4: 1.0 on the first landing, 0.7 on the second, 0.6 on
				// the third. The sound volume is the part above 0.4: 0.6, 0.3, 0.2.
				eff_data.change_scale(Vector3.one * scale_ratio, true);
				SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Bounce", false, scale_ratio - BOUNCE_EFF_MIN_SCALE_SIZE);
			}

			// Only the first landing adds an upward force scaled by the current speed.
			if (1 == bounce_count_)
			{
				rb_.AddForce(new Vector3(0.0f, cur_speed_ * Setup.inst_.FIRST_BOUND_JUMP_UP, 0.0f));
			}

			//Z속도 감속.
			cur_speed_ *= Setup.inst_.BOUND_SPEED_SUB_RATIO;
			// After the speed cut, the balance bonus from get_boat_rotate_bonus is added.
			cur_speed_ += get_boat_rotate_bonus();

			//3회 이하 회전 // 횟수가 늘어날수록 회전 각도 줄어듬.
			if (3 > bounce_count_)
			{
				// The rotation range halves on each landing: range/2 on the first, range/4 on the
				// second. From the third landing on, rotate_vector_ is left as it is.
				float boundary = JsonDataMgr.inst_.user_.random_rotate_range_ / Mathf.Pow(2.0f, bounce_count_);
				rotate_vector_ = new Vector3(Random.Range(-boundary, boundary), 0.0f, Random.Range(-boundary, boundary));
				fix_nan_rotate(ref rotate_vector_);
			}
		}
	}

	private void play_boost_effect(eInputResult _result)
	{
		//이전 이펙트 정지(배 후미)
		for (int i = EFFECT_IDX_BOOST1; EFFECT_IDX_BOOST3 >= i; i++)
		{
			// Trailing boost effects are cleared first, so only the new grade's effect shows.
			if (effects_[i].activeSelf)
			{
				effects_[i].SetActive(false);
			}
		}

		// Any real grade restarts the input animation from time 0 and clears the previous grade
		// effect.
		if (eInputResult.kError != _result)
		{
			//Good Job 터트려짐.
			input_ani_.enabled = true;
			input_ani_.Play(INPUT_ANI_NODE, 0, 0.0f);

			//이전 이펙터 정지(Good Job!)
			for (int i = EFFECT_IDX_INPUT_EFF0; EFFECT_IDX_INPUT_EFF3 >= i; i++)
			{
				if (effects_[i].activeSelf)
				{
					effects_[i].SetActive(false);
				}
			}
		}

		switch (_result)
		{
			// kOk shows only its grade effect with no trailing boost. kGood adds boost effect 1,
			// while kPerfect and kCrazy add effects 2 and 3 and restart the turbo loop.
			case eInputResult.kOk:
				effects_[EFFECT_IDX_INPUT_EFF0].SetActive(true);
				break;

			case eInputResult.kGood:
				effects_[EFFECT_IDX_BOOST1].SetActive(true);
				effects_[EFFECT_IDX_INPUT_EFF1].SetActive(true);
				break;

			case eInputResult.kPerfect:
				effects_[EFFECT_IDX_BOOST2].SetActive(true);
				effects_[EFFECT_IDX_INPUT_EFF2].SetActive(true);
				SoundManager.s_Inst.StopSound(boost_sound_id_);
				boost_sound_id_ = SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Turbo", true, 0.6f);
				break;

			case eInputResult.kCrazy:
				effects_[EFFECT_IDX_BOOST3].SetActive(true);
				effects_[EFFECT_IDX_INPUT_EFF3].SetActive(true);
				SoundManager.s_Inst.StopSound(boost_sound_id_);
				boost_sound_id_ = SoundManager.s_Inst.PlayEffectAttach(transform, "Sound/Turbo", true, 0.6f);
				break;

		}
	}

	private void boat_push_up(float _push_val)
	{
		// The ratio of speed to JUMP_BOOST_MIN_SPEED is capped at 1, so speeds at or above that
		// minimum get the full bounce_boost_.
		float bounce_ratio = (_push_val / Setup.inst_.JUMP_BOOST_MIN_SPEED);
		if (1.0f < bounce_ratio)
		{
			bounce_ratio = 1.0f;
		}

		float y_jump_val = JsonDataMgr.inst_.user_.bounce_boost_ * bounce_ratio;
		// Current speed is added on top, so faster boats get extra lift beyond the capped part.
		rb_.AddForce(new Vector3(0.0f, y_jump_val + cur_speed_, 0.0f));
	}

	private void rotate_input_check()
	{
		Vector2 touch_val = Vector2.zero;
		bool is_move = false;

		// Only the first touch counts, only in the Moved phase, and its delta is negated.
		if (0 < Input.touchCount)
		{
			if (TouchPhase.Moved == Input.GetTouch(0).phase)
			{
				touch_val = -(Input.GetTouch(0).deltaPosition);
				is_move = true;
			}
		}

		if (is_move)
		{
			// The gain shrinks on larger screens. On a 1440 px wide screen it is 0.3 / (1440/720)
			// = 0.15 per pixel.
			float rotate_speed_x = DRAG_ROTATE_RATIO * (1.0f / (Screen.width / DEFAULT_SCREEN_WIDTH));
			float rotate_speed_y = DRAG_ROTATE_RATIO * (1.0f / (Screen.height / DEFAULT_SCREEN_HEIGHT));

			// A vertical drag pitches the boat and a horizontal drag rolls it.
			rotate_vector_.x += (-touch_val.y * rotate_speed_y);
			rotate_vector_.z += (touch_val.x * rotate_speed_x);
		}
	}

	private void check_z_reset_event(ref Vector3 _cur_pos)
	{
		// When z reaches ROAD_DIST, everything shifts back one road length. The road, the camera
		// and an active jump board are told, and zone_move_cnt_ keeps the total distance
		// continuous.
		if (RoadManager.ROAD_DIST <= _cur_pos.z)
		{
			//Change Pattern Position
			InGameMgr.inst_.road_mgr.on_boat_pos_reset();
			ObjectMgr.inst_.cam_script_.on_boat_pos_reset();

			_cur_pos.z -= RoadManager.ROAD_DIST;
			// Written back here as well, so later reads in this frame see the shifted position.
			transform.localPosition = _cur_pos;
			zone_move_cnt_++;

			//점프대 Z 위치 강제 조정.
			if (ObjectMgr.inst_.jump_board_.active_self)
			{
				ObjectMgr.inst_.jump_board_.on_reset_boat_postion(RoadManager.ROAD_DIST);
			}
		}
	}

	private void rotate_update()
	{
		// Pitch goes on the root and roll on the skin model, each scaled by frame time.
		transform.Rotate(rotate_vector_.x * Time.deltaTime, 0.0f, 0.0f);
		ani_.transform.Rotate(0.0f, 0.0f, rotate_vector_.z * Time.deltaTime);
	}
	
	private float get_boat_rotate_bonus()
	{
		// BalanceGuide reads the model's orientation. The bonus is reported to InGameMgr only for
		// the first two landings.
		float bonus_ratio = BalanceGuide.get_boat_balance_range(ani_.transform);
		if (3 > bounce_count_)
		{
			InGameMgr.inst_.set_water_bounce_event(bonus_ratio);
		}

		// Dividing by bounce_count_ shrinks the bonus on later landings. The count was already
		// incremented, so the divisor is never zero.
		return bonus_ratio * (JsonDataMgr.inst_.user_.landing_bonus_ / bounce_count_);
	}

	private void fix_nan_rotate(ref Vector3 ref_vec)
	{
		// Components smaller than 0.01 or equal to NaN become 0.
		if (0.01f > Mathf.Abs(ref_vec.x) || float.IsNaN(ref_vec.x))
		{
			ref_vec.x = 0.0f;
		}

		if (0.01f > Mathf.Abs(ref_vec.z) || float.IsNaN(ref_vec.z))
		{
			ref_vec.z = 0.0f;
		}
	}

	//---------------------------------Getter---------------------------------

	public float cur_speed
	{
		get { return cur_speed_; }
	}

	/// <summary>
	/// The current boost multiplier; CamScript eases its follow distance toward it.
	/// </summary>
	public float cur_boost
	{
		get { return boost_speed_; }
	}

	public float total_move
	{
		get { return total_move_; }
	}

	public Animator boat_ani
	{
		get { return ani_; }
	}
}
