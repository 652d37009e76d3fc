/*
 * After a delay of m_StartFadeTime seconds, lowers the particle start colour's alpha so it reaches
 * zero over m_FadeLastTime seconds.
 */
using UnityEngine;

public class ParticleFade: MonoBehaviour {
	private ParticleSystem	m_ParticleSystem;
	private Color			m_color;

	//粒子淡化时间
	public float m_StartFadeTime = 2.0f;
	public float	m_FadeLastTime = 0.5f;

	void Start () {
		m_ParticleSystem = GetComponent<ParticleSystem>();
        // Only alpha is seeded, so the alpha check in Update passes until the fade takes it to
        // zero or below.
        m_color.a = m_ParticleSystem.startColor.a;
	}

	void Update () {
		//粒子延时淡化
		m_StartFadeTime = m_StartFadeTime - Time.deltaTime;
		//等待淡化结束后淡化开始
		if( m_StartFadeTime < 0.0f){
			//粒子不是空并且粒子不是完全透明则执行淡化
			if( null != m_ParticleSystem &&
			    m_color.a >0.0f ){
				//获取粒子颜色
				m_color = m_ParticleSystem.startColor;
				//调整颜色中的alpha
				m_color.a = m_color.a - ( Time.deltaTime / m_FadeLastTime );
				//重新赋值给粒子颜色
				m_ParticleSystem.startColor = m_color;
			}
		}
	}
}
