// basic object that handles x and y
using UnityEngine;

/// <summary>
/// Integer grid coordinate, unlike the float-based UnityEngine Vector2.
/// </summary>
public class Vec2{

	public int x;
	public int y;

	public Vec2(int X , int Y)
	{
		x = X;
		y = Y;
	}

}
