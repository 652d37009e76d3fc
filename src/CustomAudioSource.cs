/*
 * Plays a clip picked at random from a serializable list, with random volume, pitch, start delay
 * and pan. The component hands its AudioSource to the data in Awake. Play uses that source, or
 * plays a clip at the world origin when no source is attached. Volume and pitch ranges come from
 * MusicManager's impact settings, and delay and pan ranges come from the data's own fields.
 */
using UnityEngine;

[System.Serializable]
public class CustomAudioSource : MonoBehaviour
{
	public CustomAudioSourceData data;

	void Awake()
	{
		data.Init(GetComponent<AudioSource>());
	}

	void Start()
	{
		if (data.playOnAwake)
		{
			Play();
		}
	}

	public void Play()
	{
		if (GetComponent<AudioSource>())
		{
			data.PlayRandom(GetComponent<AudioSource>());
		}
		else
		{
			data.PlayClipAtPoint(Vector3.zero);
		}
	}
}

[System.Serializable]
public class CustomAudioSourceData
{
	public AudioClip[] audioClips;
	public float startDelayMax = 0;
	public float startDelayMin = 0;
	public float panMax = 0;
	public float panMin = 0;
	public bool sound3D = false;
	public bool playOnAwake = false;

	private AudioSource audio;
	private bool initialized;

	public void Init(AudioSource audio_source)
	{
		audio = audio_source;
		initialized = true;
	}

	private void OneShot(AudioClip clip)
	{
		if (audio && clip && audio.enabled)
		{
			audio.PlayOneShot(clip);
		}
	}

	public void Play()
	{
		if (audio && audio.clip && audio.enabled)
		{
			audio.Play();
		}
	}

	/// <summary>
	/// All play modes share this path. It stores the given source, which ClipAtPoint passes as
	/// null, and takes the clip at index or falls back to the source's own clip. It then applies
	/// the random settings, and nothing plays when no clip is found.
	/// </summary>
	private void Play(AudioSource audio_source, int index, AudioPlayType type, Vector3 position)
	{
		audio = audio_source;

		if ((audio && audio.enabled) || type == AudioPlayType.ClipAtPoint)
		{
			if (!initialized)
			{
				Init(audio);
			}

			AudioClip tmp_clip = null;
			// Callers pick index with the int Random.Range(0, Length), which excludes the upper
			// bound, so the index stays in range. With an empty array this branch is skipped.
			if (audioClips.Length > 0)
			{
				tmp_clip = audioClips[index];
			}
			else if (audio)
			{
				tmp_clip = audio.clip;
			}

			if (tmp_clip)
			{
				// Only Default mode assigns the clip to the source. OneShot passes the clip
				// directly, and ClipAtPoint uses no source.
				if (type == AudioPlayType.Default)
				{
					audio.clip = tmp_clip;
				}

				float tmp_volume = Random.Range(MusicManager.ImpactVolumeMin, MusicManager.ImpactVolumeMax);
				float tmp_pitch = Random.Range(MusicManager.ImpactPitchMin, MusicManager.ImpactPitchMax);
				float tmp_delay = Random.Range(startDelayMin, startDelayMax);
				float tmp_pan = Random.Range(panMin, panMax);

				if (audio && type != AudioPlayType.ClipAtPoint)
				{
					audio.volume = tmp_volume;
					audio.pitch = tmp_pitch;

					// Stereo pan is set only for 2D sounds.
					if (!sound3D)
					{
						audio.panStereo = tmp_pan;
					}
				}

				if (type == AudioPlayType.ClipAtPoint)
				{
					AudioSource.PlayClipAtPoint(tmp_clip, position, tmp_volume);
				}
				else if (type == AudioPlayType.OneShot)
				{
					OneShot(tmp_clip);
				}
				else if (playOnAwake || tmp_delay <= 0)
				{
					// Default mode plays at once with playOnAwake or a non-positive random delay,
					// else after the delay.
					Play();
				}
				else
				{
					audio.PlayDelayed(tmp_delay);
				}
			}
		}
	}

	public void PlayClipAtPoint(Vector3 position)
	{
		// Passes no source, so the clip plays with a world-positioned temporary source.
		Play(null, UnityEngine.Random.Range(0, audioClips.Length), AudioPlayType.ClipAtPoint, position);
	}

	public void PlayRandom(AudioSource audio_source)
	{
		Play(audio_source, UnityEngine.Random.Range(0, audioClips.Length), AudioPlayType.Default, Vector3.zero);
	}
}
