using System;
using System.Collections.Generic;

namespace SelleDor.Unity
{
    /// <summary>
    /// 초기화 프로퍼티의 값을 빌드합니다..
    /// </summary>
    public sealed class PropertyBuilder
    {
        /// <summary>
        /// Filled by the public constructor only; the private parameterless constructor exists so a
        /// builder cannot be made without these three values.
        /// </summary>
        private int appId;
        private string appKey;
        private string appSecret;
        /// <summary>
        /// Nullable flags mean "not set". Build writes a key only when a setter has been called, so
        /// an explicit false still reaches the JSON.
        /// </summary>
        private bool? displaySdkVersion;
        private bool? requestTimeout;
        private bool? requireAgeVerification;
        private bool? enableCameraGalleryProfile;
        private bool? allowOldPolicy;
        private bool? shareUdid;
        private bool? useAnalytics;
        /// <summary>
        /// Enum fields have no unset state. Build always writes them, so an untouched field goes
        /// out as the enum's zero value; the platform code and the iOS orientations skip zero.
        /// </summary>
        private Constants.TargetServer targetServer;
        private Constants.LogLevel logLevel;
        private bool? useRetryUnfinishedPurchaseOnLogin;
        private string extraSessionInfo;
        private string externalPlatformSessionId;
        private Constants.PlatformCode externalPlatformCode;
        private string externalAccessToken;
        private string externalNickname;
        private string externalProfileImgUrl;

        private bool? androidAllowVm;
        private string androidGcmSenderId;
        private Constants.Android.Market androidMarket;
        private string androidTstoreApplicationId;
        private string androidOnestoreApplicationId;
        private string androidOllehApplicationId;
        private string androidOzApplicationId;
        private Constants.Android.ScreenOrientation androidScreenOrientation;
        private Constants.Android.ScreenOrientation androidCsboardOrientation;
        private bool? androidUseImei;

        private Constants.iOS.PurchaseVersion iosPurchaseVersion;
        private Constants.iOS.SupportedScreenOrientation iosScreenOrientation;
        private Constants.iOS.SupportedScreenOrientation iosCsboardOrientation;
        private string wsaAppVersion;

        /// <summary>
        /// Blocks construction without app id, key and secret.
        /// </summary>
        private PropertyBuilder() { }

        /// <summary>
        /// AppId, AppKey, AppSecret을 설정합니다.
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="appKey"></param>
        /// <param name="appSecret"></param>
        public PropertyBuilder(int appId, string appKey, string appSecret)
        {
            this.appId = appId;
            this.appKey = appKey;
            this.appSecret = appSecret;
        }

        /// <summary>
        /// SDK 버전 표시 여부를 설정합니다.
        /// </summary>
        public PropertyBuilder DisplaySdkVersion(bool displaySdkVersion)
        {
            this.displaySdkVersion = displaySdkVersion;
            return this;
        }

        /// <summary>
        /// 네트워크 요청 시 타임아웃 지연을 활성화합니다.
        /// </summary>
        public PropertyBuilder RequestTimeout(bool requestTimeout)
        {
            this.requestTimeout = requestTimeout;
            return this;
        }

        /// <summary>
        /// 해외 API 호출시 나이 인증을 수행할지의 여부를 설정합니다.
        /// </summary>
        public PropertyBuilder RequireAgeVerification(bool requireAgeVerification)
        {
            this.requireAgeVerification = requireAgeVerification;
            return this;
        }

        /// <summary>
        /// CS에서 프로필 선택 화면으로 카메라 또는 갤러리 접근 권한 문구를 노출합니다.
        /// </summary>
        public PropertyBuilder EnableCameraGalleryProfile(bool enableCameraGalleryProfile)
        {
            this.enableCameraGalleryProfile = enableCameraGalleryProfile;
            return this;
        }

        /// <summary>
        /// [DEPRECATED] 이 값은 아무 기능도 수행하지 않습니다.
        /// </summary>
        public PropertyBuilder AllowOldPolicy(bool allowOldPolicy)
        {
            this.allowOldPolicy = allowOldPolicy;
            return this;
        }

