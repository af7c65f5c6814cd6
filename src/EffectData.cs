/*
 * Destroys its own game object once play_time_ seconds of real time have passed, when
 * is_self_destroy_ is set, and raises destroy_cb_ with its transform just before. Awake fixes the
 * deadline and Update polls it each frame; change_scale can also rescale descendants that carry a
 * ParticleSystem.
 */
using UnityEngine;

public class EffectData : MonoBehaviour
{
    public delegate void DestroyCallBack(Transform _eff);
    public event DestroyCallBack destroy_cb_;


    // Public Members
    public float play_time_;            //  시간이 지나면 자동 destroy
    public bool is_self_destroy_;       // 자가 파괴

    private float destroy_time_;

    private void Awake()
    {
        if (is_self_destroy_)
        {
            // Real time ignores Time.timeScale; setting is_self_destroy_ after Awake never arms
            // the timer, since destroy_time_ stays 0.
            destroy_time_ = Time.realtimeSinceStartup + play_time_;
        }
    }

    private void Update()
    {
        if (is_self_destroy_ && destroy_time_ != 0 && Time.realtimeSinceStartup > destroy_time_)
        {
            if (destroy_cb_ != null)
                destroy_cb_(transform);

            destroy_time_ = 0;
            Destroy(gameObject);
        }
    }


    // Public Method
    public void change_scale(Vector3 _scale, bool _apply_partical_system = false)
    {
        transform.localScale = _scale;
        if (_apply_partical_system)
            partical_system_scale(gameObject, _scale);
    }
    private void partical_system_scale(GameObject _target, Vector3 _scale)
    {
        var ps = _target.GetComponent<ParticleSystem>();
        // The root already got this scale in change_scale; descendants without a ParticleSystem
        // keep theirs.
        if (null != ps)
            _target.transform.localScale = _scale;

        foreach (Transform child in _target.transform)
        {
            partical_system_scale(child.gameObject, _scale);
        }
    }
}
