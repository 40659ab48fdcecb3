/// <summary>
/// Tile shapes, which match CollisionType.
/// </summary>
public enum TileType{Cube,Sphere,Halfcube,Cylinder,Capsule}
