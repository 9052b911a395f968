/*
 * Builds the game's two scenes in code and runs them in the terminal. Main registers the input
 * axes and both scene builders, loads scene 0 at once because no frame is running yet, then hands
 * the drawn area to the engine loop, which never returns. The engine calls a builder when its
 * scene loads, after every earlier object has been killed and before any Awake runs. Each builder
 * creates objects through Make and Text and fills the scripts' public fields directly, so the
 * scripts find them wired.
 */
using UnityEngine;

/// <summary>
/// The start: does the host's part in code. It registers the menu and game scenes, whose builders
/// create the objects and set the fields that the inspector would have set, gives the input
/// settings and runs the game in the terminal.
/// </summary>
public static class Player
{
	// The drawn area of the world: x from -2, y from -1, 40 x 17 units.
	public const int m_iLeft = -2, m_iBottom = -1, m_iWidth = 40, m_iHeight = 17;

	/// <summary>
	/// AddLevels must come first, since LoadLevel(0) indexes the registered list. Run draws 40
	/// columns by 17 rows, with world x -2 in the left column and world y 15 on the top row.
	/// </summary>
	static void Main()
	{
		AddLevels();
		Application.LoadLevel(0);
		Engine.Run(m_iLeft, m_iBottom, m_iWidth, m_iHeight);
	}

	/// <summary>
	/// Public and separate from Main, it sets the axes and scenes without entering the loop. The
	/// order of the AddLevel calls gives Menu index 0 and Game index 1.
	/// </summary>
	public static void AddLevels()
	{
		// Reads -1 for left, 1 for right, and 0 when both or neither are in the frame's key set.
		Input.SetAxis("Horizontal", KeyCode.LeftArrow, KeyCode.RightArrow);
		Input.SetAxis("Vertical", KeyCode.DownArrow, KeyCode.UpArrow);
		// A button has KeyCode.None as its negative key, so it reads only 0 or 1, and
		// GetButtonDown holds just in the frame its key arrives.
		Input.SetAxis("LT", KeyCode.None, KeyCode.Q);
		Input.SetAxis("RT", KeyCode.None, KeyCode.E);
		Input.SetAxis("LB", KeyCode.None, KeyCode.A);
		Input.SetAxis("RB", KeyCode.None, KeyCode.D);
		// Either Space or Return makes Select read 1.
		Input.SetAxis("Select", KeyCode.None, KeyCode.Space, KeyCode.Return);
		Input.SetAxis("Start", KeyCode.None, KeyCode.Escape);
		Input.SetAxis("Back", KeyCode.None, KeyCode.Backspace);
		Engine.AddLevel("Menu", BuildMenu);
		Engine.AddLevel("Game", BuildGame);
	}

	/// <summary>
	/// A GUITexture is drawn as its object's name, so the two "&gt;" markers at y 9 and 7 sit on
	/// the Play and Credits lines of the title, which starts at y 12 and goes down one row per
	/// line.
	/// </summary>
	static void BuildMenu()
	{
		Make<Inputs>("Inputs", 0, 0);
		MainMenuManager tMenu = Make<MainMenuManager>("MainMenuManager", 0, 0);
		tMenu.m_buttonClickSound = tMenu.gameObject.AddComponent<AudioSource>();
		tMenu.m_Title = Text("Title", 0, 12, "PROGRAM\n\n\n  Play\n\n  Credits").transform;
		tMenu.m_PlayhightLight = Make<GUITexture>(">", 0, 9);
		tMenu.m_CreditHightlight = Make<GUITexture>(">", 0, 7);
		tMenu.m_CreditPanel = Make<GUITexture>("Program, a puzzle game by its team", 0, 4);
		tMenu.m_SplashScreen = Text("How to play", 0, 12, "HOW TO PLAY\n\nUp/Down: choose a row\nLeft/Right or A/D: slide it\nQ/E: switch character\nEscape: pause\n4 of a colour explode\n\npress any key").transform;
		Blink tBlink = Make<Blink>("Blink", 0, 0);
		tBlink.m_fTimer = 0.5f;
		tBlink.m_ObjectToChange = Text("Prompt", 0, 1, "press Select (Space or Enter)").transform;
	}

