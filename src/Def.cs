/*
 * Shared constants for resource paths, app ids and the no-ads save string, plus small static
 * helpers. The helpers cover a bounce-in scale tween, a check for a finished tween, the choice of
 * server address and the no-ads purchase handler, which stores the flag locally, hides banners and
 * can save it to the server.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Def
{
	//Game Scene
	public const int TUTORIAL_OFF_GAME_CNT = 5;

	public const int NICK_LIMIT = 18;
	public const string BOAT_EFF_1 = "effect/wave_partcle1";
	public const string BOOST_EFF_1 = "effect/wave_partcle2";
	public const string BOOST_EFF_2 = "effect/wave_partcle3";
	public const string BOOST_EFF_3 = "effect/wave_partcle4";
	public const string COIN_EFF_1_UI  = "effect/coin_effect01";
	public const string COIN_EFF_2 = "effect/coin_effect02";

	public const string BOAT_UPGRADE = "effect/upgrade_effect";
	public const string SKIN_ADD_EFF = "effect/level_up";

	public const string LANDING_EFFECT = "effect/effect_jump00";
	public const string DIST_MARKER = "Prefab/dist_marker";

	//GOS SetSaveData Contents Param
	public const string NO_ADS_SAVE_STR = "NOADS_TRUE";
	public const string APP_ID = "YOUR_APP_ID";
	public const string RANK_APP_ID = "YOUR_RANK_APP_ID";

	/// <summary>
	/// Starts at zero scale and bounces up to 1 over 0.7 s, ignoring time scale so it also runs
	/// while the game is paused.
	/// </summary>
	public static void set_tween_out_bounce_scale(GameObject _target)
	{
		_target.transform.localScale = Vector3.zero;
		iTween.ScaleTo(_target, iTween.Hash("x", 1.0f, "y", 1.0f, "z", 1.0f,
			"time", 0.7f, "easeType", "easeOutBounce", "ignoretimescale", true));
	}

	public static bool is_tween_complete(GameObject _target)
	{
		// iTween keeps its component on the object while a tween runs, so no component means the
		// tween is finished.
		if (null == _target.GetComponent<iTween>())
		{
			return true;
		}
		return false;
	}

	public static string get_net_url()
	{
		// The real server is used only for NEON_REAL; any other target gets the development
		// address.
		if (SelleDor.Unity.SelleDorSettings.TargetServer == SelleDor.Unity.Constants.TargetServer.NEON_REAL)
		{
			return "http://game-api.example:38200/mgo";
		}

		return "http://dev-game-api.example:38200/mgo";
	}

	public static void on_no_ads_purcashe_success(bool _save_api = true)
	{
		JsonDataMgr.inst_.game_.is_ad_clear = true;
		JsonDataMgr.inst_.game_.save_game_info();

		GOS_Helper.Instance.SetVisibleBannerAds(false);
		// The in-game UI may not exist, so it is null-checked.
		if (null != InGameUIMgr.inst_) InGameUIMgr.inst_.up_contents.set_ad_clear_pos(true);

		// The request sends the guest id, app id, nickname and NO_ADS_SAVE_STR as contents, and a
		// failed request calls NetRequestRetry(false).
		if (_save_api)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("pg", "game_save");
			data.Add("gsn", GOS_Helper.Instance.PP_GuestID);
			data.Add("appId", APP_ID);
			data.Add("nickname", GOS_Helper.Instance.PP_UserNickName);
			data.Add("contents", NO_ADS_SAVE_STR);
			GOS_Helper.Instance.NetRequestUrl(Def.get_net_url(), data, delegate (bool _result, object _data)
			{
				if (false == _result)
				{
					GOS_Helper.Instance.NetRequestRetry(false);
				}
			});
		}
	}
}
