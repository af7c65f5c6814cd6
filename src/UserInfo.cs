using UnityEngine;
using System.Globalization;

/// <summary>
/// 유저 진행 정보 (레벨, 최고 거리, 골드, 업그레이드 레벨) and the stats worked out from them.
/// Made by JsonDataMgr in the logo scene, so it reads only JsonDataMgr's tables.
/// </summary>
public class UserInfo
{
    private const string SAVE_FILE_NAME = "user_0";

    private int level_ = 0;             // 0부터 시작, 화면에는 +1
    private float best_dist_ = 0f;      // 0: 기록 없음
    private long gold_ = 0;
    private int speed_lv_ = 0;
    private int boost_lv_ = 0;
    private int bounce_lv_ = 0;
    private int offline_lv_ = 0;

    // calculate_stat_data 결과
    public int max_gear_cnt_;               // 한 판의 기어 수
    public float speed_accel_;              // 초당 속도 증가
    public float boost_sec_;                // 부스트 지속 시간(초)
    public float bounce_boost_;             // 점프대 위쪽 힘
    public float landing_bonus_;            // 수평 착수 보너스 속도
    public float random_rotate_range_;      // 점프 때 무작위 회전 속도 범위(도/초)
    public float offline_gold_;             // 1시간 오프라인 보상 골드

    public UserInfo()
    {

    }

    // 저장 데이터 로드; with no save yet the defaults are written at once.
    public void load_data()
    {
        object deserial_string = Util.LoadBinaryData(SAVE_FILE_NAME);
        if (null == deserial_string)
            save_user_info();
        else
            deserialize_string(deserial_string as string);

        calculate_stat_data();
    }

    public void save_user_info()
    {
        Util.SaveBinaryFile(serialize_string(), SAVE_FILE_NAME);
    }

    // 현재 레벨의 테이블 값으로 능력치 계산 (row i is level i in every table)
    public void calculate_stat_data()
    {
        JsonDataMgr data_mgr = JsonDataMgr.inst_;

        max_gear_cnt_ = data_mgr.lv_obj_.Getmax_gear(level_);

        speed_accel_ = data_mgr.lv_speed_.Getspeed_accel(speed_lv_);
        random_rotate_range_ = data_mgr.lv_speed_.Getrotate_range(speed_lv_);

        boost_sec_ = data_mgr.lv_boost_.Getboost_time(boost_lv_);

        bounce_boost_ = data_mgr.lv_bounce_.Getbounce_value(bounce_lv_);
        landing_bonus_ = data_mgr.lv_bounce_.Getlanding_speed(bounce_lv_);

        // The level's off_gold_ratio multiplies the upgrade's hourly gold (1.0 at level 0).
        offline_gold_ = data_mgr.lv_offline_.Getoffline_gold(offline_lv_) * data_mgr.lv_obj_.Getoff_gold_ratio(level_);
    }

    public void add_gold(long _gold)
    {
        gold_ += _gold;
    }

    public int level
    {
        get { return level_; }
        set { level_ = value; }
    }

    public float best_dist
    {
        get { return best_dist_; }
        set { best_dist_ = value; }
    }

    public long gold
    {
        get { return gold_; }
    }

    public int speed_lv
    {
        get { return speed_lv_; }
        set { speed_lv_ = value; }
    }

    public int boost_lv
    {
        get { return boost_lv_; }
        set { boost_lv_ = value; }
    }

    public int bounce_lv
    {
        get { return bounce_lv_; }
        set { bounce_lv_ = value; }
    }

    public int offline_lv
    {
        get { return offline_lv_; }
        set { offline_lv_ = value; }
    }

    // "level,best_dist,gold,speed,boost,bounce,offline", e.g. "2,412.5,1300,1,2,0,0"
    private string serialize_string()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0},{1:R},{2},{3},{4},{5},{6}",
            level_, best_dist_, gold_, speed_lv_, boost_lv_, bounce_lv_, offline_lv_);
    }

    private void deserialize_string(string _str)
    {
        string[] split_str = _str.Split(',');
        level_ = int.Parse(split_str[0], CultureInfo.InvariantCulture);
        best_dist_ = float.Parse(split_str[1], CultureInfo.InvariantCulture);
        gold_ = long.Parse(split_str[2], CultureInfo.InvariantCulture);
        speed_lv_ = int.Parse(split_str[3], CultureInfo.InvariantCulture);
        boost_lv_ = int.Parse(split_str[4], CultureInfo.InvariantCulture);
        bounce_lv_ = int.Parse(split_str[5], CultureInfo.InvariantCulture);
        offline_lv_ = int.Parse(split_str[6], CultureInfo.InvariantCulture);
    }
}
