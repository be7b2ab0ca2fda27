/*
 * Plays a looping music track and keeps its volume matched to Settings. A menu instance survives
 * scene loads, and only an instance with a track registers itself as Globals.MusicManager. Mute is
 * public so the volume can be reapplied when the mute setting changes.
 */
using System;
using UnityEngine;

public class MusicManager : MonoBehaviour
{

    public AudioClip MusicTrack;
    public bool IsMenu = false;
    private bool _alreadyPlay = false;

    private void Start()
    {
        // Random.Range with integers excludes the upper bound, so the name gets a suffix from 1 to
        // 99.
        name += UnityEngine.Random.Range(1, 100).ToString();

        if (IsMenu)
        {           
            DontDestroyOnLoad(gameObject);           
        }

        if (MusicTrack != null)
        {
            audio.clip = MusicTrack;
            audio.loop = true;
            // Mute sets this volume again straight away, or 0 when muted.
            audio.volume = Settings.MusicVolume;
            audio.Play();
            _alreadyPlay = true;
            Globals.MusicManager = this;
        }

        Mute();      

    }

    public void Mute()
    {
        if (Settings.MusicMute)
        {
            audio.volume = 0f;
        }
        else
        {
            audio.volume = Settings.MusicVolume;
        }
    }

    public bool AlreadyPlay
    {
        get { return _alreadyPlay; }
    }
}
