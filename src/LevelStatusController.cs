/*
 * Shows a level result screen. Unless m_bIsFailed is set, Start fills up to three stars from
 * CurrentStars. Start also registers this object with a TGCustomAds component found by tag, and
 * one second later may show an interstitial through HZInterstitialAd. A static counter paces those
 * ads across scene loads against the interval TGCustomAds reports. Releasing a button goes to
 * LevelSelection, replays GamePlay, or advances CurrentLevel; Escape also goes to LevelSelection.
 * The ad start and close callbacks pause and resume Update.
 */
using UnityEngine;

public class LevelStatusController : MonoBehaviour 
{
	public GameObject m_star1;
	public GameObject m_star2;
	public GameObject m_star3;
	public Texture2D m_fullStar;
	public AudioClip m_buttonAudioClip;
	public bool m_bIsFailed;
	/// <summary>
	/// Set while a full-screen ad runs; Update does nothing until a close callback or
	/// ContinueFromPausedState clears it.
	/// </summary>
	bool m_bPause = false;
	
	TGCustomAds m_customAds;
	
	/// <summary>
	/// Static, so the count carries over between visits to this screen. Starting at 100 means the
	/// first ShowAds call shows an ad whenever the interval is 101 or less.
	/// </summary>
	static int m_adsShowCount = 100;
	int m_nextscreen = 0;
	
	// Use this for initialization
	void Start () 
	{
		GameObject obj = GameObject.FindGameObjectWithTag("TGCustomAds");
		// With no tagged object, m_customAds stays null, and both the delegate registration and
		// the ads are skipped.
		m_customAds = obj == null ? null : obj.GetComponent<TGCustomAds>();
		if(m_customAds!=null)
		{
			m_customAds.SetDelegate(gameObject);
		}
		
		// Delayed one second so the screen appears before the ad; without m_customAds none is shown.
		Invoke("ShowAds",1.0f);
		
		if(!m_bIsFailed)
		{		
			int level = PreviewLabs.PlayerPrefs.GetInt("CurrentLevel", 1);
			int stars = PreviewLabs.PlayerPrefs.GetInt("CurrentStars", 0);
			
			// Each star gets its own material copy, so setting mainTexture below changes only that
			// star and not the material it shared.
			m_star1.renderer.material = new Material(m_star1.renderer.material);
			m_star2.renderer.material = new Material(m_star2.renderer.material);
			m_star3.renderer.material = new Material(m_star3.renderer.material);
			
			// stars picks how many leading stars get m_fullStar: 2 fills stars one and two, while
			// 0 or any value above 3 leaves all three as they were.
			switch(stars)
			{
				case 1:
					// activate first star
					m_star1.renderer.material = new Material(m_star1.renderer.material);
					m_star1.renderer.material.mainTexture = m_fullStar;
					break;
				case 2:
					// activate first and second stars
					m_star1.renderer.material = new Material(m_star1.renderer.material);
					m_star1.renderer.material.mainTexture = m_fullStar;
					m_star2.renderer.material = new Material(m_star2.renderer.material);
					m_star2.renderer.material.mainTexture = m_fullStar;
					break;
				case 3:
					// activate all stars
					m_star1.renderer.material = new Material(m_star1.renderer.material);
					m_star1.renderer.material.mainTexture = m_fullStar;
					m_star2.renderer.material = new Material(m_star2.renderer.material);
					m_star2.renderer.material.mainTexture = m_fullStar;
					m_star3.renderer.material = new Material(m_star3.renderer.material);
					m_star3.renderer.material.mainTexture = m_fullStar;
					break;
			}		
		}
	}
	
	void OnDisable()
	{
		// Unregisters this object so TGCustomAds no longer points at it once it is disabled.
		if(m_customAds!=null)
		{
			m_customAds.SetDelegate(null);
		}
	}
	
	void ShowAds()
	{
		// With an interval of 3, calls after a reset raise the counter to 1, 2 and then 3, so
		// every third call shows an ad and sets the counter back to 0.
		m_adsShowCount ++;
		if(m_customAds!=null && m_adsShowCount >= m_customAds.GetFullScreenIntervalCount())
		{
			m_adsShowCount = 0;
			HZInterstitialAd.show("default");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_bPause)
		{
			return;	
		}
		
		// Escape leaves for LevelSelection and skips touch handling for that frame.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("LevelSelection");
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
					if(hit.transform.name == "MenuButton")
					{
						m_nextscreen = 1;
						Application.LoadLevel("LevelSelection");
						return;
					}
					else if(hit.transform.name == "ReplayButton")
					{			
						m_nextscreen = 2;
						Application.LoadLevel("GamePlay");
					}
					else if(hit.transform.name == "NextButton")
					{
						// in case of winner get the level
						// read the screen values
						int level = PreviewLabs.PlayerPrefs.GetInt("CurrentLevel", 1);
						level++;
						// Levels past 20 go back to LevelSelection: from level 20 the next would
						// be 21, so CurrentLevel stays 20 and nothing is saved.
						if(level > 20)
						{
							m_nextscreen = 1;
							// to minimise the load
							Application.LoadLevel("LevelSelection");
							return;
						}
						
						// continue for levels
						PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", level);
						PreviewLabs.PlayerPrefs.Flush();
						
						m_nextscreen = 2;
						Application.LoadLevel("GamePlay");
						return;
					}
				}
			}
		}
		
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
	
	/// <summary>
	/// Resumes Update after a pause set by the ad callback.
	/// </summary>
	public void ContinueFromPausedState()
	{
		m_bPause = false;
	}
	
	// Custom full screen ads callbacks
	public void OnCustomFullScreenAdsAvailableFromTGCustomAds()
	{
		
	}
	public void OnCustomCustomFullScreenAdsStartedFromTGCustomAds()
	{
		// The ad start pauses all input on this screen; the close callback resumes it.
		m_bPause = true;
	}
	public void OnCustomCustomFullScreenAdsClosedFromTGCustomAds()
	{
		m_bPause = false;
	}
}
