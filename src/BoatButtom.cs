/*
 * Drives the water plane under the boat. Once set_boat has been called, Update keeps the plane
 * under the boat at height 0 every frame. Every 0.1 s it toggles the idle splash effect and the
 * jump guide. on_water_bounce_event is the landing hook from InGameMgr.set_water_bounce_event. A
 * balanced landing pays gold, spawns a coin effect and flashes the water color before restoring
 * the color captured in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class BoatButtom : MonoBehaviour 
{
	private const float SHADOW_HIDE_HEIGHT = 100.0f;
	private const float SHADOW_MAX_ALPHA = 0.4f;

    /// <summary>
    /// Hide thresholds for the idle effect: forward speed in units per second, and boat height
    /// above the water plane.
    /// </summary>
    private const float HIDE_CHECK_SPEED = 10f;
    private const float HEIGHT_INTERVAL = 2.0f;

    /// <summary>
    /// The boat must be higher than this for the jump guide and balance guide to appear.
    /// </summary>
    private const float JUMP_GUIDE_SHOW_HEIGHT = 3f;

    private const float UPDATE_INTERVAL = 0.1f;

    private const string WATER_COLOR_NAME = "_Color";
    [SerializeField]
	private GameObject idle_effect_;

    [SerializeField]
    private MeshRenderer water_ren_;
    private Transform target_boat_;

    private float next_update_time_ = 0f;

    private Color water_orig_color_ = Color.white;

    private void Awake() 
    {
        // The material's starting color is kept so every landing flash can return to it.
        water_orig_color_ = water_ren_.material.GetColor(WATER_COLOR_NAME);
    }

    // Update is called once per frame
    private void Update() 
	{
		if (null != target_boat_) {
            // Effect and guide checks are throttled to once per UPDATE_INTERVAL. Following the
            // boat, below, happens every frame.
            if (Time.time > next_update_time_) {
                next_update_time_ = Time.time + UPDATE_INTERVAL;

                update_idle_effect();
                update_jump_guide_show();
            }

			// Only x and z follow the boat; the plane stays at height 0.
			Vector3 _boat_pos = target_boat_.localPosition;
			_boat_pos.y = 0f;
			transform.localPosition = _boat_pos;
		}
    }

    public void set_boat(Transform _boat) 
    {
        target_boat_ = _boat;
    }

    public void on_water_bounce_event(float _ratio) 
    {
        // The ratio is compared with the same BOUNCE_BALANCE threshold that BalanceGuide uses for
        // its top level. Anything lower is only logged as a failed landing.
        Color _change_color = Color.white;

        if (Setup.inst_.BOUNCE_BALANCE <= _ratio) {
            _change_color = Setup.inst_.BOUNCE_BALANCE_COLOR;

            TORREREN_Helper.Instance.FA_LogEvent("Game_Landing", "LandingGrade", "Balance");

            // The coin effect is parented to the boat at its origin.
            GameObject _obj = ObjectMgr.inst_.instantiate_obj(InGameMgr.inst_.boat.transform, Def.COIN_EFF_2);
            _obj.SetActive(true);
            _obj.transform.localPosition = Vector3.zero;
           
            //balance coin는 balance farming.
            JsonDataMgr.inst_.user_.add_gold(Formula.balance_landing_bonus());

            InGameUIMgr.inst_.update_top_ui_info();

            SoundManager.s_Inst.PlayEffectAttach(InGameMgr.inst_.boat.transform, "Sound/Bounce_coin", false, 0.6f);

            //기본 블루컬러 + 해당 레벨 컬러 적용.
            DOTween.KillAll(false);
            water_ren_.material.SetColor(WATER_COLOR_NAME, _change_color);

            // The flash jumps to BOUNCE_BALANCE_COLOR, tweens to BOUNCE_BALANCE_COLOR_TO, and then
            // snaps back to the saved original color.
            Sequence newSeq = DOTween.Sequence();
            newSeq.Append(water_ren_.material.DOColor(Setup.inst_.BOUNCE_BALANCE_COLOR_TO, WATER_COLOR_NAME, Setup.inst_.BOUNCE_COLOR_TWEEN_DURATION));
            newSeq.AppendCallback(() =>
            {
                water_ren_.material.SetColor(WATER_COLOR_NAME, water_orig_color_);
            });

        } else {
            TORREREN_Helper.Instance.FA_LogEvent("Game_Landing", "LandingGrade", "Falied");
        }
    }

    //물결이 캠런존 지점으로 와서 정지하면 물결 효과 off
    //보트가 떠 올라가면 보트 물 효과를 on
    private void update_idle_effect() 
    {
		// This object was last moved to the boat's x/z at the end of a previous Update. The
		// difference therefore measures how far the boat has moved since then, plus its height
		// above y=0.
		Vector3 _buttom_boat_distance = target_boat_.localPosition - transform.localPosition;

		// Hidden when the boat is inactive, when z offset / frame time exceeds 10, or when the
		// boat is more than 2 above the water. For example, a boat at y=2.5 hides the splash.
		if (false == target_boat_.gameObject.activeSelf || HIDE_CHECK_SPEED < _buttom_boat_distance.z / Time.deltaTime || HEIGHT_INTERVAL < _buttom_boat_distance.y) {
			if (true == idle_effect_.activeSelf) {
				idle_effect_.SetActive(false);
			}
		} else {
			if (false == idle_effect_.activeSelf) {
				idle_effect_.SetActive(true);
			}
		}
    }

    private void update_jump_guide_show() 
    {
        // The guides appear only after input has ended and while the boat is airborne above 3. In
        // every other state they are forced off.
        if (InGameMgr.inst_.game_state == eGameState.kInputEnd) 
        {
            if (JUMP_GUIDE_SHOW_HEIGHT < target_boat_.localPosition.y) {
                InGameUIMgr.inst_.show_jump_guide(true);
                ObjectMgr.inst_.balance_guide_.SetActive(true);
            }
            else {
                InGameUIMgr.inst_.show_jump_guide(false);
                ObjectMgr.inst_.balance_guide_.SetActive(false);
            }
        }
        else {
            InGameUIMgr.inst_.show_jump_guide(false);
            ObjectMgr.inst_.balance_guide_.SetActive(false);
        }
    }
}
