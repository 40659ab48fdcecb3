/*
 * Singleton that instantiates copies of the SquareShadow prefab, places, rotates and scales them,
 * and keeps them in one list. The list index is returned as a handle for setInvisible. Awake sets
 * the shared instance and the base rotation, so registrations made from other components' Start
 * rely on it having run first. The list is created on the first registration.
 */
using System.Collections.Generic;
using UnityEngine;

public class SquareStaticShadowDrop : MonoBehaviour {

    public static SquareStaticShadowDrop instance;

    public GameObject SquareShadow;

    private List<GameObject> shadows, shadowRenderers;

    public Quaternion baseRotation;

    public void Awake()
    {
        instance = this;
        baseRotation = Quaternion.Euler(90, 0, 0);
    }

    /// <summary>
    /// Also parents the shadow to the given object and hands it to a Floppy or Key found on that
    /// object or its ancestors.
    /// </summary>
    public int registerStaticShadow(Vector3 position, Vector3 size, Quaternion orientation, GameObject parent)
    {
        if (shadows == null)
        {
            shadows = new List<GameObject>();
        }

        GameObject instance = Instantiate(SquareShadow);

        instance.transform.position = position;
        // The base rotation of 90 degrees around x comes first, then the given orientation.
        instance.transform.localRotation = baseRotation * orientation;
        instance.transform.localScale = size;
        instance.transform.parent = parent.transform;

        shadows.Add(instance);



        Floppy f = parent.GetComponentInParent<Floppy>();
        if (f)
        {
            f.shadow = instance;
        }
        Key k = parent.GetComponentInParent<Key>();
        if (k)
        {
            k.shadow = instance;
        }



        // This class only adds to the list, so earlier handles keep pointing at their shadow.
        return shadows.Count - 1;
    }

    public int registerStaticShadow(Vector3 position, Vector3 size, Quaternion orientation, bool exactOrientation = false)
    {
        if (shadows == null)
        {
            shadows = new List<GameObject>();
        }

        GameObject instance = Instantiate(SquareShadow);

        instance.transform.position = position;
        if (exactOrientation)
        {
            instance.transform.localRotation = orientation;
        }
        else
        {
            // The prefab's own rotation is kept and the orientation is applied on top of it.
            instance.transform.localRotation = instance.transform.localRotation * orientation;
        }
        instance.transform.localScale = size;
        shadows.Add(instance);
        return shadows.Count - 1;
    }

    public int registerStaticShadow(Vector3 position, Vector3 size)
    {
        if (shadows == null)
        {
            shadows = new List<GameObject>();
        }

        GameObject instance = Instantiate(SquareShadow);
        instance.transform.position = position;
        instance.transform.localScale = size;
        shadows.Add(instance);
        return shadows.Count - 1;
    }

    public void setInvisible(int i)
    {
        // Deactivates rather than destroys, leaving list indices unchanged.
        shadows[i].SetActive(false);
    }
}
