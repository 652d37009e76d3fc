/*
 * Plays this object's clip at its position, with 2D spatial blend, when a ball-tagged object hits
 * it, unless the player has muted sound.
 */
using UnityEngine;

public class BallHitSound : MonoBehaviour 
{
	AudioSource audioSource;

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("ball") && PlayerData.Instance.IsMute==false)
		{
			if(audioSource == null)
				audioSource=GetComponent<AudioSource>();
			audioSource.spatialBlend = 0;
			AudioSource.PlayClipAtPoint(audioSource.clip, transform.position, MusicManager.ImpactVolume);
		}
	}
}
