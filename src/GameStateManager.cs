/*
 * Holds the run, pause and game-over state as a singleton that other scripts read through
 * m_Instance. Start or Return toggles pause, freezing time with timeScale 0 and pausing the music.
 * On game over the music stops, and Start or Return resets board ratios, reselects character 0 and
 * reloads the current scene.
 */
using UnityEngine;

public class GameStateManager : MonoBehaviour {

		public GlobalVars.GAME_STATE m_eGameState;

		public Transform m_eMenuPause;
		
		public Transform m_eGameOverScreen;
		
		public static GameStateManager m_Instance;

		public AudioSource m_MusicAudioSource;

		// Use this for initialization
		void Awake()
		{
			m_Instance = this;
		}

		void Start () {
			m_eGameState = GlobalVars.GAME_STATE.RUN;
			m_eMenuPause.gameObject.SetActive(false);
			m_eGameOverScreen.gameObject.SetActive(false);
		}
	
	// Update is called once per frame
	void Update () {
		if(m_eGameState == GlobalVars.GAME_STATE.RUN)
		{
			if(Input.GetButtonDown("Start") || Input.GetKeyDown("return")) {
				SetStatePause();

				m_MusicAudioSource.Pause();
			}
		}

		else if(m_eGameState == GlobalVars.GAME_STATE.PAUSE)
		{
			if(Input.GetButtonDown("Start") || Input.GetKeyDown("return")) {
				ExitPause();
				m_MusicAudioSource.Play();
			}
		}

		else if(m_eGameState == GlobalVars.GAME_STATE.GAME_OVER)
		{
			if(m_MusicAudioSource.isPlaying)
			{
				m_MusicAudioSource.Stop();
			}
			if(Input.GetButtonDown("Start") || Input.GetKeyDown("return")) {
				
				MainBoard.ReinitializeRatios();
				CharacterManager.m_Instance.ActivateCharacterByIndex(0);
				
				// Time.timeScale persists across scene loads, so it is restored before reloading.
				Time.timeScale = 1.0f;
				m_MusicAudioSource.Play();
				Application.LoadLevel (Application.loadedLevelName);
			}
		}
	}

	public void SetStatePause()
	{
		m_eGameState = GlobalVars.GAME_STATE.PAUSE;
		Time.timeScale = 0.0f;
		m_eMenuPause.gameObject.SetActive(true);
	}

public void ExitPause()
	{
		m_eGameState = GlobalVars.GAME_STATE.RUN;
		Time.timeScale = 1.0f;
		m_eMenuPause.gameObject.SetActive(false);
	}
	
	public void SetStateRun()
	{
		m_eGameState = GlobalVars.GAME_STATE.RUN;
		Time.timeScale = 1.0f;
	}
	
	/// <summary>
	/// Freezing time here also stops the character rest timers and block movement that depend on
	/// Time.
	/// </summary>
	public void SetStateGameOver()
	{
		m_eGameState = GlobalVars.GAME_STATE.GAME_OVER;
		m_eGameOverScreen.gameObject.SetActive(true);
		
		CharacterManager.m_Instance.PlayDieSound();
		Time.timeScale = 0.0f;
	}
}
