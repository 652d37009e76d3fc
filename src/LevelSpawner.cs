/*
 * Scene spawner, reached through the static instance set in Awake. It instantiates prefabs as
 * children of its own transform and holds effect prefabs for other code.
 */
using UnityEngine;

public class LevelSpawner : MonoBehaviour 
{
	public static LevelSpawner instance;

    public GameObject PowerBallEffect;
    public GameObject BonusBallEffect;
    public GameObject ToxicCanEffect;
    public GameObject ExplosiveCanEffect;
    public GameObject AddScoreEffectForBall;
    public GameObject AddScoreEffectForCan;
    
	void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns null instead of instantiating when prefab is null.
    /// </summary>
    public GameObject SpawnObject(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        if (null != prefab)
        {
            GameObject obj = Instantiate(prefab, pos, rot);
            obj.transform.parent = transform;
            return obj;
        }
        else
            return null;
    }

    /// <summary>
    /// Instantiates at the prefab's own position and rotation, then parents the clone.
    /// </summary>
    public GameObject SpawnObject(GameObject prefab)
    {
        GameObject obj = Instantiate(prefab);
        obj.transform.parent = transform;
        return obj;
    }
}
