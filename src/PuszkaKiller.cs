/*
 * A trigger that destroys the object of every collider entering it, first unregistering any
 * DynamicObject from the game status.
 */
using UnityEngine;

public class PuszkaKiller : MonoBehaviour {
    public bool destroyObjects;
    void OnTriggerEnter(Collider other)
    {
        {
            if (other.GetComponent<DynamicObject>())
            {
                GameStatusSingleplayer.instance.UnregisterObject(other.GetComponent<DynamicObject>());
            }
            Destroy(other.gameObject);
        }
    }
}
