/*
 * Exercises the menu and game scenes end to end through Play, which loads a scene by index and
 * steps frames of a thirtieth of a second, with at most one key per frame. Each test reloads its
 * scene, so the previous test's objects are killed before the builder runs. Tests that place
 * blocks by hand first set a spawn interval of 1000 seconds, far longer than the few seconds of
 * frames they run, and then read cells, models, texts and private fields back. Play.Load resets
 * timeScale to 1 because pause and game over leave it at 0.
 */
using UnityEngine;
using Xunit;
using static GlobalVars;

// One short test a job of the game, through the scenes that the player builds.
public class JobTests
{
	/// <summary>
	/// Looked up on every use, since each load kills the old objects and builds new ones.
	/// GameObject.Find returns active objects only.
	/// </summary>
	static MainMenuManager Menu
	{
		get { return Play.Find<MainMenuManager>("MainMenuManager"); }
	}

	[Fact]
	public void UpAndDownMoveTheMenuSelectorWithWrapping()
	{
		// Load has already run the first frame with the Starts, so the first press reaches a
		// started menu.
		Play.Load(0);
		Play.Press(KeyCode.DownArrow);
		Assert.True(Menu.m_CreditHightlight.enabled);
		Assert.False(Menu.m_PlayhightLight.enabled);
		Assert.True(Menu.m_buttonClickSound.isPlaying);
		Play.Press(KeyCode.UpArrow);
		Assert.True(Menu.m_PlayhightLight.enabled);
		Assert.False(Menu.m_CreditHightlight.enabled);
	}

	[Fact]
	public void SelectOnCreditsShowsThePanelAndAKeyClosesIt()
	{
		Play.Load(0);
		// Up from Play wraps round to Credits, so Space then selects Credits.
		Play.Press(KeyCode.UpArrow);
		Play.Press(KeyCode.Space);
		Assert.True(Menu.m_CreditPanel.enabled);
		Assert.False(Menu.m_PlayhightLight.enabled || Menu.m_CreditHightlight.enabled);
		// Backspace is the Back button's only key.
		Play.Press(KeyCode.Backspace);
		Assert.False(Menu.m_CreditPanel.enabled);
		Assert.True(Menu.m_PlayhightLight.enabled);
		Assert.False(Menu.m_CreditHightlight.enabled);
	}

	[Fact]
	public void SelectOnPlayShowsHowToPlayAndAKeyLoadsTheGame()
	{
		Play.Load(0);
		Play.Press(KeyCode.Space);
		Assert.False(Menu.m_Title.gameObject.activeSelf);
		Assert.True(Menu.m_SplashScreen.gameObject.activeSelf);
		// KeyCode.None still counts for anyKeyDown, because the frame's key set holds one entry.
		Play.Press(KeyCode.None);
		// The load is requested inside the key frame, so it completes at that frame's end, before
		// this check.
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.NotNull(MainBoard.m_tMainBoard);
	}

	[Fact]
	public void PatternsSpawnInTheTopRowsAndFallUntilTheyLand()
	{
		Play.Load(1);
		Play.Frames(95);
		Block[] tSpawned = System.Array.FindAll(Play.Board.m_eBoard, tBlock => tBlock.GetBlockType() != BrickType.EMPTY);
		// 2 to 4 blocks, less those that a pattern started in the last column puts past it.
		Assert.InRange(tSpawned.Length, 1, 4);
		Assert.All(tSpawned, tBlock => Assert.InRange(tBlock.m_TargetPos.y, 11, 13));
		MainBoard.SetSpawnInterval(1000.0f);
		// Ten seconds of frames let every block land, in row 0 or 1, with its model at its cell's
		// y.
		Play.Frames(300);
		foreach(Block tBlock in Play.Board.m_eBoard)
		{
			if(tBlock.GetBlockType() != BrickType.EMPTY)
			{
				Assert.True(tBlock.m_bHaveLanded);
				Assert.InRange(tBlock.m_Pos.y, 0, 1);
				Assert.Equal(tBlock.m_Pos.y, tBlock.m_Model.position.y);
			}
		}
		Play.Load(1);
		MainBoard.SetSpawnInterval(1000.0f);
		// A pattern that runs past the right column leaves its extra blocks out.
		Play.Board.SpawnRandomPattern(3, 5);
		Assert.Equal(BrickType.EMPTY, Play.Cell(0, 13).GetBlockType());
		// With blocks of two units, a block falls cell by cell onto the one below, drawn at its cell.
		DrawManager.m_tDrawManager.m_fBlocSize = 2.0f;
		Play.Place(2, 0, BrickType.BLUE);
		Play.Place(2, 3, BrickType.RED);
		Play.Frames(60);
		Assert.Equal(BrickType.RED, Play.Cell(2, 1).GetBlockType());
		// Column 2 at two units a cell gives x 4, and row 1 gives y 2, from a world position of 0.
		Assert.Equal(4.0f, Play.Cell(2, 1).m_Model.position.x);
		Assert.Equal(2.0f, Play.Cell(2, 1).m_Model.position.y);
	}

