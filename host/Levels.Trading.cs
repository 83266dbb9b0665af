// The builders of the trading game (J36) levels.
using UnityEngine;

public static partial class Levels
{
	static void TradingMiniGame()
	{
		Common();
	}
}
