/*
 * An object that breaks into pre-placed child shards. Start hides every child DynamicObject. A
 * powershot ball hit, or DelayedDestruct with a force stronger than breakForce, triggers Destruct,
 * either at once or after destructionDelay has counted down in Update. Destruct hides the object,
 * releases the shards under the level spawner with its velocity plus a push at the hit point, pays
 * BaseScore plus bonusScore and destroys itself.
 */
using UnityEngine;

public class Destructible : DynamicObject
{
	public GameObject fx;

	private Vector3 destructionForce = Vector3.zero;
	private Vector3 hitPoint = Vector3.zero;
	private bool destruct;

	DynamicObject[] shards;

	public float breakTorque = Mathf.Infinity;
	/// <summary>
	/// Infinity by default, so until a finite value is set no force passes the breakForce
	/// comparisons and nothing breaks.
	/// </summary>
	public float breakForce = Mathf.Infinity;
	public float forceMultiplier = 5;
	public float destructionDelay = 0.1f;
	public int bonusScore = 50;

	public void DelayedDestruct(Vector3 hit_point, Vector3 force)
	{
		if (force.magnitude > this.breakForce)
		{
			// A delay at or below the smallest normal float counts as none, so the shards are
			// released within this call.
			if (destructionDelay <= 1.1754944e-38f)
			{
				Destruct(hit_point, force);
			}
			else
			{
				hitPoint = hit_point;
				destructionForce = force;
				destruct = true;

				if (fx)
				{
					LevelSpawner.instance.SpawnObject(fx, hit_point, Quaternion.identity);
					// Cleared so Destruct does not spawn the effect a second time.
					fx = null;
				}
			}
		}
	}

	void Destruct()
	{
		Destruct(hitPoint, destructionForce);
	}

	public void Destruct(Vector3 hit_point, Vector3 force)
	{
		gameObject.SetActive(false);

		if (fx)
		{
			LevelSpawner.instance.SpawnObject(fx, hit_point, Quaternion.identity);
		}

		Vector3 initial_velocity = this.GetComponent<Rigidbody>().velocity;

		this.GetComponent<Collider>().enabled = false;
		this.GetComponent<Renderer>().enabled = false;
		this.GetComponent<Rigidbody>().detectCollisions = false;

		// shards came from GetComponentsInChildren, which also returns this object's own
		// DynamicObject, hence the skip below.
		foreach (DynamicObject s in shards)
		{
			if (s.gameObject == this.gameObject)
				continue;

			var s_transform = s.GetComponent<Transform>();
			s_transform.localScale *= 0.95f;


			s.GetComponent<Renderer>().enabled = true;

			s.gameObject.SetActive(true);
			// Reparented so the shards outlive this object when it is destroyed below, and are
			// active in the hierarchy before their motion is set.
			s_transform.parent = LevelSpawner.instance.GetComponent<Transform>();
			s.GetComponent<Rigidbody>().isKinematic = false;

			MeshCollider mesh = (MeshCollider)s.GetComponent<Collider>();
			MeshFilter filter = s.GetComponent<MeshFilter>();
			if (mesh && filter)
			{
				mesh.sharedMesh = filter.sharedMesh;

			}
            s.GetComponent<Collider>().enabled = true;
			s.GetComponent<Rigidbody>().velocity = this.GetComponent<Rigidbody>().velocity;
			s.GetComponent<Rigidbody>().angularVelocity = this.GetComponent<Rigidbody>().angularVelocity;

			s.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
			s.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Discrete;

			// With the default multiplier of 5, a force of magnitude 10 pushes each shard with 50
			// at the hit point.
			if (forceMultiplier != 0)
				s.GetComponent<Rigidbody>().AddForceAtPosition(force * forceMultiplier, hit_point);
		}
		this.BaseScore += bonusScore;
		AddScore();
		Destroy(gameObject);

	}

	void OnCollisionEnter(Collision collision)
	{
		if (!this.destruct)
		{
			var bonus_destruction_flag = false;
			if (collision.gameObject.tag == "ball")
			{
				var ball = collision.gameObject.GetComponent<Ball>();
				if (ball.IsPowershot())
				{
					bonus_destruction_flag = true;

				}
			}
			if (bonus_destruction_flag)
			{
				if (fx)
				{
					if (collision.relativeVelocity.magnitude > this.breakForce)
					{
						LevelSpawner.instance.SpawnObject(fx, collision.contacts[0].point, Quaternion.identity);
						fx = null;
					}
				}
				
				// Zeroing the delay makes DelayedDestruct break the object immediately, provided
				// the relative velocity exceeds breakForce.
				destructionDelay = 0f;
				DelayedDestruct(collision.contacts[0].point, collision.relativeVelocity);
			}
		}
	}

	void Start()
	{
		this.destruct = false;
		// The type is set before base.Start so that registration sees Destructible and does not
		// record this object as a can.
		this.type = DynamicObjectType.Destructible;

		// Collected before the shards are deactivated, since GetComponentsInChildren without
		// includeInactive skips inactive objects.
		shards = gameObject.GetComponentsInChildren<DynamicObject>();

		var main_renderer = GetComponent<Renderer>();

		main_renderer.enabled = true;

		foreach (DynamicObject dynamic_destr_part in shards)
		{
			if (dynamic_destr_part.gameObject == this.gameObject)
				continue;

			dynamic_destr_part.gameObject.SetActive(false);
		}

		base.Start();
	}

	void Update()
	{
		base.Update();
		if (destruct && !Main.instance.IsPause && destructionDelay > 0)
		{
			// The countdown uses realtimeDelta times timeScale and halts while paused, so slow
			// motion stretches the delay.
			destructionDelay -= GameStatusSingleplayer.realtimeDelta * Time.timeScale;
			if (destructionDelay <= 0)
			{
				Destruct(hitPoint, destructionForce);
			}
		}
	}
}