	[Fact]
	public void UpAndDownMoveTheSelectorOverTheStackedRowsWithWrapping()
	{
		Play.Load(1);
		MainBoard.SetSpawnInterval(1000.0f);
		Play.Place(0, 0, BrickType.RED);
		Play.Place(0, 1, BrickType.BLUE);
		Play.Place(0, 2, BrickType.RED);
		Transform tSelector = GameObject.Find("Selector").transform;
		// Down from row 0 wraps to the top stacked row, 2. Sixty frames let the selector glide
		// there.
		Play.Press(KeyCode.DownArrow, 60);
		Assert.Equal(2.0f, tSelector.position.y, 0.01f);
		Play.Press(KeyCode.UpArrow, 60);
		Assert.Equal(0.0f, tSelector.position.y, 0.01f);
	}

	[Fact]
	public void LeftSlidesTheSelectedRowWhenNoneOfItsBlocksMoves()
	{
		Play.Load(1);
		MainBoard.SetSpawnInterval(1000.0f);
		Play.PlaceRow(0, BrickType.RED, BrickType.BLUE);
		// One frame lets the placed blocks settle before the slide.
		Play.Frames(1);
		Play.Press(KeyCode.LeftArrow);
		Assert.True(Play.Board.m_tTheSwitcher.m_aSlide.isPlaying);
		// The row is still gliding, so a second slide is refused.
		Play.Press(KeyCode.RightArrow);
		// One left slide moved blue to column 0 and wrapped red round to column 5.
		Assert.Equal(BrickType.BLUE, Play.Cell(0, 0).GetBlockType());
		Assert.Equal(BrickType.RED, Play.Cell(5, 0).GetBlockType());
		Play.Frames(60);
		Assert.Equal(5.0f, Play.Cell(5, 0).m_Model.position.x);
		Assert.Equal(0.0f, Play.Cell(0, 0).m_Model.position.x);
	}

	[Fact]
	public void AGroupOfFourExplodesAndScores()
	{
		Play.Load(1);
		MainBoard.SetSpawnInterval(1000.0f);
		// A model that barely grows stays until its block explodes.
		DrawManager.m_tDrawManager.m_tGameModels[(int)BrickType.RED].GetComponent<SpriteExplode>().endScaleFactor = 1.05f;
		Play.PlaceRow(0, BrickType.RED, BrickType.RED, BrickType.RED);
		Play.Frames(1);
		Transform tModel = Play.Cell(0, 0).m_Model;
		// This uses the overloaded !=, unlike Assert.NotNull, so the later == null sees the
		// model's destruction even though the reference remains.
		Assert.True(tModel != null);
		Play.Place(3, 0, BrickType.RED);
		Play.Frames(1);
		Assert.Equal(BrickType.EMPTY, Play.Cell(0, 0).GetBlockType());
		Assert.True(Play.Board.m_aExplode.isPlaying);
		Assert.Equal("<b>50</b>", Play.Board.m_ScoreText.text);
		Assert.Equal("<b>x2 </b>", Play.Board.m_MultiplicatorText.text);
		Play.Frames(15);
		Assert.True(tModel == null);
	}

