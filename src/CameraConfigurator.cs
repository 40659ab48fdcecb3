/*
 * Runs a scripted first-time camera setup. Each frame, Update advances a movecounter state machine
 * that orbits this object around the player's camera base: first left and back, then up and down.
 * While it moves, the right stick is read to learn whether the player pushes with or against each
 * motion. CameraScript's X and Y input stay blocked until the matching direction is learned or the
 * object is back near its starting screen point. When all phases end with the object in view, the
 * inversion choices are saved and the first level scene is loaded.
 */
using UnityEngine;

public class CameraConfigurator : MonoBehaviour {

    /// <summary>
    /// Screen position of this object, recorded once on the second update; inView measures drift
    /// from it.
    /// </summary>
    private Vector3 screenreferencepoint;
    /// <summary>
    /// Half-widths in pixels of the box around screenreferencepoint that counts as in view; the
    /// tests are strict, so a drift of exactly 64 in X is out.
    /// </summary>
    private float screentoleranceX = 64f;
    private float screentoleranceY = 24f;
    private bool xConfigured;
    private bool yConfigured;
    /// <summary>
    /// Frame counter driving the phases: 0-119 orbit left, 120 wait, 121-239 orbit back, 240 wait,
    /// 241-359 raise, 360 wait, 361-479 lower, 480 onward finish.
    /// </summary>
    private int movecounter;
    private bool firstUpdate = true;
    private bool secondUpdate = true;
    public Texture2D[] introtext;
    public Texture2D[] startEmitText;
    private float alpha;
    private float yOffset;
    /// <summary>
    /// Fed into the same spacing formula CameraScript uses for its orbit; maxdistance and
    /// mindistance only scale that formula here.
    /// </summary>
    public float distance = 2f;
    private float maxdistance = 14f;
    private float mindistance = 1.5f;
    public Renderer blackscreen;

    /// <summary>
    /// With distance 2 the horizontal radius is (0.2 + 2.4 * 12/12.5) * 2 = 5.008 and the height is
    /// 3 + 2 + yOffset + 0.8 * 0.5/14, about 5.03 + yOffset; alpha picks the direction around the
    /// base through -sin and -cos.
    /// </summary>
    private void updatePosition() {
        transform.position = UserPlayer.instance.camerabasePosition() +
            new Vector3(-(0.2f + 2.4f * ((maxdistance - distance) / (maxdistance - mindistance))) * distance * Mathf.Sin(alpha),
                3f + distance + yOffset + 0.8f * ((distance - mindistance) / (maxdistance)),
                -(0.2f + 2.4f * ((maxdistance - distance) / (maxdistance - mindistance))) * distance * Mathf.Cos(alpha));
    }

    private void rotateleft() {
        // 0.025 rad per frame, so the 120 frames of the first phase turn the object by 3.0 rad.
        alpha += 0.025f;
        updatePosition();
    }

    private void rotateright() {
        alpha -= 0.025f;
        updatePosition();
    }

    private void rotateup() {
        // The 119 frames of the raise phase lift the object by 2.38, and the lowering phase takes
        // the same amount back.
        yOffset += 0.02f;
        updatePosition();

    }

    private void rotatedown() {
        yOffset -= 0.02f;
        updatePosition();
    }

    private bool inView() {
        Debug.Log(Camera.main.WorldToScreenPoint(transform.position));
        // Projects through the main camera, so the result changes when the player moves the camera
        // with the stick, not only when this object moves.
        Vector3 tmp = Camera.main.WorldToScreenPoint(transform.position) - screenreferencepoint;
        return tmp.x < screentoleranceX && -tmp.x < screentoleranceX && tmp.y < screentoleranceY && -tmp.y < screentoleranceY;
    }

