/// <summary>
/// The columns of the profiler's report.
/// </summary>
public enum Columns
{
	TIME,
	NAME,
	LINES,
	TAG
}
