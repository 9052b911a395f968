using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the scenes that the player registers through the stand-in's frame call.
/// </summary>
static class Play
{
	public const float m_fFrame = 1.0f / 30.0f;

	static Play()
	{
		Player.AddLevels();
	}

	// Loads a scene and runs its first frame, where the Starts run.
	public static void Load(int iLevel)
	{
		Time.timeScale = 1.0f;
		Application.LoadLevel(iLevel);
		Frames(1);
	}

	// Presses the key in one frame, then runs iFrames frames with none.
	public static void Press(KeyCode eKey, int iFrames = 1)
	{
		Engine.Frame(m_fFrame, eKey);
		Frames(iFrames);
	}

	public static void Frames(int iFrames)
	{
		for(int i = 0; i < iFrames; ++i)
		{
			Engine.Frame(m_fFrame);
		}
	}

	public static MainBoard Board
	{
		get { return MainBoard.m_tMainBoard; }
	}

	public static Block Cell(int x, int y)
	{
		return Board.m_eBoard[MainBoard.GetIndexByPos(new Vec2(x, y))];
	}

	public static void Place(int x, int y, GlobalVars.BrickType eType)
	{
		Board.SpawnAndCreateMesh(MainBoard.GetIndexByPos(new Vec2(x, y)), eType);
	}

	// Places a row from the left column on, leaving the EMPTY ones out.
	public static void PlaceRow(int y, params GlobalVars.BrickType[] tTypes)
	{
		for(int x = 0; x < tTypes.Length; ++x)
		{
			if(tTypes[x] != GlobalVars.BrickType.EMPTY)
			{
				Place(x, y, tTypes[x]);
			}
		}
	}

	public static T Find<T>(string sName) where T : Component
	{
		return GameObject.Find(sName).GetComponent<T>();
	}

	// A private field of the scripts, such as MainBoard's current passive values.
	public static T Field<T>(object tOwner, string sName)
	{
		System.Type tType = tOwner as System.Type ?? tOwner.GetType();
		return (T)tType.GetField(sName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).GetValue(tOwner is System.Type ? null : tOwner);
	}
}
