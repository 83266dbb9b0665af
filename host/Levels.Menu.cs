// The builders of the menu (J06-J09) levels.
using UnityEngine;

public static partial class Levels
{
	static void Menu()
	{
		Common();
	}
}