        /// <summary>
        /// UDID 공유 로직 사용 설정합니다.
        /// </summary>
        public PropertyBuilder ShareUdid(bool shareUdid)
        {
            this.shareUdid = shareUdid;
            return this;
        }

        /// <summary>
        /// Analytics 수집 기능을 사용할지에 대한 여부를 설정합니다.
        /// </summary>
        public PropertyBuilder UseAnalytics(bool useAnalytics)
        {
            this.useAnalytics = useAnalytics;
            return this;
        }

        /// <summary>
        /// 데이터를 전송할 타겟서버를 지정합니다.
        /// </summary>
        public PropertyBuilder TargetServer(Constants.TargetServer targetServer)
        {
            this.targetServer = targetServer;
            return this;
        }

        /// <summary>
        /// SDK 로그 레벨을 설정합니다.
        /// </summary>
        public PropertyBuilder LogLevel(Constants.LogLevel logLevel)
        {
            this.logLevel = logLevel;
            return this;
        }

        /// <summary>
        /// 미완결 결제 처리 기능 사용을 설정합니다.
        /// </summary>
        public PropertyBuilder UseRetryUnfinishedPurchaseOnLogin(bool useRetryUnfinishedPurchaseOnLogin)
        {
            this.useRetryUnfinishedPurchaseOnLogin = useRetryUnfinishedPurchaseOnLogin;
            return this;
        }

        /// <summary>
        /// 자동 로그인을 위해 파트너에서 유지하는 세션정보를 활성화합니다.
        /// </summary>
        public PropertyBuilder ExtraSessionInfo(string extraSessionInfo)
        {
            this.extraSessionInfo = extraSessionInfo;
            return this;
        }

        /// <summary>
        /// 외부 플랫폼 로그인 연동을 위해 플랫폼 코드와 세션정보를 설정합니다.
        /// </summary>
        public PropertyBuilder ExternalPlatformSessionId(string externalPlatformSessionId)
        {
            this.externalPlatformSessionId = externalPlatformSessionId;
            return this;
        }

        /// <summary>
        /// 외부 플랫폼 로그인 연동을 위해 플랫폼 코드와 세션정보를 설정합니다.
        /// </summary>
        public PropertyBuilder ExternalPlatformCode(Constants.PlatformCode externalPlatformCode)
        {
            this.externalPlatformCode = externalPlatformCode;
            return this;
        }

        /// <summary>
        /// 외부 플랫폼 로그인 사용자의 액세스 토큰.
        /// </summary>
        public PropertyBuilder ExternalAccessToken(string externalAccessToken)
        {
            this.externalAccessToken = externalAccessToken;
            return this;
        }

        /// <summary>
        /// 외부 플랫폼 로그인 사용자의 닉네임을 CS에서 유지하는 닉네임으로 변경합니다.
        /// auto_nickname true일때만 사용.
        /// </summary>
        public PropertyBuilder ExternalNickname(string externalNickname)
        {
            this.externalNickname = externalNickname;
            return this;
        }

        /// <summary>
        /// 외부 플랫폼 로그인 사용자의 프로필 이미지 URL.
        /// </summary>
        public PropertyBuilder ExternalProfileImgUrl(string externalProfileImgUrl)
        {
            this.externalProfileImgUrl = externalProfileImgUrl;
            return this;
        }

        /// <summary>
        /// [Android] 플랫폼 가상화 기기 접근을 허용합니다.
        /// </summary>
        public PropertyBuilder AndroidAllowVm(bool androidAllowVm)
        {
            this.androidAllowVm = androidAllowVm;
            return this;
        }

        /// <summary>
        /// [Android] 푸시 메세지 연동을 위해 발급받은 GCM Sender Id값을 사용합니다.
        /// </summary>
        public PropertyBuilder AndroidGcmSenderId(string androidGcmSenderId)
        {
            this.androidGcmSenderId = androidGcmSenderId;
            return this;
        }

        /// <summary>
        /// [Android] 타켓마켓을 설정합니다.
        /// </summary>
        public PropertyBuilder AndroidMarket(Constants.Android.Market androidMarket)
        {
            this.androidMarket = androidMarket;
            return this;
        }

