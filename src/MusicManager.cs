/*
 * Plays a clip loaded from Resources under "Music/" on the AudioSource of the first MusicManager
 * to wake, looping or not. Play needs that instance.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public static MusicManager Instance { get; private set; }

	private void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
	}

	private void OnDestroy()
	{
		if (Instance == this) {
			Instance = null;
		}
	}

	public static void Play(string name, bool loop)
	{
		AudioSource source = Instance.GetComponent<AudioSource>();
		source.clip = (AudioClip)Resources.Load("Music/" + name, typeof(AudioClip));
		source.loop = loop;
		source.Play();
	}
}
