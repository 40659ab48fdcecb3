using UnityEngine;

/// <summary>
/// The panel with the number of nonos available for puzzles (overlay digits of type availableNonos);
/// NonoPuzzleStarter informs it while the player is in range.
/// </summary>
public class AvailableNonosUI : UIHider
{
    public static new AvailableNonosUI instance;

    // Use this for initialization
    void Start()
    {
        instance = this;
        init();
    }
}
