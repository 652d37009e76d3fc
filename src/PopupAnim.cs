/*
 * After m_Delay seconds, moves the object along the normalised m_Dir at m_speed units per second
 * for m_MoveLastTime seconds.
 */
using UnityEngine;

public class PopupAnim : MonoBehaviour {
	public float m_speed;
	public Vector3 m_Dir = Vector3.up;
	public float m_Delay;
	public float m_MoveLastTime =0.5f;

	private Transform m_transform;

	// Use this for initialization
	void Start () {
		m_transform = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
		m_Delay -= Time.deltaTime;
		if(m_Delay < 0){
			m_MoveLastTime -= Time.deltaTime;
			if( m_MoveLastTime > 0f ){
				m_transform.Translate( Vector3.Normalize(m_Dir) * m_speed * Time.deltaTime);
			}
		}
	}
}
