using System;
using System.Numerics;

/// <summary>
/// Converts numbers written as strings from one base to another, each base written with the
/// digits of a numbering scheme.
/// </summary>
public class Converter
{
	readonly int fromBase;
	readonly NumberingSchemes fromScheme;
	readonly int toBase;
	readonly NumberingSchemes toScheme;

	Converter(int fromBase, NumberingSchemes fromScheme, int toBase, NumberingSchemes toScheme)
	{
		this.fromBase = fromBase;
		this.fromScheme = fromScheme;
		this.toBase = toBase;
		this.toScheme = toScheme;
	}

	public static Converter Create(int fromBase, NumberingSchemes fromScheme, NumberBases toBase, NumberingSchemes toScheme)
	{
		return new Converter(fromBase, fromScheme, (int)toBase, toScheme);
	}

	public static string Convert(NumberBases fromBase, NumberingSchemes fromScheme, int toBase, NumberingSchemes toScheme, string value)
	{
		return new Converter((int)fromBase, fromScheme, toBase, toScheme).Convert(value);
	}

	public static string GetCharactersForNumberingScheme(NumberingSchemes scheme)
	{
		return "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
	}

	/// <summary>
	/// The value, written in the source base, written in the target base (no leading zeroes).
	/// </summary>
	public string Convert(string value)
	{
		string fromDigits = GetCharactersForNumberingScheme(fromScheme);
		string toDigits = GetCharactersForNumberingScheme(toScheme);
		if (fromBase < 2 || toBase < 2 || fromBase > fromDigits.Length || toBase > toDigits.Length)
			throw new ArgumentException("Unsupported base");
		BigInteger number = BigInteger.Zero;
		foreach (char ch in value.ToUpperInvariant())
		{
			int digit = fromDigits.IndexOf(ch);
			if (digit < 0 || digit >= fromBase)
				throw new FormatException("'" + ch + "' is not a digit of base " + fromBase);
			number = number * fromBase + digit;
		}
		if (number.IsZero)
			return toDigits.Substring(0, 1);
		string result = string.Empty;
		while (number > 0)
		{
			result = toDigits[(int)(number % toBase)] + result;
			number /= toBase;
		}
		return result;
	}
}
