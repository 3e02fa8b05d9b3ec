using UnityEngine;

/// <summary>
/// The fade overlay of one camera: draws FadeColor over the camera's image while it is not fully
/// transparent. ScreenFaderUtil sets the colour.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    [System.NonSerialized]
    public Color FadeColor = new Color(0f, 0f, 0f, 0f);

    protected Texture2D fadeTexture;
    protected Material fadeMaterial;

    protected void Awake()
    {
        fadeTexture = new Texture2D(1, 1);
        fadeTexture.SetPixel(0, 0, Color.white);
        fadeTexture.Apply();

        fadeMaterial = new Material(Shader.Find("Unlit/Transparent"));
    }

    protected void OnDestroy()
    {
        Destroy(fadeTexture);
        Destroy(fadeMaterial);
    }

    protected void OnPostRender()
    {
        if (FadeColor.a > 0f)
        {
            fadeMaterial.color = FadeColor;
            Graphics.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture, fadeMaterial);
        }
    }
}
