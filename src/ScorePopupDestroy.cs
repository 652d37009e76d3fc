/*
 * Disables its Animator and destroys the object as soon as it is enabled.
 */
using UnityEngine;

public class ScorePopupDestroy : MonoBehaviour {

	void OnEnable(){
		Animator animator = GetComponent<Animator>();
		animator.enabled = false;
		Destroy(gameObject);
	}
}
