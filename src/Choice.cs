/// <summary>
/// Pairs an answer text with whether it is the correct one.
/// </summary>
public struct Choice {
    public string text { get; set; }
    public bool is_correct { get; set; }
}
