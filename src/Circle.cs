/*
 * Every frame while time is not stopped, this object orbits Center by Power degrees about world Z.
 * It then turns back the same amount about its own Z axis.
 */
using UnityEngine;

public class Circle : MonoBehaviour {
    public Transform Center;
    private Transform m_transform;


    public float Power = 1.0f;
    void Start()
    {
        m_transform = this.GetComponent<Transform>();
    }

    void Update()
    {
        if (Time.timeScale != 0)
        {
            m_transform.RotateAround(Center.position, Vector3.forward, Power);
            m_transform.Rotate(0, 0, -Power,Space.Self);
        }
        
    }


}
