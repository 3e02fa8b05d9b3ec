/*
 * Shows one of two backing objects, normal or deep, and keeps the other inactive. The
 * CurrentBacking setter does the switching, and Awake starts every instance on Normal.
 */
using UnityEngine;

public class BombComponentBacking : MonoBehaviour
{
    public enum BackingType
    {
        Normal,
        Deep
    }

    public GameObject BackingNormal;
    public GameObject BackingDeep;

    protected BackingType currentBacking;
    public BackingType CurrentBacking
    {
        get { return currentBacking; }
        set
        {
            currentBacking = value;
            // Any value other than Deep, including an out-of-range cast, shows the normal backing.
            if (value == BackingType.Deep)
            {
                BackingDeep.SetActive(true);
                BackingNormal.SetActive(false);
            }
            else
            {
                BackingDeep.SetActive(false);
                BackingNormal.SetActive(true);
            }
        }
    }

    void Awake()
    {
        CurrentBacking = BackingType.Normal;   
    }
}