	// Update is called once per frame
	void Update () {
        // The whole sequence, counter included, freezes while a text box or the pause menu is
        // open.
        if (GameManager.instance.textbox || GameManager.instance.pauseMenuSwitch)
            return;
        // Frame one only blocks both stick axes, so CameraScript.instance must already exist.
        if (firstUpdate) {
            CameraScript.instance.xconfigblock = true;
            CameraScript.instance.yconfigblock = true;
            firstUpdate = false;
        }
        else if (secondUpdate) {
            GameManager.instance.displayText(introtext);
            UserPlayer.instance.enabled = false;
            secondUpdate = false;
            // Converts yaw plus 180 degrees to radians, e.g. yaw 90 gives 270 % 360 = 270 degrees,
            // about 4.712 rad.
            alpha = ((UserPlayer.instance.transform.rotation.eulerAngles.y + 180f) % (360f)) * Mathf.PI / 180f;
            updatePosition();
            // Taken right after the first placement, so later drift is measured from this exact
            // screen point.
            screenreferencepoint = Camera.main.WorldToScreenPoint(transform.position);
            
        }
        else {
            Debug.Log("Movecounter: " + movecounter);
            if (movecounter < 120) {
                ++movecounter;
                rotateleft();
                // A push above 0.2 while the object swings left decides the X axis: cleft marks it
                // inverted, cright keeps the default, and either unblocks X input.
                if (!xConfigured) {
                    if (GamePadScript.instance.cleft() > 0.2f) {
                        xConfigured = true;
                        CameraScript.instance.xconfigblock = false;
                        CameraScript.instance.xInverted = true;
                    }
                    else if (GamePadScript.instance.cright() > 0.2f) {
                        xConfigured = true;
                        CameraScript.instance.xconfigblock = false;
                    }
                }
            }
            else if (movecounter < 240) {
                // Holds at 120 until the object is back inside the tolerance box, still accepting
                // the X answer; being in view also unblocks X when no answer came.
                if (movecounter == 120) {
                    if (!xConfigured) {
                        if (GamePadScript.instance.cleft() > 0.2f) {
                            xConfigured = true;
                            CameraScript.instance.xconfigblock = false;
                            CameraScript.instance.xInverted = true;
                        }
                        else if (GamePadScript.instance.cright() > 0.2f) {
                            xConfigured = true;
                            CameraScript.instance.xconfigblock = false;
                        }
                    }
                    if (inView()) {
                        ++movecounter;
                        CameraScript.instance.xconfigblock = false;
                    }
                }
                else {
                    ++movecounter;
                    // Swings back 119 steps, ending 0.025 rad left of the start.
                    rotateright();                
                }
            }
            else if (movecounter < 360) {
                if (movecounter == 240) {
                    if (inView()) ++movecounter;
                }
                else {
                    ++movecounter;
                    rotateup();
                    if (!yConfigured) {
                        // As with X: cdown during the upward move marks Y inverted, cup keeps the
                        // default.
                        if (GamePadScript.instance.cdown() > 0.2f) {
                            yConfigured = true;
                            CameraScript.instance.yconfigblock = false;
                            CameraScript.instance.yInverted = true;
                        }
                        else if (GamePadScript.instance.cup() > 0.2f) {
                            yConfigured = true;
                            CameraScript.instance.yconfigblock = false;
                        }
                    }
                }
            }
            else if (movecounter < 480) {
                if (movecounter == 360) {
                    if (!yConfigured) {
                        if (GamePadScript.instance.cdown() > 0.2f) {
                            yConfigured = true;
                            CameraScript.instance.yconfigblock = false;
                            CameraScript.instance.yInverted = true;
                        }
                        else if (GamePadScript.instance.cup() > 0.2f) {
                            yConfigured = true;
                            CameraScript.instance.yconfigblock = false;
                        }
                    }
                    if (inView()) {
                        ++movecounter;
                        CameraScript.instance.yconfigblock = false;
                    }
                }
                else {
                    ++movecounter;
                    rotatedown();
                }
            }
            else if (inView()) {
                // Saves the first-configuration flag and both inversion flags immediately, before
                // the scene changes; CameraScript.Start reads the inversion flags back.
                GameManager.instance.setConfigFlagSave(CameraScript.FLAG_FIRST_CAMERA_CONFIGURATION, true);
                GameManager.instance.setConfigFlagSave(CameraScript.FLAG_X_INVERT, CameraScript.instance.xInverted);
                GameManager.instance.setConfigFlagSave(CameraScript.FLAG_Y_INVERT, CameraScript.instance.yInverted);
                GameManager.instance.saveGameImmediately();
                GameManager.instance.levelIndex = 0;
                // GameManager is disabled and this object is hidden behind the black screen while
                // the first scene in LevelLoader's list loads.
                GameManager.instance.enabled = false;
                GameManager.startEmitText = startEmitText;
                GetComponent<Renderer>().enabled = false;
                blackscreen.enabled = true;
                UnityEngine.SceneManagement.SceneManager.LoadScene(LevelLoader.sceneToLoadStrings[0]);
            }
        }
	}
}
