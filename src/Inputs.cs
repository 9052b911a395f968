/*
 * Turns controller axes into static held and just-pressed flags that other scripts read, such as
 * CharacterManager with LT and RT. A just-pressed flag is true only on the frame its axis turns
 * active after being inactive. During game over the method returns before touching any flag. Start
 * clears the directional flags, since static fields keep their values across a scene reload.
 */
using UnityEngine;

public class Inputs : MonoBehaviour {
	 
	public static bool m_bLeftJustPressed = false;
	public static bool m_bLeftPressed = false;
	
	public static bool m_bRightJustPressed = false;
	public static bool m_bRightPressed = false;
	
	public static bool m_bUpJustPressed = false;
	public static bool m_bUpPressed = false;
	
	public static bool m_bDownJustPressed = false;
	public static bool m_bDownPressed = false;

//L2
	public static bool m_bLTIsJustPressed;
	public static bool m_bLTIsPressed;

	//R2
	public static bool m_bRTIsJustPressed;
	public static bool m_bRTIsPressed;

	// Use this for initialization
	void Start () {
		m_bLeftJustPressed = false;
		m_bLeftPressed = false;
		m_bRightJustPressed = false;
		m_bRightPressed = false;
		m_bUpJustPressed = false;
		m_bUpPressed = false;
		m_bDownJustPressed = false;
		m_bDownPressed = false;
	}

	// Update is called once per frame
	void Update () {
		if(GameStateManager.m_Instance)
		{
			if(GameStateManager.m_Instance.m_eGameState == GlobalVars.GAME_STATE.GAME_OVER)
			{
				return;
			}
		}

		 //L2
		m_bLTIsJustPressed = false;
		// Any positive axis value counts as pressed; there is no dead zone beyond zero.
		if(Input.GetAxis("LT") > 0.0f )
		{
			if(!m_bLTIsPressed)
			{
				m_bLTIsJustPressed = true;
			}
			
			m_bLTIsPressed = true;
		}

		else
		{
			m_bLTIsPressed = false;
		}
	
		//R2
		m_bRTIsJustPressed = false;
		if(Input.GetAxis("RT") > 0.0f )
		{
			if(!m_bRTIsPressed)
			{
				m_bRTIsJustPressed = true;
			}
			
			m_bRTIsPressed = true;
		}
		
		else
		{
			m_bRTIsPressed = false;
		}
		
			m_bLeftJustPressed = false;
		
		// One Horizontal axis feeds both left and right, so at most one of them is held at a time;
		// Vertical works the same way for up and down.
		if(Input.GetAxis("Horizontal") < 0.0f )
		{
			if(!m_bLeftPressed)
			{
				m_bLeftJustPressed = true;
			}

			m_bLeftPressed = true;
		}

		else
		{
			m_bLeftPressed = false;
		}

		m_bRightJustPressed = false;
		
		if(Input.GetAxis("Horizontal") > 0.0f )
		{
			if(!m_bRightPressed)
			{
				m_bRightJustPressed = true;
			}
			
			m_bRightPressed = true;
		}
		
		else
		{
			m_bRightPressed = false;
		}
		
		m_bUpJustPressed = false;
		
		if(Input.GetAxis("Vertical") > 0.0f )
		{
			if(!m_bUpPressed)
			{
				m_bUpJustPressed = true;
			}
			
			m_bUpPressed = true;
		}
		
		else
		{
			m_bUpPressed = false;
		}
		
		m_bDownJustPressed = false;
		
		if(Input.GetAxis("Vertical") < 0.0f )
		{
			if(!m_bDownPressed)
			{
				m_bDownJustPressed = true;
			}
			
			m_bDownPressed = true;
		}
		
		else
		{
			m_bDownPressed = false;
		}
	}



}
