/*
 * Fades a VertexColor, or a TextMeshPro when no VertexColor is present, in and out to follow
 * Visible, waiting Delay seconds before a fade-in and disabling the renderer while fully
 * transparent.
 */
using UnityEngine;
using TMPro;

public class DelayedFadeIn : MonoBehaviour
{
  public float Delay;
  [HideInInspector]
  public bool Visible;

  protected float value = 0f;
  protected float delayValue = 0f;

  protected VertexColor fadeableVertexColor;
  protected TextMeshPro fadeableTextMesh;

  protected float fadeInSpeed = 1.5f;
  protected float fadeOutSpeed = 4.0f;

  void Start()
  {
    value = 0f;
    delayValue = 0f;
    fadeableVertexColor = GetComponent<VertexColor>();
    if (fadeableVertexColor == null)
    {
      fadeableTextMesh = GetComponent<TextMeshPro>();
    }
  }

  void Update()
  {
    // After the delay, fade-in takes about 0.67 s at 1.5 per second; fade-out below takes 0.25 s
    // at 4 per second with no delay.
    if (Visible && value < 1f)
    {
      if (delayValue < Delay)
      {
        delayValue += Time.deltaTime;
      }
      else
      {
        value += fadeInSpeed * Time.deltaTime;
        if (value > 1f)
        {
          value = 1f;
        }
      }
    }
    else if (!Visible && value > 0f)
    {
      value -= fadeOutSpeed * Time.deltaTime;
      if (value < 0f)
      {
        value = 0f;
      }
    }

    // The delay restarts only after a complete fade-out, so turning Visible back on partway
    // through a fade-out resumes fading in without waiting again.
    if (!Visible && value == 0f)
    {
      delayValue = 0f;
    }

    SetFade(value);
  }

  private void SetFade(float value)
  {
    if (value > 0f)
    {
      if (fadeableVertexColor != null)
      {
        fadeableVertexColor.renderer.enabled = true;
        fadeableVertexColor.VertColor = new Color(1f, 1f, 1f, Mathf.Clamp(value, 0f, 1f));
      }
      else
      {
        fadeableTextMesh.renderer.enabled = true;
        Color color = fadeableTextMesh.color;
        color.a = value;
        fadeableTextMesh.color = color;
      }
    }
    else
    {
      if (fadeableVertexColor != null)
      {
        fadeableVertexColor.renderer.enabled = false;
      }
      else
      {
        fadeableTextMesh.renderer.enabled = false;
      }
    }
  }
}
