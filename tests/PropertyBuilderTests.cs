/*
 * Checks the JSON that PropertyBuilder.ToJSON emits by parsing it with System.Text.Json and
 * comparing key and raw-value pairs. One test sets every option and expects each one exactly once
 * under its wire name. The other test covers several rules: which eight keys appear with no
 * setters called, that empty strings and NONE are dropped, that an explicit false is kept, and
 * that setters called after a ToJSON show in the next one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using SelleDor.Unity;
using Xunit;

public class PropertyBuilderTests
{
    /// <summary>Each key of the JSON object with its raw value, keys repeated as often as they occur.</summary>
    static List<KeyValuePair<string, string>> Pairs(string _json)
    {
        // GetRawText keeps each value exactly as written, so strings keep their quotes ("\"key\"")
        // while numbers, booleans and null stay bare and enums compare by number. A list rather
        // than a dictionary keeps repeated keys, so duplicates show up in the count.
        using (JsonDocument doc = JsonDocument.Parse(_json))
            return doc.RootElement.EnumerateObject().Select(p => new KeyValuePair<string, string>(p.Name, p.Value.GetRawText())).ToList();
    }

    /// <summary>
    /// Keys present even when only the constructor ran. With app id 7, an empty key and a null
    /// secret they read 7, "", null and then 0 for each enum key, so the empty app_key is kept even
    /// though an empty ExtraSessionInfo is dropped.
    /// </summary>
    static readonly string[] ALWAYS = { "app_id", "app_key", "app_secret", "target_server", "log_level",
        "android_target_market", "android_screen_orientation", "android_csboard_orientation" };

    [Fact]
    public void ToJSON_holds_each_set_option_once_under_its_wire_name()
    {
        string json = new PropertyBuilder(1234, "key", "secret")
            .DisplaySdkVersion(true).RequestTimeout(true).RequireAgeVerification(false).EnableCameraGalleryProfile(true)
            .AllowOldPolicy(true).ShareUdid(false).UseAnalytics(true)
            .TargetServer(Constants.TargetServer.NEON_REAL).LogLevel(Constants.LogLevel.DEBUG)
            .UseRetryUnfinishedPurchaseOnLogin(true).ExtraSessionInfo("extra").ExternalPlatformSessionId("session")
            .ExternalPlatformCode(Constants.PlatformCode.FACEBOOK).ExternalAccessToken("token").ExternalNickname("nick")
            .ExternalProfileImgUrl("http://img.example/p.png")
            .AndroidAllowVm(false).AndroidGcmSenderId("gcm").AndroidMarket(Constants.Android.Market.ONE_STORE)
            .AndroidTstoreApplicationId("ts").AndroidOnestoreApplicationId("os").AndroidOllehApplicationId("ol")
            .AndroidOzApplicationId("oz").AndroidScreenOrientation(Constants.Android.ScreenOrientation.PORTRAIT)
            .AndroidCsboardOrientation(Constants.Android.ScreenOrientation.LANDSCAPE).AndroidUseImei(true)
            .iOSScreenOrientation((Constants.iOS.SupportedScreenOrientation)1).iOSCsboardOrientation((Constants.iOS.SupportedScreenOrientation)4)
            .ToJSON();

        // Enums are written as numbers, for example NEON_REAL as 2, DEBUG as 4 and ONE_STORE as 1.
        // Some wire names differ from the setters: AllowOldPolicy becomes old_policy,
        // AndroidAllowVm becomes allow_vm, AndroidUseImei becomes use_imei. The iOS values cast
        // from 1 and 4 come back as 1 and 4.
        var expected = new Dictionary<string, string>
        {
            { "app_id", "1234" }, { "app_key", "\"key\"" }, { "app_secret", "\"secret\"" },
            { "display_sdk_version", "true" }, { "request_timeout", "true" }, { "require_age_verification", "false" },
            { "enable_camera_gallery_profile", "true" }, { "old_policy", "true" }, { "share_udid", "false" },
            { "use_analytics", "true" }, { "target_server", "2" }, { "log_level", "4" },
            { "use_retry_unfinished_purchase_onlogin", "true" }, { "extra_session_info", "\"extra\"" },
            { "external_platform_session_id", "\"session\"" }, { "external_platform_code", "3" },
            { "external_access_token", "\"token\"" }, { "external_nickname", "\"nick\"" },
            { "external_profile_img_url", "\"http://img.example/p.png\"" },
            { "allow_vm", "false" }, { "android_gcm_sender_id", "\"gcm\"" }, { "android_target_market", "1" },
            { "android_tstore_application_id", "\"ts\"" }, { "android_onestore_application_id", "\"os\"" },
            { "android_olleh_application_id", "\"ol\"" }, { "android_oz_application_id", "\"oz\"" },
            { "android_screen_orientation", "1" }, { "android_csboard_orientation", "2" }, { "use_imei", "true" },
            { "ios_screen_orientation", "1" }, { "ios_csboard_orientation", "4" },
        };
        var pairs = Pairs(json);
        // A dictionary cannot hold a repeated key, so only this count comparison catches a key
        // written twice.
        Assert.Equal(expected.Count, pairs.Count);   // each key once
        // Sorting both sides by key makes the check independent of the order ToJSON writes keys
        // in; each pair compares key and value.
        Assert.Equal(expected.OrderBy(e => e.Key), pairs.OrderBy(e => e.Key));
    }

    [Fact]
    public void unset_and_empty_options_are_absent_the_required_and_enum_keys_always_there_and_false_is_kept()
    {
        // ExtraSessionInfo(""), platform code NONE, iOSPurchaseVersion and WsaAppVersion all add
        // nothing to the output, so only the ALWAYS keys remain.
        var builder = new PropertyBuilder(7, "", null).ExtraSessionInfo("").ExternalPlatformCode(Constants.PlatformCode.NONE)
            .iOSPurchaseVersion(Constants.iOS.PurchaseVersion.V2).WsaAppVersion("1.0");
        var pairs = Pairs(builder.ToJSON());
        Assert.Equal(ALWAYS.OrderBy(k => k), pairs.Select(p => p.Key).OrderBy(k => k));
        Assert.Equal(new[] { "7", "\"\"", "null", "0", "0", "0", "0", "0" }, ALWAYS.Select(k => pairs.Single(p => p.Key == k).Value));

        // an explicit false is written; a later setter shows in the next ToJSON
        pairs = Pairs(builder.AllowOldPolicy(false).AndroidUseImei(false).ToJSON());
        Assert.Equal("false", pairs.Single(p => p.Key == "old_policy").Value);
        Assert.Equal("false", pairs.Single(p => p.Key == "use_imei").Value);
        // The false values appear under the wire names, never under names formed from the setters.
        Assert.DoesNotContain(pairs, p => p.Key == "allow_old_policy" || p.Key == "android_use_imei");
        // The two new false entries are added to the eight keys that are always present.
        Assert.Equal(ALWAYS.Length + 2, pairs.Count);
    }
}
