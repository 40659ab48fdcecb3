/// <summary>
/// Tile shapes, which match CollisionType.
/// </summary>
public enum TileType{Box,Sphere,Halfcube,Cylinder,Capsule}
