/// <summary>
/// Raised when an animation or alert has finished playing.
/// </summary>
public delegate void CompleteEventHandler();
