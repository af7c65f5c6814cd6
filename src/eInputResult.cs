/// <summary>
/// Grade of one gear tap, from the widest band (ok) to the narrowest (crazy).
/// </summary>
public enum eInputResult
{
    kError,
    kOk,
    kGood,
    kPerfect,
    kCrazy,
}
