/*
 * Plays music and sound effects from one component. A looping music source and a pool of effect
 * sources all live on the same GameObject, and clips are loaded by id from Resources and cached. A
 * saved on/off value is pushed to both channels. Locked, when true, blocks every state change.
 * SavePlayState writes PlayerPrefs before updating the channels, so they read the new value back.
 */
using System.Collections.Generic;
using SolmeRix;
using UnityEngine;


public class SoundManager : MonoBehaviour {
    private AudioSource bgmAS = null;
    private List<AudioSource> effectASList = null;
    private Dictionary<int, AudioClip> audioClipArray = null;

    private const string PP_SOUND_PLAY_STATE = "ppSoundPlayState";
    /// <summary>
    /// Static, so the lock and the play states outlast any one SoundManager instance.
    /// </summary>
    private static bool _locked = false;
    public readonly object _syncObject = new object();

    private static SoundManager _manage;
    public static SoundManager Manage {
        get {
            // A manager created here is not kept across scene loads; OnDestroy then clears Manage,
            // so the next read builds a fresh one.
            if (_manage == null) {
                var go = new GameObject();
                go.name = "SoundManager";
                _manage = go.AddComponent<SoundManager>();
            }
            return _manage;
        }
    }

    void Awake() {
        effectASList = new List<AudioSource>();
        audioClipArray = new Dictionary<int, AudioClip>();
        bgmAS = createAudioSource();
        bgmAS.playOnAwake = false;
        bgmAS.loop = true;
        // An instance placed in a scene also becomes Manage through this assignment.
        _manage = this;
        // The saved on/off state is pushed to both channels at start.
        BGMPlayState = EffectPlayState = SavePlayState;
    }

    void OnDestroy() {
        _manage = null;
    }

    public bool Locked {
        get {
            return _locked;
        }
        set {
            _locked = value;
        }
    }
    #region 播放状态
    /// <summary>
    /// 记录保存的数据
    /// </summary>
    public int SavePlayState {
        get {
            // Defaults to 1, meaning on, when nothing has been saved.
            return PlayerPrefs.GetInt(PP_SOUND_PLAY_STATE, 1);
        }
        set {
            PlayerPrefs.SetInt(PP_SOUND_PLAY_STATE, value);
            BGMPlayState = value;
            EffectPlayState = value;
        }
    }

    private static int _bgmState = 1;

    public int BGMPlayState {
        get {
            lock (_syncObject) {
                return _bgmState;
            }
        }
        set {
            lock (_syncObject) {
                if (Locked) {
                    return;
                }
                if (_bgmState == value) {
                    return;
                }
                // Any value of 1 or more is replaced by the saved state, so with 0 saved, setting
                // 1 leaves the music off.
                _bgmState = value;
                if (value >= 1) {
                    _bgmState = SavePlayState;
                }
                bgmAS.enabled = _bgmState >= 1;
                if (_bgmState >= 1) {
                    bgmAS.Play();
                } else {
                    bgmAS.Stop();
                }
            }
        }
    }

    private static int _effectState = 1;
    public int EffectPlayState {
        get {
            return _effectState;
        }

        set {
            if (Locked) {
                return;
            }
            // There is no equality check here, so every set re-applies enabled and Stop to all
            // effect sources.
            _effectState = value;
            if (value >= 1) {
                _effectState = SavePlayState;
            }
            for (int i = 0; i < effectASList.Count; i++) {
                effectASList[i].enabled = _effectState >= 1;
                if (_effectState <= 0) {
                    effectASList[i].Stop();
                }
            }
        }
    }
    #endregion

    public void playBGMByAudioClip(AudioClip audioClip) {
        bgmAS.Stop();
        bgmAS.clip = audioClip;
        if (BGMPlayState >= 1) {
            bgmAS.Play();
        }
    }

    public void playBGMById(int clipId) {
        playBGMByAudioClip(getAudioClipById(clipId));
    }
    /// <summary>
    /// 修改背景音效
    /// </summary>
    /// <param name="num"></param>
    public void setBGMPitch(int num) {
        bgmAS.pitch = num;
    }

    public void playEffectByAudioClip(AudioClip audioClip) {
        if (EffectPlayState <= 0) {
            return;
        }
        AudioSource temp = null;
        for (int i = 0; i < effectASList.Count; i++) {
            if (!effectASList[i].isPlaying) {
                temp = effectASList[i];
                break;
            }
        }

        // When all existing sources are busy, a new one is added, up to 60; past that the effect
        // is dropped.
        if (temp == null && effectASList.Count < 60) {
            temp = createAudioSource();
            effectASList.Add(temp);
        }
        if (temp != null) {
            temp.Stop();
            temp.clip = audioClip;
            temp.Play();
        }
    }

    public void playEffectById(int clipId) {
        if (EffectPlayState <= 0) {
            return;
        }
        playEffectByAudioClip(getAudioClipById(clipId));
    }


    private AudioSource createAudioSource() {
        return gameObject.AddComponent<AudioSource>();
    }

    private AudioClip getAudioClipById(int id) {
        if (!audioClipArray.ContainsKey(id)) {
            // Id 1003 loads 'SoundClip/clip_1003'. A missing clip is cached as null and is not
            // retried.
            string name = string.Format("clip_{0:D}", id);
            var audioClip = ResourcesManage.Manage.loadAsset<AudioClip>("SoundClip/", name);
            audioClipArray.Add(id, audioClip);
        }
        return audioClipArray[id];
    }

    public void loadGameSceneBGM(int clipId, AudioClip clip) {
        // An id already cached keeps its clip; this never replaces one.
        if (!audioClipArray.ContainsKey(clipId)) {
            audioClipArray.Add(clipId, clip);
        }
    }

    private float lastFireShellTime;
    private float intervalTime = 0.5f;
    private int fireShellIndex;

    public void playFireShellsClip() {
        // Calls within 0.5 seconds of each other step up from FireShell_0 and then stay at
        // FireShell_6; a longer gap restarts at FireShell_0. Calls at 5.0, 5.3 and 5.6 seconds
        // play 1000, 1001 and 1002, and a call at 6.2 plays 1000 again.
        if (Time.realtimeSinceStartup - lastFireShellTime > intervalTime) {
            fireShellIndex = (int)SoundClip.FireShell_0;
        } else {
            fireShellIndex++;
            fireShellIndex = Mathf.Min(fireShellIndex, (int)SoundClip.FireShell_6);
        }
        lastFireShellTime = Time.realtimeSinceStartup;

        playEffectById(fireShellIndex);
    }
}
