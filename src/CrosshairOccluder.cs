/*
 * Marks a collider so that the Crosshair hides its reticule whenever its ray hits it and
 * HideCrosshair is set.
 */
using UnityEngine;

public class CrosshairOccluder : MonoBehaviour {
    public bool HideCrosshair;
}
