/*
 * Drives two navigation buttons. A press on a Button-tagged object marks it pressed through
 * ButtonState and plays a click if sound is enabled. A release on a pressed MenuButton or
 * ReplayButton loads the Menu or GamePlay scene. Input comes from the first touch on Android,
 * iPhone and WP8, and from mouse button 0 elsewhere. A release that does not change scene, or a
 * cancelled touch, releases every tagged button.
 */
using UnityEngine;

public class LevelCompleted : MonoBehaviour 
{
	public AudioClip m_buttonAudioClip;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// On a frame where Escape goes down, all input handling is skipped for that frame only.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
		
		HandleTouchActions();
	}
	
	void HandleTouchActions()
	{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
        {
        	if(Input.touchCount > 0)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Began)
                {
					TouchDownAt(Input.GetTouch(0).position);
                }
            }
            
            if(Input.touchCount > 0)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Ended)
                {
					TouchUpAt(Input.GetTouch(0).position);                      
                }
            }
            
            if(Input.touchCount > 0)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
					TouchCanceled(Input.GetTouch(0).position);                      
                }
            }
        }
        else
        {
            if(Input.GetMouseButtonDown(0))
                TouchDownAt(Input.mousePosition);
            if(Input.GetMouseButtonUp(0))
                TouchUpAt(Input.mousePosition);
        }

	}
	
	void TouchDownAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, 1000))
		{
			if(hit.transform.tag == "Button")
			{			
				ButtonState bs = hit.transform.GetComponent<ButtonState>();
				// The press state is set before the click sound plays.
				bs.TouchDown();
				
				if(SoundManager.IsSoundEnabled())
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
			}
		}
	}
	
	void TouchUpAt(Vector3 position)
	{				
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, 1000))
		{
			if(hit.transform.tag == "Button")
			{			
				ButtonState bs = hit.transform.GetComponent<ButtonState>();
				if(bs.m_bPressed)
				{
					// Both branches return right after LoadLevel, so the button reset below is
					// skipped whenever the scene changes.
					if(hit.transform.name == "MenuButton")
					{					
						Application.LoadLevel("Menu");
						return;
					}
					else if(hit.transform.name == "ReplayButton")
					{						
						Application.LoadLevel("GamePlay");
						return;
					}
				}
			}
		}
		
		// Reached after a release on empty space, a non-button, an unpressed button or an unnamed
		// one; every tagged button with a ButtonState is released.
		GameObject[] btns = GameObject.FindGameObjectsWithTag("Button");
		for (int i=0; i< btns.Length; i++) 
		{
			ButtonState bs = btns[i].GetComponent<ButtonState>();
			if(bs != null)
			{
				// show up as finger is lifted
				bs.TouchUp();
			}
		}
	}	
	
	/// <summary>
	/// Releases every button without changing scene; the position is not used.
	/// </summary>
	void TouchCanceled(Vector3 position)
	{				
		GameObject[] btns = GameObject.FindGameObjectsWithTag("Button");
		for (int i=0; i< btns.Length; i++) 
		{
			ButtonState bs = btns[i].GetComponent<ButtonState>();
			if(bs != null)
			{
				// show up as finger is lifted
				bs.TouchUp();
			}
		}
	}
}
