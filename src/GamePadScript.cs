/*
 * Turns keyboard arrows, the d-pad axes and the analog sticks into direction strengths, and wraps
 * the named input buttons. Each direction tests the arrow key first, then the d-pad beyond 0.3,
 * and otherwise falls back to the stick axis; Update turns these into one-shot menu flags each
 * frame. GameManager adds the instance to its own object through init.
 */
using UnityEngine;

public class GamePadScript : MonoBehaviour
{

    public static GamePadScript instance;

    private static bool[,] buttonstate = new bool[14, 2];

    void Start()
    {
        for (int i = 0; i < 14; i++)
        {
            buttonstate[i, 1] = buttonstate[i, 0] = false;
        }
    }

    /// <summary>
    /// Needs GameManager.instance to be set; the component is added only once.
    /// </summary>
    public static void init()
    {
        if (instance == null)
        {
            instance = GameManager.instance.gameObject.AddComponent<GamePadScript>();
        }
    }

    public float left()
    {
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            // A perpendicular arrow held as well means a diagonal, so each axis gets 0.7, close to
            // 1/√2, which keeps the diagonal length near 1.
            return (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow)) ? 0.7f : 1.0f;
        }
        if (Input.GetAxis("dx") < -0.3f)
        {
            return (Input.GetAxis("dy") > 0.3f || Input.GetAxis("dy") < -0.3f) ? 0.7f : 1.0f;
        }
        // The stick axis is negated, so pushing right gives left a negative value.
        return -Input.GetAxis("sx");
    }

    public float right()
    {
        if (Input.GetKey(KeyCode.RightArrow))
        {
            return (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow)) ? 0.7f : 1.0f;
        }
        if (Input.GetAxis("dx") > 0.3f)
        {
            return (Input.GetAxis("dy") > 0.3f || Input.GetAxis("dy") < -0.3f) ? 0.7f : 1.0f;
        }
        return Input.GetAxis("sx");
    }

    public float up()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            return (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow)) ? 0.7f : 1.0f;
        }
        if (Input.GetAxis("dy") > 0.3f)
        {
            return (Input.GetAxis("dx") > 0.3f || Input.GetAxis("dx") < -0.3f) ? 0.7f : 1.0f;
        }
        return -Input.GetAxis("sy");
    }

    public float down()
    {
        if (Input.GetKey(KeyCode.DownArrow))
        {
            return (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow)) ? 0.7f : 1.0f;
        }
        if (Input.GetAxis("dy") < -0.3f)
        {
            return (Input.GetAxis("dx") > 0.3f || Input.GetAxis("dx") < -0.3f) ? 0.7f : 1.0f;
        }
        return Input.GetAxis("sy");
    }

    /// <summary>
    /// The c-stick axes follow the same sign rule as the main stick.
    /// </summary>
    public float cleft()
    {
        return -Input.GetAxis("cx");
    }

    public float cright()
    {
        return Input.GetAxis("cx");
    }

    public float cup()
    {
        return -Input.GetAxis("cy");
    }

    public float cdown()
    {
        return Input.GetAxis("cy");
    }

    private bool stickflag;

    public bool menuUp, menuDown, menuLeft, menuRight;

    void Update()
    {
        updateMenuDirections();
    }

    /// <summary>
    /// Each direction gets a single frame of true when it passes 0.6, then stays false until every
    /// direction drops back below 0.6, so holding the stick moves a menu by one step.
    /// </summary>
    private void updateMenuDirections()
    {
        menuUp = menuDown = menuLeft = menuRight = false;
        if (left() < 0.6f && right() < 0.6f && up() < 0.6f && down() < 0.6f)
        {
            stickflag = false;
            return;
        }
        if (stickflag)
        {
            return;
        }
        if (right() >= 0.6f)
        {
            menuRight = true;
        }
        if (left() >= 0.6f)
        {
            menuLeft = true;
        }
        if (up() >= 0.6f)
        {
            menuUp = true;
        }
        if (down() >= 0.6f)
        {
            menuDown = true;
        }
        stickflag = true;
    }

    public bool anyInput()
    {
        // Each axis is asked in both directions, so any stick deflection gives one positive value;
        // buttons count only in the frame they go down.
        return cright() > 0 || cleft() > 0 || cdown() > 0 || cup() > 0 || left() > 0 || right() > 0 || up() > 0 || down() > 0 || jumpButton() || runButton() || stompButton() || startButton();
    }

    public bool anyButton()
    {
        return jumpButton() || runButton() || stompButton() || startButton();
    }

    public bool jumpButton()
    {
        return Input.GetButtonDown("a");
    }

    public bool runButton()
    {
        return Input.GetButtonDown("x");
    }

    public bool runButtonPressed()
    {
        return Input.GetButton("x");
    }

    public bool stompButton()
    {
        return Input.GetButtonDown("b");
    }

    public bool onOffButton()
    {
        return Input.GetButtonDown("y");
    }

    private bool rtPressed = false;

    /// <summary>
    /// True only in the frame the trigger first passes 0.3; as each call updates rtPressed, a
    /// second call in the same frame returns false.
    /// </summary>
    public bool onOffButton2()
    {
        bool temp = rtPressed;
        rtPressed = Input.GetAxis("rt") > 0.3f;
        return !temp && rtPressed;
    }

    public bool startButton()
    {
        return Input.GetButtonDown("start");
    }

    public bool selectButton()
    {
        return Input.GetButtonDown("select");
    }
}
