/// <summary>
/// How a BezierPath joint keeps its two handles together: Free leaves them alone, Aligned keeps
/// them on one line (each keeps its own length), Mirrored also gives them the same length.
/// </summary>
public enum BezierControlPointMode
{
	Free,
	Aligned,
	Mirrored
}
