/*
 * Runs a draining gear gauge. After set_next_gear arms it, Update lowers the input fill each frame
 * at a level-based speed, turns the arrow with it, and keeps the crazy and perfect zone fills at
 * or below it. get_gear_vaule compares the input fill with those zones and returns an acceleration
 * factor with a rating. It also plays a camera effect and stops the drain until set_next_gear arms
 * it again. If the fill reaches zero first, the boat is killed and the game switches to the result
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BoatGearUI : MonoBehaviour
{
    private const float ROTATE_MAX = 360f;          // 회전 각도
    private const float TWEEN_DURATION = 0.15f;

    [SerializeField]
    private Image img_input_;
    [SerializeField]
    private Image img_crazy_;
    [SerializeField]
    private Image img_perfect_;
    [SerializeField]
    private Transform input_arrow_;
    [SerializeField]
    private GameObject limit_particle_;
    [SerializeField]
    private Text gear_info_;

    /// <summary>
    /// Set by set_next_gear and read by generate_perfect_gage, so the zones are always sized from
    /// the last armed level (0 before any).
    /// </summary>
    int cur_gear_lv_;               // 기어 레벨
    float drain_speed_;             // 기어의 하락 속도

    bool is_input_moded_ = false;   // 기어 활성화

    void Update()
    {
        // The limit particle mirrors the armed flag and is toggled only when the two differ.
        if (is_input_moded_ != limit_particle_.activeSelf)
            limit_particle_.SetActive(is_input_moded_);

        if (false == is_input_moded_) return;

        float ratio = img_input_.fillAmount -  drain_speed_ * Time.deltaTime;
        img_input_.fillAmount = ratio;
        // The arrow turns with the fill, for example 360 degrees at full and 180 at half.
        input_arrow_.localEulerAngles = new Vector3(0f, 0f, ROTATE_MAX * ratio);

        // 크레이지 비율을 기어 비율보다 낮게 제한하여 차오르는 것처럼 가정
        if (img_crazy_.fillAmount > ratio)
            img_crazy_.fillAmount = ratio;

        // 퍼펙트 비율을 기어 비율보다 낮게 제한하여 차오르는 것처럼 가정
        if (img_perfect_.fillAmount > ratio)
            img_perfect_.fillAmount = ratio;

        if (0f >= img_input_.fillAmount)
        {
            // 보트 터짐!
            InGameMgr.inst_.boat.set_dead();
            InGameMgr.inst_.change_state(eGameState.kResult);

            GOS_Helper.Instance.FA_LogEvent("Gameover_Reason", "GameoverReason", "Destroy");
        }
    }

    public void show_gear(bool _bshow)
    {
        gameObject.SetActive(_bshow);
        if (_bshow)
        {
            // Showing refills the gauge and rebuilds the zones but does not arm the drain.
            img_input_.fillAmount = 1f;
            generate_perfect_gage();
        }
    }

    public void update_gear_info(int _cur_lv, int _max_lv)
    {
        // Shows one less than the given level, so 3 and 10 give "2/10". The scale then pops to 1.5
        // and back over 0.3 seconds, starting from unit scale each time.
        gear_info_.text = string.Format("{0}/{1}", (_cur_lv - 1), _max_lv);

        transform.localScale = Vector3.one;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(1.5f, TWEEN_DURATION));
        seq.Append(transform.DOScale(1.0f, TWEEN_DURATION));
        seq.Play();
    }

    public float get_gear_vaule ( out eInputResult _ret_result)
    {
        var setup = Setup.inst_;
        var user = JsonDataMgr.inst_.user_;
        // Stays 1 for an ok input, so only rated inputs change the acceleration.
        float ret_gear_value = 1f;
        float zoom_value = user.boost_sec_;

        float crazy_ratio = img_crazy_.fillAmount;
        float perfect_ratio = img_perfect_.fillAmount;
        // Disarms the drain, so Update returns early until set_next_gear sets the flag again.
        is_input_moded_ = false;

        // Zones are tested from crazy down to good, and the first whose ratio reaches the current
        // fill wins. Update clamps the zone fills to the input fill, so a zone counts once the
        // input has drained into it.
        if (crazy_ratio >= img_input_.fillAmount)
        {
            // cracy
            ret_gear_value *= setup.CRAZY_ACCEL;
            _ret_result = eInputResult.kCrazy;
            ObjectMgr.inst_.cam_script_.set_cam_produce(setup.CRAZY_Z_ZOOM_POS, setup.CRAZY_Z_SHAKE_VAL, zoom_value);
        }
        else if (perfect_ratio >= img_input_.fillAmount)
        {
            // perfect
            ret_gear_value *= setup.PERFECT_ACCEL;
            _ret_result = eInputResult.kPerfect;
            ObjectMgr.inst_.cam_script_.set_cam_produce(setup.PERFECT_Z_ZOOM_POS, setup.PERFECT_Z_SHAKE_VAL, zoom_value);
        }
        else if ((perfect_ratio + setup.GOOD_LIMIT_RATIO) >= img_input_.fillAmount)
        {
            // good 일 경우
            ret_gear_value *= setup.GOOD_ACCEL;
            // Good accepts fills up to GOOD_LIMIT_RATIO above the perfect zone. For example,
            // perfect 0.2 and a limit of 0.1 accept fills up to 0.3.
            _ret_result = eInputResult.kGood;
            ObjectMgr.inst_.cam_script_.set_cam_produce(setup.GOOD_Z_ZOOM_POS, setup.GOOD_Z_SHAKE_VAL, zoom_value);
        }
        else
        {
            // 기어에 입력해서 밀려난 값
            _ret_result = eInputResult.kOk;
        }

        transform.localScale = Vector3.one;
        transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), 0.2f, 1, 1);

        return ret_gear_value;
    }

    public void set_next_gear(int _cur_gear_lv)
    {
        cur_gear_lv_ = _cur_gear_lv;
        is_input_moded_ = true;
        // For example, with GEAR_SPEED 0.5 and GEAR_VELOCITY_PER_LV 0.1 at level 2, the fill drops
        // 0.7 per second and empties about 1.43 seconds after a refill to 1.
        drain_speed_ = Setup.inst_.GEAR_SPEED + (cur_gear_lv_ * Setup.inst_.GEAR_VELOCITY_PER_LV);
        img_input_.fillAmount = 1f;

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Change_gear", false, 0.6f);

        generate_perfect_gage();
    }

    void generate_perfect_gage()
    {
        // The perfect zone shrinks with level. For example, MAX_PERFECT_RATIO 0.3 and
        // PERFECT_RATIO_PER_LEVEL 0.05 at level 2 give 0.2, and the crazy zone is that fill times
        // CRAZY_RATIO.
        img_perfect_.fillAmount = Setup.inst_.MAX_PERFECT_RATIO - (cur_gear_lv_ * Setup.inst_.PERFECT_RATIO_PER_LEVEL);
        img_crazy_.fillAmount = img_perfect_.fillAmount * Setup.inst_.CRAZY_RATIO;
    }
}
