/*
 * A persistent singleton that plays short clips through one AudioSource. Each SOUND_TYPE value
 * indexes _audio, so the clip array must follow the enum order, from CLICK at 0 to PURCHASE at 6.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public AudioClip[] _audio;

	private static SoundManager Instance = null;

	AudioSource _audioSource;

	public static SoundManager instance {
		get {
			if(null == Instance) {
				Instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				if(null == Instance) {
					Instance = new GameObject("SoundManager").AddComponent<SoundManager>();
				}
			}
			return Instance;
		}		
	}

	void Start()
	{
		_audioSource = gameObject.GetComponent<AudioSource>();
		if(Instance != null && Instance != this) {
			Destroy(this.gameObject);
		}
		else {
			Instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			if(null == Instance) {
				Instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			DontDestroyOnLoad(this.gameObject);
		}
	}

	public void PlaySound(GlobalEnum.SOUND_TYPE soundType)
	{
		// PlayOneShot lets overlapping clicks and effects play together without cutting each other
		// off.
		_audioSource.PlayOneShot(_audio[(int) soundType]);
	}
}
