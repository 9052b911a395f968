/*
 * Keeps a roster of selectable characters and applies the active one's modifiers to the board
 * through MainBoard's static setters. Each frame Update reads the trigger edges from Inputs, or
 * the Right Control and Keypad 0 keys, and calls SwitchCharacter. SwitchCharacter puts the
 * outgoing character on rest, resets the board ratios, moves the index and applies the incoming
 * character's speed, points and spawn values, or its colour-blind mode. A resting character can't
 * be chosen until m_RestTime has passed. Sprites only slide in or out while UpdateCharacterEnter
 * is called repeatedly.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour {

	/// <summary>
	/// Per-character settings and state; m_bIsResting and m_fRestStartTime form a cooldown that
	/// SwitchCharacter checks before this character can be chosen.
	/// </summary>
	[System.Serializable]
	public class CharacterData
	{
		[SerializeField]
		public CHARACTER_NAME m_eCharacterName;
		private float m_fRestStartTime;
		public bool m_bIsResting;
		public Transform m_tCharPos;
		public GameObject m_CharSprite;
		public AudioSource m_EnterSound;
		public AudioSource m_GOSound;
		public AudioSource[] m_ComboSound;
		
		public bool m_bEntering;
		public bool m_bExiting;
		
		/// <summary>
		/// Called on the outgoing character when the player switches away from it.
		/// </summary>
		public void StartRest()
		{
			m_fRestStartTime = Time.time;
			m_bIsResting = true;
		}
		
		public void Update()
		{
			if(GameStateManager.m_Instance.m_eGameState == GlobalVars.GAME_STATE.GAME_OVER)
			{
				return;
			}

			// The rest ends once m_RestTime seconds have passed since StartRest: started at 10
			// with a rest of 5, the character is available from 15. The early return above freezes
			// rests during game over. Reading m_Instance here needs the manager's Awake to have
			// run.
			if(m_fRestStartTime + CharacterManager.m_Instance.m_RestTime <= Time.time)
			{
				if(m_bIsResting)
				{
					Debug.Log(m_eCharacterName + " is available");
				}
				m_bIsResting = false;
			}
		}
	}

	public enum CHARACTER_NAME
	{
		LE_CHINOIS,
		LA_FILLE,
		LE_DALTONIEN,
		LE_VIEUX
	}
	
	public Transform m_tOutPos;
	
	public CharacterData[] characterSet;
	
	/// <summary>
	/// Set in Awake; CharacterData.Update and GameStateManager reach the manager through it.
	/// </summary>
	public static CharacterManager m_Instance;
	
	/// <summary>
	/// Index into characterSet of the active character; it starts at 0.
	/// </summary>
	private int m_iCurrentCharacterIndex;
	
	public float m_RestTime;
	
	public MainBoard m_tBoard;


	/// <summary>
	/// Values pushed into MainBoard when the matching character becomes active; ReinitializeRatios
	/// in DesactivateCharacterPassive undoes them.
	/// </summary>
	public float m_fFilleSpeedRatio = 1.5f;
	public float m_fFillePointsRatio = 1.5f;
	public float m_fGirlSpawnInterval = 1.5f;
	public int m_iFillePointsPerBlocks = 200;
	
	public float m_fChinoisSpeedRatio = 0.5f;
	public float m_fChinoisPointsRatio = 0.5f;
	public float m_fChinoisSpawnInterval = 3.0f;
	public int m_iChinoisPointsPerBlocks = 50;
	
	public float m_fCharEnteringSpeed = 20.0f;
	
	void Awake()
	{
		m_Instance = this;
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
		// The trigger and key checks are independent, so both directions can fire in one frame,
		// stepping left and then right.
		if(Inputs.m_bLTIsJustPressed || Input.GetKeyDown(KeyCode.RightControl)) 
		{
			SwitchCharacter(GlobalVars.Direction.LEFT);
		}
		
		if(Inputs.m_bRTIsJustPressed || Input.GetKeyDown(KeyCode.Keypad0)) 
		{
			SwitchCharacter(GlobalVars.Direction.RIGHT);
		}
		
		foreach(CharacterData tCharData in characterSet)
		{
			tCharData.Update();
		}
	}
	
	/// <summary>
	/// Deactivates the current character only when the index changes, then marks the new one as
	/// entering, plays its sound and applies its modifiers. Called with the same index, it
	/// reapplies the modifiers without resetting the ratios first.
	/// </summary>
	public void ActivateCharacterByIndex(int iIndex)
	{
		if(iIndex != m_iCurrentCharacterIndex)
		{
			DesactivateCharacterPassive();
		}
		
		m_iCurrentCharacterIndex = iIndex;
		if (characterSet[m_iCurrentCharacterIndex].m_EnterSound != null)
		{
			characterSet[m_iCurrentCharacterIndex].m_EnterSound.Play();
		}
		
		characterSet[m_iCurrentCharacterIndex].m_bEntering = true;
		
		switch( characterSet[m_iCurrentCharacterIndex].m_eCharacterName )
		{
		case CHARACTER_NAME.LA_FILLE:
			MainBoard.SetFallSpeedRatio(m_fFilleSpeedRatio);
			MainBoard.SetPointsPerBlocks(m_iFillePointsPerBlocks);
			MainBoard.SetSpawnInterval(m_fGirlSpawnInterval);
			break;
		case CHARACTER_NAME.LE_CHINOIS:
			MainBoard.SetFallSpeedRatio(m_fChinoisSpeedRatio);
			MainBoard.SetPointsPerBlocks(m_iChinoisPointsPerBlocks);
			MainBoard.SetSpawnInterval(m_fChinoisSpawnInterval);
			break;
		case CHARACTER_NAME.LE_DALTONIEN:
			MainBoard.m_bColorBlindActive = true;
			m_tBoard.SwitchToColorBlind();
			break;
		case CHARACTER_NAME.LE_VIEUX:
			break;
		}
		
	}
	
	
	private void DesactivateCharacterPassive()
	{
		Debug.Log("Desactivating " + characterSet[m_iCurrentCharacterIndex].m_eCharacterName + " passive");
		// Ratios are reset for every character; only LE_DALTONIEN also has colour-blind state to
		// undo.
		MainBoard.ReinitializeRatios();
		
		characterSet[m_iCurrentCharacterIndex].m_bExiting = true;
		
		switch( characterSet[m_iCurrentCharacterIndex].m_eCharacterName )
		{
		case CHARACTER_NAME.LA_FILLE:
			break;
		case CHARACTER_NAME.LE_CHINOIS:
			break;
		case CHARACTER_NAME.LE_DALTONIEN:
			MainBoard.m_bColorBlindActive = false;
			MainBoard.m_tMainBoard.SwitchToNormalColor();
			break;
		case CHARACTER_NAME.LE_VIEUX:
			break;
		}
	}
	
	public void PlayDieSound()
	{
		if(characterSet[m_iCurrentCharacterIndex].m_GOSound != null)
		{
			characterSet[m_iCurrentCharacterIndex].m_GOSound.Play();
		}
	}

	public void PlayComboSound(int comboVal)
	{
		// At least three combo sounds are needed. Combo values 2, 4 and 6 pick slots 0, 1 and 2,
		// and any other value, such as 3 or 8, plays nothing.
		if(characterSet[m_iCurrentCharacterIndex].m_ComboSound.Length < 3)
		{
			return;
		}
		switch(comboVal)
		{
			case 2:
				if(characterSet[m_iCurrentCharacterIndex].m_ComboSound[0] != null)
				{
					characterSet[m_iCurrentCharacterIndex].m_ComboSound[0].Play();
				}
			break;
			case 4:
				if(characterSet[m_iCurrentCharacterIndex].m_ComboSound[1] != null)
				{
					characterSet[m_iCurrentCharacterIndex].m_ComboSound[1].Play();
				}
			break;
			case 6:
				if(characterSet[m_iCurrentCharacterIndex].m_ComboSound[2] != null)
				{
					characterSet[m_iCurrentCharacterIndex].m_ComboSound[2].Play();
				}
			break;
			default:

			break;
		}
	}
	
	public void UpdateCharacterEnter()
	{	
		for(int i=0;i < characterSet.Length; i++)
		{
			if(characterSet[i].m_bEntering)
			{
				// Each call moves the sprite m_fCharEnteringSpeed*deltaTime of its remaining
				// distance (20*0.016 = 0.32). It stops once within 0.1 on x, which is 0.01
				// squared; y is not checked. Entering is checked before exiting.
				characterSet[i].m_CharSprite.transform.position = Vector3.Lerp(characterSet[i].m_CharSprite.transform.position,characterSet[i].m_tCharPos.transform.position,m_fCharEnteringSpeed * Time.deltaTime);
				
				Vector3 CurrentPos = characterSet[i].m_CharSprite.transform.position;
				
				if((CurrentPos.x - characterSet[i].m_tCharPos.transform.position.x ) * (CurrentPos.x - characterSet[i].m_tCharPos.transform.position.x) < 0.01f)
				{
					characterSet[i].m_bEntering = false;
				}
			}
			
			else if (characterSet[i].m_bExiting)
			{
				characterSet[i].m_CharSprite.transform.position = Vector3.Lerp(characterSet[i].m_CharSprite.transform.position,m_tOutPos.transform.position,m_fCharEnteringSpeed * Time.deltaTime);
				
				Vector3 CurrentPos = characterSet[i].m_CharSprite.transform.position;
				
				if((CurrentPos.x - m_tOutPos.transform.position.x ) * (CurrentPos.x - m_tOutPos.transform.position.x) < 0.01f)
				{
					characterSet[i].m_bExiting = false;
				}
			}
			
		}
		
	}
	
	/// <summary>
	/// Applies the same modifiers as ActivateCharacterByIndex, without the index check or the
	/// sound; SwitchCharacter calls it after the index has changed.
	/// </summary>
	private void ActivateCharacterPassive()
	{
		Debug.Log("Activating " + characterSet[m_iCurrentCharacterIndex].m_eCharacterName + " passive");
		
		characterSet[m_iCurrentCharacterIndex].m_bEntering = true;
		
		switch( characterSet[m_iCurrentCharacterIndex].m_eCharacterName )
		{
		case CHARACTER_NAME.LA_FILLE:
			MainBoard.SetFallSpeedRatio(m_fFilleSpeedRatio);
			MainBoard.SetPointsPerBlocks(m_iFillePointsPerBlocks);
			MainBoard.SetSpawnInterval(m_fGirlSpawnInterval);
			break;
		case CHARACTER_NAME.LE_CHINOIS:
			MainBoard.SetFallSpeedRatio(m_fChinoisSpeedRatio);
			MainBoard.SetPointsPerBlocks(m_iChinoisPointsPerBlocks);
			MainBoard.SetSpawnInterval(m_fChinoisSpawnInterval);
			break;
		case CHARACTER_NAME.LE_DALTONIEN:
			MainBoard.m_bColorBlindActive = true;
			m_tBoard.SwitchToColorBlind();
			break;
		case CHARACTER_NAME.LE_VIEUX:
			break;
		}
		
	}
	
	private void SwitchCharacter(GlobalVars.Direction eDir)
	{

		int iNewCharIndex = m_iCurrentCharacterIndex;
		// Direction adds -1 or 1 and wraps around: with four characters, 3 + RIGHT gives 4, which
		// becomes 0, and 0 + LEFT gives -1, which becomes 3.
		iNewCharIndex += (int)eDir;
		
		if(iNewCharIndex > characterSet.Length -1)
		{
			iNewCharIndex = 0;
		}

		if(iNewCharIndex < 0)
		{
			iNewCharIndex = characterSet.Length - 1;
		}
		
		// don't do anything if new character is resting
		if(!characterSet[iNewCharIndex].m_bIsResting)
		{
			// if we're not trying to select the same characyter
			if(m_iCurrentCharacterIndex != iNewCharIndex)
			{
				// start resting previous character
				characterSet[m_iCurrentCharacterIndex].StartRest();
			} 
			
			// if new character if available and currently different 
			if(iNewCharIndex != m_iCurrentCharacterIndex )
			{
				// desactivate previous character passive
				DesactivateCharacterPassive();
				
				//select new character with index
				m_iCurrentCharacterIndex = iNewCharIndex;
				
				//activate next character passive
				ActivateCharacterPassive();
				
				// The sound plays only when the selection actually changed, after the index moved,
				// so it belongs to the incoming character.
				if (characterSet[m_iCurrentCharacterIndex].m_EnterSound != null)
				{
					characterSet[m_iCurrentCharacterIndex].m_EnterSound.Play();
				}
			}
			// Logged even when the selection stayed the same.
			Debug.Log(characterSet[m_iCurrentCharacterIndex].m_eCharacterName);
		}
	}
}
