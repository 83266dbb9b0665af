// The builders of the sailing game (J34-J35) levels.
using UnityEngine;

public static partial class Levels
{
	static void SailingMiniGame()
	{
		Common();
	}
}
