/*
 * Shows a colored button with a matching label color and passes presses and releases to a parent
 * through IParent. SetColor looks up the label color for the chosen button color. It turns on a
 * HideOnLightsChange on the label only when that color is the light one, and shows a single top
 * object. Interact plays the press animation and sound, then calls OnHold. InteractEnded calls
 * OnRelease only while an interaction is in progress, and base.InteractEnded then ends it.
 */
using BombGame;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PressableButton : InteractiveObject
{
    public TextMeshPro text;

    public IParent parentComponent;

    public Animator Animator;

    public Color LightTextColor = Color.white;
    public Color DarkTextColor = Color.black;

    public GameObject Button_Top_Red;
    public GameObject Button_Top_Green;
    public GameObject Button_Top_White;
    public GameObject Button_Top_Blue;
    public GameObject Button_Top_Yellow;

    protected Dictionary<ButtonColor, Color> textColorMap;

    private void Awake()
    {
        // Built once in Awake from the inspector colors, so changing LightTextColor or
        // DarkTextColor later does not change the map.
        textColorMap = new Dictionary<ButtonColor, Color>()
        {
            {ButtonColor.blue, LightTextColor },
            {ButtonColor.white, DarkTextColor },
            {ButtonColor.red, LightTextColor },
            {ButtonColor.yellow, DarkTextColor },
        };
    }

    private void Start()
    {
        // Replaces any Animator set in the inspector with the first one found on this object or
        // its children. The result may be null, which Interact and InteractEnded check for.
        Animator = GetComponentInChildren<Animator>();
    }

    public void SetColor(ButtonColor buttonColor)
    {
        Color col = textColorMap[buttonColor];
        text.color = col;
        if (col == LightTextColor)
            text.GetComponent<HideOnLightsChange>().enabled = true;
        else
            text.GetComponent<HideOnLightsChange>().enabled = false;

        // Every top is hidden first, so only the one picked in the switch below stays visible.
        Button_Top_Red.SetActive(false);
        Button_Top_Green.SetActive(false);
        Button_Top_White.SetActive(false);
        Button_Top_Blue.SetActive(false);
        Button_Top_Yellow.SetActive(false);
        switch (buttonColor)
        {

            case ButtonColor.red:
                Button_Top_Red.SetActive(true);
                break;
            case ButtonColor.white:
                Button_Top_White.SetActive(true);
                break;
            case ButtonColor.blue:
                Button_Top_Blue.SetActive(true);
                break;
            case ButtonColor.yellow:
                Button_Top_Yellow.SetActive(true);
                break;
        }

    }

    public void SetText(string value)
    {

        text.text = value;
    }

    public override void Interact()
    {
        base.Interact();
        if (Animator != null)
        {
            Animator.SetTrigger("WasPressed");
            Animator.SetBool("Pressed", true);
        }
        MasterAudio.PlaySound3DFollowTransformAndForget("bb-press-in", transform);
        parentComponent.OnHold();
    }

    public override void InteractEnded()
    {
        // Checked before base.InteractEnded runs, so a release with no matching press sends no
        // OnRelease and plays no sound.
        if(isInteracting)
        {
            parentComponent.OnRelease();
            if (Animator != null)
            {
                Animator.SetBool("Pressed", false);
            }
            MasterAudio.PlaySound3DFollowTransformAndForget("bb-press-release", transform);
        }
        base.InteractEnded();
    }

    public interface IParent
    {
        void OnHold();
        void OnRelease();
    }
}
