// Test helper: launches the game in-process as the example does (its scene and prefab builders,
// its typed commands), on a save folder of the test's own, and reads what it printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly string dir;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console_out = Console.Out;

    public Game(string _dir = null)
    {
        dir = _dir ?? Path.Combine(Path.GetTempPath(), "boat-test-" + Guid.NewGuid().ToString("N"));
        Console.SetOut(log);
        Launch();
    }

    /// <summary>A new launch of the app on the same save folder (a fresh process as far as the game knows).</summary>
    public void Launch()
    {
        Environment.SetEnvironmentVariable("BOAT_SAVE_DIR", dir);
        Host.Reset();
        JsonDataMgr.inst_ = null;
        InGameMgr.inst_ = null;
        InGameUIMgr.inst_ = null;
        ObjectMgr.inst_ = null;
        Setup.inst_ = null;
        SoundManager.s_Inst = null;
        FirstAPIDataChecker.inst_ = null;
        GOS_Helper.Instance.ResetForTest();
        Example.Scenes.RegisterAll();
        Host.Boot("logo_intro");
        Host.RunFrames(5);
    }

    /// <summary>Runs the intro up to the lobby, agreeing to the policy when it is asked for.</summary>
    public void ToLobby()
    {
        Do("wait 8");
        if (!JsonDataMgr.inst_.game_.is_eula_agree)
        {
            Do("press LogoMgr.on_btn_agree_1");
            Do("press LogoMgr.on_btn_agree_2");
        }
        for (int i = 0; i < 500 && State != eGameState.kReady; i++) Host.Frame();
        Assert.Equal(eGameState.kReady, State);
    }

    public eGameState State { get { return null == InGameMgr.inst_ ? eGameState.kError : InGameMgr.inst_.game_state; } }

    public string Do(string _cmd)
    {
        var output = new StringWriter();
        Example.Commands.Execute(_cmd, output);
        return output.ToString();
    }

    /// <summary>Runs frames until the condition holds or the seconds run out.</summary>
    public bool WaitFor(Func<bool> _cond, float _seconds = 30f)
    {
        for (int i = 0; i < _seconds * 50 && !_cond(); i++) Host.Frame();
        return _cond();
    }

    /// <summary>Starts a run and shifts every gear in the perfect band, up to the jump board.</summary>
    public void PerfectRun()
    {
        // Each gauge starts when the last boost ends, so later taps come 2.2 s apart.
        Do("press InGameUIMgr.on_btn_start_play");
        for (float wait = 1.4f; State == eGameState.kStart || State == eGameState.kPlay; wait = 2.2f)
        {
            Do("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (State == eGameState.kPlay) Do("tap");
        }
    }

    /// <summary>Everything printed since the last call.</summary>
    public string Log()
    {
        string s = log.ToString();
        log.GetStringBuilder().Clear();
        return s;
    }

    public void Dispose()
    {
        Console.SetOut(console_out);
        Time.timeScale = 1f;
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }
}
