/// <summary>
/// Signal handler taking no arguments, unlike SignalHandler, which receives the signal string.
/// </summary>
public delegate void BetaSignalHandler();
