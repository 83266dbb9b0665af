// The builders of the fighting game (J37) levels.
using UnityEngine;

public static partial class Levels
{
	static void FightingMiniGame()
	{
		Common();
	}
}
