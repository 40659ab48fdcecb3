/*
 * A static registry of Tiles whose onOff methods are all called by onOff. The list is created on
 * the first registration and dropped by killAllContents. After that, onOff does nothing until a
 * tile registers again.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnOffMoveAdministrator
{
	private static List<Tile> administratedTiles;

	private static void init () {
		administratedTiles = new List<Tile> ();
	}

	public static void registerTile (Tile tile) {
		if (administratedTiles==null) {
			init ();
		}
		administratedTiles.Add (tile);
		Debug.Log ("numberOfAdministratedTiles: "+administratedTiles.Count); 
		// This scans all pairs and logs when the same tile is registered twice. Duplicates are
		// still kept.
		for (int i=0;i<administratedTiles.Count;i++) {
			for (int j=i+1;j<administratedTiles.Count;j++) {
				if (administratedTiles[i]==administratedTiles[j]) {
					Debug.Log ("WTF");
				}
			}
		}
	}

	public static void killAllContents () {
		administratedTiles = null;
	}


	public static void onOff () {
		if (administratedTiles!=null) {
			for (int i=0;i<administratedTiles.Count;i++) {
				administratedTiles [i].onOff ();
			}
		}
	}
}
