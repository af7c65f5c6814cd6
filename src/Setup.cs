using UnityEngine;

/// <summary>
/// In-game tuning values, one component in the in_game scene. Speeds are in units per second.
/// </summary>
public class Setup : MonoBehaviour
{
    public static Setup inst_ = null;

    //----------------------------- 기어 게이지 (BoatGearUI)
    public float GEAR_SPEED = 0.5f;                 // gauge drain per second at gear 0 (fill 1 -> 0)
    public float GEAR_VELOCITY_PER_LV = 0.05f;      // extra drain per second for each gear level
    public float MAX_PERFECT_RATIO = 0.35f;         // perfect band (fill at or below) at gear 0
    public float PERFECT_RATIO_PER_LEVEL = 0.02f;   // perfect band shrink per gear level
    public float CRAZY_RATIO = 0.3f;                // crazy band as a fraction of the perfect band
    public float GOOD_LIMIT_RATIO = 0.15f;          // good band width above the perfect band

    //----------------------------- 부스트 배수 (boat speed multiplier while boosting)
    public float GOOD_ACCEL = 1.5f;                 // boost multiplier of a good tap (ok is 1)
    public float PERFECT_ACCEL = 2.0f;              // boost multiplier of a perfect tap
    public float CRAZY_ACCEL = 3.0f;                // boost multiplier of a crazy tap

    //----------------------------- 부스트 카메라 연출 (CamScript.set_cam_produce)
    public float GOOD_Z_ZOOM_POS = -1.0f;           // camera local z during a good boost
    public float GOOD_Z_SHAKE_VAL = 0.1f;           // camera shake strength of a good boost
    public float PERFECT_Z_ZOOM_POS = -2.0f;        // camera local z during a perfect boost
    public float PERFECT_Z_SHAKE_VAL = 0.2f;        // camera shake strength of a perfect boost
    public float CRAZY_Z_ZOOM_POS = -3.0f;          // camera local z during a crazy boost
    public float CRAZY_Z_SHAKE_VAL = 0.35f;         // camera shake strength of a crazy boost

    //----------------------------- 보트 이동 (BoatController)
    public float BOOST_SPEED_SAVE_RATIO = 0.05f;    // share of speed * boost kept when a boost ends
    public float STOP_ACCEL_RATIO = -0.25f;         // braking after the last gear, per second, times speed (at least 1/s)
    public float JUMP_BOOST_MIN_SPEED = 25.0f;      // speed at the jump board from which the full bounce force applies
    public float FIRST_BOUND_JUMP_UP = 20.0f;       // upward force per unit of speed at the first water landing
    public float BOUND_SPEED_SUB_RATIO = 0.7f;      // speed kept at each water landing

    //----------------------------- 착수 균형 (BalanceGuide, BoatButtom)
    public float BOUNCE_BALANCE = 0.8f;             // balance (0..1) from which a landing pays bonus gold
    public long BOUNCE_GOLD_REWARD = 10;            // bonus gold of a level landing, times (level + 1)
    public Color BOUNCE_LV_1_COLOR = new Color(0.2f, 1.0f, 0.3f, 1.0f);     // guide tint at BOUNCE_BALANCE and above
    public Color BOUNCE_LV_2_COLOR = new Color(0.7f, 1.0f, 0.2f, 1.0f);     // guide tint from 0.6
    public Color BOUNCE_LV_3_COLOR = new Color(1.0f, 0.85f, 0.2f, 1.0f);    // guide tint from 0.4
    public Color BOUNCE_LV_4_COLOR = new Color(1.0f, 0.5f, 0.1f, 1.0f);     // guide tint from 0.2
    public Color BOUNCE_LV_FAIL_COLOR = new Color(1.0f, 0.15f, 0.15f, 1.0f);// guide tint below 0.2
    public Color BOUNCE_BALANCE_COLOR = new Color(1.0f, 0.85f, 0.3f, 1.0f); // water flash on a level landing
    public Color BOUNCE_BALANCE_COLOR_TO = new Color(0.25f, 0.6f, 1.0f, 1.0f); // water colour the flash fades to
    public float BOUNCE_COLOR_TWEEN_DURATION = 0.5f;// water flash fade time

    //----------------------------- 보트 선택 카메라 (CamScript)
    public Vector3 SELECT_MODE_POS = new Vector3(0.0f, 2.5f, 7.0f);        // camera position in boat select
    public Vector3 SELECT_MODE_ROT = new Vector3(15.0f, 180.0f, 0.0f);     // camera rotation in boat select
    public float SELECT_TWEEN_DURATION = 0.5f;      // camera move time into and out of boat select

    //----------------------------- 보상, 광고
    public long FIRST_GAME_GOLD_GIVE = 100;         // gold of the first (tutorial) run's result
    public int ADS_UPGRADE_PLAY_CNT = 3;            // full runs between two ad upgrade offers

    void Awake()
    {
        inst_ = this;
    }
}
