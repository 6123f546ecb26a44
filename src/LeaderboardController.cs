/*
 * Shows a ten-row high score table that is loaded from and saved to PreviewLabs.PlayerPrefs, one
 * name key and one score key per row. Start builds a default table and lays saved rows over it. If
 * the game left a positive CurrentScore, Start inserts it at its rank, opens the on-screen
 * keyboard and clears CurrentScore. Update reveals the rows one at a time. When the keyboard is
 * done, it writes the typed name into the inserted row, saves, and pulses that row's alpha. The
 * ArrayLists hold the data and the TextMesh arrays only display it, so list changes are copied
 * into the meshes afterwards.
 */
using UnityEngine;
using System.Collections;

public class LeaderboardController : MonoBehaviour 
{
	/// <summary>
	/// Row i of each array displays entry i of the matching list.
	/// </summary>
	public TextMesh[] m_names = new TextMesh[10];
	public TextMesh[] m_scores = new TextMesh[10];
	public TextMesh m_title;
	public AudioClip m_buttonAudioClip;
	public AudioClip m_gameOverSoundAudioClip;
	public GameObject m_ratingScreenPrefab;
	public GameObject m_ratingScreenWithoutAdsPrefab;
	
	/// <summary>
	/// Scores are stored boxed as int, and the (int) casts in Start and SaveScoresIntoPrefs need
	/// exactly that type, so storing any other numeric type would make the unboxing cast throw.
	/// </summary>
	ArrayList m_listScores = new ArrayList();
	ArrayList m_listNames = new ArrayList();
	
	/// <summary>
	/// Next row to reveal and the countdown before it appears; the countdown starts at zero, so row
	/// 0 shows on the first unpaused frame.
	/// </summary>
	int m_enablingIndex;
	float m_enablingWaitTime;
	/// <summary>
	/// Row of the newly inserted score, or -1 when the score did not rank; while it is
	/// non-negative, Update reads the keyboard and pulses that row.
	/// </summary>
	int m_currentlyInsertedIndex = -1;
	TouchScreenKeyboard keyboard;
	/// <summary>
	/// Starting keyboard text and then the name being typed; it matches the placeholder name used
	/// for default rows.
	/// </summary>
	string inputText = "Your Name";
	Color m_currentRowColor;
	bool m_bPause = false;
	
