/*
 * Character picker with up and down keypad buttons that step through Options with wraparound and
 * show the current character on a TextMeshPro. Init registers this object as the parent of both
 * buttons, using indices 0 and 1. ButtonDown sends index 0 to Previous and any other index to
 * Next, and each step refreshes the display.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class CharSpinner : MonoBehaviour, IButtonParent
{
    public KeypadButton UpButton;
    public KeypadButton DownButton;
    public TextMeshPro Display;

    private int currentIndex = 0;

    public List<char> Options;

    public void Init()
    {
        currentIndex = 0;
        UpButton.ParentComponent = this;
        UpButton.ButtonIndex = 0;
        UpButton.PunchAmplitudeModifier = 0.25f;

        DownButton.ParentComponent = this;
        DownButton.ButtonIndex = 1;
        DownButton.PunchAmplitudeModifier = 0.25f;
    }

    void Start()
    {
        Init();
    }

    void Previous()
    {
        if (Options == null || Options.Count <= 0)
        {
            return;
        }

        if (currentIndex == 0)
        {
            // Wraps backward, so with three options, index 0 goes to 2.
            currentIndex = Options.Count - 1;
        }
        else
        {
            currentIndex--;
        }

        UpdateDisplay();
    }

    void Next()
    {
        if (Options == null || Options.Count <= 0)
        {
            return;
        }

        if (currentIndex == Options.Count - 1)
        {
            // Wraps forward, so with three options, index 2 goes to 0.
            currentIndex = 0;
        }
        else
        {
            currentIndex++;
        }

        UpdateDisplay();
    }

    public char GetCurrentChar()
    {
        // This has no guard, so it throws when Options is null or empty.
        return Options[currentIndex];
    }

    public void UpdateDisplay()
    {
        // The index is checked because Options may have shrunk since it was set; in that case the
        // display keeps its old text.
        if (Options != null && currentIndex < Options.Count)
        {
            Display.text = string.Empty + Options[currentIndex];
        }
    }

    #region IButtonParent
    public bool ButtonDown(int index)
    {
        if (index == 0)
        {
            Previous();
        }
        else
        {
            Next();
        }

        return false;
    }

    public bool ButtonUp(int index)
    {
        return false;
    }

    public bool IsLocked()
    {
        return false;
    }
    #endregion

}
