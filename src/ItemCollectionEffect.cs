using UnityEngine;

/// <summary>
/// The flash shown for maxTimer frames where an item was picked up, in the item's colour.
/// </summary>
public class ItemCollectionEffect : MonoBehaviour
{

    private static ItemCollectionEffect instance;

    public int maxTimer = 20;

    private int timer;
    private Renderer[] renderers;

    // Use this for initialization
    void Start()
    {
        instance = this;
        renderers = gameObject.GetComponentsInChildren<Renderer>();
        show(false);
    }

    private void show(bool visible)
    {
        foreach (Renderer r in renderers)
        {
            r.enabled = visible;
        }
        this.enabled = visible;
    }

    /// <summary>
    /// Variant 0 is the only effect there is. Without an effect in the scene nothing is shown.
    /// </summary>
    public static void collect(Vector3 position, Color color, int variant)
    {
        if (instance == null)
            return;
        instance.transform.position = position;
        foreach (Renderer r in instance.renderers)
        {
            r.material.color = color;
        }
        instance.timer = instance.maxTimer;
        instance.show(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (--timer <= 0)
        {
            show(false);
        }
    }
}
