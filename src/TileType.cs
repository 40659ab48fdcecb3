/// <summary>
/// Tile shapes. All but Cube share their names with CollisionType; a Cube's collider is a CollisionType.Box.
/// </summary>
public enum TileType{Cube,Sphere,Halfcube,Cylinder,Capsule}
