/*
 * Animates a conveyor belt and carries objects along it while IsPlay is true. Each physics step
 * scrolls the upper and lower track textures and spins the wheels. Any collider staying in the
 * trigger is pushed along world x, rightward when IsDirR is true and leftward otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class Conveyor : MonoBehaviour
{
    public float CanSpeed = 0.6f;
    public float ConveyorSpeed = 0.6f;
    public GameObject UpTrack;
    public GameObject DownTrack;
    public List<GameObject> WheelList;
    public bool IsPlay;
    public bool IsDirR;  //默认为false，向左传输  右为true
    protected Vector2 _UpTrackTextureOffset = Vector2.zero;
    protected Vector2 _DownTrackTextureOffset = Vector2.zero;
    private float upTrackMiddleRPM;
    private float downTrackMiddleRPM;

    private int axisPointer;

    private void FixedUpdate()
    {
        if (IsPlay)
        {
            TrackUpdate(UpTrack, ref _UpTrackTextureOffset, ref upTrackMiddleRPM);
            TrackUpdate(DownTrack, ref _DownTrackTextureOffset, ref downTrackMiddleRPM);
        }

        if (WheelList != null && IsPlay)
        {
            for (int i = 0; i < WheelList.Count; i++)
            {
                // Each step turns a wheel by 6 degrees per unit of ConveyorSpeed; at 0.6 that is
                // 3.6 degrees, negative for leftward travel.
                WheelList[i].gameObject.transform.Rotate(Vector3.forward * ConveyorSpeed * 6 * ((IsDirR == true) ? 1 : -1));
            }
        }
    }

    private void TrackUpdate(GameObject track, ref Vector2 trackTextureOffset, ref float middleRPM)
    {
        float dt = Time.fixedDeltaTime;
        float rpm = 1;

        middleRPM = rpm;
        if(IsDirR == true)
        {
            rpm *= -1f;
        }
        // axisPointer is never assigned, so it stays 0 and only the x offset scrolls, by 0.6 * 0.1
        // / 60 = 0.001 per step at speed 0.6.
        trackTextureOffset[axisPointer] += ConveyorSpeed * rpm * 0.1f / 60;

        if (track.GetComponent<Renderer>().material.GetTexture("_MainTex"))
        {
            track.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", trackTextureOffset);
        }
        
    }

    private void OnTriggerStay(Collider other)
    {
        if(IsPlay == true)
        {
            // Moves the transform directly rather than through physics; at CanSpeed 0.6 that is
            // 0.42 units per second.
            other.transform.position += Vector3.right * Time.deltaTime * 0.7f * CanSpeed * ((IsDirR == true) ? 1 : -1);
        }
        
    }
}
