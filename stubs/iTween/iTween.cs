// Stand-in for the iTween animation component: iTween.Hash and iTween.ScaleTo (x/y/z, time,
// easetype linear or easeOutBounce, looptype pingPong, ignoretimescale). The component sits on
// the target while it runs and removes itself when a non-looping tween ends.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 from, to;
    private float time, elapsed;
    private bool bounce, pingPong, unscaled, stopped;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[args[i]] = args[i + 1];
        return h;
    }

    // args comes from Hash: keys match in any case; the game passes x, y, z and time every time.
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var old = target.GetComponent<iTween>();
        if (old != null) { old.stopped = true; Destroy(old); }

        Vector3 s = target.transform.localScale;
        var tw = target.AddComponent<iTween>();
        tw.from = s;
        tw.to = new Vector3(Convert.ToSingle(args["x"]), Convert.ToSingle(args["y"]), Convert.ToSingle(args["z"]));
        tw.time = Convert.ToSingle(args["time"]);
        tw.bounce = string.Equals(args["easetype"]?.ToString(), "easeOutBounce", StringComparison.OrdinalIgnoreCase);
        tw.pingPong = string.Equals(args["looptype"]?.ToString(), "pingPong", StringComparison.OrdinalIgnoreCase);
        tw.unscaled = args["ignoretimescale"] is bool b && b;
    }

    private static float OutBounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    private void Update()
    {
        if (stopped) return;
        elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        float k;
        if (pingPong)
        {
            float p = elapsed / time % 2f;
            k = p <= 1f ? p : 2f - p;
        }
        else
        {
            k = Math.Min(1f, elapsed / time);
        }
        float e = bounce ? OutBounce(k) : k;
        transform.localScale = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
        if (!pingPong && k >= 1f)
        {
            transform.localScale = to;
            stopped = true;
            Destroy(this);
        }
    }
}
