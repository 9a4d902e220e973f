/*
 * Declares the option enums for polygon clipping: boolean operation, fill rule, offset join and
 * end styles, input role, and internal edge direction and side.
 */
namespace ClipperLib
{
	public enum ClipType
	{
		ctIntersection,
		ctUnion,
		ctDifference,
		ctXor
	}
	
	public enum EndType
	{
		etClosedPolygon,
		etClosedLine,
		etOpenButt,
		etOpenSquare,
		etOpenRound
	}
	
	public enum JoinType
	{
		jtSquare,
		jtRound,
		jtMiter
	}
	
	public enum PolyFillType
	{
		pftEvenOdd,
		pftNonZero,
		pftPositive,
		pftNegative
	}
	
	public enum PolyType
	{
		ptSubject,
		ptClip
	}

	enum Direction
	{
		dRightToLeft,
		dLeftToRight
	}
	
	enum EdgeSide { esLeft, esRight };
}
