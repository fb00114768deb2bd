/*
 * Plays audio clips loaded by name from Resources, keeping every created source in one static list
 * shared by all calls. Play reuses a listed source with the same clip name when one fits;
 * otherwise AddSound builds a GameObject holding an AudioSource and a VSound and registers it
 * under a numeric id. Each such VSound follows VPreferences.soundEnabled from Start, muting the
 * entry with its ID. Stop, Pause, IsPlaying and StopAllSounds look sources up by clip name, and
 * DestroyAllSounds removes entries created with destroy set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class VSound : MonoBehaviour
{
    public static string RESOURCES_SOUND_PATH = "sound";

    public static string TAP_CLIP_NAME = "click";

    /// <summary>
    /// Entries stay listed until DestroyAllSounds removes those flagged destroy.
    /// </summary>
    private static List<VAudioSource> clips = new List<VAudioSource>();

    public int ID;

    public class VAudioSource
    {
        public int id;
        public string clipName;
        public AudioClip clip;
        public AudioSource source;
        public bool destroy;

        public VAudioSource(string clipName, AudioClip clip, AudioSource source, bool destroy, int id)
        {
            this.clipName = clipName;
            this.clip = clip;
            this.source = source;
            this.destroy = destroy;
            this.id = id;
        }
    }

    public static void Click()
    {
        Play(TAP_CLIP_NAME);
    }

    private static VAudioSource AddSound(string clipName, bool destroy)
    {
        // Path is RESOURCES_SOUND_PATH + "/" + clipName, e.g. "sound/click" for Click; the source
        // starts muted when sound is off.
        var newClip = Resources.Load<AudioClip>(RESOURCES_SOUND_PATH + "/" + clipName);
        var newSoundStash = new GameObject();
        var newAudioS = newSoundStash.AddComponent<AudioSource>();
        var vs = newSoundStash.AddComponent<VSound>();
        newAudioS.clip = newClip;
        newAudioS.playOnAwake = false;
        newAudioS.mute = !VPreferences.soundEnabled.Value;
        newSoundStash.name = clipName;

        // Takes the smallest free id from 1 to clips.Count: with ids 1 and 3 in use, 2 is
        // assigned. When all are taken, or the list is empty, ID keeps its default 0.
        for (var i = 1; i <= clips.Count; i++)
        {
            var checkID = clips.Any(x => x.id == i);

            if (checkID) continue;

            vs.ID = i;
            break;
        }

        var newSound = new VAudioSource(clipName, newClip, newAudioS, destroy, vs.ID);
        clips.Add(newSound);

        return newSound;
    }

    void Start()
    {
        VPreferences.soundEnabled.Subscribe(b =>
        {
            // The ReactiveProperty emits its current value on subscribe, so mute is applied at
            // start and again on every change.
            clips.FirstOrDefault(x => x.id == ID).source.mute = !b;
        }).AddTo(this);
    }

    public static void Play(string clipName, bool isLoop = false, bool isUnique = true, bool destroy = true,
        float pinch = 1)
    {
        // A source matches by name when idle or when isUnique is true: with isUnique the first
        // listed source restarts even mid-play, while with isUnique false busy sources are skipped
        // and a new one overlaps them.
        var find = clips.FirstOrDefault(x => x.source != null && x.clipName == clipName && (!x.source.isPlaying || isUnique));

        if (find != null)
        {
            find.source.loop = isLoop;
            find.source.pitch = pinch;
            find.source.Play();
        }
        else
        {
            var newSound = AddSound(clipName, destroy);
            // A new AudioSource starts with loop false, so this ends the same as assigning isLoop.
            newSound.source.loop |= isLoop;
            newSound.source.pitch = pinch;
            newSound.source.Play();
        }
    }

    public static bool IsPlaying(string clipName)
    {
        var find = clips.Any(x => x.source != null && x.clipName == clipName && x.source.isPlaying);

        if (find)
        {
            return true;
        }

        return false;
    }

    public static void Stop(string clipName, bool isAll = true)
    {
        // isAll acts on every source with the name; otherwise only the first listed one, playing
        // or not.
        if (isAll)
        {
            var tmpList = clips.FindAll(x => x.clipName == clipName);
            foreach (var source in tmpList)
            {
                source.source.Stop();
            }
        }
        else
        {
            var clip = clips.FirstOrDefault(x => x.clipName == clipName);
            if (clip != null)
            {
                clip.source.Stop();
            }
        }
    }

    public static void Pause(string clipName, bool isAll = true)
    {
        if (isAll)
        {
            var tmpList = clips.FindAll(x => x.clipName == clipName);
            foreach (var source in tmpList)
            {
                source.source.Pause();
            }
        }
        else
        {
            var clip = clips.FirstOrDefault(x => x.clipName == clipName);
            if (clip != null)
            {
                clip.source.Pause();
            }
        }
    }

    public static void StopAllSounds()
    {
        foreach (var a in clips)
        {
            // The tap sound is spared, so button clicks keep sounding.
            if (a.clipName != TAP_CLIP_NAME)
            {
                if (a != null && a.source != null)
                {
                    a.source.Stop();
                }
            }
        }
    }

    public static void DestroyAllSounds()
    {
        // Only entries created with destroy true are dropped; the filtered copy lets clips change
        // during the loop.
        var list = clips.FindAll(x => x.destroy);

        for (var i = 0; i < list.Count; i++)
        {
            clips.Remove(list[i]);

            if (list[i] != null && list[i].source != null)
            {
                Destroy(list[i].source.gameObject);
            }
        }
    }
}