	static void BuildGame()
	{
		Make<Inputs>("Inputs", 0, 0);

		GameStateManager tState = Make<GameStateManager>("GameStateManager", 0, 0);
		tState.m_eMenuPause = Text("Pause", 8, 3, "PAUSE: Escape to resume").transform;
		tState.m_eGameOverScreen = Text("Game over", 8, 2, "GAME OVER: Enter to restart").transform;
		tState.m_MusicAudioSource = tState.gameObject.AddComponent<AudioSource>();
		tState.m_MusicAudioSource.Play();

		// One prefab per colour in BrickType order, outside the drawn area.
		string[] tColours = { "Red", "Blue", "Yellow", "Green", "Sand" };
		DrawManager tDraw = Make<DrawManager>("DrawManager", 0, 0);
		tDraw.m_fBlocSize = 1.0f;
		tDraw.m_tWorldPosition = new Vector3(0, 0, 0);
		tDraw.m_tGameModels = new Transform[tColours.Length];
		tDraw.m_tNormalMaterials = new Material[tColours.Length];
		tDraw.m_tBlindMaterials = new Material[tColours.Length];
		for(int i = 0; i < tColours.Length; ++i)
		{
			tDraw.m_tNormalMaterials[i] = new Material { name = tColours[i] };
			// The blind yellow and green read in lower case.
			tDraw.m_tBlindMaterials[i] = (GlobalVars.BrickType)i == GlobalVars.BrickType.YELLOW || (GlobalVars.BrickType)i == GlobalVars.BrickType.GREEN ? new Material { name = tColours[i].ToLower() + " (blind)" } : tDraw.m_tNormalMaterials[i];
			// At x -100 the model falls left of column 0 and is never drawn.
			Renderer tModel = Make<Renderer>(tColours[i], -100, -100);
			tModel.material = tDraw.m_tNormalMaterials[i];
			SpriteExplode tExplode = tModel.gameObject.AddComponent<SpriteExplode>();
			tExplode.endScaleFactor = 0.0f;
			tExplode.ScaleSpeed = 10.0f;
			tExplode.lifetime = 0.3f;
			tDraw.m_tGameModels[i] = tModel.transform;
		}

		CharacterManager tCharacters = Make<CharacterManager>("CharacterManager", 0, 0);
		// x 45 is right of the last drawn column, x 37, so an offstage sprite is not shown.
		tCharacters.m_tOutPos = new GameObject("Out").transform;
		tCharacters.m_tOutPos.position = new Vector3(45, 7, 0);
		Transform tSlot = new GameObject("Stage").transform;
		tSlot.position = new Vector3(8, 7, 0);
		tCharacters.m_RestTime = 5.0f;
		string[] tNames = { "Le Chinois", "La Fille", "Le Daltonien", "Le Vieux" };
		tCharacters.characterSet = new CharacterManager.CharacterData[tNames.Length];
		for(int i = 0; i < tNames.Length; ++i)
		{
			GameObject tSprite = Make<GUITexture>(tNames[i], 45, 7).gameObject;
			// The cast ties entry i to enum value i, so tNames is in that enum's order. All
			// characters share the one stage slot at (8, 7).
			tCharacters.characterSet[i] = new CharacterManager.CharacterData
			{
				m_eCharacterName = (CharacterManager.CHARACTER_NAME)i,
				m_tCharPos = tSlot,
				m_CharSprite = tSprite,
				m_EnterSound = tSprite.AddComponent<AudioSource>(),
				m_GOSound = tSprite.AddComponent<AudioSource>(),
				m_ComboSound = new AudioSource[] { tSprite.AddComponent<AudioSource>(), tSprite.AddComponent<AudioSource>(), tSprite.AddComponent<AudioSource>() }
			};
		}

		MainBoard tBoard = Make<MainBoard>("MainBoard", 0, 0);
		tCharacters.m_tBoard = tBoard;
		tBoard.m_fBaseMovmentSpeed = 10.0f;
		tBoard.m_fBaseFallSpeed = 4.0f;
		tBoard.m_fBasePointsRatio = 1.0f;
		tBoard.m_fBaseSpawnInterval = 2.0f;
		tBoard.m_iBasePointsPerBlock = 100;
		tBoard.m_tTheSwitcher = new MainBoard.Switcher { m_tSelectorSpeed = 10.0f, m_aSlide = tBoard.gameObject.AddComponent<AudioSource>() };
		// The test expects a score of 1300, one step of 1000, to raise the multiplier from 1 to
		// 1.25.
		tBoard.m_tSpeedManager = new MainBoard.SpeedManager { m_fMaxFallSpeed = 10.0f, m_speedMultiplierStep = 0.25f, m_fBlockAppearTimeIncrement = 0.5f, m_minBlocAppearDelay = 0.75f, m_iScoreStep = 1000 };
		tBoard.m_ScoreText = Text("Score", 8, 13, "");
		tBoard.m_MultiplicatorText = Text("Multiplicator", 8, 12, "");
		tBoard.m_aExplode = tBoard.gameObject.AddComponent<AudioSource>();

		// The grid draws the first letter of the material name, ">", at column 1, just left of
		// board column x 0.
		Make<Renderer>("Selector", -1, 0).material = new Material { name = ">" };
	}

	/// <summary>
	/// The GameObject constructor adds the Transform first and registers the object with the
	/// engine. The returned component is therefore never the first one, and the position is already
	/// set before it is attached.
	/// </summary>
	static T Make<T>(string sName, float x, float y) where T : Component, new()
	{
		GameObject tObject = new GameObject(sName);
		tObject.transform.position = new Vector3(x, y, 0);
		return tObject.AddComponent<T>();
	}

	/// <summary>
	/// The grid draws a TextMesh one line per row downward from its position and strips tags, so
	/// "&lt;b&gt;50&lt;/b&gt;" shows as "50".
	/// </summary>
	static TextMesh Text(string sName, float x, float y, string sText)
	{
		TextMesh tText = Make<TextMesh>(sName, x, y);
		tText.text = sText;
		return tText;
	}
}
