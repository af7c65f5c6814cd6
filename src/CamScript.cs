/*
 * Moves the camera rig behind the boat every frame. In kReady and kResetPlay it sways the rig
 * toward random angles, and in kPlay it eases the rotation back to level. In every state it then
 * places the rig behind the boat at a distance that grows with boosted speed. set_boat must supply
 * a target before Update does anything. Boat select mode pauses all of this while the main camera
 * is detached and tweened to a fixed pose, and on_boat_pos_reset shifts the rig along with the
 * boat when the road wraps.
 */
using UnityEngine;
using DG.Tweening;

public class CamScript : MonoBehaviour
{
	/// <summary>
	/// Sway limits in degrees, compared against signed angles.
	/// </summary>
	private const float IDLE_ROTATE_X_MAX = 10.0f;
	private const float IDLE_ROTATE_X_MIN = -10.0f;
	private const float IDLE_ROTATE_Y_MAX = 10.0f;
	private const float IDLE_ROTATE_Y_MIN = -25.0f;
	/// <summary>
	/// Degrees per second for the sway, and the faster rate for returning to level in kPlay.
	/// </summary>
	private const float IDLE_CAM_ROT_SPEED = 0.7f;
	private const float IDLE_CAM_RECOVER_SPEED = 5.0f;

	private const float CAM_DIST_MAX = 20.0f;

	/// <summary>
	/// follow_dist = speed/SPEED_FACTOR*CAM_DIST_MAX, so speed 150 puts the camera 10 units behind
	/// and speed 300 puts it 20 behind.
	/// </summary>
	private const float SPEED_FACTOR = 300.0f;
	/// <summary>
	/// Rate per second at which cur_boost_ratio_ chases the boat's boost.
	/// </summary>
	private const float BOOST_FOLLOW_FACTOR = 1.5f;

	//-----------------------------------------------------------------------------

	[SerializeField] private Transform main_cam_;
	[SerializeField] private Transform pivot_node_;

	private Transform cam_mover_;
	private Transform target_boat_;
	private Vector3 target_rotate_ = Vector3.zero;
	private float cur_boost_ratio_ = 1.0f;
	private float target_boost_ratio_ = 1.0f;

	private bool boat_select_mode_;
	//-----------------------------------------------------------------------------

	void Awake()
	{
		// cam_mover_ must be set before reset_game uses it.
		cam_mover_ = transform;
		reset_game();
	}

	void Update()
	{
		if (null == target_boat_)
		{
			return;
		}
		if (boat_select_mode_)
		{
			return;
		}

		// Sway and recovery only change rotation; the follow step afterward sets the position.
		if (eGameState.kReady == InGameMgr.inst_.game_state || eGameState.kResetPlay == InGameMgr.inst_.game_state)
		{
			idle_cam_update();
		}
		else if (eGameState.kPlay == InGameMgr.inst_.game_state)
		{
			idle_cam_recover_update();
		}
		boat_follow_update();
	}

	/*---------------------------------Public Function---------------------------------*/

	public void reset_game()
	{
		cam_mover_.localPosition = Vector3.zero;
		main_cam_.localPosition = Vector3.zero;

		cur_boost_ratio_ = 1.0f;
		target_boost_ratio_ = 1.0f;
	}

	public void set_cam_produce(float _zoom_pos, float _shake_value, float _duration)
	{
		//줌 위치가 시간 줄어들 때 튀지 않도록 수정.
		Sequence se = DOTween.Sequence();
		// Total time is _duration + 0.1. For example, 1.0 gives 0.2 s of zoom, 0.7 s of shake and
		// 0.2 s of return; a _duration of 0.3 or less leaves no shake time.
		se.Append(main_cam_.DOLocalMoveZ(_zoom_pos, 0.2f, false));
		se.Append(main_cam_.DOShakePosition(_duration - 0.3f, _shake_value, 10, 90.0f, false, true));
		se.Append(main_cam_.DOLocalMove(Vector3.zero, 0.2f, false));
		se.Play();
	}

	public void on_pause_to_home()
	{
		// Kills every DOTween tween in the game, not only camera tweens, without completing them.
		DOTween.KillAll(false);
	}

