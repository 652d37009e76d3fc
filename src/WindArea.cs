/*
 * Pushes dynamic objects with rigidbodies inside a trigger volume. Awake rolls one force vector
 * between forceMin and forceMax per axis, may flip its x sign, and mirrors and speeds up the
 * particle effects to match. The trigger enter and exit handlers keep the list of objects inside,
 * and Update pushes each of them every frame, scaled by its speed, unless the game is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindArea : MonoBehaviour 
{
    public ParticleSystem[] particleSystems;
    public LayerMask layers;
    public bool randomDirection;
    private Vector3 force;

    private List<DynamicObject> dynamicObjects;

    public Vector3 forceMax;
    public Vector3 forceMin;
    public Vector3 nonBallObjectMultiplier = Vector3.one;

    void Awake()
    {
        dynamicObjects = new List<DynamicObject>();
        force = new Vector3(Random.Range(forceMin.x, forceMax.x), Random.Range(forceMin.y, forceMax.y), Random.Range(forceMin.z, forceMax.z));
        
        if(randomDirection)
        {
            // Negates x half the time, so the wind can blow either way.
            float rand = Random.value <= 0.5f ? -1 : 1;
            force.x *= rand;
        }

        foreach(ParticleSystem particle in particleSystems)
        {
            if(particle != null)
            {
                // For leftward wind, mirrors each effect's x position about zero and turns it 180
                // degrees about the y axis.
                if(force.x < 0)
                {
                    Vector3 pos = particle.transform.position;
                    pos.x *= -1;

                    particle.transform.position = pos;
                    particle.transform.rotation = Quaternion.Euler(0, 180, 0) * particle.transform.rotation;
                }
                // Playback speed is |force.x| / 15000, clamped to 0.6 to 1.0: 9000 gives 0.6,
                // 12000 gives 0.8, and 20000 gives 1.0.
                particle.playbackSpeed = Mathf.Clamp(Mathf.Abs(force.x) / 15000f, 0.6f, 1.0f);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("进入风的区域");
        bool found = false;
        DynamicObject dynamic_component = other.gameObject.GetComponent<DynamicObject>();
        
        if(dynamic_component 
           && dynamic_component.GetComponent<Rigidbody>() != null)
        {
            // Each component is listed only once, however many times it enters.
            foreach(DynamicObject o in dynamicObjects)
            {
                
                if (o && o == dynamic_component)
                {
                    found = true;
                    break;
                }
            }
            
            if(!found)
            {
                dynamicObjects.Add(dynamic_component);
                Debug.Log("进入风的区域" + other.gameObject.name);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        foreach(DynamicObject obj in dynamicObjects)
        {
            // Matches by rigidbody, and breaks right after removing so the changed list is not
            // enumerated further.
            if(obj && obj.GetComponent<Rigidbody>() == other.GetComponent<Rigidbody>())
            {
                dynamicObjects.Remove(obj);
                break;
            }
        }
    }

	void Update () 
	{
        if (Mathf.Abs(force.sqrMagnitude) > 0 && Main.instance.IsPause==false)
        {
            foreach(DynamicObject o in dynamicObjects)
            {
                if(o != null && o && o.GetComponent<Rigidbody>())
                {
                    // The push grows with speed. At velocity 50 and 60 fps, a force of (1000,0,0)
                    // gives 1000 × 1/60 × 0.5 ≈ 8.3 per frame.
                    Vector3 force_final = force * Time.deltaTime * (o.GetComponent<Rigidbody>().velocity.magnitude / 100.0f);

                    if(o.type != DynamicObjectType.Ball)
                    {
                        // Objects other than balls get a per-axis multiplier.
                        force_final = Vector3.Scale(force_final, nonBallObjectMultiplier);
                    }

                    // Acceleration mode ignores mass, so equally fast objects get the same push.
                    o.GetComponent<Rigidbody>().AddForce(force_final, ForceMode.Acceleration);
                    Debug.Log("风的区域" + force_final);
                }
            }
        }
	}
}
