using UnityEngine;

/// <summary>
/// Every sound path the game plays, loaded once before play so the first use does not stall.
/// </summary>
public static class SoundData
{
    private static readonly string[] SOUND_PATHS = new string[]
    {
        "Sound/Lobby_Seaside",
        "Sound/Acceleration",
        "Sound/Air_wind",
        "Sound/Bounce",
        "Sound/Bounce_coin",
        "Sound/Break",
        "Sound/Button_click",
        "Sound/Change_gear",
        "Sound/Collect_button",
        "Sound/Drop_box",
        "Sound/Jump",
        "Sound/Level_up",
        "Sound/Start",
        "Sound/Turbo",
        "Sound/Upgrade",
    };

    public static void preacache_sound()
    {
        // Kept in the manager's clip cache (InGameMgr.Start makes the manager first).
        foreach (string path in SOUND_PATHS)
            SoundManager.s_Inst.get_clip(path);
    }
}
