/*
 * Draws the top HUD: the gold total, current and best distance as fill bars with rotated markers,
 * and the distance needed for the next level. update_info reloads all of these from JsonDataMgr
 * user data. When gold has changed since the previous call, it also starts a scale tween and a 1.5
 * s count-up that Update advances each frame. During a run, on_update_move_dist receives the live
 * distance. Both bars are scaled by lv_up_dist_, so update_info must run before distance updates.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TopPannelUI : MonoBehaviour
{
    /// <summary>
    /// Marker angle limit: a fill of 0 gives +13.7 degrees and a fill of 1 gives -13.7 degrees.
    /// </summary>
    const float ROTATE_Z_MIN_MAX = 13.7f;

    const float GOLD_PRODUCE_SCALE_DURATION = 0.2f;
    const float GOLD_PRODUCE_DURATION = 1.1f;
    const float GOLD_PRODUCE_TOTAL_TIME = 1.5f;

    const string STR_DIST_FORMAT = "{0:0}M";
    const string LEVEL_FORMAT = "Lv:{0}";

    [SerializeField] Transform gold_label_;
    [SerializeField] Text txt_gold_;

    [SerializeField] Transform cur_dist_trans_;

    [SerializeField] Text txt_cur_dist_;
    [SerializeField] Text txt_lv_up_dist_;

    [SerializeField] Text txt_best_dist_;
    [SerializeField] Transform best_dist_trans_;

    [SerializeField] Image cur_dist_bar_;
    [SerializeField] Image best_dist_bar_;

    float lv_up_dist_;

    /// <summary>
    /// Time.time at which the gold count-up ends; 0 means no count-up is running.
    /// </summary>
    float gold_produce_end_;
    /// <summary>
    /// Start value of the count-up; 0 also tells update_info that the shown gold has not been set
    /// yet.
    /// </summary>
    long current_gold_;
    long target_gold_;

    private void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(gold_produce_end_ != 0f)
        {
            float cur_remain_time = gold_produce_end_ - Time.time;
            long cur_gold = 0;
            
            // Once the end time has passed, the shown gold snaps to the target, the count-up stops
            // and the label scale is reset.
            if(0f > cur_remain_time || Time.time > gold_produce_end_)
            {
                cur_gold = current_gold_ = target_gold_;
                gold_produce_end_ = 0f;
                gold_label_.transform.localScale = Vector3.one;
            }
            else
            {
                long gold_diff = target_gold_ - current_gold_;
                // Linear count-up: with current 1000, target 2500 and 0.5 s left of 1.5 s, the
                // fraction is 0.667 and the label shows 1000 + 1000 = 2000.
                cur_gold = current_gold_ + (long)(gold_diff * (1f - (cur_remain_time / GOLD_PRODUCE_TOTAL_TIME)));
            }

            txt_gold_.text = Util.GetDisplayGoldBeginM(cur_gold, false);
        }      
    }

    //게임에 변경사항이 있을 때마다, 호출하도록 하자.
    public void update_info()
    {
        UserInfo user = JsonDataMgr.inst_.user_;

        lv_up_dist_ = JsonDataMgr.inst_.lv_obj_.Getdistance(user.level);
        txt_lv_up_dist_.text = string.Format(STR_DIST_FORMAT, lv_up_dist_);
        
        txt_cur_dist_.text = string.Format(STR_DIST_FORMAT, 0f);

        //바 그래프에 대한 데이터치가 0~1이어야 한다
        cur_dist_bar_.fillAmount = 0f;
        cur_dist_trans_.localEulerAngles = new Vector3(0f, 0f, ROTATE_Z_MIN_MAX);

        txt_best_dist_.text = string.Format(STR_DIST_FORMAT, user.best_dist);

        //바 그래프에 대한 데이터치가 0~1이어야 한다
        float fill_amount = user.best_dist / lv_up_dist_;
        // A best distance of 300 against a level-up distance of 600 gives a fill of 0.5 and a
        // marker angle of 0.
        best_dist_bar_.fillAmount = fill_amount;

        if(JsonDataMgr.inst_.user_.best_dist == 0f)
        {
            best_dist_trans_.gameObject.SetActive(false);
        }
        else
        {
            best_dist_trans_.gameObject.SetActive(true);
            best_dist_trans_.localEulerAngles = new Vector3(0f, 0f, get_rotate_z_by_x_fill(fill_amount));
        }
        
        // On the first call, gold is taken directly with no animation; a user whose gold is 0
        // takes this branch on every call.
        if(current_gold_ == 0)
        {
            current_gold_ = user.gold;
        }
        else if (user.gold != current_gold_)
        {
            var sq = DOTween.Sequence();
            sq.Append(gold_label_.DOScale(1.6f, GOLD_PRODUCE_SCALE_DURATION));
            sq.Append(gold_label_.DOShakeScale(GOLD_PRODUCE_DURATION, new Vector3(GOLD_PRODUCE_SCALE_DURATION, GOLD_PRODUCE_SCALE_DURATION, GOLD_PRODUCE_SCALE_DURATION), 10, 90f));
            sq.Append(gold_label_.DOScale(1f, GOLD_PRODUCE_SCALE_DURATION));
            sq.Play();

            gold_produce_end_ = Time.time + GOLD_PRODUCE_TOTAL_TIME;
            // The count-up starts from the previous target, which is the gold shown by the last
            // update_info, and runs to the user.gold stored just below.
            current_gold_ = target_gold_;
        }

        target_gold_ = user.gold;
        txt_gold_.text = Util.GetDisplayGoldBeginM(current_gold_, false);
    }

    public void on_update_move_dist(float _move)
    {
        // Clamped to 0..1; a move of 150 against a level-up distance of 600 gives 0.25 and a
        // marker angle of 0.75 × 27.4 − 13.7 = 6.85 degrees.
        float fill_amount = _move / lv_up_dist_;

        if (0f > fill_amount) { fill_amount = 0f; }
        if (1f < fill_amount) { fill_amount = 1f;}

        cur_dist_bar_.fillAmount = fill_amount;
        txt_cur_dist_.text = string.Format(STR_DIST_FORMAT, _move);
        cur_dist_trans_.localEulerAngles = new Vector3(0f, 0f, get_rotate_z_by_x_fill(fill_amount));
    }

    float get_rotate_z_by_x_fill(float _x_fill)
    {
        // Maps the fill linearly onto the angle range, from +ROTATE_Z_MIN_MAX down to
        // −ROTATE_Z_MIN_MAX.
        float ret_value = (1f - _x_fill) * (ROTATE_Z_MIN_MAX * 2f);
        return (ret_value - ROTATE_Z_MIN_MAX);
    }
}
