/// <summary>
/// Handler that receives the signal as a string.
/// </summary>
public delegate void SignalHandler(string signal);
