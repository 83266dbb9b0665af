/// <summary>
/// Number bases by name; the value is the base.
/// </summary>
public enum NumberBases
{
	Binary = 2,
	Octal = 8,
	Decimal = 10,
	Hexadecimal = 16
}
