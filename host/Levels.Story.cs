// The builders of the story levels (Lindisfarne, Village) levels.
using UnityEngine;

public static partial class Levels
{
	static void Lindisfarne()
	{
		Common();
	}

	static void Village()
	{
		Common();
	}
}
