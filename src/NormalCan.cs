/*
 * A dentable can. Start snaps a nearly upright can to a 45-degree yaw and sharpens its texture's
 * mipmap bias. A ball hit calls the Bomb hook. When both the can and the collision are fast
 * enough, it also swaps in a random dented mesh turned toward the hit point, which happens at most
 * once per can.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]

public class NormalCan : DynamicObject
{
	public bool fixRotation = true;
	public bool allow_collision = true;
	[HideInInspector]
	public bool was_hit = false;
	public Mesh[] dentMeshes;
	public MeshFilter meshFilter;
	Mesh dentMesh; // mesh holder

	protected override void Start()
	{
		base.Start();
		
		dentMesh = null; // no mesh yet
		
		var upright = Vector3.Dot(MTran.up, Vector3.up);
		
		// A dot product of 0.9 or more means the can's up axis is within about 26 degrees of
		// vertical.
		if (fixRotation && upright >= 0.9f)
		{
			MRigidbody.rotation = Quaternion.Euler(0f, 45f, 0f);
		}

        if (this.meshFilter)
        {
            // This changes the shared texture, so every object using it gets the same bias.
            this.meshFilter.GetComponent<Renderer>().sharedMaterial.mainTexture.mipMapBias = -2f;
        }
        else
        {
            this.GetComponent<Renderer>().sharedMaterial.mainTexture.mipMapBias = -2f;
        }
	}

	protected override void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
		
		// enter collision with ball
		if (allow_collision && collision.gameObject.CompareTag(DynamicObjectTag.ball.ToString()))
		{
			Bomb();
			
			// smash the can
			if (collision
				.contacts.Length > 0)
			{
				if (MRigidbody.velocity.magnitude > 0.8f)
				{
					if (collision.relativeVelocity.magnitude > 40)
					{
						Impact(collision.contacts[0].point);
					}
				}
			}
			// was_hit is set only after Impact, so the first ball hit can still dent the can.
			was_hit = true;	

		}
	}
	protected override void Update ()
	{
		base.Update();
	  
	}

	private void OnDestroy()
    {  

	}

	public void Impact(Vector3 position)
	{
		if (!was_hit && !dentMesh && meshFilter && dentMeshes.Length > 0)
		{
			dentMesh = dentMeshes[Random.Range(0, dentMeshes.Length)]; // pick some random mesh from list			
			
			meshFilter.mesh = dentMesh;
			
			
			var collider_to_ball = position - MRigidbody.position;

			if (collider_to_ball.magnitude > 0) // protect from vectors with 0-magnitude (Give X NAN)
			{
				var can_normal_rotate_to = transform.up;
				var normal_to_ball_center = -collider_to_ball.normalized;
                
				// calculating target rotation from 2 vectors to prevent blobby edges
				var perpendicular_to_target_normal = Vector3.Cross(can_normal_rotate_to, normal_to_ball_center);
				
				// The dented mesh faces along the negated cross product of the can's up axis and
				// the direction from the hit point to the can's centre, keeping its up axis on the
				// can's up.
				meshFilter.transform.rotation = Quaternion.LookRotation(-perpendicular_to_target_normal,
				                                                         can_normal_rotate_to);
			}
		}
	}

	protected virtual void Bomb()
    {
        
    }
}
