/*
 * Each frame subtracts the frame time from m_life and destroys the object once it goes below zero.
 */
using UnityEngine;

//自消失脚本 -剔除自己检视板上设定时间就删除自己(时间的话是以秒为单位)
public class DestroyInTime : MonoBehaviour {
    public float m_life = 2f;

    void Start () {
   
    }
	
	void Update () {
        m_life -= Time.deltaTime;
        
        if (m_life < 0)
        {
            Destroy(gameObject);
        }
    }
}
