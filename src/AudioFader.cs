/*
 * Fades the attached AudioSource toward full or zero volume at one unit per second, scaled by
 * audioVolume. Play starts the source and raises the target, Stop lowers it, and Update steps the
 * fade each frame, stopping the source once it reaches zero.
 */
using UnityEngine;

public class AudioFader : MonoBehaviour
{
	public float audioVolume;
	float targetVolume;
	float volume;

	public void Play()
	{
		if(GetComponent<AudioSource>().isPlaying == false)
			GetComponent<AudioSource>().Play();

		targetVolume = 1.0f;
	}

	void Start()
	{
		GetComponent<AudioSource>().volume = 0.0f;
		GetComponent<AudioSource>().Stop();
	}

	public void Stop()
	{
		targetVolume = 0.0f;
	}

	void Update()
	{
		if(volume < targetVolume)
		{
			volume += Time.deltaTime;

			if(volume > targetVolume)
				volume = targetVolume;

			GetComponent<AudioSource>().volume = volume * audioVolume;
		}
		else if(volume > targetVolume)
		{
			volume -= Time.deltaTime;

			if(volume < targetVolume)
			{
				volume = targetVolume;

				if(volume <= 0)
					GetComponent<AudioSource>().Stop();
			}

			GetComponent<AudioSource>().volume = volume * audioVolume;
		}

		// Pitch follows the time scale: 1.0 at normal speed, 0.8 at half speed, 0.6 when paused.
		GetComponent<AudioSource>().pitch = 0.6f + Time.timeScale * 0.4f;
	}
}
