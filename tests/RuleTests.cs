/*
 * Tests the board's rules through the Play helper and the scripts' own classes: the speed-up
 * threshold, spawn spacing, row wrapping, stack height, colour-blind matching, chain scoring and
 * character rest. Most tests start with Play.Load(1), then place bricks, advance frames and read
 * the board's fields and texts.
 */
using UnityEngine;
using Xunit;
using static GlobalVars;

// The rules that the jobs rest on, tested on the scripts' own classes in the game scene.
public class RuleTests
{
	[Fact]
	public void SpeedRisesOnlyOnceTheScoreIsMoreThanAStepAboveTheLastSpeedUp()
	{
		MainBoard.SpeedManager tSpeed = new MainBoard.SpeedManager { m_iScoreStep = 1000 };
		tSpeed.Init();
		tSpeed.m_iScoreAtLastSpeedUp = 500;
		// The threshold is 500 + 1000 = 1500, so reaching it exactly gives false and only 1501
		// passes.
		Assert.False(tSpeed.NeedToUpdateSpeed(1500));
		Assert.True(tSpeed.NeedToUpdateSpeed(1501));
	}

	[Fact]
	public void SpawnsNeverComeCloserThanTheMinDelay()
	{
		Play.Load(1);
		Play.Board.m_tSpeedManager.m_fGlobalSpeedMultiplier = 2.0f;
		MainBoard.SetSpawnInterval(0.5f);
		// With the short interval and a speed multiplier of 2, no brick may appear in the first 21
		// frames, and one must appear within the next 3.
		Play.Frames(21);
		Assert.All(Play.Board.m_eBoard, tBlock => Assert.Equal(BrickType.EMPTY, tBlock.GetBlockType()));
		Play.Frames(3);
		Assert.Contains(Play.Board.m_eBoard, tBlock => tBlock.GetBlockType() != BrickType.EMPTY);
	}

	[Fact]
	public void SlideWrapsTheRowInBothDirections()
	{
		Play.Load(1);
		Play.PlaceRow(0, BrickType.RED, BrickType.BLUE, BrickType.YELLOW, BrickType.GREEN, BrickType.SAND, BrickType.RED);
		// RED BLUE YELLOW GREEN SAND RED becomes RED RED BLUE YELLOW GREEN SAND, with the last red
		// wrapping round to column 0.
		Play.Board.Slide(0, Direction.RIGHT);
		Assert.Equal(BrickType.RED, Play.Cell(0, 0).GetBlockType());
		Assert.Equal(BrickType.RED, Play.Cell(1, 0).GetBlockType());
		Assert.Equal(BrickType.SAND, Play.Cell(5, 0).GetBlockType());
		Play.Board.Slide(0, Direction.LEFT);
		// Two left slides then give BLUE YELLOW GREEN SAND RED RED, and the brick that wrapped to
		// column 5 must have that column as its target x.
		Play.Board.Slide(0, Direction.LEFT);
		Assert.Equal(BrickType.BLUE, Play.Cell(0, 0).GetBlockType());
		Assert.Equal(BrickType.RED, Play.Cell(4, 0).GetBlockType());
		Assert.Equal(BrickType.RED, Play.Cell(5, 0).GetBlockType());
		Assert.Equal(5.0f, Play.Cell(5, 0).m_TargetPos.x);
	}

	[Fact]
	public void YMaxIsTheTopStackedRowAndLeavesTheTopRowOutOfReach()
	{
		Play.Load(1);
		Assert.Equal(0, Play.Board.GetYMax());
		for(int y = 0; y < 3; ++y)
		{
			Play.Place(y, y, BrickType.RED);
		}
		Assert.Equal(2, Play.Board.GetYMax());
		for(int y = 3; y < 14; ++y)
		{
			Play.Place(0, y, y % 2 == 0 ? BrickType.RED : BrickType.BLUE);
		}
		// Column 0 now reaches row 13, but 12 is expected, so the top row is not counted.
		Assert.Equal(12, Play.Board.GetYMax());
	}

	[Fact]
	public void OnlyTheBlindCheckJoinsYellowAndGreen()
	{
		Play.Load(1);
		Play.PlaceRow(0, BrickType.YELLOW, BrickType.GREEN, BrickType.YELLOW, BrickType.RED, BrickType.RED, BrickType.BLUE);
		Play.PlaceRow(1, BrickType.EMPTY, BrickType.EMPTY, BrickType.EMPTY, BrickType.YELLOW, BrickType.GREEN);
		int iCpt = 0;
		// The plain check from the yellow at (3,1) counts only itself, since its neighbours are
		// green and red.
		Play.Board.CheckCell(new Vec2(3, 1), BrickType.YELLOW, ref iCpt);
		Assert.Equal(1, iCpt);
		iCpt = 0;
		// The blind check treats yellow and green as one colour, so it joins yellow, green and
		// yellow along row 0.
		Play.Board.CheckCellBlindColor(new Vec2(0, 0), BrickType.YELLOW, ref iCpt);
		Assert.Equal(3, iCpt);
		iCpt = 0;
		Play.Board.CheckCellBlindColor(new Vec2(3, 0), BrickType.RED, ref iCpt);
		Assert.Equal(2, iCpt);
		// The list keeps growing across all three calls, with each cell stored as y * 6 + x, so
		// (3,1) is stored as 9.
		Assert.Equal(new[] { 9, 0, 1, 2, 3, 4 }, Play.Board.m_iCellToDelete.ToArray());
	}

	[Fact]
	public void EachExplosionOfAChainRaisesTheMultiplier()
	{
		Play.Load(1);
		MainBoard.SetSpawnInterval(1000.0f);
		// The blues explode for 50; the reds then fall onto the two on the floor and five explode
		// for ((5 - 4)^2 * 50 + 50) * 2 = 200.
		Play.PlaceRow(0, BrickType.BLUE, BrickType.BLUE, BrickType.BLUE, BrickType.BLUE, BrickType.RED, BrickType.RED);
		Play.PlaceRow(1, BrickType.EMPTY, BrickType.RED, BrickType.RED, BrickType.RED);
		Play.Frames(1);
		Assert.Equal("<b>50</b>", Play.Board.m_ScoreText.text);
		Play.Frames(30);
		// The total is 50 plus 200 from the second explosion, and two explosions take the
		// multiplier to x3.
		Assert.Equal("<b>250</b>", Play.Board.m_ScoreText.text);
		Assert.Equal("<b>x3 </b>", Play.Board.m_MultiplicatorText.text);
		// Dropping a sand brick into row 13 must bring the multiplier back to x1 within one frame.
		Play.Place(0, 13, BrickType.SAND);
		Play.Frames(1);
		Assert.Equal("<b>x1 </b>", Play.Board.m_MultiplicatorText.text);
	}

	[Fact]
	public void ARestingCharacterRefusesASwitchUntilItsRestEnds()
	{
		Play.Load(1);
		CharacterManager tCharacters = CharacterManager.m_Instance;
		Play.Press(KeyCode.E);
		Play.Press(KeyCode.Q);
		// After E, pressing Q must leave index 1, because character 0 is still resting.
		Assert.Equal(1, Play.Field<int>(tCharacters, "m_iCurrentCharacterIndex"));
		// A single frame as long as the rest time ends the rest, so Q then switches back.
		Engine.Frame(tCharacters.m_RestTime);
		Assert.False(tCharacters.characterSet[0].m_bIsResting);
		Play.Press(KeyCode.Q);
		Assert.Equal(0, Play.Field<int>(tCharacters, "m_iCurrentCharacterIndex"));
	}
}
