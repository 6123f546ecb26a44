/*
 * Swaps a renderer's texture between two images. Non-toggle buttons show m_texture2 while touched
 * and m_texture1 after release, while toggle buttons only track m_bPressed and change texture
 * through SetState.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour {

	public bool m_bPressed;	
	public Texture2D m_texture1;
	public Texture2D m_texture2;
	public int m_state = 1;
	public bool m_isToggle;
	
	// Use this for initialization
	void Awake () {
		// Setting sharedMaterial here changes every object that shares that material, whereas the
		// touch methods use material, which gives this renderer its own copy.
		if(m_texture1)	gameObject.renderer.sharedMaterial.mainTexture =	m_texture1;
	}
	

	public void TouchDown() {
		m_bPressed = true;
		if(!m_isToggle)
		{
			if(m_texture2)	gameObject.renderer.material.mainTexture =	m_texture2;
		}
		
	}
	
	public void TouchUp() {
		if(!m_isToggle)
		{
			if(m_texture1)	gameObject.renderer.material.mainTexture =	m_texture1;
		}
		else if(	m_isToggle && m_bPressed )
		{
		}
		m_bPressed = false;
	}

	public void SetState(int state) {
		m_state = state;
		// Only state 1 selects m_texture1; any other value, such as 0 or 2, selects m_texture2.
		if(m_state == 1) gameObject.renderer.material.mainTexture =	m_texture1;
		else	gameObject.renderer.material.mainTexture =	m_texture2;
	}
}
