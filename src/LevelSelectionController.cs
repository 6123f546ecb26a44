/*
 * Builds a grid of 30 numbered level buttons from a prefab and turns a release on one into a
 * stored CurrentLevel, then loads GamePlay. Each button's object name is set to its number so the
 * release handler can parse it back. Input covers every touch on iPhone and Android and mouse
 * button 0 elsewhere. Presses mark the matched button through ButtonState, and releases or cancels
 * reset all tagged buttons.
 */
using UnityEngine;

public class LevelSelectionController : MonoBehaviour 
{
	public AudioClip m_buttonAudioClip;
	public GameObject m_levelButtonPrefab;
	
	/// <summary>
	/// Number of buttons built; it is static, so every instance shares it.
	/// </summary>
	static int m_levels = 30;
	
	// Use this for initialization
	void Start () 
	{
		// Gives three columns at x -1.9, 0 and 1.9: the step after 1.9 reaches 3.8, which wraps
		// back to -1.9 and moves down 0.9. With 30 buttons that makes ten rows, from y 4.3 down to
		// -3.8.
		float startX = -1.9f;
		float incrementX = 1.9f;
		
		float startY = 4.3f;
		float incrementY = 0.9f;
		
		for(int i = 0; i < m_levels; i++)
		{
			GameObject newButton = (GameObject)Instantiate(m_levelButtonPrefab, new Vector3(startX, startY, -1), m_levelButtonPrefab.transform.rotation);
			TextMesh label = newButton.transform.Find("Text").gameObject.GetComponent<TextMesh>();
			
			label.text = "" + (i + 1);
			// The object name doubles as the level number that TouchUpAt parses.
			newButton.name = label.text;
			startX = startX + incrementX;
			
			if(startX > 1.9f)
			{
				startX = -1.9f;
				startY = startY - incrementY;
			}
		}		
	}
	
	// Update is called once per frame
	void Update () 
	{
		HandleTouchActions();
	}
	
	void HandleTouchActions()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			// Every active touch is handled, so several fingers can press or release in the same
			// frame.
			for(int i = 0; i < Input.touchCount; i++)
			{
				if(Input.GetTouch(i).phase == TouchPhase.Began)
				{
					TouchDownAt(Input.GetTouch(i).position);	
				}
				if(Input.GetTouch(i).phase == TouchPhase.Ended)
				{
					TouchUpAt(Input.GetTouch(i).position);
				}
				if(Input.GetTouch(i).phase == TouchPhase.Canceled)
				{
					TouchCanceled(Input.GetTouch(i).position);
				}
			}
		}
		else	
		{
			if(Input.GetMouseButtonDown(0))
			{
				TouchDownAt(Input.mousePosition);
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				TouchUpAt(Input.mousePosition);
			}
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
				if(SoundManager.IsSoundEnabled())
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
				
				// Finds the pressed button by name among tagged objects and marks only the first
				// match, so buttons with duplicate names resolve to whichever is found first.
				GameObject[] btns = GameObject.FindGameObjectsWithTag("Button");
				for (int i=0; i< btns.Length; i++) 
				{
					// if the button is found
					if(hit.transform.name == btns[i].name)
					{
						ButtonState bs = btns[i].GetComponent<ButtonState>();
						bs.TouchDown();
						break;
					}
				}
			}
		}
	}
	
	void TouchMovedAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, 1000))
		{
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
					// A name that is not a number, such as the retry button's, leaves level at 0.
					int level;
					int.TryParse(hit.transform.name, out level);
					if(level > 0)
					{
						// load the level
						PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", level);
						PreviewLabs.PlayerPrefs.Flush();
						
						Application.LoadLevel("GamePlay");
					}
					
					// RetryButton reloads GamePlay without changing CurrentLevel.
					if(hit.transform.name == "RetryButton")
					{
						Application.LoadLevel("GamePlay");	
					}
				}
			}
		}
		
		// All tagged buttons are released after every release, whether or not a scene load was
		// requested above.
		GameObject[] btns = GameObject.FindGameObjectsWithTag("Button");
		for (int i=0; i< btns.Length; i++) 
		{
			ButtonState bs = btns[i].GetComponent<ButtonState>();
			bs.TouchUp();
		}
	}	
	
	void TouchCanceled(Vector3 position)
	{				
		GameObject[] btns = GameObject.FindGameObjectsWithTag("Button");
		for (int i=0; i< btns.Length; i++) 
		{
			ButtonState bs = btns[i].GetComponent<ButtonState>();
			bs.TouchUp();
		}
	}
}
