/*
 * Records the object's starting position and rotation, and restores them when this component is
 * disabled while its GameObject stays active.
 */
using UnityEngine;

public class FixRigidbodyPosition : MonoBehaviour
{
	Vector3 startPosition;
	Quaternion startRotation;

	void Awake()
	{
		startPosition = transform.position;
		startRotation = transform.rotation;
	}

	void OnDisable()
	{
		if (gameObject.activeSelf)
		{
			transform.position = startPosition;
			transform.rotation = startRotation;
		}
	}
}
