/*
 * Each frame, shows this object's renderer only while the listened tile's active flag is true.
 */
using UnityEngine;

public class VisibleWhenListenedTileActive : MonoBehaviour {
  Renderer renderer;
  public Tile listenedTile;
  void Start( ) {
      renderer = GetComponent<Renderer>( );
  }

  void Update( ) {
    renderer.enabled = listenedTile.active;
  }
}
