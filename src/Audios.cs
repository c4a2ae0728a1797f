/*
 * Pools sixteen AudioSource components on a child object: index 0 plays background music and
 * indices 1 to 15 play sound effects. Init must run before any other method, since the playback
 * and volume methods index AudioSources. PlaySfx takes an idle effect slot and sets it up from
 * optional name/value pairs parsed by Hash. The enable flags and volumes live in fields so later
 * plays honour them, and pause, resume and stop by clip find their source through
 * GetAudioSourceForClip.
 */
using UnityEngine;
using System.Collections;

public class Audios : MonoBehaviour
{
	public AudioClip BGM;
	public AudioClip PingPongPlayer; //그린핑퐁
	public AudioClip PingPongEnemy; //오렌지핑퐁
	public AudioClip TouchTable;
	public AudioClip Lose;
	public AudioClip ManAUseForce;
	public AudioClip Herray;
	public AudioClip HomeSceneBGM;
	public AudioClip FirstEndingSceneBGM;
	public AudioClip TrueEndingSceneBGM;

	// for sfx
	public AudioSource[] AudioSources;
	/// <summary>
	/// Total pool size including the music slot, so 15 sources remain for effects.
	/// </summary>
	private int m_maxAudioCount = 16;
	private bool m_sfxEnabled = true;
	private bool m_bgmEnabled = true;
	private float m_sfxVolume = 1.0f;
	private float m_bgmVolume = 1.0f;

	public void Init()
	{
		GameObject group = new GameObject ();
		group.name = "Audio Sources";
		group.transform.SetParent (this.transform, false);

		for (int i = 0; i < m_maxAudioCount; i++) {
			group.AddComponent<AudioSource> ();
		}
		AudioSources = group.GetComponents<AudioSource> ();
	}

	/// <summary>
	/// Clip, loop, pitch and volume are set even while music is disabled, so a later
	/// EnabledBgm(true) starts this clip at the stored volume.
	/// </summary>
	public void PlayBgm(AudioClip audio, bool isLooping = true) {
		AudioSource bgmSource = AudioSources[0];
		if (bgmSource != null) {            
			bgmSource.clip = audio;
			bgmSource.loop = isLooping;
			bgmSource.pitch = 1.0f;
			bgmSource.volume = m_bgmVolume;               
			if (m_bgmEnabled)
				bgmSource.Play();   
		}        
	}

	public void PauseBgm() {
		AudioSource bgmSource = AudioSources[0];
		if (bgmSource != null) {            
			bgmSource.Pause();            
		}        
	}

	public void ResumeBgm() {
		AudioSource bgmSource = AudioSources[0];
		if (bgmSource != null && m_bgmEnabled) {            
			bgmSource.Play();            
		}        
	}

	public void StopBgm() {
		AudioSource bgmSource = AudioSources[0];
		if (bgmSource != null) {            
			bgmSource.Stop();            
		}        
	}

	/// <summary>
	/// Options come as alternating key and value arguments, for example PlaySfx(clip, "pitch",
	/// 1.2f, "loop", true). Values are unboxed with casts, so pitch, volume and pan must be passed
	/// as float and loop as bool; an int such as 1 would throw on the cast.
	/// </summary>
	public void PlaySfx(AudioClip audio, params object[] options) {
		Hashtable table = Hash (options);
		// The slot may have played another clip before, so every option that is absent is reset to
		// its default below rather than kept from the previous sound.
		AudioSource avaiableSource = GetAvailableSource ();
		if (avaiableSource != null) {            
			avaiableSource.clip = audio;
			if (table.Contains("pitch")) {
				avaiableSource.pitch = (float)table["pitch"];    
			} else {
				avaiableSource.pitch = 1.0f;    
			}

			if(table.Contains("volume"))
				avaiableSource.volume = (float)table["volume"];
			else
				avaiableSource.volume = m_sfxVolume;

			if(table.Contains("loop"))
				avaiableSource.loop = (bool)table["loop"];
			else
				avaiableSource.loop = false;


			if(table.Contains("pan"))
				avaiableSource.panStereo = (float)table["pan"];
			else
				avaiableSource.panStereo = 0;

			if(m_sfxEnabled)
				avaiableSource.Play(); 
		}
	}

	public void PauseSfx(AudioClip audio) {
		// Pause and resume by clip do nothing while effects are disabled, but StopSFX below still
		// acts.
		if (!m_sfxEnabled) return;
		AudioSource avaiableSource = GetAudioSourceForClip (audio);
		if (avaiableSource != null) {
			avaiableSource.Pause ();
		}
	}

