using UnityEngine;

/// <summary>
/// The sign with the number of floppies or nonos a key or puzzle requires. Its digits are overlays
/// of type external.
/// </summary>
public class Billboard : UIHider
{
    public static new Billboard instance;

    public overlay[] digits;
    public Renderer floppySymbol;
    public Renderer nonoSymbol;

    // Use this for initialization
    void Start()
    {
        instance = this;
        init();
    }

    public void inform(bool floppyRequirement, int required)
    {
        foreach (overlay digit in digits)
        {
            digit.externalValue = required;
        }
        floppySymbol.enabled = floppyRequirement;
        nonoSymbol.enabled = !floppyRequirement;
        inform();
    }
}
