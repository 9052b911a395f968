using Xunit;

// The rules that the jobs rest on, tested on the scripts' own classes.
public class RuleTests
{
	[Fact]
	public void SpeedRisesOnlyOnceTheScoreIsMoreThanAStepAboveTheLastSpeedUp()
	{
		MainBoard.SpeedManager tSpeed = new MainBoard.SpeedManager { m_iScoreStep = 1000 };
		tSpeed.Init();
		tSpeed.m_iScoreAtLastSpeedUp = 500;
		Assert.False(tSpeed.NeedToUpdateSpeed(1500));
		Assert.True(tSpeed.NeedToUpdateSpeed(1501));
	}
}
