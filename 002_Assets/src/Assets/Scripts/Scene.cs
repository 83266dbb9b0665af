/// <summary>
/// The game's levels: the name of each is the level's name in the build settings.
/// </summary>
public enum Scene
{
	None,
	Menu,
	Lindisfarne,
	Lindisfarne_Church,
	Village,
	Village_ChiefsHut,
	VillageNight,
	VillageWinter,
	English_Beach,
	Prison_Break,
	Dannevirke,
	Sailing_Mini_Game,
	Trading_Mini_Game,
	Fighting_Mini_Game_Training_Tjorvi,
	Fighting_Mini_Game_Training_Olaf,
	Fighting_Mini_Game_Village,
	Fighting_Mini_Game_Dannevirke,
	Fighting_Mini_Game_Finale,
	Ending_Aesir,
	Ending_Christianity,
	Credits,
	Magnus,
	ConversationTest
}
