/*
 * Rotates the object every frame by angle degrees around rotateVec, so speed depends on frame
 * rate.
 */
using UnityEngine;

public class LoadingRotate : MonoBehaviour
{
    [SerializeField]
    private Vector3 rotateVec;
    [SerializeField]
    private float angle;
    void Update()
    {
        transform.Rotate(rotateVec,angle);

    }
}
