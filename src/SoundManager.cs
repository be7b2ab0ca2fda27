/*
 * Plays sound effects and holds the music source. On first start it loads every clip under
 * Resources/Sounds into the shared Globals.SoundsLib, keyed by the Globals.Sounds value whose name
 * equals the clip name. PlaySound sets this object's own AudioSource volume and fires a one-shot.
 * PlayKnocking allows at most one knock per _knockDelay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Plays the game's music and sounds.
/// </summary>
public class SoundManager : MonoBehaviour {
	#region Fields
	private AudioSource _musicAudio;
	private AudioClip _clip;
    private bool _knockPlaying;
    private float _knockDelay = 0.2f;

    private List<AudioSource> _audioSources = new List<AudioSource>();
	#endregion

	#region Unity methods
	void Start () 
	{
		_musicAudio = transform.FindChild("Mus").GetComponent<AudioSource>();
		_audioSources.AddRange(transform.FindChild("Sfx").GetComponents<AudioSource>());
        // An instance becomes the global one only while no live instance holds that place.
        if (Globals.SoundM == null)
            Globals.SoundM = this;		
		// The SoundsLoaded flag keeps later instances from loading and adding the same clips
		// again.
		if(!Globals.SoundsLoaded)
		{
			object[] files = Resources.LoadAll("Sounds",typeof(AudioClip));
			for (int i = 0; i < files.Length; i++)
			{
				foreach (Globals.Sounds sound in Enum.GetValues(typeof(Globals.Sounds)))
				{
					// Clips whose names match no Globals.Sounds value are skipped.
					if ((files[i] as AudioClip).name.Equals(sound.ToString()))
					{
						Globals.SoundsLib.Add(sound, files[i] as AudioClip);
					}
				}
			}
			Globals.SoundsLoaded = true;
		}
	}

	//Debug
	void Update()
	{	
		if(Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Log("clip name 2: "+_clip.name);
		}
	}


	#endregion

	#region Sfx

	/// <summary>
	/// Play sound, updating soundmanager volume
	/// </summary>
	/// <param name='sound'>
	/// Sound to play
	/// </param>
	public void PlaySound(Globals.Sounds sound)
	{
		if (Settings.SfxMute)
			return;
		AudioClip clip = _clip = Globals.SoundsLib[sound];
		if (clip == null)
			return;
		// Volume goes on this component's own AudioSource, not on the Sfx channels gathered in
		// Start.
		audio.volume = Settings.SfxVolume;
		audio.PlayOneShot(clip);
	}

	public void PlaySound(Globals.Sounds sound, float volume)
	{
		if (Settings.SfxMute)
			return;

		AudioClip clip = _clip = Globals.SoundsLib[sound];
		if (clip == null)
			return;
		audio.volume = Settings.SfxVolume;
		// The one-shot volume scales the source volume, so the result is the given volume times
		// SfxVolume.
		audio.PlayOneShot(clip, volume);
	}

	AudioSource GetFreeChannel()
	{
		foreach (AudioSource audioSource in _audioSources)
		{
			if(!audioSource.isPlaying)
				return audioSource;
		}

		return null;
	}

	public IEnumerator PlayKnocking(Globals.Sounds sound)
    {
        // Only one knock runs at a time, and calls during the 0.2 s window end without sound.
        if (!_knockPlaying)
            _knockPlaying = true;
        else
            yield break;
        // A random volume between 0.1 and SfxVolume varies repeated knocks.
        PlaySound(sound, UnityEngine.Random.Range(0.1f, Settings.SfxVolume));
        yield return new WaitForSeconds(_knockDelay);
        _knockPlaying = false;
    }
	#endregion
}