        /// <summary>
        /// [Android] TStore 결제 파라미터(application_id)를 설정합니다.
        /// </summary>
        public PropertyBuilder AndroidTstoreApplicationId(string androidTstoreApplicationId)
        {
            this.androidTstoreApplicationId = androidTstoreApplicationId;
            return this;
        }

        /// <summary>
        /// [Android] OneStore 결제 파라미터(application_id)를 설정합니다.
        /// </summary>
        public PropertyBuilder AndroidOnestoreApplicationId(string androidOnestoreApplicationId)
        {
            this.androidOnestoreApplicationId = androidOnestoreApplicationId;
            return this;
        }

        /// <summary>
        /// [Android] Olleh Market 결제 파라미터(application_id)를 설정합니다.
        /// </summary>
        public PropertyBuilder AndroidOllehApplicationId(string androidOllehApplicationId)
        {
            this.androidOllehApplicationId = androidOllehApplicationId;
            return this;
        }

        /// <summary>
        /// [Android] ozStore 결제 파라미터(application_id)를 설정합니다.
        /// </summary>
        public PropertyBuilder AndroidOzApplicationId(string androidOzApplicationId)
        {
            this.androidOzApplicationId = androidOzApplicationId;
            return this;
        }

        /// <summary>
        /// [Android] 로비 화면 방향을 설정합니다.
        /// </summary>
        public PropertyBuilder AndroidScreenOrientation(Constants.Android.ScreenOrientation orientation)
        {
            this.androidScreenOrientation = orientation;
            return this;
        }

        /// <summary>
        /// [Android] CS보드 화면 방향을 설정합니다.
        /// </summary>
        public PropertyBuilder AndroidCsboardOrientation(Constants.Android.ScreenOrientation orientation)
        {
            this.androidCsboardOrientation = orientation;
            return this;
        }

        /// <summary>
        /// [Android] 아이디 매핑시 IMEI를 고려할지 여부를 설정합니다.
        /// </summary>
        public PropertyBuilder AndroidUseImei(bool androidUseImei)
        {
            this.androidUseImei = androidUseImei;
            return this;
        }

        /// <summary>
        /// Stores the value on the builder only; Build writes no iOS key from this field.
        /// </summary>
        public PropertyBuilder iOSPurchaseVersion(Constants.iOS.PurchaseVersion purchaseVersion)
        {
            iosPurchaseVersion = purchaseVersion;
            return this;
        }

        public PropertyBuilder iOSScreenOrientation(Constants.iOS.SupportedScreenOrientation orientation)
        {
            iosScreenOrientation = orientation;
            return this;
        }

        public PropertyBuilder iOSCsboardOrientation(Constants.iOS.SupportedScreenOrientation orientation)
        {
            iosCsboardOrientation = orientation;
            return this;
        }

        /// <summary>
        /// Stores the value on the builder only; Build writes no key from this field.
        /// </summary>
        public PropertyBuilder WsaAppVersion(string wsaAppVersion)
        {
            this.wsaAppVersion = wsaAppVersion;
            return this;
        }

