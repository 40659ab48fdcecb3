/*
 * Runs the game loop around a level: it keeps the list of collision tiles the player is tested
 * against, the 10 × 200 grid of save flags, the pause toggle and a page-by-page text box. Tiles
 * enter through generateMap or registerTile, and LateUpdate copies the list into mapArray whenever
 * newTiles is set; all collision queries then scan that array. Setters on savedata schedule a save
 * that LateUpdate counts down, and finaliseSave packs the grid into bytes and writes them on a
 * worker thread, while loadGame reads a slot file back and unpacks it. Awake must run first, since
 * it sets the singleton, loads the save and fills the counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using System.Threading;

/// <summary>
/// MonoBehaviour singleton; other scripts reach it through instance, which Awake assigns.
/// </summary>
public class GameManager : MonoBehaviour
{

    //----------------- Variablen  ------------------

    //Singleton Instanz zur Verwendung aus anderen Skripten 
    public static GameManager instance;

    public bool killDebugMoveInitialiser = false;

    public static Vector3 specialStartpoint = new Vector3(0, 0, 0);
    [HideInInspector]
    public static float specialStartpointX, specialStartpointY, specialStartpointZ;
    public static bool useSpecialStartpoint = false;

    public static Vector3 specialStartRotation = new Vector3(0, 0, 0);
    [HideInInspector]
    public static float specialStartRotationX, specialStartRotationY, specialStartRotationZ;


    /// <summary>
    /// Pages put here from elsewhere are shown by the next LateUpdate, which then sets the field
    /// back to null.
    /// </summary>
    public static Texture2D[] startEmitText = null;

    /// <summary>
    /// Number put into the save file name; retreiveSaveStateInfo walks it over 1 to 3 and leaves it
    /// at 1.
    /// </summary>
    public static int saveFileNumber = 1;

    //Inspektorreferenzen
    public GameObject TilePrefab;
    public GameObject UserPlayerPrefab, AIPlayerPrefab;
    public Material onoffmaterial;

    // Zähler für die von UserPlayer verwendete Frame-Animations-Abfolge
    public short framecounter = 0;

    // Referenz auf das Spielfigurobjekt
    private UserPlayer userPlayer;
    private UserPlayer player;

    //Nutzung eines Schatten-Pools
    public GameObject[] ShadowPool;
    /// <summary>
    /// Index of the shadow handed out last by getShadowFromPool.
    /// </summary>
    private int shadowPoolCounter = 0;
    /// <summary>
    /// Frames left until a scheduled save is written; 0 means no save is pending.
    /// </summary>
    private int saveCounter = 0;

    public bool pauseMenuSwitch = false;
    /// <summary>
    /// Worker thread of the latest write; finaliseSave joins it before starting the next one.
    /// </summary>
    private Thread saveThread;
    private byte[] saveByteArray;

    private string path;

    //Platzhalter
    public bool demolevel = true;
    public int mapSize = 11;
    public int levelIndex;
    /// <summary>
    /// Array copy of map that the collision queries scan; null until init runs.
    /// </summary>
    private Tile[] mapArray;

    private int currentPlayerIndex;

    /// <summary>
    /// Set true to make the next LateUpdate rebuild mapArray from map.
    /// </summary>
    public bool newTiles = true;
    /*
     * Auflistung aller Kartenteile. Dieses Datenfeld wird am Anfang des Spiels gefüllt, bei Leveln, welche
     * dyanmisch Kartenteile hinzufügen oder bei denen sie per Zufall entstehen etc. kann der Inhalt laufende
     * geandert werden.
     */
    private GamePadScript gamepad;

    /// <summary>
    /// All registered tiles; while filtering is on it holds only the filtered subset, see
    /// initFilter.
    /// </summary>
    private List<Tile> map = new List<Tile>();
    /// <summary>
    /// Spare list that initFilter and deactivateFilter swap with map.
    /// </summary>
    private List<Tile> map2;

    public bool textbox = false;

    private Texture2D[] textboxtext;

    private short updatecounter = 0;

    public AudioSource music;

    private bool debugpause;

    /// <summary>
    /// Row is the level 0 to 9. Columns 0 to 9 are floppies, 10 to 109 nonos, 110 onward jinjos and
    /// switches; row 0 keeps moves at 199 minus the move and config flags at 189 minus the flag,
    /// row 1 keeps the U64 floppy at 199, easy at 198 and blue at 197. Static, so it survives scene
    /// loads.
    /// </summary>
    public static bool[,] savedata;
    /// <summary>
    /// Totals over all levels, filled by adjustCountsToSaveData and raised by the setters when a
    /// flag turns on.
    /// </summary>
    public int totalFloppy = 0, totalNono = 0, availableNonos = 0;


    public GameObject blackscreen;

    /// <summary>
    /// Per-slot counts from retreiveSaveStateInfo, computed once and then returned from here.
    /// </summary>
    private int[] savestateInfo;

    /// <summary>
    /// Set by displayText so that the next LateUpdate returns at once.
    /// </summary>
    private bool waitOneFrame = false;

    public bool noPause = false;

    private bool firstUpdate = true;

    /// <summary>
    /// LateUpdate calls left before Lock.ignoreCinematic is switched off again.
    /// </summary>
    private short ignoreCinematic = 5;

    //----------------- Objektmethoden ------------------

    public Renderer textboxrenderer;

    /// <summary>
    /// Page of textboxtext that is shown right now.
    /// </summary>
    private int textboxpointer;

    private bool debugtextscrollflag;

    /// <summary>
    /// Full tile array kept aside while filtering, so deactivateFilter can put it back.
    /// </summary>
    private Tile[] map2Array;

    private bool filtering;

    // --------- Pooling Methoden -------------

    // Gibt ein Schattenobjekt aus dem ShadowPool zurück.

    public GameObject getShadowFromPool()
    {
        // An empty or missing pool yields null instead of throwing.
        if (ShadowPool == null || ShadowPool.Length == 0)
        {
            return null;
        }
        // The counter is advanced before the read, so with three shadows the calls return 1, 2, 0,
        // 1, and slot 0 comes up only after the first wrap.
        if (++shadowPoolCounter == ShadowPool.Length)
        {
            shadowPoolCounter = 0;
        }
        return ShadowPool[shadowPoolCounter];
    }

    public void saveGame()
    {
        // Each call restarts a 120-frame countdown in LateUpdate, about two seconds at the 60 fps
        // set in Awake, so a burst of changes leads to one write.
        saveCounter = 120;
    }

    public void saveGameImmediately()
    {
        // With no save pending there is nothing to flush; otherwise the countdown is cancelled and
        // the write starts now.
        if (saveCounter == 0)
        {
            return;
        }
        saveCounter = 0;
        finaliseSave();
    }

    private void SavingRoutine()
    {
        Debug.Log("Filepath: " + path);

        // FileMode.Create truncates any existing file. This runs on a worker thread and writes the
        // bytes that finaliseSave took from savedata on the main thread.
        FileStream file = new FileStream(path, FileMode.Create);
        file.Write(saveByteArray, 0, saveByteArray.Length);
        file.Close();
    }

    private void finaliseSave()
    {
        // A save still being written finishes first, so two saves never write the file at once.
        if (saveThread != null) saveThread.Join();
        // Path and bytes live in fields because SavingRoutine takes no arguments, so both must be
        // set before the thread starts.
        path = Application.persistentDataPath + "/ReginaAndMac" + saveFileNumber + ".sav";
        Debug.Log("Saving.");
        saveByteArray = toByteArray(savedata);
        saveThread = new Thread(SavingRoutine);
        saveThread.Start();
    }

    public void loadGame()
    {
        // Same file name scheme as finaliseSave.
        string filePath = Application.persistentDataPath + "/ReginaAndMac" + saveFileNumber + ".sav";

        // A slot without a file starts from an empty grid.
        if (!File.Exists(filePath))
        {
            initSaveData();
            return;
        }
        FileStream file = new FileStream(filePath, FileMode.Open);
        byte[] temp = new byte[file.Length];
        // fromByteArray reads bits 0 to 1999, that is 250 bytes, so a shorter file throws when
        // unpacked; Awake catches that.
        file.Read(temp, 0, (int)file.Length);
        file.Close();
        savedata = fromByteArray(temp);

        // Camera inversion and the perfect-ending flag are set on every load, including the loads
        // in retreiveSaveStateInfo.
        if (CameraScript.instance)
        {
            CameraScript.instance.xInverted = getConfigFlagFromSave(1);
            CameraScript.instance.yInverted = getConfigFlagFromSave(2);
        }
        Credits.perfectEnding = getU64FloppyInSave();
    }

    private byte[] toByteArray(bool[,] data)
    {
        // Rounds the bit count up to whole bytes: 10 × 200 = 2000 bits gives 1999 / 8 + 1 = 250
        // bytes.
        byte[] result = new byte[((data.GetLength(0) * data.GetLength(1) - 1) / 8 + 1)];
        bool[] flat = flatten(data);
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = 0;
            // Bits go in lowest first: flat index 8i + b becomes bit b of byte i, and the length
            // check stops at the last bit when the count is not a multiple of 8.
            for (int b = 0; b < 8 && 8 * i + b < flat.Length; b++)
            {
                result[i] += flat[8 * i + b] ? twopow(b) : (byte)0;
            }
        }
        return result;
    }

    private bool[] flatten(bool[,] data)
    {
        // Row-major order: cell [i, j] lands at i × columns + j, the same order fromByteArray
        // reads back.
        bool[] result = new bool[data.GetLength(0) * data.GetLength(1)];
        for (int i = 0; i < data.GetLength(0); i++)
        {
            for (int j = 0; j < data.GetLength(1); j++)
            {
                result[i * data.GetLength(1) + j] = data[i, j];
            }
        }
        return result;
    }

    /// <summary>
    /// Returns 2 to the power j as a byte by repeated doubling; it holds for j from 0 to 7, as 2^8
    /// wraps to 0, which is logged.
    /// </summary>
    private byte twopow(int j)
    {
        byte result = 1;
        for (int i = j; i > 0; i--)
        {
            result *= 2;
        }
        if (result == 0)
        {
            Debug.Log("Result 0 for input: " + j);
        }
        return result;
    }

    private bool[,] fromByteArray(byte[] source)
    {
        // The grid shape is fixed at 10 × 200 here, matching initSaveData, whatever the file
        // length.
        bool[,] result = new bool[10, 200];
        for (int i = 0; i < result.GetLength(0); i++)
        {
            for (int j = 0; j < result.GetLength(1); j++)
            {
                result[i, j] = getBool(source, (i * result.GetLength(1) + j));
            }
        }
        return result;
    }

    private bool getBool(byte[] source, int index)
    {
        // Byte index / 8 and bit index % 8: bit 1999 is bit 7 of byte 249.
        return getBool(source[index / 8], (index % 8));
    }

    private bool getBool(byte source, int index)
    {
        // For bits 0 to 6 the lower bits are kept with a modulo and then divided down: byte 5
        // (binary 101) with index 2 gives 5 % 8 = 5, 5 / 4 = 1, true; index 1 gives 5 % 4 = 1, 1 /
        // 2 = 0, false. Bit 7 needs no modulo, since dividing by 128 leaves 0 or 1.
        if (index < 7)
        {
            return ((source % twopow(index + 1)) / twopow(index)) == 1;
        }
        return ((source / twopow(index)) == 1);
    }

    /// <summary>
    /// Round trip: sets three cells, saves them to the current slot file, loads it again and logs
    /// every cell that reads back as set.
    /// </summary>
    private void byteArrayTest()
    {
        bool[,] test = new bool[10, 200];
        test[0, 0] = true;
        test[1, 199] = true;
        test[9, 199] = true;
        savedata = test;
        finaliseSave();
        loadGame();
        bool[,] result = savedata;
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 200; j++)
            {
                if (result[i, j])
                {
                    Debug.Log("!SAVETEST! Index i: " + i + ", Index j: " + j);
                }
            }
        }
    }

    /// <summary>
    /// Order matters: instance is set before GamePadScript.init, which reaches this object through
    /// it, and savedata must exist before adjustCountsToSaveData and the moveset read it.
    /// </summary>
    void Awake()
    {
        Cursor.visible = false;
        Screen.SetResolution(1280, 720, true, 60);

        GC.Collect();
        /*
         * Initialisierung der Instanzvariable mit der aktuellen GameManger-Instanz, sowie der Leere-Map-Variable,
         * der Hardware Input und der Framerate.
         */
        instance = this;
        map = new List<Tile>();
        mapArray = null;
        map2 = new List<Tile>();
        Application.targetFrameRate = 60;
        GamePadScript.init();
        gamepad = GamePadScript.instance;
        /*
         * Falls autogenerate auf true, wird bei Start eine aus x*x Feldern bestehende Spiellandschaft mit einem
         * darauf stehenden Spielobjekt erzeugt.
         *
         * In jedem Fall ist strikt sicherzustellen, dass die Methode init() die Datenstruktur Map mit sämtlichen
         * Plattformen füllt. Idealerweise wird die Methode per SerializationFile entweder komplett "übernommen" oder
         * mit einer Reader-Methode gefüllt.
         */

        if (demolevel)
        {
            generateMap();
        }
        // Any failure while loading falls back to an empty grid, unless a grid from an earlier
        // scene is still held in the static field.
        try
        {
            loadGame();
        }
        catch (Exception)
        {
            if (savedata == null)
                initSaveData();
        }
        adjustCountsToSaveData();
        if (UserPlayer.instance != null)
        {
            UserPlayer.instance.moveset.initFromSave();
        }
        // Cinematic locks are ignored until five LateUpdates have counted ignoreCinematic down.
        Lock.ignoreCinematic = true;
        ignoreCinematic = 5;
        if (killDebugMoveInitialiser)
        {
            DebugMoveInitialiser.mute = true;
        }
    }

    private void init()
    {
        // Called from LateUpdate and initFilter when needed; tiles registered later stay out of
        // collision checks until newTiles is set again.
        mapArray = map.ToArray();
        newTiles = false;
    }

    public bool pauseButton()
    {
        // The P key reports true only on its first frame held, as debugpause blocks repeats until
        // release; otherwise the down event of the start button decides.
        if (!debugpause && Input.GetKey(KeyCode.P))
        {
            debugpause = true;
            return true;
        }
        if (!Input.GetKey(KeyCode.P))
        {
            debugpause = false;
        }
        return Input.GetButtonDown("start");
    }

    public void initSaveData()
    {
        // All 2000 flags start false.
        savedata = new bool[10, 200];
    }

    private void adjustCountsToSaveData()
    {
        // Only the level counters are reset here; totalFloppy and totalNono are added to from the
        // values they already hold.
        NonoBlock.collectedNonos = Floppy.collectedFloppies = 0;
        for (int i = 0; i < 10; i++)
        {
            if (getFloppyFromSave(levelIndex, i))
            {
                Floppy.collectedFloppies++;
            }
        }
        for (int i = 0; i < 100; i++)
        {
            if (getNonoFromSave(levelIndex, i))
            {
                NonoBlock.collectedNonos++;
            }
        }
        // The totals cover every level 0 to 9 plus the single U64 floppy in row 1.
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                if (getFloppyFromSave(i, j))
                {
                    totalFloppy++;
                }
            }
            for (int j = 0; j < 100; j++)
            {
                if (getNonoFromSave(i, j))
                {
                    totalNono++;
                }
            }
        }
        if (getU64FloppyInSave())
        {
            totalFloppy++;
        }
        availableNonos = totalNono;
    }

    public bool getFloppyFromSave(int level, int floppy)
    {
        // Levels above 9 have no row in the grid and read as not collected.
        if (level > 9) return false;
        return savedata[level, floppy];
    }

    public bool getNonoFromSave(int level, int nono)
    {
        if (level > 9) return false;
        // Nonos come after the ten floppy columns, so nono n of a level is column 10 + n.
        return savedata[level, 10 + nono];
    }

    public int getNonoNumberFromSave(int level)
    {
        if (level > 9) return 0;
        int rueck = 0;
        for (int i = 0; i < 100; i++)
        {
            if (getNonoFromSave(level, i))
            {
                rueck++;
            }
        }
        return rueck;
    }

    public int getFloppyNumberFromSave(int level)
    {
        if (level > 9) return 0;
        int rueck = 0;
        for (int i = 0; i < 10; i++)
        {
            if (getFloppyFromSave(level, i))
            {
                rueck++;
            }
        }
        return rueck;
    }

    public bool getJinjoFromSave(int level, int jinjo)
    {
        if (level > 9)
            return false;
        // Jinjo n is column 110 + n of the level's row.
        return savedata[level, 110 + jinjo];
    }

    /// <summary>
    /// Same lookup for the level in levelIndex.
    /// </summary>
    public bool getJinjoFromSave(int jinjo)
    {
        if (levelIndex > 9) return false;
        return savedata[levelIndex, 110 + jinjo];
    }

    public bool getSwitchFromSave(int level, int switchnumber)
    {
        if (level > 9)
            return false;
        // Switch n is column 110 + n of the level's row.
        return savedata[level, 110 + switchnumber];
    }

    public bool getMoveFromSave(int move)
    {
        // Moves fill row 0 from its end: move 0 is column 199, move 3 is column 196.
        return savedata[0, 199 - move];
    }

    public void setMoveInSave(int move, bool value)
    {
        savedata[0, 199 - move] = value;
        saveGame();
    }

    public bool getConfigFlagFromSave(int flagIndex)
    {
        Debug.Log("Configflag Nr. " + flagIndex + " hat den Wert: " + savedata[0, 189 - flagIndex]);
        // Config flags sit below the moves: flag 1 is column 188, flag 2 is column 187.
        return savedata[0, 189 - flagIndex];
    }

    public void setConfigFlagSave(int flagIndex, bool value)
    {
        Debug.Log("Setze Configflag Nr. " + flagIndex + " auf den Wert: " + value);
        savedata[0, 189 - flagIndex] = value;
        saveGame();
    }

    public void setFloppyInSave(int level, int floppy, bool value)
    {
        // The total rises only when a flag turns from false to true, so setting a floppy that is
        // already collected does not count it twice.
        if (!savedata[level, floppy] && value)
        {
            totalFloppy++;
        }
        savedata[level, floppy] = value;
        saveGame();
    }

    public void setU64FloppyInSave(bool value)
    {
        if (!savedata[1, 199] && value)
        {
            totalFloppy++;
        }
        savedata[1, 199] = value;
        Credits.perfectEnding = value;
        saveGame();
        // saveGame schedules the write and saveGameImmediately flushes it at once, so this flag
        // reaches the disk without the 120-frame wait.
        saveGameImmediately();
    }

    public bool getU64FloppyInSave()
    {
        return savedata[1, 199];
    }

    /// <summary>
    /// This setter and setBlueInSave change the grid without scheduling a save.
    /// </summary>
    public void setEasyInSave(bool value)
    {
        savedata[1, 198] = value;
        Credits.perfectEnding = getU64FloppyInSave();
    }

    public bool getEasyInSave()
    {
        return savedata[1, 198];
    }

    public void setBlueInSave(bool value)
    {
        savedata[1, 197] = value;
        Credits.perfectEnding = getU64FloppyInSave();
        if (value)
        {
            EasyModeMaterialChanger.inform();
        }
    }

    public bool getBlueInSave()
    {
        // May be called before any save is loaded; a null grid reads as false.
        if (savedata == null)
        {
            return false;
        }
        return savedata[1, 197];
    }

    public void setNonoInSave(int level, int nono, bool value)
    {
        if (!savedata[level, 10 + nono] && value)
        {
            totalNono++;
            availableNonos++;
        }
        savedata[level, 10 + nono] = value;
        saveGame();
    }

    public void setSwitchInSave(int level, int switchnumber, bool value)
    {
        savedata[level, 110 + switchnumber] = value;
        saveGame();
    }

    /// <summary>
    /// Loads slots 1 to 3 in turn and stores floppy and nono counts in pairs: slot 2 fills indices
    /// 2 and 3. After the first call the cached array is returned, and savedata is left null, so a
    /// load is needed before any getter.
    /// </summary>
    public int[] retreiveSaveStateInfo()
    {
        if (savestateInfo != null)
            return savestateInfo;
        savestateInfo = new int[6];
        saveFileNumber = 1;
        while (saveFileNumber < 4)
        {
            savedata = null;
            loadGame();
            savestateInfo[saveFileNumber * 2 - 2] = countFloppys();
            savestateInfo[saveFileNumber * 2 - 1] = countNonos();
            saveFileNumber++;
        }
        saveFileNumber = 1;
        savedata = null;
        return savestateInfo;
    }

    public void deleteFile(int saveFileNumber)
    {
        // The parameter hides the static field, so the slot passed in is deleted, not the current
        // one.
        string filePath = Application.persistentDataPath + "/ReginaAndMac" + saveFileNumber + ".sav";
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    /// <summary>
    /// Same counting as the totals in adjustCountsToSaveData, done on whatever grid is loaded.
    /// </summary>
    private int countFloppys()
    {
        int result = 0;
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                if (getFloppyFromSave(i, j))
                {
                    result++;
                }
            }
        }
        if (getU64FloppyInSave())
        {
            result++;
        }
        return result;
    }

    private int countNonos()
    {
        int result = 0;
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 100; j++)
            {
                if (getNonoFromSave(i, j))
                {
                    result++;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Per frame: the skipped frame, a one-time blue-mode notice, the save countdown, queued text
    /// and the pause toggle; while paused only the pause menu updates and the rest of the frame,
    /// such as the tile rebuild, the counters and text scrolling, waits.
    /// </summary>
    void LateUpdate()
    {
        // Skipping the LateUpdate after displayText keeps a press of the a button in the frame the
        // text opened from scrolling it at once.
        if (waitOneFrame)
        {
            waitOneFrame = false;
            return;
        }
        if (firstUpdate)
        {
            if (getBlueInSave())
            {
                EasyModeMaterialChanger.inform();
            }
            firstUpdate = false;
        }
        // Counts down the delay set by saveGame and writes when it reaches 0.
        if (saveCounter > 0)
        {
            if (--saveCounter == 0)
            {
                finaliseSave();
            }
        }
        if (startEmitText != null)
        {
            displayText(startEmitText);
            startEmitText = null;
        }
        if (pauseButton() && !noPause)
        {
            pauseMenuSwitch = !pauseMenuSwitch;
            if (pauseMenuSwitch)
            {
                PauseMenu.instance.initPauseScreen();
            }
            else
            {
                PauseMenu.instance.terminatePauseScreen();
            }
        }

        if (pauseMenuSwitch)
        {
            PauseMenu.instance.update();
            return;
        }

        if (newTiles || mapArray == null)
        {
            init();
        }

        // Cycles 1, 2, up to 9, then 0 for UserPlayer's frame animation.
        if (++framecounter > 9)
        {
            framecounter = 0;
        }
        if (ignoreCinematic > 0)
        {
            ignoreCinematic--;
            if (ignoreCinematic == 0)
            {
                Lock.ignoreCinematic = false;
            }
        }
        if (textbox && Input.GetButtonDown("a"))
        {
            scrollText();
        }
        NonoBlock.rotate();
    }

    private void scrollText()
    {
        // Past the last page the box closes, the U64 object leaves if shown, and the player is
        // told to ignore one frame, since a is also the button jumpButton reads.
        textboxpointer++;
        if (textboxpointer >= textboxtext.Length)
        {
            textboxpointer = 0;
            textbox = false;
            textboxrenderer.enabled = false;
            if (U64.instance != null && U64.instance.gameObject.activeSelf)
            {
                U64.instance.goAway();
            }
            UserPlayer.instance.ignoreOneFrame = true;
        }
        else
        {
            textboxrenderer.material.SetTexture("_MainTex", textboxtext[textboxpointer]);
            textboxrenderer.enabled = true;
        }
    }

    public void displayText(Texture2D[] text)
    {
        textboxtext = text;
        textboxpointer = 0;
        // A null or empty page array leaves the box closed; otherwise page 0 shows and the
        // player's animation is set to resting.
        if (text != null && text.Length > 0)
        {
            textboxrenderer.material.SetTexture("_MainTex", textboxtext[textboxpointer]);
            textboxrenderer.enabled = true;
            textbox = true;
            UserAnimationStateMachine.instance.animstate = AnimationState.Resting;
            waitOneFrame = true;
        }
    }

    // ------- Bereitstellung diverser Funktionalitäten bzw. Informationen ----------

    //  Kollisionsberechnung

    // Die erste Methode schließt bei ihrem Arbeitsspeicherverbrauch alle GameObjects ein die "in Reichweite" von goalposition liegen
    public void initFilter()
    {
        // Keeps only tiles already touching the player's collision object, then swaps: map becomes
        // the filtered list and mapArray its array, while map2 and map2Array hold the full set for
        // deactivateFilter.
        map2.Clear();
        if (mapArray == null)
        {
            init();
        }
        for (int i = 0; i < mapArray.Length; i++)
        {
            if (mapArray[i].collisionObject.collisionDetection(UserPlayer.instance.collisionObject))
            {
                map2.Add(mapArray[i]);
            }
        }
        map2Array = mapArray;
        List<Tile> dummy = map;
        map = map2;
        map2 = dummy;
        mapArray = map.ToArray();
        filtering = true;
    }

    public void deactivateFilter()
    {
        // Swaps the lists back and restores the full array kept by initFilter, so it is meant to
        // follow initFilter.
        filtering = false;
        List<Tile> dummy = map;
        map = map2;
        map2 = dummy;
        mapArray = map2Array;
    }

    public GroundEffect getGroundEffect2(CollisionObject position)
    {
        // Folds every tile's effect together with GroundEffect's + operator, starting from null.
        GroundEffect result = null;
        for (int i = 0; i < mapArray.Length; i++)
        {
            result += mapArray[i].getGroundEffect(position);
        }
        return result;
    }

    public GroundEffect getGroundEffect(CollisionObject position)
    {
        List<GroundEffect> rueck = new List<GroundEffect>();
        for (int i = 0; i < mapArray.Length; i++)
        {
            GroundEffect effect = mapArray[i].getGroundEffect(position);
            if (effect != null)
            {
                rueck.Add(effect);
                // Each touched tile marks its effect uneven when the tile is uneven and informs
                // its LED listener, even if a different effect is chosen in the end.
                if (mapArray[i].uneven)
                {
                    effect.uneven = true;
                }
                if (mapArray[i].ledListener != null)
                {
                    mapArray[i].ledListener.inform();
                }
            }
        }
        // No effect gives null, one is returned as it is, and several are left to UserPlayer to
        // choose from.
        if (rueck.Count == 0)
        {
            return null;
        }
        if (rueck.Count == 1)
        {
            return rueck[0];
        }
        return UserPlayer.instance.chooseGroundEffect(rueck);
    }

    public bool collision(CollisionObject goalposition)
    {
        // Before the tile array exists, every position counts as blocked.
        if (mapArray == null)
        {
            return true;
        }
        for (int i = 0; i < mapArray.Length; i++)
        {
            if (mapArray[i].collisionObject.collisionDetection(goalposition))
            {
                return true;
            }
        }
        return false;
    }

    public CollisionObject collisionStopgap(CollisionObject goalposition)
    {
        // Returns the first overlapping tile's collision object; mapArray must already be built.
        for (int i = 0; i < mapArray.Length; i++)
        {
            if (mapArray[i].collisionObject.collisionDetection(goalposition))
            {
                return mapArray[i].collisionObject;
            }
        }
        return null;
    }

    public List<CollisionReaction> movementAllowed(CollisionObject goalposition)
    {
        var rueck = new List<CollisionReaction>();
        if (mapArray == null)
        {
            return rueck;
        }
        for (int i = 0; i < mapArray.Length; i++)
        {
            if (mapArray[i].collisionObject.collisionDetection(goalposition))
            {

                // Pass-from-below tiles block only when the goal is above the tile's top and the
                // player is not rising: a tile at y 4 with box extent 1 blocks a goal at y 5.5
                // while speedz is 0 or less, but not a goal at y 4.5.
                if (mapArray[i].passFromBelow)
                {
                    Vector3 position = goalposition.transform.position;
                    if (position.y > mapArray[i].collisionObject.boxextends.y + mapArray[i].transform.position.y
                    && UserPlayer.instance.speedz <= 0)
                    {
                        rueck.Add(CollisionReaction.Stop);
                    }
                }
                else
                {
                    rueck.Add(CollisionReaction.Stop);
                }
            }
        }
        // An empty list means the move is free; each blocking tile adds one Stop.
        return rueck;
    }

    public Vector3 stuckCorrection(CollisionObject currentPosition)
    {
        for (int i = 0; i < mapArray.Length; i++)
        {
            if (mapArray[i].collisionObject.collisionDetection(currentPosition))
            {
                // Pushes 0.05 units straight away from the centre of the first overlapping tile;
                // zero when nothing overlaps.
                return (currentPosition.transform.position - mapArray[i].collisionObject.transform.position).normalized * 0.05f;
            }
        }
        return new Vector3(0, 0, 0);
    }

    // Bereitstellung von Registierungsfunktionen

    public void registerTile(Tile tile)
    {
        // The tile joins collision checks only once mapArray is rebuilt, which needs newTiles to
        // be set.
        map.Add(tile);
    }

    private void generateMap()
    {
        // Builds mapSize × mapSize tiles; for j = 0 the first four values of i get special setups,
        // all others form a grid.
        for (int i = 0; i < mapSize; i++)
        {
            for (int j = 0; j < mapSize; j++)
            {
                Tile current;
                if (j == 0 && i == 0)
                {
                    current = Instantiate(TilePrefab, new Vector3(0, 3, 15), Quaternion.Euler(new Vector3())).GetComponent<Tile>();
                    current.transform.localScale = new Vector3(200, 3, 200);
                    current.drivingStart = new Vector3(0, 0, 15);
                    current.drivingEnd = new Vector3(0, 15, 15);
                    current.drivingSpeed = 0.1f;
                    current.transform.localRotation = Quaternion.Euler(315, 0, 0);
                    current.GetComponent<CollisionObject>().initialiseBox();
                }
                else if (j == 0 && i == 1)
                {
                    current = Instantiate(TilePrefab, new Vector3(0, 0, 15), Quaternion.Euler(new Vector3())).GetComponent<Tile>();
                    current.transform.localScale = new Vector3(1000, 3, 1000);
                    current.drivingStart = new Vector3(0, 0, 15);
                    current.drivingEnd = new Vector3(0, 15, 15);
                    current.drivingSpeed = 0.1f;
                    current.GetComponent<CollisionObject>().initialiseBox();
                }
                else if (j == 0 && i == 2)
                {
                    current = Instantiate(TilePrefab, new Vector3(0, 4, 5), Quaternion.Euler(new Vector3())).GetComponent<Tile>();
                    current.transform.localScale = new Vector3(6, 2, 6);
                    current.rotationspeed = 1;
                    current.rotatingAroundX = true;
                    current.GetComponent<CollisionObject>().initialiseBox();
                }
                else if (j == 0 && i == 3)
                {
                    current = Instantiate(TilePrefab, new Vector3(0, 0, 15), Quaternion.Euler(new Vector3())).GetComponent<Tile>();
                    current.transform.localScale = new Vector3(10, 3, 10);
                    current.drivingStart = new Vector3(0, 0, -10);
                    current.drivingEnd = new Vector3(0, 15, -10);
                    current.drivingSpeed = 0.1f;
                    current.carriesPlayer = true;
                    current.driving = true;
                    current.GetComponent<CollisionObject>().initialiseBox();
                }
                else
                {
                    // Grid position is (i − half, mapSize − j, half − j) with half = mapSize / 2
                    // rounded down: for mapSize 11, i = 5 and j = 1 give (0, 10, 4).
                    current = Instantiate(TilePrefab, new Vector3(i - Mathf.Floor(mapSize / 2), mapSize - j, -j + Mathf.Floor(mapSize / 2)), Quaternion.Euler(new Vector3())).GetComponent<Tile>();
                }
                map.Add(current);
            }
        }
    }
}