	public void ResumeSfx(AudioClip audio) {
		if (!m_sfxEnabled) return;
		AudioSource avaiableSource = GetAudioSourceForClip (audio);
		if (avaiableSource != null) {
			avaiableSource.Play ();
		}
	}

	public void StopSFX(AudioClip audio) {
		AudioSource avaiableSource = GetAudioSourceForClip (audio);
		if (avaiableSource != null) {
			avaiableSource.Stop ();
		}
	}

	public void StopAllSfx() {
		for (int i = 1; i < AudioSources.Length; i++) {
			AudioSource source = AudioSources [i];
			source.Stop ();
		}
	}

	public void PauseAll() {
		for (int i = 0; i < AudioSources.Length; i++) {
			AudioSource source = AudioSources [i];
			source.Pause ();
		}
	}

	public void ResumeAll(AudioClip audio) {
		for (int i = 0; i < AudioSources.Length; i++) {
			AudioSource source = AudioSources [i];
			source.UnPause ();
		}
	}

	public void StopAll() {
		for (int i = 0; i < AudioSources.Length; i++) {
			AudioSource source = AudioSources [i];
			source.Stop ();
		}
	}

	public void SetBGMVolume(float volume) {
		m_bgmVolume = volume;
		AudioSource bgmSource = AudioSources[0];
		if (bgmSource != null) {
			bgmSource.volume = m_bgmVolume;
		}  
	}

	public float BGMVolume() {
		AudioSource bgmSource = AudioSources[0];
		if (bgmSource != null) {
			return bgmSource.volume;
		}
		return 0;
	}

	public void SetSFXVolume(float volume) {
		m_sfxVolume = volume;
		// Overwrites the volume of every effect slot, including ones started with a per-call
		// volume option.
		for (int i = 1; i < AudioSources.Length; i++) {
			AudioSource source = AudioSources [i];
			if (source != null) {
				source.volume = m_sfxVolume;
			}
		}
	}

	public void EnabledBgm(bool isEnabled) {
		if (AudioSources == null || AudioSources.Length <= 0)
			return;
		
		// Enabling calls Play on slot 0 with whatever clip it holds, so the last music set by
		// PlayBgm starts again.
		if (isEnabled) {
			m_bgmEnabled = true;
			AudioSource bgmSource = AudioSources [0];
			bgmSource.Play ();
		} else {
			m_bgmEnabled = false;
			AudioSource bgmSource = AudioSources [0];
			bgmSource.Stop ();
		}
	}

	public void EnabledSfx(bool isEnabled) {
		if (isEnabled) {
			m_sfxEnabled = true;
		} else {
			m_sfxEnabled = false;
			for (int i = 1; i < AudioSources.Length; i++) {
				AudioSource source = AudioSources [i];
				source.Stop ();
			}
		}
	}

	public void EnabledAll(bool isEnabled) {
		EnabledSfx (isEnabled);
		EnabledBgm (isEnabled);
	}

	// Used to get optional params
	private Hashtable Hash(params object[] args) {        
		// An odd argument count cannot form pairs and yields null instead of a table.
		if ((args.Length % 2) == 1)
			return null; // If we find an odd number, error        
		Hashtable hashTable = new Hashtable();

		for (int i = 0; i < args.Length; i += 2)            
			hashTable.Add(args[i] as string, args[i + 1]);        
		return hashTable;    
	}

	public bool isBgmEnabled() {
		return m_bgmEnabled;
	}

	public bool isSfxEnabled() {
		return m_sfxEnabled;
	}

	/// <summary>
	/// Scans effect slots from 1 upward and takes the first idle one; when all 15 are busy, slot 1
	/// is reused and its current sound is cut off by the new clip.
	/// </summary>
	private AudioSource GetAvailableSource() {
		for (int i = 1; i < AudioSources.Length; i++) {
			AudioSource source = AudioSources [i];
			if (!source.isPlaying) {
				return source;
			}
		}
		return AudioSources [1];
	}

	private AudioSource GetAudioSourceForClip(AudioClip audio) {
		// Starts at 0, so a clip loaded as music is matched too; only the first source holding the
		// clip is returned, and null when none has it.
		for (int i = 0; i < AudioSources.Length; i++) {
			AudioSource source = AudioSources [i];
			if (source.clip == audio) {
				return source;
			}
		}
		return null;
	}
}
