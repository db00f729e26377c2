/*
 * Plays sound entries from AudioTable as Unity AudioSource objects and keeps the player's mute and
 * volume settings in PlayerPrefs. Initialize must run first because it creates the dictionary of
 * looping 2D sources and the fade-out list that the play, stop and Update methods share.
 * Play2DAudio keys each looping 2D sound by its table index so StopAudio and IsPlayingAudio can
 * find it, while one-shot sounds and 3D sounds are created, played and not tracked. StopAudio with
 * fadeOut hands a source to Update, which lowers its volume each frame until it is destroyed. One
 * AudioListener object is created on first play, attached to the main camera and re-attached on
 * each scene load.
 */
using UnityEngine;
using System.Collections.Generic;
using CyvaNor.Pattern;
using AudioData = CyvaNor.Declarations.ClassDefine.AudioData;

/// <summary>
/// 音频管理器.
/// </summary>
public sealed class AudioManager : Manager<AudioManager>
{
    /// <summary>
    /// 是否静音
    /// </summary>
    bool muteSound = false;

    /// <summary>
    /// 开启/关闭所有音乐
    /// </summary>
    public bool MuteSound
    {
        get { return muteSound; }
        set
        {
            // Writes only on a real change, so setting the same value does not touch PlayerPrefs;
            // AudioListener.pause pauses all audio at once, which is how muting also silences
            // sounds already playing.
            if (muteSound != value)
            {
                muteSound = value;
                // 保存到在磁盘上
                PlayerPrefs.SetInt("game_sound_mute", (muteSound ? 1 : 0));
                // 静音状态
                AudioListener.pause = value;
            }
        }
    }

    /// <summary>
    /// 监听器
    /// </summary>
    AudioListener audioListener;

    /// <summary>
    /// 音频列表
    /// </summary>
    Dictionary<int, AudioSource> audioSources;

    /// <summary>
    /// 渐出音频
    /// </summary>
    List<AudioSource> fadeOutAudios;

    // 音乐声音大小
    float audioVolume = 1.0f;

