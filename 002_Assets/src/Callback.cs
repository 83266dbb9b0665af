/// <summary>
/// Callback with no arguments and no result, used by CallbackAction and Notification options.
/// </summary>
public delegate void Callback();
