// The builders of the endings and credits (J33) levels.
using UnityEngine;

public static partial class Levels
{
	static void Ending()
	{
		Common();
	}

	static void Credits()
	{
		Common();
	}
}
