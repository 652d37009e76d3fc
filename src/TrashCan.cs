/*
 * A scoring trigger that pays each entering DynamicObject's score2x. It deactivates itself in
 * Start, so it acts only after being reactivated. A non-zero score2x spawns a popup at the
 * object's x position with y and z zeroed. With showScore set, the popup's root TextMesh shows the
 * value, with a plus sign when positive.
 */
using UnityEngine;

public class TrashCan : MonoBehaviour 
{
	public GameObject scorePopup;

	public bool hideTrashCan;
	public bool showScore = true;
	
	public int starsRequired = 45;
	
	private void OnTriggerEnter(Collider collider)
	{
		var dynamic_obj = (DynamicObject) collider.gameObject.GetComponent(typeof (DynamicObject));

		if (dynamic_obj)
		{
			if (GameStatusSingleplayer.instance)
			{
				var popup_place = dynamic_obj.transform.position;

				popup_place.y = 0f;
				popup_place.z = 0f; // always show 2d poppup

				if (scorePopup && dynamic_obj.score2x != 0)
				{
					GameObject scorePopupHolder = LevelSpawner.instance.SpawnObject(scorePopup, popup_place,
					                                                                Quaternion.identity);
					if (showScore)
					{
						TextMesh textMesh = scorePopupHolder.GetComponent<TextMesh>();
					
						if (textMesh)
						{
							if (dynamic_obj.score2x > 0)
							{
								textMesh.text = "+" + dynamic_obj.score2x.ToString();
							}
							else
							{
								textMesh.text = dynamic_obj.score2x.ToString();
							}
						}
					}
				}
                
				Debug.LogError("TrashCan");
				GameStatusSingleplayer.instance.AddScore(dynamic_obj.score2x);
				// Zeroed so a second entry pays nothing.
				dynamic_obj.score2x = 0;
			}
		}
	}
    
	private void Start()
	{
		this.gameObject.SetActive(false);
	}
}
