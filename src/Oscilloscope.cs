using UnityEngine;

/// <summary>
/// A small scope screen: a sine trace that scrolls across a texture drawn on this object's
/// renderer.
/// </summary>
public class Oscilloscope : MonoBehaviour
{
    public int TextureWidth = 64;
    public int TextureHeight = 32;

    // Cycles across the screen, height as a fraction of half the screen, and cycles per second.
    public float Frequency = 2f;
    public float Amplitude = 0.8f;
    public float ScrollSpeed = 1f;

    public Color TraceColor = Color.green;
    public Color BackgroundColor = Color.black;

    protected Texture2D screen;

    protected void Awake()
    {
        screen = new Texture2D(TextureWidth, TextureHeight);
        Material material = renderer.material;
        material.mainTexture = screen;
        InstanceDestroyer.AddObjectToDestroy(gameObject, new Object[] { screen, material });
    }

    protected void Update()
    {
        float phase = Time.time * ScrollSpeed;
        float halfHeight = (TextureHeight - 1) / 2f;
        for (int x = 0; x < TextureWidth; x++)
        {
            float t = (float)x / TextureWidth * Frequency + phase;
            int traceY = Mathf.RoundToInt(halfHeight + Mathf.Sin(t * 2f * Mathf.PI) * Amplitude * halfHeight);
            for (int y = 0; y < TextureHeight; y++)
            {
                screen.SetPixel(x, y, y == traceY ? TraceColor : BackgroundColor);
            }
        }
        screen.Apply();
    }
}
