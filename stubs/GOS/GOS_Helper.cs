// Stand-in for GOS_Helper, the game maker's platform helper (ads, in-app purchase, guest sign-in,
// analytics, achievements, network). TORREREN_Helper is the same helper under its other name.
// Ads report loaded and a rewarded ad is watched to the end; the store answers unpaid unless a
// test calls SetStorePaid(true); NetRequestUrl hands requests to the in-process GameServer.
using System;
using System.Collections.Generic;
using System.IO;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation;
using UnityEngine;

public class GOS_Helper
{
    public static GOS_Helper Instance { get; } = new GOS_Helper();

    private bool signInAvailable = true;
    private bool storePaid;
    private readonly List<string> unfinished = new List<string>();
    private readonly HashSet<string> issuedTokens = new HashSet<string>();
    private string nowPurchase;
    private Request lastFailed;
    private readonly System.Random rnd = new System.Random();

    private class Request
    {
        public string url;
        public Dictionary<string, object> param;
        public Action<bool, object> callback;
    }

    protected GOS_Helper() { }

    // ---- test-only calls ----
    public void SetStorePaid(bool paid) { storePaid = paid; }
    public void AddUnfinishedPurchase(string pay_id) { unfinished.Add(pay_id); }
    public void SetSignInAvailable(bool available) { signInAvailable = available; }

    public void ResetForTest()
    {
        PP_GuestID = string.Empty;
        PP_UserNickName = string.Empty;
        signInAvailable = true;
        storePaid = false;
        unfinished.Clear();
        issuedTokens.Clear();
        nowPurchase = null;
        lastFailed = null;
        isLoadedMoreGame = false;
        isShowMoreGame = false;
    }

    // ---- start-up ----
    public void InitHelper(Action callback)
    {
        Debug.Log("[gos] helper ready");
        callback();
    }

    public void PPPlug_Init(bool value) { Debug.Log("[gos] platform plugin init"); }
    public void PPPlugin_AgreePolicy() { Debug.Log("[gos] policy agreed"); }

    // ---- sign-in ----
    public string PP_GuestID { get; private set; } = string.Empty;
    public string PP_UserNickName { get; private set; } = string.Empty;
    public bool isLoginGPGS_AGC { get { return !string.IsNullOrEmpty(PP_GuestID); } }

