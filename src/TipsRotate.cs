using UnityEngine;

public class TipsRotate : MonoBehaviour
{

    public float speed = 1f;
    
    // Update is called once per frame
    void Update()
    {
        // speed degrees per 1/60 s of real time, so the tip can spin while the game is paused.
        transform.Rotate(Vector3.up * speed * 60f * Time.unscaledDeltaTime);
    }
}
