using UnityEngine;

/// <summary>
/// Device vibration; InGameMgr adds it to itself.
/// </summary>
public class NativeVivrate : MonoBehaviour
{
    // Handheld.Vibrate has no length, so _milliseconds is only the caller's wish.
    public void Vibrate(long _milliseconds)
    {
        Handheld.Vibrate();
    }
}