    public void PPPlugin_LoginGameCenter(Action<bool> callback)
    {
        if (!signInAvailable)
        {
            Debug.Log("[account] sign-in failed");
            callback?.Invoke(false);
            return;
        }
        string path = Path.Combine(Application.persistentDataPath, "gos_account.json");
        if (File.Exists(path))
        {
            var saved = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(path));
            PP_GuestID = saved["guest_id"].ToString();
            PP_UserNickName = saved["nickname"].ToString();
        }
        else
        {
            PP_GuestID = "G" + rnd.Next(10000000, 100000000);
            PP_UserNickName = "Guest" + rnd.Next(1000, 10000);
            File.WriteAllText(path, MiniJSON.Json.Serialize(new Dictionary<string, object>
                { { "guest_id", PP_GuestID }, { "nickname", PP_UserNickName } }));
        }
        Debug.Log("[account] signed in as " + PP_GuestID + " (" + PP_UserNickName + ")");
        callback?.Invoke(true);
    }

    public void GPGS_AGC_GetUserNickName(Action<string> callback)
    {
        callback(PP_UserNickName);
    }

    // ---- analytics ----
    public void AppsFlyer_SendInfo(string devKey, string appId, string packageName) { Debug.Log("[analytics] appsflyer " + appId); }
    public void FA_Init() { Debug.Log("[analytics] init"); }
    public void FA_LogEvent(string name) { Debug.Log("[analytics] " + name); }
    public void FA_LogEvent(string name, string param, string value) { Debug.Log("[analytics] " + name + " " + param + "=" + value); }
    public void FA_LogEvent(string name, string param, int value) { Debug.Log("[analytics] " + name + " " + param + "=" + value); }
    public void FA_LogEventPurchase(string price) { Debug.Log("[analytics] purchase " + price); }
    public void FA_SetUserId(string id) { Debug.Log("[analytics] user id " + id); }

    // ---- achievements, leaderboards, mail ----
    public void GPGS_AGC_UnlockAchievement(string id, float percent) { Debug.Log("[achievement] unlock " + id); }
    public void GPGS_AGC_SendLeaderboardScore(long score, string board) { Debug.Log("[achievement] leaderboard " + board + " " + score); }
    public void GPGS_AGC_ShowAchievementUI() { Debug.Log("[achievement] show achievements"); }
    public void GPGS_AGC_ShowLeaderboardUI(string board) { Debug.Log("[achievement] show leaderboard " + board); }
    public void TORREREN_MailCS(string title, string guestId, string version) { Debug.Log("[mail] " + title + " id=" + guestId + " version=" + version); }

    // ---- ads ----
    public bool isBannerLoaded { get { return true; } }
    public bool isVideoAdsAble { get { return true; } }
    public bool isViewInterAdsAble { get { return true; } }

    public void Add_InterAdMobMediationExtra(MediationExtras extras) { Debug.Log("[ads] interstitial mediation " + string.Join(",", extras.Placements)); }
    public void Add_AdMobMediationExtra(MediationExtras extras) { Debug.Log("[ads] rewarded mediation " + string.Join(",", extras.Placements)); }
    public void Add_AdsTestDeviceIDs(string id) { Debug.Log("[ads] test device " + id); }
    public void Init_AdMobRewardAds(string androidId, string iosId) { Debug.Log("[ads] rewarded ads ready"); }
    public void Init_AdMobInterstitialAds(string androidId, string iosId) { Debug.Log("[ads] interstitial ads ready"); }
    public void Init_AdMobBannerAds(string androidId, string iosId, AdSize size, AdPosition position) { Debug.Log("[ads] banner ready " + size + " " + position); }
    public void SetVisibleBannerAds(bool visible) { Debug.Log("[ads] banner " + (visible ? "shown" : "hidden")); }
    public void ShowInterAds() { Debug.Log("[ads] interstitial shown"); }

    public void ShowRewardedAds(Action<bool> callback)
    {
        Debug.Log("[ads] rewarded video watched to the end");
        callback(true);
    }

    // ---- more games ----
    public bool isLoadedMoreGame { get; private set; }
    public bool isShowMoreGame { get; private set; }
    public void Init_MoreGame(float interval) { isLoadedMoreGame = true; Debug.Log("[ads] more games ready"); }
    public void ShowPopup_MoreGame() { isShowMoreGame = true; Debug.Log("[ads] more games shown"); }
    public void Close_MoreGame() { isShowMoreGame = false; Debug.Log("[ads] more games closed"); }

    // ---- in-app purchase ----
    public void IAP_RetryPurchase(Action<bool, List<object>> callback)
    {
        var list = new List<object>();
        foreach (var pay_id in unfinished)
            list.Add(new Dictionary<string, object> { { "pay_id", pay_id }, { "transaction_id", "T-" + pay_id } });
        Debug.Log("[store] unfinished purchases: " + list.Count);
        callback(true, list);
    }

    public void IAP_FinishPurchase(string transaction_id, string pay_id)
    {
        unfinished.Remove(pay_id);
        Debug.Log("[store] finish purchase " + pay_id + " (" + transaction_id + ")");
    }

    public void IAP_PurchaseItem(string id, Action<bool, Dictionary<string, object>> callback)
    {
        if (!storePaid)
        {
            Debug.Log("[store] purchase " + id + " -> not paid");
            callback(false, null);
            return;
        }
        string token = "token-" + Guid.NewGuid().ToString("N");
        issuedTokens.Add(token);
        nowPurchase = id;
        Debug.Log("[store] purchase " + id + " -> paid");
        callback(true, new Dictionary<string, object> { { "developer_payload", "payload-" + id }, { "purchase_token", token } });
    }

    public void IAP_Consume_NowPurchase()
    {
        Debug.Log("[store] consume " + nowPurchase);
        nowPurchase = null;
    }

    // The store stand-in's answer to the server: was this token issued and not used yet?
    internal bool RedeemToken(string token)
    {
        return issuedTokens.Remove(token);
    }

    // ---- network ----
    public void NetRequestUrl(string url, Dictionary<string, object> param, Action<bool, object> callback)
    {
        Send(new Request { url = url, param = param, callback = callback }, false);
    }

    public void NetRequestRetry(bool showPopup)
    {
        var r = lastFailed;
        lastFailed = null;
        if (r != null) Send(r, true);
    }

    private void Send(Request r, bool retry)
    {
        string what = r.param != null ? "pg=" + r.param["pg"] : r.url;
        object data = null;
        bool ok;
        try
        {
            data = MiniJSON.Json.Deserialize(GameServer.Handle(r.url, r.param));
            ok = true;
            Debug.Log("[net] " + (retry ? "retry " : "") + what + " -> success");
        }
        catch (Exception e)
        {
            ok = false;
            if (!retry) lastFailed = r;
            Debug.Log("[net] " + (retry ? "retry " : "") + what + " -> failed: " + e.Message);
        }
        r.callback(ok, data);
    }
}

public class TORREREN_Helper : GOS_Helper
{
    protected TORREREN_Helper() { }
}
