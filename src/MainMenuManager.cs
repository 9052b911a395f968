/*
 * Drives a two-entry title menu, play and credits, from the shared Inputs flags and the Select and
 * Back buttons. Choosing play hides the title and shows a how-to-play screen, and a later key
 * press there loads scene 1. Choosing credits shows a panel that any key press closes, returning
 * the highlight to play.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour {

	int m_iItemNbr = 2;
	//PlaySelector = 0;
	//CreditSelector = 1;
	int m_iSelector = 0;

	public GUITexture m_PlayhightLight;
	public GUITexture m_CreditHightlight;
	public GUITexture m_CreditPanel;

	bool m_bShowCredits = false;

	public AudioSource m_buttonClickSound;

	public Transform m_SplashScreen;

	public Transform m_Title;
	bool m_bHowToPlayScreenActivated = false;
	// Use this for initialization
	void Start () {
		m_CreditPanel.enabled = false;
		m_CreditHightlight.enabled = false;
		m_SplashScreen.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(!m_bHowToPlayScreenActivated)
		{
			if(!m_bShowCredits)
			{
				UpdateSelectorPosition();
			}
			else
			{
				if(Input.anyKeyDown ||Input.GetButtonDown("Back"))
				{
					m_CreditPanel.enabled = false;
					m_PlayhightLight.enabled = true;
					m_CreditHightlight.enabled = false;
					m_iSelector = 0;
					m_bShowCredits = false;
				}
			}
		}
		else
		{
			// Select was pressed on an earlier frame to open this screen, and button-down checks
			// are true only on the frame of the press, so loading needs a fresh press.
			if(Input.anyKeyDown ||Input.GetButtonDown("Select") || Input.GetButtonDown("Start"))
			{
				Application.LoadLevel(1);		
			}
		
		}
	}

	void UpdateSelectorPosition()
	{
		if(Inputs.m_bUpJustPressed)
		{
			m_buttonClickSound.Play();
			// Up increments and down decrements, and either wraps at the ends, so with two items
			// both simply toggle.
			m_iSelector++;
		}
		else if(Inputs.m_bDownJustPressed)
		{
			m_buttonClickSound.Play();
			m_iSelector--;
		}
		
		if(m_iSelector > m_iItemNbr - 1)
		{
			m_iSelector = 0;
		}
		else if(m_iSelector < 0)
		{
			m_iSelector = m_iItemNbr - 1;
		}
		
		if(m_iSelector == 0)
		{
			m_PlayhightLight.enabled = true;
			m_CreditHightlight.enabled = false;
		}
		else if(m_iSelector == 1)
		{
			m_PlayhightLight.enabled = false;
			m_CreditHightlight.enabled = true;
		}
		
		if(Input.GetButtonDown("Select"))
		{
			m_buttonClickSound.Play();
			if(m_iSelector == 0)
			{
				m_Title.gameObject.SetActive(false);
				m_bHowToPlayScreenActivated = true;
                m_SplashScreen.gameObject.SetActive(true);
				
				m_PlayhightLight.enabled = false;
				m_CreditHightlight.enabled = false;
				m_CreditPanel.enabled = false;
			}
			else if(m_iSelector == 1)
			{
				m_PlayhightLight.enabled = false;
				m_CreditHightlight.enabled = false;			
				m_CreditPanel.enabled = true;
				
				m_bShowCredits = true;
				
			}
		}
		
	}
}
