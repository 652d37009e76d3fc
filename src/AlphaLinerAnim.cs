/*
 * Linearly fades a renderer's material alpha out or in after a delay. Each frame past the delay,
 * alpha moves by m_speed per second toward 0 when m_IsFadeing is set, or toward 1 otherwise,
 * clamped at the end, and is written back with the material's current RGB.
 */
using UnityEngine;

public class AlphaLinerAnim : MonoBehaviour
{
 
    Color m_Color; 

    public float m_StartAlpha = 1f;
    public float m_speed = 2f;
    public float m_delay = 0.5f;
    public bool m_IsFadeing = true;
    private Renderer m_Renderer;
    private Material m_material;
                            
    void Start ()
    {
        m_Renderer = GetComponent<Renderer>();
        
        if (null != m_Renderer)
        {
            m_material = m_Renderer.material;
        }
    }

    void Update()
    {
        if(m_delay > 0)
        {
            m_delay -= Time.deltaTime;
        }
        else if (null != m_material)
        {
            m_delay -= Time.deltaTime;

            m_Color = m_material.color;
            if(m_IsFadeing)
            {
                // With the default speed of 2, a full fade from 1 to 0 takes half a second.
                m_StartAlpha -= Time.deltaTime * m_speed;
                if(m_StartAlpha < 0)
                {
                    m_StartAlpha = 0;
                }
            }
            else
            {
                m_StartAlpha += Time.deltaTime * m_speed;
                if (m_StartAlpha > 1)
                {
                    m_StartAlpha = 1;
                }
            }
          
            m_Color.a = m_StartAlpha;

            m_material.SetColor("_Color", m_Color);
        }
    }

}
