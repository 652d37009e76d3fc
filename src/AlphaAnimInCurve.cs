/*
 * Fades a renderer's material alpha along an animation curve after an optional delay. Start hides
 * the object by writing a fully transparent color. Once the delay has run out, Update restores the
 * original color, then each frame sets alpha to the curve's value at the time elapsed since the
 * delay ended.
 */
using UnityEngine;

/// <summary>
///   The object that prompts the effect implements this script
/// </summary>
public class AlphaAnimInCurve : MonoBehaviour
{
    Color m_Color;
    float m_StartAlpha = 1f;
    Color start_Color;
    private Renderer m_Renderer;
    private Material m_material;

    public float m_delay = 0f;
    private float timer = 0;

    public AnimationCurve m_AlphaCurve;

    void Start()
    {

        m_Renderer = GetComponent<Renderer>();

        if (null != m_Renderer)
        {
            m_material = m_Renderer.material;
        }

        m_StartAlpha = m_AlphaCurve.Evaluate(0);
        start_Color = m_material.color;
        // m_Color starts as the default all-zero color, so this makes the material transparent
        // black until Update restores start_Color.
        m_Color.a = 0f;
        m_material.SetColor("_Color", m_Color);


    }

    void Update()
    {
        if(m_delay > 0)
        {
            m_delay -= Time.deltaTime;
        }
        else
        {  
            // Alpha zero marks the hidden state; this branch runs again whenever the curve
            // evaluates to exactly zero.
            if (m_Color.a == 0)
            {
                m_material.SetColor("_Color", start_Color);
                m_Renderer.material = m_material;
                
            }
                timer += Time.deltaTime;
            if (null != m_material)
            {
                m_Color = m_material.color;
                m_StartAlpha = m_AlphaCurve.Evaluate(timer);
                
                m_Color.a = m_StartAlpha;
                
                m_material.SetColor("_Color", m_Color); 
            }
        }
    } 
}
