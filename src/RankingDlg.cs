/*
 * Shows an online distance leaderboard. It fetches a fixed count of top entries plus the player's
 * own rank from a server and clones a hidden template row for each entry. Opening refetches only
 * after a cooldown that starts with each successful response, so reopening within it keeps the old
 * rows. Without a guest ID it still requests the list and offers a log-in button, and a successful
 * log-in fetches again. RankDefaultItem fills one row, marking the top ranks and the player's own.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankDefaultItem : MonoBehaviour
{
    private const string DIST_FORAMT = "{0}m";
    [SerializeField] private UnityEngine.UI.Image country_;
    [SerializeField] private UnityEngine.UI.Image bg_image_;
    [SerializeField] private GameObject my_record_bg_;
    [SerializeField] private UnityEngine.UI.Text rank_;
    [SerializeField] private UnityEngine.UI.Text nick_;
    [SerializeField] private UnityEngine.UI.Text distance_;

    public void set_data(string _rank, string _nick, string _dist, string _country, bool _is_my_record)
    {
        this.gameObject.SetActive(true);

        // The rank text is parsed only to choose the background: values up to 3 enable it, e.g.
        // "4" does not.
        int rank = int.Parse(_rank);
        if(3 >= rank)
        {
            this.bg_image_.enabled = true;
        }
        else
        {
            this.bg_image_.enabled = false;
        }
        this.my_record_bg_.SetActive(_is_my_record);
        this.rank_.text = _rank;
        this.nick_.text = _nick;
        this.distance_.text = string.Format(DIST_FORAMT, _dist);
        // The country code is lower-cased into a resource path, e.g. "KR" loads Atlas/Country/kr.
        this.country_.sprite = Resources.Load<Sprite>(string.Format("Atlas/Country/{0}", _country.ToLower()));
    }
}

public class RankingDlg : UIMenuSequence
{
    /// <summary>
    /// Seconds after a successful fetch before opening the dialog fetches again.
    /// </summary>
    private const float RANK_LIST_REQ_COOL_TIME = 60.0f;
    private const string RANK_LIST_REQ_COUNT_STR = "100";
    [SerializeField] private RankDefaultItem default_item_;
    [SerializeField] private Transform scroll_view_contents_;
    [SerializeField] private GameObject logon_btn_group_;
    [SerializeField] private GameObject net_error_msg_;

    [SerializeField] private UnityEngine.UI.Text my_rank_;
    [SerializeField] private UnityEngine.UI.Text my_nick_;
    [SerializeField] private UnityEngine.UI.Text my_dist_;

    private List<GameObject> rank_list_;
    /// <summary>
    /// Real-time mark after which show_dlg may refetch; it starts at zero so the first opening
    /// fetches.
    /// </summary>
    private float rank_list_request_able_time_;

    // Use this for initialization
    void Awake ()
    {
        this.rank_list_ = new List<GameObject>();
        // The template is moved out of the scroll content and hidden, so only clones appear as
        // rows and clearing the list never destroys it.
        this.default_item_.transform.SetParent(this.transform);
        this.default_item_.gameObject.SetActive(false);

	}

    public void show_dlg()
    {
        InGameUIMgr.inst_.last_menu_ui = this;
        this.gameObject.SetActive(true);
        Def.set_tween_out_bounce_scale(this.gameObject);

        this.net_error_msg_.SetActive(false);
        this.logon_btn_group_.SetActive(false);
        TORREREN_Helper.Instance.FA_LogEvent("Click_Ranking");
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);

        // The realtime clock keeps the cooldown running even at a zero time scale, e.g. a fetch at
        // 100 s blocks refetching until after 160 s.
        if (Time.realtimeSinceStartup > rank_list_request_able_time_)
        {
            this.my_nick_.text = "-";
            this.my_rank_.text = "-";
            this.my_dist_.text = "-";
            //UI OBJ Clear
            foreach (GameObject obj in this.rank_list_)
                Destroy(obj);
            this.rank_list_.Clear();

            get_rank_list();
        }
    }

    public void hide_dlg()
    {
        if (!Def.is_tween_complete(this.gameObject))
            return;

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
        this.gameObject.SetActive(false);
    }

    #region onclick callback
    public void on_btn_logon()
    {
        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);

        this.logon_btn_group_.SetActive(false);
        // The button group is hidden during the attempt and shown again only if log-in fails; on
        // success the list is fetched again with the new ID.
        TORREREN_Helper.Instance.PPPlugin_LoginGameCenter((_result) => 
        {
            this.logon_btn_group_.SetActive(!_result);
            Debug.LogFormat("r:{0} logon:{1}", _result, TORREREN_Helper.Instance.PP_GuestID);

            if (_result)
            {
                TORREREN_Helper.Instance.NetRequestRetry(false);
                this.get_rank_list();
            }
        });
    }

    #endregion
    public override bool close_by_back_press()
    {
        if (!Def.is_tween_complete(this.gameObject))
            return false;

        hide_dlg();
        return true;
    }

    private void get_rank_list()
    {
        string gsn = TORREREN_Helper.Instance.PP_GuestID;

        // Without an ID the error message and log-in button are shown, but the list is still
        // requested with "0" as gsn and an empty nickname; a successful response then hides the
        // error message again.
        if (string.IsNullOrEmpty(gsn))
        {
            net_error_msg_.SetActive(true);
            logon_btn_group_.SetActive(true);
            this.request_rank_list("0", string.Empty);
            return;
        }

        if (TORREREN_Helper.Instance.isLoginGPGS_AGC)
        {
            // When isLoginGPGS_AGC is set, the nickname from that service is preferred, cut to
            // Def.NICK_LIMIT; if it is empty, the stored nickname is used.
            TORREREN_Helper.Instance.GPGS_AGC_GetUserNickName((_nick) =>
            {
                string nick = TORREREN_Helper.Instance.PP_UserNickName;
                if (!string.IsNullOrEmpty(_nick))
                    nick = Util.get_limit_nick(_nick, Def.NICK_LIMIT);

                this.request_rank_list(gsn, nick);
            });
        }
        else
        {
            this.request_rank_list(gsn, TORREREN_Helper.Instance.PP_UserNickName);
        }
    }

    private void request_rank_list(string _gsn, string _nick)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        data.Add("pg", "rank_realnumber");
        data.Add("appId", Def.RANK_APP_ID);
        data.Add("gsn", _gsn);
        data.Add("number", RANK_LIST_REQ_COUNT_STR);
        data.Add("nickname", _nick);

        Debug.LogFormat("Request RankList gsn:{0}, nick:{1}", _gsn, _nick);

        TORREREN_Helper.Instance.NetRequestRetry(false);

        TORREREN_Helper.Instance.NetRequestUrl(Def.get_net_url(), data, (_result, _data) =>
        {
            bool is_success = false;

            if (_result)
            {
                Dictionary<string, object> parse_info = _data as Dictionary<string, object>;
                // A failed call or any result other than "success" shows the network error. The
                // cooldown starts only on success, so a failed fetch is tried again on the next
                // opening.
                if ("success" == parse_info["result"].ToString())
                {
                    is_success = true;
                    this.rank_list_request_able_time_ = Time.realtimeSinceStartup + RANK_LIST_REQ_COOL_TIME;
                    Dictionary<string, object> rank_info = parse_info["data"] as Dictionary<string, object>;
                    this.my_rank_.text = rank_info["rank"].ToString();
                    this.my_dist_.text = rank_info["accPoint"].ToString();
                    // An empty nickname leaves my_nick_ unchanged, normally the "-" set by
                    // show_dlg.
                    if (!string.IsNullOrEmpty(_nick))
                        this.my_nick_.text = _nick;

                    if ("0" == this.my_rank_.text)
                    {
                        this.my_rank_.text = "-";
                        this.my_dist_.text = "-";
                    }
                    on_recive_rank_data(rank_info["top"] as List<object>);
                }
            }
            net_error_msg_.SetActive(!is_success);
            if(!is_success)
            {
                TORREREN_Helper.Instance.NetRequestRetry(false);
            }
        });
    }

    /// <summary>
    /// Builds one row per entry, replacing the rows of an earlier fetch, e.g. before log-in.
    /// </summary>
    private void on_recive_rank_data(List<object> _rank_data)
    {
        foreach (GameObject obj in this.rank_list_)
            Destroy(obj);
        this.rank_list_.Clear();
        Dictionary<string, object> rank_dic = null;
        string rank = string.Empty;
        string nick = string.Empty;
        string dist = string.Empty;
        string country = string.Empty;
        bool is_my_rank = false;
        foreach (object data in _rank_data)
        {
            rank_dic = data as Dictionary<string, object>;
            is_my_rank = false;

            rank = rank_dic["rank"].ToString();
            dist = rank_dic["accPoint"].ToString();
            country = rank_dic["country"].ToString();
            if (rank_dic["nickname"] == null || string.IsNullOrEmpty(rank_dic["nickname"].ToString()))
                nick = "-";
            else
                nick = Util.get_limit_nick(rank_dic["nickname"].ToString(), Def.NICK_LIMIT);

            // A row counts as the player's only when both the shortened nickname and the rank text
            // match the header labels, so someone with the same nickname at another rank is not
            // marked.
            if (this.my_nick_.text == nick && this.my_rank_.text == rank )
                is_my_rank = true;

            // Clones go under the scroll content and are tracked in rank_list_, so the next fetch
            // or opening can destroy them.
            GameObject obj = GameObject.Instantiate(this.default_item_.gameObject, this.scroll_view_contents_);
            RankDefaultItem item = obj.GetComponent<RankDefaultItem>();
            item.set_data(rank, nick, dist, country, is_my_rank);

            this.rank_list_.Add(obj);
        }
    }
}
