// Stand-in for the Unity engine (UnityEngine): audio clips and sources; nothing sounds, Engine.SoundsPlayed lists what played.
namespace UnityEngine {

public sealed class AudioClip : Object {
	public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; }
	public bool LoadAudioData() { return true; }
}

public class AudioBehaviour : Behaviour {
}

public sealed class AudioSource : AudioBehaviour {
	public bool mute;
	public AudioClip clip;
	public bool isPlaying { get; private set; }
	public void Play() { if (clip != null) Engine.SoundsPlayed.Add(clip.name); isPlaying = true; }
	public void PlayOneShot(AudioClip clip) { if (clip != null) Engine.SoundsPlayed.Add(clip.name); }
	public void Stop() { isPlaying = false; }
}

}