	[Fact]
	public void AScoreAboveTheStepSpeedsUpTheFall()
	{
		Play.Load(1);
		MainBoard.SetSpawnInterval(1000.0f);
		// Nine blocks score (5 * 5 * 50 + 50) = 1300, more than the step of 1000.
		Play.PlaceRow(0, BrickType.SAND, BrickType.SAND, BrickType.SAND, BrickType.SAND, BrickType.SAND, BrickType.SAND);
		Play.PlaceRow(1, BrickType.SAND, BrickType.SAND, BrickType.SAND);
		Play.Frames(1);
		// One step of 0.25 above the starting multiplier of 1.
		Assert.Equal(1.25f, Play.Board.m_tSpeedManager.m_fGlobalSpeedMultiplier);
		// Le Chinois falls at 2 cells a second, times 1.25, and never faster than 10.
		Play.Place(0, 13, BrickType.RED);
		Play.Frames(1);
		// An exact tenth of a second: 2 × 1.25 × 0.1 = 0.25 cell, from 13 down to 12.75.
		Engine.Frame(0.1f);
		Assert.Equal(13.0f - 0.25f, Play.Cell(0, 12).m_Pos.y, 0.001f);
		Play.Board.m_tSpeedManager.m_fGlobalSpeedMultiplier = 100.0f;
		// At the cap of 10: 10 × 0.05 = 0.5 cell, from 12.75 down to 12.25.
		Engine.Frame(0.05f);
		Assert.Equal(12.75f - 0.5f, Play.Cell(0, 12).m_Pos.y, 0.001f);
	}

	[Fact]
	public void QSwitchesToThePreviousCharacterAndItsPassive()
	{
		Play.Load(1);
		CharacterManager tCharacters = CharacterManager.m_Instance;
		// The first character starts at 50 points per block, half the base 100.
		Assert.Equal(50, Play.Field<int>(typeof(MainBoard), "m_iPointsPerBlock"));
		// Q from index 0 wraps to index 3. Thirty frames let the new sprite glide to the stage at
		// x 8 and the old one out to x 45.
		Play.Press(KeyCode.Q, 30);
		// Le Vieux keeps the base values.
		Assert.Equal(4.0f, Play.Field<float>(typeof(MainBoard), "m_fFallSpeed"));
		Assert.Equal(100, Play.Field<int>(typeof(MainBoard), "m_iPointsPerBlock"));
		Assert.Equal(2.0f, Play.Field<float>(typeof(MainBoard), "m_fSpawnInterval"));
		Assert.True(tCharacters.characterSet[3].m_EnterSound.isPlaying);
		Assert.True(tCharacters.characterSet[0].m_bIsResting);
		Assert.Equal(8.0f, tCharacters.characterSet[3].m_CharSprite.transform.position.x, 0.1f);
		Assert.Equal(45.0f, tCharacters.characterSet[0].m_CharSprite.transform.position.x, 0.1f);
		Play.Press(KeyCode.Q);
		// Two more Q presses reach index 1, whose passive gives fall speed 6, 200 points per block
		// and a spawn interval of 1.5.
		Play.Press(KeyCode.Q, 30);
		Assert.Equal(6.0f, Play.Field<float>(typeof(MainBoard), "m_fFallSpeed"));
		Assert.Equal(200, Play.Field<int>(typeof(MainBoard), "m_iPointsPerBlock"));
		Assert.Equal(1.5f, Play.Field<float>(typeof(MainBoard), "m_fSpawnInterval"));
		Assert.Equal(45.0f, tCharacters.characterSet[3].m_CharSprite.transform.position.x, 0.1f);
	}

