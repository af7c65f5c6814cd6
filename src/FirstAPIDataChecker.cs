/*
 * Polls a server every 30 seconds of real time until a request succeeds, then destroys itself.
 * try_create_instance creates the object only while the saved api_data_check flag is unset, and
 * Awake keeps it across scene loads. Update waits while InGameMgr.inst_ is missing or in kError,
 * and while no guest ID is known. A reply whose result is "success" saves the flag and, for
 * contents "NOADS_TRUE", calls Def.on_no_ads_purcashe_success(false); any request that reports
 * true releases the instance, even without "success".
 */
using System.Collections.Generic;
using UnityEngine;

public class FirstAPIDataChecker : MonoBehaviour
{
    public static FirstAPIDataChecker inst_ = null;

    private const float DATA_CHECK_INTERVAL = 30f;
    /// <summary>
    /// Starts at 0, so the first request goes out on the first eligible frame.
    /// </summary>
    private float next_check_time_;
    // Use this for initialization
    void Awake()
    {
        //프로세스 살아있는동안 파괴 불가하도록 처리
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (null == InGameMgr.inst_ || InGameMgr.inst_.game_state == eGameState.kError)
            return;

        if (Time.realtimeSinceStartup > next_check_time_)
        {
            // Rescheduled before the guest ID check, so a missing ID is retried 30 s later rather
            // than every frame.
            next_check_time_ = DATA_CHECK_INTERVAL + Time.realtimeSinceStartup;

            if (string.IsNullOrEmpty(GOS_Helper.Instance.PP_GuestID))
                return;

            GOS_Helper.Instance.NetRequestRetry(false);

            var values = new Dictionary<string, object>();
            values.Add("pg", "game_load");
            values.Add("gsn", GOS_Helper.Instance.PP_GuestID);
            values.Add("appId", "YOUR_APP_ID");
            values.Add("nickname", GOS_Helper.Instance.PP_UserNickName);

            GOS_Helper.Instance.NetRequestUrl(Def.get_net_url(), values, (result, data) =>
            {

                Debug.LogFormat("r:{0}", result);
                if (result)
                {
                    Dictionary<string, object> netObject = data as Dictionary<string, object>;
                    Debug.LogFormat("data:{0}", netObject["result"].ToString());
                    if ("success" == netObject["result"].ToString())
                    {
                        JsonDataMgr.inst_.game_.api_data_check = true;
                        JsonDataMgr.inst_.game_.save_game_info();

                        Dictionary<string, object> data_object = netObject["data"] as Dictionary<string, object>;
                        Debug.LogFormat("contents:{0}", data_object["contents"].ToString());

                        if ("NOADS_TRUE" == data_object["contents"].ToString())
                        {
                            Def.on_no_ads_purcashe_success(false);
                        }
                    }

                    release_instance();
                }
                else
                {
                    GOS_Helper.Instance.NetRequestRetry(false);
                }
            });
        }

    }


    public static void try_create_instance()
    {
        if (false == JsonDataMgr.inst_.game_.api_data_check)
        {
            var hub = new GameObject("FirstAPIDataChecker");
            inst_ = hub.AddComponent<FirstAPIDataChecker>();
        }
    }

    public static void release_instance()
    {
        // Destroys the object but leaves inst_ referring to the destroyed component.
        Destroy(inst_.gameObject);
    }
}
