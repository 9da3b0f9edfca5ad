/// <summary>
/// Four ways to move across an off-mesh link, from Teleport at 0 to Curve at 3.
/// </summary>
public enum OffMeshLinkMoveMethod
{
	Teleport,
	NormalSpeed,
	Parabola,
	Curve,
}