	[Fact]
	public void LeDaltonienSeesYellowAndGreenAsOneColour()
	{
		Play.Load(1);
		MainBoard.SetSpawnInterval(1000.0f);
		// Eight yellow and green in a checker, that no normal check joins, and a lone yellow.
		Play.PlaceRow(0, BrickType.YELLOW, BrickType.GREEN, BrickType.YELLOW, BrickType.GREEN, BrickType.SAND, BrickType.YELLOW);
		Play.PlaceRow(1, BrickType.GREEN, BrickType.YELLOW, BrickType.GREEN, BrickType.YELLOW);
		Play.Frames(1);
		Play.Press(KeyCode.Q);
		// Two Q presses from index 0 reach index 2. The checker explodes, while the lone yellow,
		// cut off by sand, stays.
		Play.Press(KeyCode.Q);
		Assert.Equal(BrickType.EMPTY, Play.Cell(0, 0).GetBlockType());
		Assert.Equal("<b>100</b>", Play.Board.m_ScoreText.text);
		Assert.Equal("yellow (blind)", Play.Cell(5, 0).m_Model.renderer.material.name);
		// A third Q leaves index 2, and the normal material returns.
		Play.Press(KeyCode.Q);
		Assert.Equal("Yellow", Play.Cell(5, 0).m_Model.renderer.material.name);
	}

	[Fact]
	public void EscapePausesAndReturnResumes()
	{
		Play.Load(1);
		GameStateManager tState = GameStateManager.m_Instance;
		// Escape is the Start button's only key.
		Play.Press(KeyCode.Escape);
		Assert.Equal(GAME_STATE.PAUSE, tState.m_eGameState);
		Assert.Equal(0.0f, Time.timeScale);
		Assert.True(tState.m_eMenuPause.gameObject.activeSelf);
		Assert.False(tState.m_MusicAudioSource.isPlaying);
		// Return is Select's second positive key.
		Play.Press(KeyCode.Return);
		Assert.Equal(GAME_STATE.RUN, tState.m_eGameState);
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(tState.m_eMenuPause.gameObject.activeSelf);
		Assert.True(tState.m_MusicAudioSource.isPlaying);
	}

	[Fact]
	public void ASpawnOntoAnOccupiedCellEndsTheGameAndEnterRestarts()
	{
		Play.Load(1);
		// E moves to the next character, index 1, whose game-over sound is checked below.
		Play.Press(KeyCode.E);
		CharacterManager.CharacterData tFille = CharacterManager.m_Instance.characterSet[1];
		Play.Place(0, 0, BrickType.RED);
		Play.Place(0, 0, BrickType.BLUE);
		Play.Frames(1);
		GameStateManager tState = GameStateManager.m_Instance;
		Assert.Equal(GAME_STATE.GAME_OVER, tState.m_eGameState);
		Assert.True(tState.m_eGameOverScreen.gameObject.activeSelf);
		Assert.True(tFille.m_GOSound.isPlaying);
		Assert.False(tState.m_MusicAudioSource.isPlaying);
		Assert.Equal(0.0f, Time.timeScale);
		Play.Press(KeyCode.Return);
		// Uses the bool conversion. After Return reloads the scene the old manager is destroyed,
		// and m_Instance is the new one.
		Assert.False(tState);
		Assert.Equal(GAME_STATE.RUN, GameStateManager.m_Instance.m_eGameState);
		Assert.Equal(1.0f, Time.timeScale);
		// Fall speed 2 is the first character's value again, since the restart rebuilds the scene.
		Assert.Equal(2.0f, Play.Field<float>(typeof(MainBoard), "m_fFallSpeed"));
		Assert.Equal(BrickType.EMPTY, Play.Cell(0, 0).GetBlockType());
	}

	[Fact]
	public void BlinkTogglesItsTargetEveryTimerPeriod()
	{
		Play.Load(0);
		Blink tBlink = Play.Find<Blink>("Blink");
		GameObject tPrompt = tBlink.m_ObjectToChange.gameObject;
		// Exact durations: 0.3 s stays under the 0.5 s period, and 0.6 s passes it.
		Engine.Frame(0.3f);
		Assert.True(tPrompt.activeSelf);
		Engine.Frame(0.3f);
		Assert.False(tPrompt.activeSelf);
		// With a period of 0 the prompt flips every frame.
		tBlink.m_fTimer = 0.0f;
		Play.Frames(1);
		Assert.True(tPrompt.activeSelf);
		Play.Frames(1);
		Assert.False(tPrompt.activeSelf);
	}
}
