using UnityEngine;

public class TipsRotate : MonoBehaviour
{

    public float speed = 1f;
    
    // Update is called once per frame
    void Update()
    {
        // Rotates one degree per rendered frame regardless of speed, so the spin rate depends on
        // frame rate.
        transform.Rotate(Vector3.up * 1f);
    }
}
