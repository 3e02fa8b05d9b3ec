/*
 * Holds the alpha a component had when its screen paused.
 */
using UnityEngine;

public class PausedTransparency : MonoBehaviour
{
    public float Transparency;
}
