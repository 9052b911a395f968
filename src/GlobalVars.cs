/*
 * Shared enums: direction steps added to indices, game states, and brick types where negative
 * values mark non-colour cells.
 */
using UnityEngine;

public class GlobalVars {

	public enum Direction
	{
		LEFT = -1,
		RIGHT = 1
	}

	public enum GAME_STATE
	{
		PAUSE = 0,
		RUN,
		GAME_OVER
	}

	public enum BrickType
	{
		BLACK = -4,
		WHITE = -3,
		INVALID = -2,
		EMPTY = -1,
		RED = 0,
		BLUE = 1,
		YELLOW = 2,
		GREEN = 3,
		SAND = 4,
		COLOR_COUNT = SAND - RED + 1
	}
}
