using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 사운드 매니져: one child object with an AudioSource per playing effect, one for the music.
/// An effect's object is removed when its clip ends (non-looping) or when it is stopped.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager s_Inst = null;

    private const float BGM_VOLUME = 0.5f;
    private const string BGM_NODE_NAME = "BGM";

    private Dictionary<string, AudioClip> clips_ = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioSource> effects_ = new Dictionary<string, AudioSource>();
    private List<string> remove_ids_ = new List<string>();
    private AudioSource bgm_ = null;
    private int next_id_ = 0;
    private bool is_mute_ = false;

    // 재생 중인 배경음 경로, 없으면 빈 문자열
    public string _CurrBGM = string.Empty;

    public static void create_instance()
    {
        // A destroyed manager compares equal to null, so a new one is made after a reset.
        if (null == s_Inst)
        {
            GameObject go = new GameObject("SoundManager");
            s_Inst = go.AddComponent<SoundManager>();
        }
    }

    void Awake()
    {
        s_Inst = this;
    }

    void OnDestroy()
    {
        if (this == s_Inst)
            s_Inst = null;
    }

    void Update()
    {
        // Drops effects that ended, and those whose object went away with its parent.
        foreach (KeyValuePair<string, AudioSource> pair in effects_)
        {
            AudioSource source = pair.Value;
            if (null == source)
            {
                remove_ids_.Add(pair.Key);
            }
            else if (false == source.loop && false == source.isPlaying)
            {
                Destroy(source.gameObject);
                remove_ids_.Add(pair.Key);
            }
        }

        foreach (string id in remove_ids_)
            effects_.Remove(id);
        remove_ids_.Clear();
    }

    public AudioClip get_clip(string _path)
    {
        AudioClip clip = null;
        if (clips_.TryGetValue(_path, out clip) && null != clip)
            return clip;

        clip = Resources.Load<AudioClip>(_path);
        if (null == clip)
        {
            Debug.LogErrorFormat("Sound Load Failed! - {0}", _path);
            return null;
        }

        clips_[_path] = clip;
        return clip;
    }

    // 위치에서 재생 (월드 좌표)
    public string PlayEffect(Vector3 _pos, string _path, bool _loop, float _volume)
    {
        return play_effect(transform, _pos, false, _path, _loop, _volume);
    }

    /// <summary>
    /// Plays on a child of _parent so the sound moves with it; the id goes to StopSound. An empty
    /// id means nothing plays.
    /// </summary>
    public string PlayEffectAttach(Transform _parent, string _path, bool _loop, float _volume)
    {
        return play_effect(_parent, Vector3.zero, true, _path, _loop, _volume);
    }

    public void StopSound(string _id)
    {
        AudioSource source = null;
        if (string.IsNullOrEmpty(_id) || false == effects_.TryGetValue(_id, out source))
            return;

        effects_.Remove(_id);
        if (null != source)
        {
            source.Stop();
            Destroy(source.gameObject);
        }
    }

    public void PlayBGM(string _path, bool _loop)
    {
        AudioClip clip = get_clip(_path);
        if (null == clip)
            return;

        if (null == bgm_)
        {
            GameObject go = new GameObject(BGM_NODE_NAME);
            go.transform.SetParent(transform);
            bgm_ = go.AddComponent<AudioSource>();
        }
        else if (bgm_.isPlaying)
        {
            bgm_.Stop();
        }

        bgm_.clip = clip;
        bgm_.loop = _loop;
        bgm_.volume = BGM_VOLUME;
        if (bgm_.mute != is_mute_)
            bgm_.mute = is_mute_;
        bgm_.Play();
        _CurrBGM = _path;
    }

    public void StopBGM()
    {
        if (null != bgm_ && bgm_.isPlaying)
            bgm_.Stop();

        _CurrBGM = string.Empty;
    }

    // 모든 소리 (재생 중, 이후 재생) 음소거
    public void SetMute(bool _mute)
    {
        is_mute_ = _mute;

        // Only sources whose flag differs are touched.
        if (null != bgm_ && bgm_.mute != _mute)
            bgm_.mute = _mute;

        foreach (AudioSource source in effects_.Values)
        {
            if (null != source && source.mute != _mute)
                source.mute = _mute;
        }
    }

    private string play_effect(Transform _parent, Vector3 _pos, bool _is_local, string _path, bool _loop, float _volume)
    {
        AudioClip clip = get_clip(_path);
        if (null == clip)
            return string.Empty;

        string id = string.Format("snd_{0}", ++next_id_);
        GameObject go = new GameObject(id);
        go.transform.SetParent(_parent);
        if (_is_local)
            go.transform.localPosition = _pos;
        else
            go.transform.position = _pos;

        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = _loop;
        source.volume = _volume;
        if (is_mute_)
            source.mute = true;
        source.Play();

        effects_.Add(id, source);

        return id;
    }
}
