/// <summary>
/// Holds nine move flags and copies them to and from GameManager's save, using slot indices 0 to 8.
/// initFromSave reads each slot into its field and saveMoves writes each field back to the same
/// slot. The two methods must keep the same index-to-field mapping. If one is reordered without the
/// other, a save and reload would put values into the wrong moves.
/// </summary>
public class AvailableMoveSet
{
    public bool stomp;
    public bool run;
    public bool fly;
    public bool jumpingpad;
    public bool runOnWalls;
    public bool sidestep;
    public bool switchplatformonoff;
    public bool grind;
    public bool walljump;

    public void initFromSave()
    {
        stomp = GameManager.instance.getMoveFromSave(0);
        run = GameManager.instance.getMoveFromSave(1);
        fly = GameManager.instance.getMoveFromSave(2);
        jumpingpad = GameManager.instance.getMoveFromSave(3);
        runOnWalls = GameManager.instance.getMoveFromSave(4);
        sidestep = GameManager.instance.getMoveFromSave(5);
        switchplatformonoff = GameManager.instance.getMoveFromSave(6);
        grind = GameManager.instance.getMoveFromSave(7);
        walljump = GameManager.instance.getMoveFromSave(8);
    }

    public void saveMoves()
    {
        GameManager.instance.setMoveInSave(0, stomp);
        GameManager.instance.setMoveInSave(1, run);
        GameManager.instance.setMoveInSave(2, fly);
        GameManager.instance.setMoveInSave(3, jumpingpad);
        GameManager.instance.setMoveInSave(4, runOnWalls);
        GameManager.instance.setMoveInSave(5, sidestep);
        GameManager.instance.setMoveInSave(6, switchplatformonoff);
        GameManager.instance.setMoveInSave(7, grind);
        GameManager.instance.setMoveInSave(8, walljump);
    }
}