	public void set_boat_select_mode(bool _bset)
	{
		boat_select_mode_ = _bset;

		if (_bset)
		{
			// Detached from the pivot, so the select pose is in world space. Leaving select mode
			// reparents the camera to pivot_node_ and tweens it back to its zero local pose.
			main_cam_.SetParent(null);
			main_cam_.DOLocalMove(Setup.inst_.SELECT_MODE_POS, Setup.inst_.SELECT_TWEEN_DURATION, false);
			main_cam_.DOLocalRotate(Setup.inst_.SELECT_MODE_ROT, Setup.inst_.SELECT_TWEEN_DURATION);
		}
		else
		{
			main_cam_.SetParent(pivot_node_);
			main_cam_.DOLocalMove(Vector3.zero, Setup.inst_.SELECT_TWEEN_DURATION, false);
			main_cam_.DOLocalRotateQuaternion(Quaternion.identity, Setup.inst_.SELECT_TWEEN_DURATION);
		}
	}

	/*---------------------------------Event Call Function---------------------------------*/

	public void on_boat_pos_reset()
	{
		// Matches the boat's shift by ROAD_DIST, so the follow distance stays the same after a
		// wrap.
		Vector3 cur_pos = cam_mover_.localPosition;
		cur_pos.z -= RoadManager.ROAD_DIST;
		cam_mover_.localPosition = cur_pos;
	}

	/*---------------------------------Private Function---------------------------------*/

	public void set_boat(Transform _boat_obj)
	{
		target_boat_ = _boat_obj;
	}

	private void idle_cam_update()
	{
		// Angles are made signed so they can step toward negative targets. When Util.move_to_ward
		// returns true for an axis, a new random target is picked for it.
		Vector3 cam_rot = cam_mover_.localEulerAngles;
		cam_rot.x = Util.make_rotate_360_to_180_degree(cam_rot.x);
		float x_rot = 0.0f;
		if (Util.move_to_ward(ref x_rot, cam_rot.x, target_rotate_.x, (IDLE_CAM_ROT_SPEED * Time.deltaTime)))
		{
			target_rotate_.x = Random.Range(IDLE_ROTATE_X_MIN, IDLE_ROTATE_X_MAX);
		}

		cam_rot.y = Util.make_rotate_360_to_180_degree(cam_rot.y);
		float y_rot = 0.0f;
		if (Util.move_to_ward(ref y_rot, cam_rot.y, target_rotate_.y, (IDLE_CAM_ROT_SPEED * Time.deltaTime)))
		{
			target_rotate_.y = Random.Range(IDLE_ROTATE_Y_MIN, IDLE_ROTATE_Y_MAX);
		}

		cam_rot.x = x_rot;
		cam_rot.y = y_rot;
		cam_mover_.localEulerAngles = cam_rot;
	}

	private void idle_cam_recover_update()
	{
		// Skipped once the rotation is exactly identity.
		if (Quaternion.identity != cam_mover_.localRotation)
		{
			Vector3 cam_rot = cam_mover_.localEulerAngles;
			cam_rot.x = Util.make_rotate_360_to_180_degree(cam_rot.x);
			float x_rot = 0.0f;
			Util.move_to_ward(ref x_rot, cam_rot.x, 0.0f, (IDLE_CAM_RECOVER_SPEED * Time.deltaTime));

			cam_rot.y = Util.make_rotate_360_to_180_degree(cam_rot.y);
			float y_rot = 0.0f;
			Util.move_to_ward(ref y_rot, cam_rot.y, 0.0f, (IDLE_CAM_RECOVER_SPEED * Time.deltaTime));

			cam_rot.x = x_rot;
			cam_rot.y = y_rot;
			cam_mover_.localEulerAngles = cam_rot;
		}
	}

	private void boat_follow_update()
	{
		// The boost ratio is eased instead of jumping, so the camera distance changes smoothly
		// when a boost starts or ends.
		target_boost_ratio_ = InGameMgr.inst_.boat.cur_boost;
		if (target_boost_ratio_ != cur_boost_ratio_)
		{
			Util.move_to_ward(ref cur_boost_ratio_, cur_boost_ratio_, target_boost_ratio_, (Time.deltaTime * BOOST_FOLLOW_FACTOR));
		}

		float speed = InGameMgr.inst_.boat.cur_speed * cur_boost_ratio_;
		// Below speed 1 the camera holds its position.
		if (1.0f > speed)
		{
			return;
		}

		float follow_dist = (speed / SPEED_FACTOR) * CAM_DIST_MAX;
		Vector3 boat_pos = target_boat_.localPosition;
		Vector3 cam_pos = cam_mover_.localPosition;
		// Only y and z follow the boat; x stays as it is.
		cam_pos.y = boat_pos.y;
		cam_pos.z = boat_pos.z - follow_dist;
		cam_mover_.localPosition = cam_pos;
	}
}
