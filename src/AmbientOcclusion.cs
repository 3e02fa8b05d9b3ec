using UnityEngine;

/// <summary>
/// A soft dark blob under its source, on the room's shadow plane. Each frame it moves straight
/// below the source and fades as the source rises, reaching nothing at ShadowInfo.AOFalloff above
/// the plane (no fading when AOFalloff is 0). Hidden while the source is inactive, below the
/// plane, or there is no shadow plane.
/// </summary>
[RequireComponent(typeof(VertexColor))]
public class AmbientOcclusion : MonoBehaviour
{
    protected Transform ambientOcclusionSource;
    protected VertexColor vertexColor;

    protected void Awake()
    {
        this.vertexColor = GetComponent<VertexColor>();
    }

    public void SetAmbientOcclusionSource(Transform source)
    {
        this.ambientOcclusionSource = source;
    }

    /// <summary>
    /// LateUpdate reads the source position after this frame's movement.
    /// </summary>
    protected void LateUpdate()
    {
        bool shouldEnable = false;

        if (this.ambientOcclusionSource != null && this.ambientOcclusionSource.gameObject.activeInHierarchy && SceneManager.Instance != null)
        {
            ShadowInfo shadowInfo = SceneManager.Instance.ShadowInfo;

            if (shadowInfo != null)
            {
                Ray ray = new Ray(this.ambientOcclusionSource.position, Vector3.down);

                float height;
                if (shadowInfo.ShadowPlane.Raycast(ray, out height))
                {
                    float strength = (shadowInfo.AOFalloff > 0f) ? 1f - height / shadowInfo.AOFalloff : 1f;

                    if (strength > 0f)
                    {
                        shouldEnable = true;
                        this.transform.position = ray.GetPoint(height);

                        Color color = this.vertexColor.VertColor;
                        color.a = strength;
                        this.vertexColor.VertColor = color;
                    }
                }
            }
        }

        this.renderer.enabled = shouldEnable;
    }
}
