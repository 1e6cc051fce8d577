/*
 * Loads every audio clip under Music/Bgm and Music/Sound from Resources when the object wakes and
 * plays them by clip name. One looping background source at volume 0.5 holds the current track.
 * Each sound clip gets its own non-looping AudioSource on a child object. A name that was not
 * loaded is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class Audio : MonoBehaviour
{

    AudioSource bgm;
    /// <summary>
    /// Keyed by clip name. Each sound has its own source, so different sounds can overlap, while
    /// the single bgm source plays one track at a time.
    /// </summary>
    Dictionary<string, AudioSource> soundDic = new Dictionary<string, AudioSource>();
    Dictionary<string, AudioClip> bgmDic = new Dictionary<string, AudioClip>();

    static Audio instance = null;
    public static Audio Instance
    {
        get
        {
            return instance;
        }
    }
    public void PlayBgm(string name)
    {
        // A known name replaces whatever track the shared source held and starts it from the
        // beginning.
        if (!bgmDic.ContainsKey(name)||!bgm)
        {
            return;
        }
        bgm.clip = bgmDic[name];
        bgm.Play();
    }

    public void StopBgm()
    {
        if (bgm && bgm.clip)
        {
            bgm.Stop();
        }

    }

    public void PauseBgm()
    {
        // Unlike StopBgm, pausing keeps the playback position, so a later Play resumes the track.
        if (bgm && bgm.clip)
        {
            bgm.Pause();
        }
    }

    public void SetBgmState(bool on)
    {

        if (!bgm.clip)
        {
            return;
        }
        if (on)
        {
            bgm.Play();
        }
        else
        {
            bgm.Stop();
        }

    }

    public void PlaySound(string name)
    {
        if (!soundDic.ContainsKey(name))
        {
            return;
        }
        soundDic[name].Play();
    }


    void Awake()
    {
        LoadBgm();
        LoadSound();
        // instance is set only after both loads, so Instance is null before Awake, and the last
        // Audio to wake replaces any earlier one.
        instance = this;
    }

    void LoadBgm()
    {
        AudioClip[] bgmClips = Resources.LoadAll<AudioClip>("Music/Bgm");
        GameObject bgmObj = new GameObject("Bgm");
        bgmObj.transform.SetParent(transform);
        bgm = bgmObj.AddComponent<AudioSource>();
        bgm.loop = true;
        bgm.volume = 0.5f;

        foreach (var bgmClip in bgmClips)
        {
            // Dictionary.Add throws on a repeated key, so clip names within each folder must be
            // unique.
            bgmDic.Add(bgmClip.name, bgmClip);
        }
    }

    void LoadSound()
    {
        AudioClip[] soundClips = Resources.LoadAll<AudioClip>("Music/Sound");
        GameObject soundObj = new GameObject("Sound");
        soundObj.transform.SetParent(transform);
        for (int i = 0; i < soundClips.Length; i++)
        {
            GameObject soundTempObj = new GameObject(soundClips[i].name);
            soundTempObj.transform.SetParent(soundObj.transform);
            AudioSource soundTemp = soundTempObj.AddComponent<AudioSource>();
            soundTemp.clip = soundClips[i];
            soundTemp.loop = false;
            soundDic.Add(soundClips[i].name, soundTemp);
        }
    }
}
