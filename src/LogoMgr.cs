using DG.Tweening;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.Vungle;
using SelleDor.Sdk;
using SelleDor.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogoMgr : MonoBehaviour
{
    private const string CONFIG_DEV_URL = "https://config.example/CrashyBoat/DEV/config.json";
    private const string CONFIG_LIVE_URL = "https://config.example/CrashyBoat/LIVE/config.json";


    private const float NET_TIME_OUT = 5f;

    [SerializeField]
    private Image img_studio;

    [SerializeField]
    private Image game_img_bg_;
    [SerializeField]
    private Image game_img_;
    [SerializeField]
    private Image game_title_;

    [SerializeField]
    private Text copy_rights_;

    [SerializeField]
    private GameObject pan_policy_;

    [SerializeField]
    private Toggle tgl_agree1_;

    [SerializeField]
    private Toggle tgl_agree2_;
    [SerializeField]
    private QuitDlg quit_dlg_;

    [SerializeField]
    private GameObject loading_;
    private bool check_complete_;

    private void Awake()
    {
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 50;
    }

    private void Start()
    {
        game_img_bg_.gameObject.SetActive(false);
        pan_policy_.SetActive(false);

        loading_.SetActive(false);

        JsonDataMgr.create_instance();
        StartCoroutine(IntroGame());
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(quit_dlg_.gameObject.activeSelf)
            {
                quit_dlg_.hide_dlg();
            }
            else
            {
                quit_dlg_.show_dlg();
            }

        }
    }

    private void OnApplicationQuit()
    {
        GOS_Helper.Instance.FA_LogEvent("QuitApp");
    }

    public void on_tgl_agree_changed()
    {
        if (tgl_agree1_.isOn == true && tgl_agree2_.isOn == true)
        {
            JsonDataMgr.inst_.game_.is_eula_agree = true;
            tgl_agree1_.interactable = tgl_agree2_.interactable = false;
            JsonDataMgr.inst_.game_.save_game_info();

            GOS_Helper.Instance.PPPlugin_AgreePolicy();

            GOS_Helper.Instance.FA_LogEvent("Agree_Policy");
            Facebook.Unity.FB.LogAppEvent("Agree_Policy");
        }
    }

    public void on_btn_agree_1()
    {
        tgl_agree1_.isOn = !tgl_agree1_.isOn;
    }

    public void on_btn_agree_2()
    {
        tgl_agree2_.isOn = !tgl_agree2_.isOn;
    }

    public void on_btn_agree_item_click(int _agree_type)
    {
        if (tgl_agree1_.isOn == true && tgl_agree2_.isOn == true)
            return;

        if (_agree_type == 1)
        {

#if UNITY_ANDROID
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                Application.OpenURL("https://policy.example/terms_ko");
            }
            else
            {
                Application.OpenURL("https://policy.example/terms_en");
            }
#elif UNITY_IOS
            if(Application.systemLanguage == SystemLanguage.Korean)
            {
                Application.OpenURL("https://policy.example/terms_ko");
            }
            else
            {
                Application.OpenURL("https://policy.example/terms_en");
            }
#endif
        }
        else
        {
            if(Application.systemLanguage == SystemLanguage.Korean)
            {
                Application.OpenURL("https://policy.example/privacy_ko");
            }
            else
            {
                Application.OpenURL("https://policy.example/privacy_en");
            }
        }
    }

    private void download_config()
    {
        string url = string.Empty;
        if (SelleDorSettings.TargetServer == Constants.TargetServer.NEON_REAL)
            url = CONFIG_LIVE_URL;
        else
            url = CONFIG_DEV_URL;

        GOS_Helper.Instance.NetRequestUrl(url, null, (bool _result, object _data) =>
        {
            if (_result == false)
            {
                GOS_Helper.Instance.NetRequestRetry(false); 

                GOS_Helper.Instance.FA_LogEvent("Account_Permission", "Success", "False");
            }
            else
            {
                if(JsonDataMgr.inst_ == null)
                    JsonDataMgr.inst_ = new JsonDataMgr();

                var json_array = _data as List<object>;
                JsonDataMgr.inst_.config_ = json_array[0] as Dictionary<string, object>;

                GOS_Helper.Instance.FA_LogEvent("Account_Permission", "Success", "True");
            }
        });
    }

    IEnumerator IntroGame()
    {
        img_studio.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        img_studio.DOFade(0, 1f);
        yield return new WaitForSeconds(1f);

        game_img_bg_.gameObject.SetActive(true);
        img_studio.gameObject.SetActive(false);

        game_img_bg_.DOFade(1, 0.4f);
        game_img_.DOFade(1, 0.4f);
        game_title_.DOFade(1, 0.4f);
        copy_rights_.DOFade(1, 0.4f);

        yield return new WaitForSeconds(1f);
        loading_.SetActive(true);

        GOS_Helper.Instance.InitHelper(() =>
        {
            GOS_Helper.Instance.PPPlug_Init(true);

            GOS_Helper.Instance.AppsFlyer_SendInfo("APPSFLYER_DEV_KEY", "APPSFLYER_APP_ID", "com.example.boatracing");

            Facebook.Unity.FB.Init();

            GOS_Helper.Instance.FA_Init();

            StartCoroutine(LoadGameProcess());
        });
    }

    IEnumerator LoadGameProcess()
    {
        initialize_ads();

        yield return new WaitForSeconds(0.5f);

        GOS_Helper.Instance.FA_LogEvent("App_Open");
        Facebook.Unity.FB.LogAppEvent("App_Open");

        GOS_Helper.Instance.FA_LogEvent("Logo");
        Facebook.Unity.FB.LogAppEvent("Logo");

        if (JsonDataMgr.inst_.game_.is_eula_agree == false)
        {
            loading_.SetActive(false);

            pan_policy_.SetActive(true);
            
            while (tgl_agree1_.isOn == false || tgl_agree2_.isOn == false)
                yield return new WaitForSeconds(0.1f);
        }

        if (pan_policy_.activeSelf == true)
        {
            loading_.SetActive(true);
            pan_policy_.SetActive(false);
        }

       
        GOS_Helper.Instance.PPPlugin_LoginGameCenter(null);
        GOS_Helper.Instance.Init_MoreGame(600f);
        download_config();

        yield return new WaitForSeconds(0.4f);

        float limit_time = Time.time + 2f;
        bool is_logon = false;
        while(is_logon == false && Time.time < limit_time)
        {
            is_logon = string.IsNullOrEmpty(GOS_Helper.Instance.PP_GuestID) == false;
            yield return new WaitForSeconds(0.1f);
        }

        if(is_logon == true)
        {
            Debug.Log("UnFinishedPurchase");
            GOS_Helper.Instance.IAP_RetryPurchase(check_bought_item);
            while (check_complete_ == false)
                yield return new WaitForSeconds(0.1f);
        }

        GOS_Helper.Instance.FA_LogEvent("Account_Check", "Logon", is_logon ? 1 : 0);
        var param = new Dictionary<string, object>();
        param["Logon"] = is_logon ? 1 : 0;
        Facebook.Unity.FB.LogAppEvent("Account_Check", 0, param);

        if (is_logon == true)
            GOS_Helper.Instance.FA_SetUserId(GOS_Helper.Instance.PP_GuestID);

        LoadGame("in_game");
    }

    private void LoadGame(string _sceneName)
    {
        FirstAPIDataChecker.try_create_instance();
        SceneManager.LoadScene(_sceneName, LoadSceneMode.Additive);
    }

    private void check_bought_item(bool _r, List<object> _list)
    {
        if(_r == true && 0 < _list.Count)
        {
            Debug.LogFormat("IAP_RetryPurchase Cnt:{1} - {0}", _list.ToString(), _list.Count);

            foreach(var item in _list)
            {
                var temp = item as Dictionary<string, object>;
                var pay_id = temp["pay_id"].ToString();
                var trans_id = temp["transaction_id"].ToString();
                GOS_Helper.Instance.IAP_FinishPurchase(trans_id, pay_id);

                GOS_Helper.Instance.FA_LogEventPurchase("2.49");
                Facebook.Unity.FB.LogPurchase(2.49f, "USD");
                Def.on_no_ads_purcashe_success(true);
                
            }
        }
        check_complete_ = true;
    }

    void initialize_ads()
    {
        Debug.Log("Initalize Ads...");

        GoogleMobileAds.Api.Mediation.Vungle.VungleInterstitialMediationExtras extra_vungle_inter = new VungleInterstitialMediationExtras();
        if (Application.platform == RuntimePlatform.Android)
        {
            string[] placements = { "VUNGLE_INTER_PLACEMENT_ANDROID" };
            extra_vungle_inter.SetAllPlacements(placements);
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string[] placements = { "VUNGLE_INTER_PLACEMENT_IOS" };
            extra_vungle_inter.SetAllPlacements(placements);
        }

        GoogleMobileAds.Api.Mediation.Vungle.VungleRewardedVideoMediationExtras extra_vungle_reward = new VungleRewardedVideoMediationExtras();
        if (Application.platform == RuntimePlatform.Android)
        {
            string[] placements = { "VUNGLE_REWARD_PLACEMENT_ANDROID" };
            extra_vungle_reward.SetAllPlacements(placements);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string[] placements = { "VUNGLE_REWARD_PLACEMENT_IOS" };
            extra_vungle_reward.SetAllPlacements(placements);
        }

        GOS_Helper.Instance.Add_InterAdMobMediationExtra(extra_vungle_inter);
        GOS_Helper.Instance.Add_AdMobMediationExtra(extra_vungle_reward);

        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_1");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_2");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_3");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_4");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_5");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_6");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_7");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_8");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_9");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_10");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_11");
        GOS_Helper.Instance.Add_AdsTestDeviceIDs("ADS_TEST_DEVICE_ID_12");

        GOS_Helper.Instance.Init_AdMobRewardAds("ADMOB_REWARD_UNIT_ID_ANDROID", "ADMOB_REWARD_UNIT_ID_IOS");
        GOS_Helper.Instance.Init_AdMobInterstitialAds("ADMOB_INTERSTITIAL_UNIT_ID_ANDROID", "ADMOB_INTERSTITIAL_UNIT_ID_IOS");
        GOS_Helper.Instance.Init_AdMobBannerAds("ADMOB_BANNER_UNIT_ID_ANDROID", "ADMOB_BANNER_UNIT_ID_IOS", AdSize.SmartBanner, AdPosition.Bottom);

    }
}
