/*
 * Eases an input axis toward a clamped target each frame and snaps onto the target once the
 * remaining gap is negligible.
 */
using System;

using BombGame;
using DarkTonic.MasterAudio;
using Events;
using InControl;
using UnityEngine;
using log4net;
using Random = System.Random;

public class CameraGlance {

    protected static readonly float snapThreshold = 0.0001f;

    public static float CalculateAxis(float oldValue, float newValue, float baseRotateSpeed) {
        newValue = Mathf.Clamp(newValue, -1.0f, 1.0f);
        float axis = Mathf.Lerp(oldValue, newValue, baseRotateSpeed * Time.deltaTime);
        axis = Mathf.Clamp(axis, -1.0f, 1.0f);
        // Without this snap, Lerp would keep approaching newValue without ever equalling it
        // exactly.
        if (Mathf.Abs(newValue - axis) < snapThreshold) {
            axis = newValue;
        }
        return axis;
    }
}
