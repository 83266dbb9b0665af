/// <summary>
/// The character templates TemplateController holds.
/// </summary>
public enum TemplateID
{
	None,
	Player,
	ErikAdult,
	Sigrid,
	Dagmar,
	Tjorvi,
	Harald,
	Sven,
	CHRISTIAN_VIKING
}
