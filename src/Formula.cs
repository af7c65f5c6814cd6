using UnityEngine;

public static class Formula
{
	private const long OFFLINE_GOLD_MAX_TIME = 3600;			//오프라인 보상 최대시간 1시간(60초 * 60분)
	private const long OFFLINE_GIVE_MIN_TIME = 60;				//오프라인 보상 최소시간 1분
	private const float RATIO_100 = 100.0f;						//% 단위
	private const float GOLD_FORMULA_FACTOR = 0.0004f;			//돈 수식을 위한 상수 
	private const float FORMULA_DIST_FACTOR = 100.0f;			//계산 공식 픽토.

	//착륙 보너스(돈).
	public static long balance_landing_bonus()
	{
		return ((JsonDataMgr.inst_.user_.level + 1) * Setup.inst_.BOUNCE_GOLD_REWARD);
	}

	//골드 계산.
	public static int gold_by_dist(float _currency, float _total_move)
	{
		float dist_ratio = (1.0f - ((RATIO_100 - _total_move) * GOLD_FORMULA_FACTOR));
		float currency_ratio = 1.0f + (_currency / RATIO_100);

		return (int)(_total_move * dist_ratio * currency_ratio);
	}

	//오프라인 획득 골드 계산.
	public static int offline_gold(long _game_exit_time, float _max_gold)
	{
		System.TimeSpan span = new System.TimeSpan(System.DateTime.Now.Ticks - _game_exit_time);

		int second = (int)span.TotalSeconds;

#if UNITY_EDITOR || UNITY_ANDROID
		Debug.LogFormat("Offline Sec Passed - {0}, {1}", second, _max_gold);
#endif

		if (OFFLINE_GIVE_MIN_TIME > second)
		{
			return 0;
		}
		if (OFFLINE_GOLD_MAX_TIME < second)
		{
			second = (int)OFFLINE_GOLD_MAX_TIME;
		}

		return (int)(_max_gold * ((float)second / OFFLINE_GOLD_MAX_TIME));
	}
}