	// Use this for initialization
	void Start () 
	{
		m_currentRowColor = new Color(1, 1, 1, 1);
		// clear all lines
		for(int i = 0; i < m_names.Length; i++)
		{
			m_names[i].renderer.enabled = false;
			m_scores[i].renderer.enabled = false;
		}
		
		// generate default table
		for(int i = 0; i < 10; i++)
		{
			// Ten placeholder rows must exist because LoadScoresFromPrefs assigns by index 0-9,
			// and the ArrayList indexer cannot add entries.
			m_listNames.Add("Your Name");
			m_listScores.Add(0);	
		}
		
		LoadScoresFromPrefs();
		
		int currentScore = 0;
		
		// Only a stored CurrentScore string starts the game-over sound and ranking.
		if(PreviewLabs.PlayerPrefs.GetString("CurrentScore")!= null)
		{
			if(SoundManager.IsSoundEnabled())
				AudioSource.PlayClipAtPoint(m_gameOverSoundAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
			currentScore = System.Convert.ToInt32(PreviewLabs.PlayerPrefs.GetString("CurrentScore"));
			if(currentScore > 0)
			{
				for(int i = 0; i < m_listScores.Count; i++)
				{
					// Strictly greater, so a tie ranks below the existing row: with scores 50, 40,
					// 30, a new 40 is inserted at index 2, before the 30. The lists grow to
					// eleven, so the old tenth row falls outside the ten that are shown and saved.
					if(currentScore > (int)m_listScores[i])
					{
						m_listNames.Insert(i, "Your Name");
						m_listScores.Insert(i, currentScore);		
						m_currentlyInsertedIndex = i;
						
	        			keyboard = TouchScreenKeyboard.Open(inputText, TouchScreenKeyboardType.Default);
						break;						
					}
				}		
				
				// reset score as it is done
				PreviewLabs.PlayerPrefs.SetString("CurrentScore", "" + 0);
				SaveScoresIntoPrefs();
			}
		}		
		
		for(int i = 0; i < m_names.Length; i++)
		{
			m_names[i].text = (string)m_listNames[i];
			m_scores[i].text = "" + m_listScores[i];	
		}
		
		ShowHideButtons();
	}
	
	/// <summary>
	/// When ShowReplay is 0 or absent, moves MenuButton to x 2.5 and ReplayButton to x 10 and keeps
	/// their y and z; otherwise the layout is left as placed in the scene.
	/// </summary>
	public void ShowHideButtons()
	{
		if(PreviewLabs.PlayerPrefs.GetInt("ShowReplay", 0) == 0)
		{
			GameObject[] obj = GameObject.FindGameObjectsWithTag("Button");
			for(int i = 0; i < obj.Length; i++)
			{
				// reset replay and other buttons positions;
				if(obj[i].name == "MenuButton")
				{
					Vector3 pos = obj[i].transform.position;
					obj[i].transform.position = new Vector3(2.5f, pos.y, pos.z);
				}
				else if(obj[i].name == "ReplayButton")
				{
					Vector3 pos = obj[i].transform.position;
					obj[i].transform.position = new Vector3(10f, pos.y, pos.z);	
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_bPause)
		{
			return;	
		}
		
		HandleTouchActions();
		
		// show the text after sometime to make it look
		// better
		if(m_enablingIndex < m_names.Length)
		{
			// Rows appear 0.1 s apart, so all ten are visible about 0.9 s after the first.
			m_enablingWaitTime -= Time.deltaTime;	
			if(m_enablingWaitTime < 0)
			{
				m_names[m_enablingIndex].renderer.enabled = true;
				m_scores[m_enablingIndex].renderer.enabled = true;
				m_enablingIndex++;
				m_enablingWaitTime = 0.1f;
			}
		}
		
		// get the input from user
		if(m_currentlyInsertedIndex >= 0)
		{
			if(keyboard != null)
			{
				// inputText follows the keyboard every frame, but the list changes only once done
				// is true; nulling keyboard makes the save and refresh run once, while the row
				// keeps pulsing.
				inputText = keyboard.text;
			    if (keyboard.done == true)
			    {
			        m_listNames[m_currentlyInsertedIndex] = inputText;
					SaveScoresIntoPrefs();
					
					for(int i = 0; i < m_names.Length; i++)
					{
						m_names[i].text = (string)m_listNames[i];
						m_scores[i].text = "" + m_listScores[i];	
					}
					
					keyboard = null;
			    }
			}
			
			// colourise the text
			m_currentRowColor.a += 0.01f;
			if(m_currentRowColor.a > 1.0f)
				m_currentRowColor.a = 0;
			
			m_names[m_currentlyInsertedIndex].renderer.material.color = m_currentRowColor;
			m_scores[m_currentlyInsertedIndex].renderer.material.color = m_currentRowColor;
		}
	}
	
	/// <summary>
	/// Reverse of the display copy: reads the first ten meshes back into the lists and saves them.
	/// Convert.ToInt32 throws FormatException if a score mesh holds non-numeric text.
	/// </summary>
	void SaveScoresChangesFromUI()
	{
		for(int i = 0; i < 10; i++)
		{
			m_listNames[i] = m_names[i].text;
			m_listScores[i] = System.Convert.ToInt32(m_scores[i].text);
		}		
		
		SaveScoresIntoPrefs();
	}
	
	void LoadScoresFromPrefs()
	{
		// load back score values
		for(int i = 0; i < 10; i++)
		{
			// A row is replaced only when its name key returns non-null; that row's score then
			// comes from GetInt with no default argument.
			if(PreviewLabs.PlayerPrefs.GetString("TGHighScore" + i + "Name") != null)
			{
				m_listNames[i] = PreviewLabs.PlayerPrefs.GetString("TGHighScore" + i + "Name");
				m_listScores[i] = PreviewLabs.PlayerPrefs.GetInt("TGHighScore" + i + "Score");		
			}
		}	
	}
	
	/// <summary>
	/// Writes rows 0-9 only, so an eleventh entry left by an insert is never stored; Flush is
	/// called after all twenty keys are set.
	/// </summary>
	void SaveScoresIntoPrefs()
	{
		for(int i = 0; i < 10; i++)
		{
			PreviewLabs.PlayerPrefs.SetString("TGHighScore" + i + "Name", (string)m_listNames[i]);
			PreviewLabs.PlayerPrefs.SetInt("TGHighScore" + i + "Score", (int)m_listScores[i]);
		}	
		
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	void HandleTouchActions()
	{
		// On Android, iPhone and WP8 only the first touch is read; other platforms use mouse
		// button 0, which has no cancel path.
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
		
		// Casts a ray up to 1000 units from the main camera. On a Button-tagged hit it plays the
		// click if sound is enabled and marks that button through its ButtonState.
		if(Physics.Raycast(ray, out hit, 1000))
		{
			if(hit.transform.tag == "Button")
			{			
				if(SoundManager.IsSoundEnabled())
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
				
				ButtonState bs = hit.transform.GetComponent<ButtonState>();
				bs.TouchDown();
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
				// A release changes scene only when it lands on a button whose ButtonState has
				// m_bPressed set. Every tagged button is released afterwards, including one the
				// finger slid off.
				if(bs.m_bPressed)
				{
					if(hit.transform.name == "ReplayButton")
					{
						Application.LoadLevel("GamePlay");
					}
					else if(hit.transform.name == "MenuButton")
					{			
						Application.LoadLevel("Menu");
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
	
	/// <summary>
	/// A cancelled touch releases every button without changing scene.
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
	
	/// <summary>
	/// Clears the pause and turns on the title and every row at once, bypassing the staggered
	/// reveal.
	/// </summary>
	public void ContinueFromPausedState()
	{
		m_bPause = false;
		EnableScoreLines(true);
	}
	
	void EnableScoreLines(bool bEnable)
	{
		m_title.renderer.enabled = bEnable;
		for(int i = 0; i < m_names.Length; i++)
		{
			m_names[i].renderer.enabled = bEnable;
			m_scores[i].renderer.enabled = bEnable;
		}
	}
	
	public void OnApplicationQuit() 
	{
		// Ends the session log through Utilities when the application quits.
		Utilities.EndSessionLog();
    }
}
