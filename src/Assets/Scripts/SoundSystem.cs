/*
 * Persistent audio singleton: the first instance survives scene loads, and later copies destroy
 * their GameObject in Awake. All clips are preloaded. Music and effects share one AudioSource:
 * music plays as its clip and effects play through PlayOneShot, so stopping or muting the source
 * affects both.
 */
using UnityEngine;

public class SoundSystem : MonoBehaviour {

	public AudioClip[] music;
	public AudioClip[] sfx;

	private static SoundSystem instance = null;
	public static SoundSystem Instance {
		get { return instance; }
	}

	private AudioSource audioSource;
	private bool mute;
	public bool Mute
	{
		get{return mute;}
		set
		{
			this.mute = value;
			this.audioSource.mute = this.mute;
		}
	}
	
	void Awake() {
		if ((instance != null) && (instance != this)) {
			Destroy(this.gameObject);
			return;
		}

		instance = this;

		this.audioSource = this.gameObject.GetComponent<AudioSource>();
		DontDestroyOnLoad(this.gameObject);

		foreach (AudioClip clip in music) {
			clip.LoadAudioData();
		}

		foreach (AudioClip clip in sfx) {
			clip.LoadAudioData();
		}
	}

	public void playMusic(string name) {
		audioSource.clip = getMusicByName(name);
		audioSource.Play();
	}
	
	public void playSfx(string name) {

		audioSource.PlayOneShot(getSfxByName(name));

	}

	public void muteSounds(bool mute){
		audioSource.mute = mute;
	}

	public void stopBackgroundMusic() {
		audioSource.Stop();
	}


	
	/// <summary>
	/// Linear search by clip name. The first match wins, and null is returned when nothing matches.
	/// </summary>
	private AudioClip getMusicByName(string name) {
		foreach (AudioClip clip in music) {
			if (clip.name == name) {
				
				return clip;
			}
		}

		return null;
	} 
	
	
	private AudioClip getSfxByName(string name) {
		foreach (AudioClip clip in sfx) {
			if (clip.name == name) {
				
				return clip;
			}
		}
		
		return null;
	} 
	
}