        /// <summary>
        /// Collects the set options into a flat map keyed by the wire names. Each key appears once;
        /// Dictionary.Add would throw on a repeated key, so a new option needs a name not already
        /// used here.
        /// </summary>
        private IDictionary<string, object> Build()
        {
            var initialize = new Dictionary<string, object>();

            // ===================================
            // 공통 옵션
            // ===================================

            // Required
            initialize.Add("app_id", appId);
            // Null or empty key and secret are still added as they are; only the optional strings
            // below are filtered.
            initialize.Add("app_key", appKey);
            initialize.Add("app_secret", appSecret);

            // Optional
            if (displaySdkVersion != null)
            {
                // The boxed nullable is stored, which serialises as its bool value since it is
                // known to be non-null here.
                initialize.Add("display_sdk_version", displaySdkVersion);
            }
            if (requestTimeout != null)
            {
                initialize.Add("request_timeout", requestTimeout);
            }
            if (requireAgeVerification != null)
            {
                initialize.Add("require_age_verification", requireAgeVerification);
            }
            if (enableCameraGalleryProfile != null)
            {
                initialize.Add("enable_camera_gallery_profile", enableCameraGalleryProfile);
            }
            if (allowOldPolicy != null)
            {
                // The wire name differs from the setter name.
                initialize.Add("old_policy", allowOldPolicy);
            }
            if (shareUdid != null)
            {
                initialize.Add("share_udid", shareUdid);
            }
            if (useAnalytics != null)
            {
                initialize.Add("use_analytics", useAnalytics);
            }
            // Always sent as the enum's integer value, including 0 when TargetServer was never
            // called.
            initialize.Add("target_server", (int)targetServer);
            initialize.Add("log_level", (int)logLevel);
            if (useRetryUnfinishedPurchaseOnLogin != null)
            {
                initialize.Add("use_retry_unfinished_purchase_onlogin", useRetryUnfinishedPurchaseOnLogin);
            }
            // Optional strings are skipped when null or empty, so an empty string cannot be used
            // to send a blank value.
            if (!String.IsNullOrEmpty(extraSessionInfo))
            {
                initialize.Add("extra_session_info", extraSessionInfo);
            }
            if (!String.IsNullOrEmpty(externalPlatformSessionId))
            {
                initialize.Add("external_platform_session_id", externalPlatformSessionId);
            }
            // NONE means unset; any other code is sent as its integer value.
            if (externalPlatformCode != Constants.PlatformCode.NONE)
            {
                initialize.Add("external_platform_code", (int)externalPlatformCode);
            }
            if (!String.IsNullOrEmpty(externalAccessToken))
            {
                initialize.Add("external_access_token", externalAccessToken);
            }
            if (!String.IsNullOrEmpty(externalNickname))
            {
                initialize.Add("external_nickname", externalNickname);
            }
            if (!String.IsNullOrEmpty(externalProfileImgUrl))
            {
                initialize.Add("external_profile_img_url", externalProfileImgUrl);
            }

            // ===================================
            // Android 옵션
            // ===================================
            if (androidAllowVm != null)
            {
                initialize.Add("allow_vm", androidAllowVm);
            }
            if (!String.IsNullOrEmpty(androidGcmSenderId))
            {
                initialize.Add("android_gcm_sender_id", androidGcmSenderId);
            }
            // Always sent, like the orientations below, even when no market was chosen.
            initialize.Add("android_target_market", (int)androidMarket);
            if (!String.IsNullOrEmpty(androidTstoreApplicationId))
            {
                initialize.Add("android_tstore_application_id", androidTstoreApplicationId);
            }
            if (!String.IsNullOrEmpty(androidOnestoreApplicationId))
            {
                initialize.Add("android_onestore_application_id", androidOnestoreApplicationId);
            }
            if (!String.IsNullOrEmpty(androidOllehApplicationId))
            {
                initialize.Add("android_olleh_application_id", androidOllehApplicationId);
            }
            if (!String.IsNullOrEmpty(androidOzApplicationId))
            {
                initialize.Add("android_oz_application_id", androidOzApplicationId);
            }
            initialize.Add("android_screen_orientation", (int)androidScreenOrientation);
            initialize.Add("android_csboard_orientation", (int)androidCsboardOrientation);
            if (androidUseImei != null)
            {
                initialize.Add("use_imei", androidUseImei);
            }

            // ===================================
            // iOS 옵션
            // ===================================
            // No orientation flag set means unset.
            if (iosScreenOrientation != 0)
            {
                initialize.Add("ios_screen_orientation", (int)iosScreenOrientation);
            }
            if (iosCsboardOrientation != 0)
            {
                initialize.Add("ios_csboard_orientation", (int)iosCsboardOrientation);
            }
            return initialize;
        }

        /// <summary>
        /// JSON 포맷으로 데이터를 생성합니다.
        /// </summary>
        public string ToJSON()
        {
            // Each call rebuilds the map from the current fields, so setters called after one
            // ToJSON show up in the next.
            return JSON.ToJson(Build());
        }
    }
}
