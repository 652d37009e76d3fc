/*
 * Pulses a light's intensity up to m_MaxIntensity and back at 6 units per second, then flags the
 * finger guide to show. m_brightTimes counts peaks. After the second peak the light stays at
 * maximum, and the next frame schedules delayShowFinger 2.5 seconds later. The counter then moves
 * to 3, so this is scheduled only once.
 */
using UnityEngine;

public class LightStartAni : MonoBehaviour {

    private Light m_light;
    private float m_NowIntensity;
    public float m_MaxIntensity = 4f; 
    private bool m_IsBrighting = true;
    private int m_brightTimes = 0;

    void Start () {

        m_light = GetComponent<Light>();
	}
	
	void Update () {
        if(m_brightTimes < 2)
        {
            if (m_IsBrighting)
            {
                // With the default maximum of 4, each rise or fall takes about 0.67 seconds.
                m_NowIntensity += 6 * Time.deltaTime;
                 
                if (m_NowIntensity >= m_MaxIntensity)
                {
                    m_NowIntensity = m_MaxIntensity;
                    m_IsBrighting = false;
                    m_brightTimes++;
                }
            }
            else
            {
                m_NowIntensity -= 6 * Time.deltaTime;

                if (m_NowIntensity <= 0)
                {
                    m_NowIntensity = 0;
                    m_IsBrighting = true;

                }
            }
            if (null != m_light)
            {
                m_light.intensity = m_NowIntensity;
            }
        }
        else if(m_brightTimes == 2)
        {
            Invoke("delayShowFinger",2.5f);
            m_brightTimes++;
        }
       
    }
    void delayShowFinger()
    {
        FingerGuide.IsShowFingerGuide = true;
    }
}
