/*
 * A can that pays a one-time bonus when a ball hits it before it has touched the floor. The hit
 * swaps in an alternate material. For extra-ball cans in single-player, it also adds BonusScore to
 * this object's pending score and asks Main for a bonus ball.
 */
using UnityEngine;

public class BonusCan : NormalCan
{

	public bool ExtraBall;
	public int BonusScore = 100;

	[SerializeField]
	private Material switchMaterial;
    [HideInInspector]
    public bool hit = false;

	protected override void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);

		if (!hit)
		{
			// Landing on the floor first uses up the bonus without paying it.
			if (collision.gameObject.tag == "floor")
			{
				hit = true;
			}
			else if (collision.gameObject.CompareTag(DynamicObjectTag.ball.ToString()))
			{
				if (null != LevelSpawner.instance.BonusBallEffect)
				{
					Instantiate(LevelSpawner.instance.BonusBallEffect, collision.transform.position + new Vector3(0f, 0f, -0.5f), Quaternion.Euler(new Vector3(90f, 180f, 0f)));
				}

				hit = true;

				applyBonus();
			}
		}
	}


	private void applyBonus()
	{
		if (switchMaterial)
		{
			this.GetComponent<Renderer>().sharedMaterial = switchMaterial;
		}

		if (ExtraBall)
		{
			if (GameStatusSingleplayer.instance)
			{
				DynamicObject dynamicObject = this.gameObject.GetComponent<DynamicObject>();
				if (dynamicObject)
				{
					dynamicObject.BaseScore += BonusScore;
				}

				BonusScore = 0;

				Main.instance.BonusBall();

				return;
			}
		}
	}
}
