/*
 * A can that explodes once, either when a ball with level above zero hits it or when it strikes
 * something hard while below y -0.2. Bum turns the impact into an explosion force, pushes nearby
 * rigidbodies, sends scaled breaking forces to destructibles and dents nearby explosive cans. It
 * then launches fragments, and with Znika set it scores and unregisters the can and moves it out
 * of play.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ExplosiveCan : NormalCan
{
    public GameObject[] explodedCans;
    private GameObject explodedCan;
    /// <summary>
    /// Set at the end of Bum; it and a kinematic rigidbody both block any further explosion.
    /// </summary>
    private bool boom;


	public float explosionForce = 4000;
	public float explosionRadius = 5;
	public float upwardsModifier = 1;


	public int explosionBonus = 100;

	public bool ExplodeForce = true;
	public bool Znika = true;


	public static float maxForce = 100;
	public static float minForce = 50;

	[HideInInspector]
	public static float fragmentFlyRange = 5f;

	protected override void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);

		if (!boom && !GetComponent<Rigidbody>().isKinematic)
		{
			var impact_force = collision.relativeVelocity.magnitude;

			if (collision.gameObject.CompareTag("ball"))
			{
				var ball = collision.gameObject.GetComponent<Ball>();

				// With Znika, the explosion bonus is added to the pending score before Bum pays it
				// out.
				if (ball != null && ball.level > 0)
				{
					var dynamic_obj = this.gameObject.GetComponent<DynamicObject>();
					if (Znika && dynamic_obj)
					{
							dynamic_obj.BaseScore += explosionBonus;
					}

                    Bum(true, impact_force);
				}
			}
			else if (GetComponent<Transform>().position.y < -0.2f && impact_force >= 2f)
			{
				// Without a ball, the can explodes only when the relative speed is at least 2
				// while it is below y -0.2.
				Bum(false, impact_force);
			}
		}
	}

    protected override void Bomb()
    {
        // The effect spawns one unit toward negative z from the can.
        Instantiate(LevelSpawner.instance.ExplosiveCanEffect, transform.position - Vector3.forward, Quaternion.identity);
    }

	private void Bum(bool collision_with_ball, float impact_force)
	{
        randomGetExplodedCan();
        ScatteringPiece();

        if (ExplodeForce)
		{
			// Force grows with the square of the clamped impact. A speed of 30 clamps to 50 and
			// becomes 0.6, giving 0.36 × 2 × 4000 = 2880 with the default explosionForce. A speed
			// of 200 clamps to 100 and gives 11520.
			impact_force = Mathf.Clamp(impact_force, minForce, maxForce);
			impact_force = impact_force * 0.012f;
			impact_force = impact_force * impact_force * 2 * explosionForce;

			var cols = Physics.OverlapSphere(GetComponent<Transform>().position, explosionRadius);
			for (int n = 0; n != cols.Length; n++)
			{
				var nearby_collider = cols[n];

				if (nearby_collider.GetComponent<Rigidbody>() && nearby_collider.GetComponent<Transform>() !=
                    this.GetComponent<Transform>())
				{

					var dynamic_obj = nearby_collider.gameObject.GetComponent<DynamicObject>();
					// After a ball hit, every nearby rigidbody except this can is pushed and
					// destructibles are also broken; otherwise only unregistered DynamicObjects
					// are pushed.
					if (collision_with_ball)
					{
						var destructible = nearby_collider.gameObject.GetComponent<Destructible>();

						if (destructible)
						{
							var closest_destructible_point = nearby_collider.ClosestPointOnBounds(GetComponent<Transform>().position);

							//odleglosc wylicznionego punktu od srodka puszki exploded
							var offset_to_point = closest_destructible_point -
                                                                GetComponent<Transform>().position;

							//normalizacja x do przedzialu <>
							float fix_dynamic_force = 1f - offset_to_point.magnitude / explosionRadius * 1.2f;
							// The falloff is 1 minus distance over radius times 1.2. With radius
							// 5, a point 2 away gives 0.52, so 2880 × 0.52 × 0.15 ≈ 225 is passed
							// to DelayedDestruct, which still has to beat that object's
							// breakForce.
							fix_dynamic_force = impact_force * fix_dynamic_force * 0.15f;

							//wektor skierowqy na odlosc wyliczonego punktu od samego punktu
							destructible.DelayedDestruct(closest_destructible_point,
                                                         offset_to_point.normalized * fix_dynamic_force);
						}

                        // dalece muszace uderzenie, w perspektywie moze uderzyc w setki obiektow
                        nearby_collider.GetComponent<Rigidbody>().AddExplosionForce(impact_force,
                                                                                      GetComponent<Transform>().position,
                                                                                      explosionRadius * 1.2f,
                                                                                      upwardsModifier);
					}
					else
                    if (dynamic_obj && !dynamic_obj.registered)
					{
						nearby_collider.GetComponent<Rigidbody>().AddExplosionForce(impact_force,
                                                                                      GetComponent<Transform>().position,
                                                                                      explosionRadius * 1.2f,
                                                                                      upwardsModifier);
					}

					// collateral bum - uderzenia indukcacyjne
					if (dynamic_obj)
					{
						if (dynamic_obj.type == DynamicObjectType.ExplosiveCan)
						{
							var neighbour_can = (NormalCan) dynamic_obj;
							//wylicza z punktu wagi, o ile maz elprodowac puszka
							float neighbour_force = 1f - Mathf.Clamp01(((nearby_collider.GetComponent<Transform>().position -
                                                             GetComponent<Transform>().position).magnitude) /
                                                           explosionRadius * 1.2f);
							// Here the ratio times 1.2 is clamped to 0..1 before subtracting. With
							// radius 5 and force 2880, a can 2 away gets about 225, above 200, so
							// it is dented through Impact, not exploded.
							neighbour_force = impact_force * neighbour_force * 0.15f;

							if (neighbour_force > 200)
							{
								neighbour_can.Impact(GetComponent<Transform>().position);
							}
						}
					}
				}
			}
			// after all exploded can "go back to life":
			gameObject.SetActive(true);
			// When explodedCans is empty, explodedCan is this can, and its own rigidbody is among
			// those launched.
			var rigidbodies = explodedCan.GetComponentsInChildren<Rigidbody>();

            foreach (Rigidbody r in rigidbodies)
			{
				r.GetComponent<Transform>().parent = GetComponent<Transform>().parent;
				r.GetComponent<Renderer>().enabled = true;

				r.interpolation = RigidbodyInterpolation.Interpolate;
				r.collisionDetectionMode = CollisionDetectionMode.Discrete;

				// launch fragment
				float force_ch = 1;
				// Fragments get a random direction with vertical flattened to 20%, never downward,
				// at an integer speed from 2 to 14.
				var rnd_force = Random.insideUnitSphere;
                rnd_force.y *= 0.2f;
				rnd_force = rnd_force.normalized*Random.Range(2, 15);
				rnd_force.y = Mathf.Max(0, rnd_force.y);

				// About one fragment in ten is instead sent toward the main camera, tilted one
				// unit upward, at fragmentFlyRange speed.
				if (Random.Range(0, 10) == 1)
				{
					rnd_force = Camera.main.GetComponent<Transform>().position;
					rnd_force -= GetComponent<Rigidbody>().position;
					rnd_force.y++;
					rnd_force = rnd_force.normalized * fragmentFlyRange;
				}

				r.AddForce(rnd_force*force_ch, ForceMode.VelocityChange);
				r.AddTorque(Random.insideUnitSphere * 360 * force_ch);
			}

			if (rigidbodies.Length > 0)
			{
				// hide the main exploded mesh
				GetComponent<Renderer>().enabled = false;
			}
		}

		// Scoring and unregistering happen before the can is parked at (20, -10, 0), taking it out
		// of play without destroying it.
		if (Znika)
		{
			var dynamic_obj = (DynamicObject) gameObject.GetComponent(typeof (DynamicObject));
            dynamic_obj.AddScore();
			dynamic_obj.Unregister();
			GetComponent<Rigidbody>().velocity = Vector3.zero;

			//to 'hide' can in goal
			GetComponent<Transform>().position = new Vector3(20, -10, 0);
		}

		boom = true;
	}

	//for test - to see where the force acts
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(GetComponent<Transform>().position, explosionRadius);
	}

    /// <summary>
    /// Defaults to this can and, when alternatives exist, picks one uniformly; the integer
    /// Random.Range excludes its upper bound, so every index is reachable.
    /// </summary>
    private void randomGetExplodedCan()
    {
        this.explodedCan = gameObject;
        //choose randomly if cap will be chipped off or explode
        if (explodedCans.Length > 0)
        {
            this.explodedCan = explodedCans[Random.Range(0, explodedCans.Length)];
        }
    }

    private void ScatteringPiece()
    {
        //make visible flying fragments
        foreach (Transform child in GetComponent<Transform>())
        {
            child.gameObject.SetActive(true);
        }
    }
}
