using UnityEngine;

/// <summary>
/// Music and sound sources of the game. MusicVolumeDown set to 1 fades the music out over a second,
/// then Music[1] plays.
/// </summary>
public class Sounds : MonoBehaviour {
	public static Sounds Self;

	public AudioSource Source;
	public AudioSource SourceSounds;
	public AudioClip[] Music;
	public float MusicVolumeDown;

	void Awake() {
		Self = this;
		Source = gameObject.AddComponent<AudioSource>();
		SourceSounds = gameObject.AddComponent<AudioSource>();
		Object[] clips = Resources.LoadAll("Music");
		Music = new AudioClip[clips.Length];
		for (int i = 0; i < clips.Length; i++) {
			Music[i] = (AudioClip)clips[i];
		}
	}

	public static AudioClip GetSound(string name) {
		return Resources.Load("Sounds/" + name) as AudioClip;
	}

	void Update() {
		if (MusicVolumeDown > 0) {
			MusicVolumeDown -= Time.deltaTime;
			Source.volume = StartGame.MusicVolume * Mathf.Max(0, MusicVolumeDown);
			if (MusicVolumeDown <= 0) {
				MusicVolumeDown = 0;
				Source.clip = Music[1];
				Source.Play();
			}
		} else {
			Source.volume = StartGame.MusicVolume;
		}
	}
}