    /// <summary>
    /// 音乐播放的音量
    /// </summary>
    public float AudioVolume
    {
        get { return audioVolume; }
        set
        {
            // The volume is multiplied into a sound's data only when it is played, so a change
            // here affects later plays; sources already playing keep the volume they started with.
            if (audioVolume != value)
            {
                audioVolume = value;
                // 保存到在磁盘上
                PlayerPrefs.SetFloat("game_option_sound", value);
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialize()
    {
        // 创建音频数据
        fadeOutAudios = new List<AudioSource>();
        // Saved mute is 1 for muted and 0 otherwise; a missing key reads as 0 and a missing volume
        // as 1.0, so with nothing saved the game starts unmuted at full volume.
        audioSources = new Dictionary<int, AudioSource>();
        
        // 获取保存到在磁盘上的值
        muteSound = ((PlayerPrefs.GetInt("game_sound_mute", 0) == 0) ? false : true);
        // 获取保存到在磁盘上的值
        audioVolume = PlayerPrefs.GetFloat("game_option_sound", 1.0f);

        // 静音状态
        AudioListener.pause = muteSound;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void Terminate()
    {
        // 销毁渐出的音频
        if (fadeOutAudios.Count > 0)
        {
            // A source whose object is already gone compares equal to null in Unity and is
            // skipped.
            foreach (AudioSource s in fadeOutAudios)
            {
                if (s != null)
                {
                    s.Stop();
                    Object.Destroy(s.gameObject);
                }
            }
            fadeOutAudios.Clear();
        }

        // 释放音频
        if (audioSources.Count > 0)
        {
            // Looping 2D sources are stopped only if playing, then destroyed with their
            // GameObject.
            foreach (KeyValuePair<int, AudioSource> pair in audioSources)
            {
                // A source already destroyed is skipped.
                if (pair.Value != null)
                {
                    if (pair.Value.isPlaying)
                    {
                        pair.Value.Stop();
                    }
                    Object.Destroy(pair.Value.gameObject);
                }
            }
            audioSources.Clear();
        }

        if (audioListener != null)
        {
            Object.Destroy(audioListener.gameObject);
        }
        audioListener = null;

        // With the collections set to null, Initialize must run again before any play, stop or
        // fade call.
        fadeOutAudios = null;
        audioSources = null;
    }

    // --------------------------------------------------------------

    /// <summary>
    /// 播放2D音频
    /// </summary>
    /// <param name="index"> 音频索引 </param>
    /// <returns> 是否播放成功</returns>
    public bool Play2DAudio(int index, float time = 0.0f)
    {
        // 音频数据不存在
        if (!AudioTable.instance.ContainsKey(index))
        {
            return false;
        }

        // 获取音频数据
        AudioData data = AudioTable.instance[index];

        // 静音且不循环播放音频
        if (muteSound && !data.loop)
        {
            // While muted only one-shot sounds are refused; a looping sound still starts, so it is
            // heard once AudioListener.pause is cleared.
            return false;
        }

        // Table volume is scaled by the player volume, e.g. 0.8 at a player volume of 0.5 plays at
        // 0.4.
        data.volume *= AudioVolume;
        AudioSource audio = null;

        if (data.loop)
        {
            // A looping sound already created for this index is stopped and replayed, so it
            // restarts from the beginning instead of a second source stacking on it.
            if (audioSources.ContainsKey(index))
            {
                audio = audioSources[index];

                audio.Stop();
            }
            else
            {   
                // Clips are looked up by lower-cased path in the asset cache; a null result
                // returns false before any source is created.
                string path = data.resPath.ToLower();
                AudioClip clip = AssetManager.Instance.GetAssetInCache<AudioClip>(path);
                if (clip == null)
                {
                    return false;
                }

                audio = Create2DAudioSource(clip);
                // Add cannot collide here because the key was checked above; only looping 2D
                // sources are ever stored.
                audioSources.Add(index, audio);
            }

            audio.volume = data.volume;
            audio.loop = data.loop;
            audio.priority = data.priority;
            audio.Play();
        }
        else
        {   
            string path = data.resPath.ToLower();
            AudioClip clip = AssetManager.Instance.GetAssetInCache<AudioClip>(path);
            if (clip == null)
            {
                return false;
            }

            // 不循环播放
            audio = Create2DAudioSource(clip);
            audio.volume = data.volume;
            audio.priority = data.priority;
            audio.Play();

            // 指定作用时间
            float delay = (time > float.Epsilon) ? time : clip.length;
            Object.Destroy(audio.gameObject, delay * Time.timeScale);
        }

        return true;
    }

    /// <summary>
    /// 播放3D音频
    /// </summary>
    /// <param name="index"> 音频索引 </param>
    /// <returns> 是否播放成功</returns>
    public bool Play3DAudio(int index, GameObject obj, float time = 0.0f)
    {
        // 静音
        if (muteSound)
        {
            // Unlike Play2DAudio, muting refuses every 3D sound, looping or not.
            return false;
        }

        // 音频数据不存在
        if (!AudioTable.instance.ContainsKey(index))
        {
            return false;
        }

        // 获取音频数据
        AudioData data = AudioTable.instance[index];
        data.volume *= AudioVolume;

        string path = data.resPath.ToLower();
        AudioClip clip = AssetManager.Instance.GetAssetInCache<AudioClip>(path);
        if (clip == null)
        {
            return false;
        }
        else
        {
            // 3D sources are never stored in audioSources, so StopAudio and IsPlayingAudio do not
            // see them.
            AudioSource audio = Create3DAudioSource(clip);
            audio.volume = data.volume;
            audio.loop = data.loop;
            audio.priority = data.priority;
            audio.Play();

            if (obj != null)
            {
                // With follow the source becomes a child centred on the target and moves with it;
                // otherwise it is only placed at the target's current pose. A null obj leaves it
                // at the world origin.
                if (data.follow)
                {
                    // 跟随
                    audio.transform.parent = obj.transform;
                    audio.transform.localPosition = Vector3.zero;
                    audio.transform.localRotation = Quaternion.identity;
                }
                else
                {
                    audio.transform.position = obj.transform.position;
                    audio.transform.rotation = obj.transform.rotation;
                }
            }

            // Only one-shot 3D sounds get a timed destroy, with the same delay rule as
            // Play2DAudio.
            if (!data.loop)
            {
                // 指定作用时间
                float delay = (time > float.Epsilon) ? time : clip.length;
                Object.Destroy(audio.gameObject, delay * Time.timeScale);
            }
        }

        return true;
    }

    /// <summary>
    /// 释放音频
    /// </summary>
    /// <param name="index"> 音频索引 </param>
    public void StopAudio(int index, bool fadeOut = false)
    {
        // 音频不存在
        if (!audioSources.ContainsKey(index))
        {
            // An unknown index, including any one-shot or 3D sound, is ignored.
            return;
        }

        // 获取音频数据
        AudioSource audio = audioSources[index];
        // Removing the entry first lets a later Play2DAudio for the same index build a fresh
        // source while this one is still fading.
        audioSources.Remove(index);

        if (fadeOut)
        {
            fadeOutAudios.Add(audio);
        }
        else
        {
            audio.Stop();
            Object.Destroy(audio.gameObject);
        }
    }

    /// <summary>
    /// 是否正在播放音频
    /// </summary>
    public bool IsPlayingAudio(int index)
    {
        // Returns false when the dictionary is null, before Initialize or after Terminate, and for
        // untracked sounds.
        return ((audioSources != null) && audioSources.ContainsKey(index) && audioSources[index].isPlaying);
    }
    
    /// <summary>
    /// 创建2D音频对象
    /// </summary>
    /// <returns></returns>
    private AudioSource Create2DAudioSource(AudioClip clip)
    {
        if (clip == null) return null;

        // 不存在主角色
        if (audioListener == null)
        {
            // The listener is created lazily by whichever create method runs first, attached to
            // the main camera when one exists, and kept across scene loads.
            GameObject go = new GameObject();
            go.name = "_AudioListener";
            audioListener = go.AddComponent<AudioListener>();

            // 主角色的监听器
            if (Camera.main != null)
            {
                audioListener.transform.parent = Camera.main.transform;
                audioListener.transform.localPosition = Vector3.zero;
                audioListener.transform.localRotation = Quaternion.identity;
            }

            Object.DontDestroyOnLoad(go);
        }

        GameObject clipObject = new GameObject("audio_2d_" + clip.name);
        AudioSource source = clipObject.AddComponent<AudioSource>();
        source.clip = clip;

        // 挂到角色身上
        clipObject.transform.parent = audioListener.transform;
        // Parenting under the listener keeps the 2D source at the listener's position, so it
        // follows the camera.
        clipObject.transform.localPosition = Vector3.zero;
        clipObject.transform.localRotation = Quaternion.identity;

        return source;
    }

    /// <summary>
    /// 创建3D音频对象
    /// </summary>
    /// <returns></returns>
    private AudioSource Create3DAudioSource(AudioClip clip)
    {
        if (clip == null) return null;

        // 不存在主角色
        if (audioListener == null)
        {
            GameObject go = new GameObject();
            go.name = "_AudioListener";
            audioListener = go.AddComponent<AudioListener>();

            // 主角色的监听器
            if (Camera.main != null)
            {
                audioListener.transform.parent = Camera.main.transform;
                audioListener.transform.localPosition = Vector3.zero;
                audioListener.transform.localRotation = Quaternion.identity;
            }

            Object.DontDestroyOnLoad(go);
        }

        // The 3D source is left unparented at the world origin; Play3DAudio positions it.
        GameObject clipObject = new GameObject("audio_3d_" + clip.name);
        AudioSource source = clipObject.AddComponent<AudioSource>();
        source.clip = clip;

        return source;
    }

    // --------------------------------------------------------------
    public override void Update()
    {
        // 渐出的音频,自动降音量并消失
        if ((fadeOutAudios != null) && (fadeOutAudios.Count > 0))
        {
            // Iterating backwards keeps RemoveAt from shifting entries not yet visited.
            for (int i = fadeOutAudios.Count - 1; i >= 0; --i)
            {
                AudioSource audio = fadeOutAudios[i];
                // Sources destroyed elsewhere compare equal to null and are dropped from the list.
                if (audio == null)
                {
                    fadeOutAudios.RemoveAt(i);
                    continue;
                }

                // Volume falls by 0.8 per second: a source at 1.0 reaches zero after about 1.25 s,
                // one at 0.4 after 0.5 s.
                audio.volume -= 0.8f * Time.deltaTime;
                if (audio.volume <= float.Epsilon)
                {
                    audio.Stop();
                    Object.Destroy(audio.gameObject);
                    fadeOutAudios.RemoveAt(i);
                }
            }
        }
    }

    // 游戏场景已载入
    public override void OnApplicationLoadScene()
    {
        // 主角色监听器
        if (audioListener != null)
        {
            // Re-attaches the existing listener to the new scene's main camera; if no sound has
            // played yet there is no listener and nothing happens.
            Camera cam = Camera.main;
            if (cam != null)
            {
                audioListener.transform.parent = cam.transform;
                audioListener.transform.localPosition = Vector3.zero;
                audioListener.transform.localRotation = Quaternion.identity;
            }
        }
    }
    
    // 游戏场景已释放
    public override void OnApplicationUnloadScene()
    {
        // 主角色监听器
        if (audioListener != null)
        {
            // Detaching before unload keeps the listener from being destroyed along with the old
            // scene's camera.
            audioListener.transform.parent = null;
        }
    }
}
