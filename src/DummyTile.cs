using UnityEngine;

//Same as tile, but has no idea. useful for automatic level creation
public class DummyTile : Tile{

}
