/*
 * Draws a guide ring that follows the boat and shows how level it is. Once InGameMgr has a boat,
 * Update copies the boat's position and the rotation of its animated child every frame. Every 0.1
 * s it scores the tilt with get_boat_balance_range, tints the outer ring by the Setup thresholds,
 * and turns the bonus gold UI on or off. At the top level it also starts or stops a pulsing scale
 * through scale_update.
 */
using UnityEngine;

public class BalanceGuide : MonoBehaviour 
{
    /// <summary>
    /// Lower bounds on the 0 to 1 balance score for tint levels 2 to 4. They are tested only after
    /// Setup.inst_.BOUNCE_BALANCE fails, from highest to lowest.
    /// </summary>
    private const float LV_2_RANGE = 0.6f; //2단
    private const float LV_3_RANGE = 0.4f; //3단
    private const float LV_4_RANGE = 0.2f; //4단

    private const float UPDATE_INTERVAL = 0.1f;
    
    [SerializeField] 
    private Transform in_rotate_obj_;

    [SerializeField]
    private MeshRenderer out_fix_material_;
    [SerializeField]
    private GameObject out_fix_obj_;

    private Transform boat_root_ = null;
    private BoatController ref_boat_;

    private float next_update_time_ = 0f;

    private void Update() 
    {
        // The boat is created at runtime by InGameMgr, so it is looked up lazily. Until it exists
        // the guide does nothing.
        if (null == boat_root_) {
            if (null != InGameMgr.inst_ && null != InGameMgr.inst_.boat) {
                ref_boat_ = InGameMgr.inst_.boat;
                boat_root_ = ref_boat_.transform;
            }
        }

        if (null == boat_root_) {
            return;
        }

        // Position and rotation follow the boat every frame, so the ring never lags; only the
        // scoring below is throttled.
        transform.localPosition = boat_root_.localPosition;
        in_rotate_obj_.rotation = ref_boat_.boat_ani.transform.rotation;

        // Scoring runs at most once per UPDATE_INTERVAL of game time.
        if (Time.time < next_update_time_) {
            return;
        }
        next_update_time_ = Time.time + UPDATE_INTERVAL;

        float _b_range = get_boat_balance_range(ref_boat_.boat_ani.transform);

        // Scores under 0.2 keep the fail color.
        Color _bounce_color = Setup.inst_.BOUNCE_LV_FAIL_COLOR;

        bool _bounce_apply = false;
        // Only the top level enables the bonus. For example, a score of 0.83 with BOUNCE_BALANCE
        // above it falls to LV_2_RANGE (0.6) and gets the level 2 color with no bonus.
        if (Setup.inst_.BOUNCE_BALANCE <= _b_range) {
            _bounce_color = Setup.inst_.BOUNCE_LV_1_COLOR;
            _bounce_apply = true;
        } else if (LV_2_RANGE <= _b_range) {
            _bounce_color = Setup.inst_.BOUNCE_LV_2_COLOR;
        } else if (LV_3_RANGE <= _b_range) {
            _bounce_color = Setup.inst_.BOUNCE_LV_3_COLOR;
        } else if (LV_4_RANGE <= _b_range) {
            _bounce_color = Setup.inst_.BOUNCE_LV_4_COLOR;
        }

        // SetActive is called only when the wanted state differs, not on every tick.
        if (_bounce_apply != InGameUIMgr.inst_.balance_bonus_gold.gameObject.activeSelf) {
            InGameUIMgr.inst_.balance_bonus_gold.gameObject.SetActive(_bounce_apply);
        }

        out_fix_material_.material.SetColor("_TintColor", _bounce_color);
        scale_update(_bounce_apply);
    }

    //10.29 이전 rotate 무조건 180 해줬던걸 위의 하얀 라인 참고해서 타겟 로테이션 뒤집어지지 않게 수정.
    public static float get_boat_balance_range(Transform _boat_trans) 
    {
        // Each angle goes through Util.make_rotate_360_to_180_degree before being compared with
        // ±90. Pitch and roll each give 1 when flat, falling to 0 at 90 degrees. A yaw past ±90
        // subtracts 2. The sum is clamped at 0 and halved, so the result lies in 0 to 1. Example:
        // x=30, y=0, z=0 gives (0.667 + 1) / 2 = 0.833.
        float angle_x = _boat_trans.eulerAngles.x;
        float angle_y = _boat_trans.eulerAngles.y;
        float angle_z = _boat_trans.eulerAngles.z;

        angle_x = Util.make_rotate_360_to_180_degree(angle_x);
        angle_y = Util.make_rotate_360_to_180_degree(angle_y);
        angle_z = Util.make_rotate_360_to_180_degree(angle_z);

        float range = 0f;

        //Angle X에 대한 계산 (회전 범위가 -90 이상 90 이하)
        if (90f > angle_x && -90f < angle_x) {
            range = 1 - Mathf.Abs(angle_x) / 90;
        }

        //Angle Y가 90을 초과하거나 -90 이하면 뒤집어진 상태
        if (90f < angle_y || -90f > angle_y) {
            // Pitch and roll add at most 2 together, so this penalty always drives the final
            // result to 0.
            range += -2.0f;
        }

        //Angle Z에 대한 계산 (회전 범위가 -90 이상 90 이하)
        if (90f > angle_z && -90f < angle_z) {
            range += 1 - Mathf.Abs(angle_z) / 90;
        }

        // Negative sums, such as a flipped boat with some tilt, report 0 instead of a negative
        // score.
        if (0f > range) return 0f;
        return range / 2.0f;
    }

    private void scale_update(bool _tw_apply) 
    {
        if (_tw_apply) 
        {
            // Whether an iTween component is present serves as the "pulse running" flag, so the
            // tween is added only once. Scale is reset to 1 before it starts.
            if (null == out_fix_obj_.GetComponent<iTween>()) 
            {
                out_fix_obj_.transform.localScale = Vector3.one;

                // Ping-pongs between scale 1 and 1.1 every 0.3 s, ignoring Time.timeScale.
                iTween.ScaleTo(out_fix_obj_, iTween.Hash("x", 1.1f, "y", 1.1f, "z", 1.1f,
                    "time", 0.3f,
                    "easetype", "linear", 
                    "looptype", "pingPong",
                    "ignoretimescale", true
                ));
            }
        }
        else {
            var tw = out_fix_obj_.GetComponent<iTween>();

            if (null != tw) {
                // Destroying the component stops the loop. The scale is then reset, because the
                // tween may have stopped mid-pulse.
                Destroy(tw);

                out_fix_obj_.transform.localScale = Vector3.one;
            }
        }
    }
}
