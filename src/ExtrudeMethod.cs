/// <summary>
/// Two extrusion choices, Vertical and MeshNormal, with values 0 and 1.
/// </summary>
public enum ExtrudeMethod
{
    Vertical,
    MeshNormal,
}
