/*
 * Renders a stereo view for a head-mounted display. Awake makes two child eye cameras, each
 * drawing into its own render texture. Every LateUpdate, when head tracking is on, the eyes sit
 * under a tracker and offset pair; the eyes are spread by the IPD and get the main camera's
 * settings plus an off-center frustum each. While the main camera renders, its culling mask is
 * cleared so it draws nothing. OnRenderImage then puts the two eye textures onto its output,
 * through the distortion materials if both exist.
 */
using UnityEngine;

public class MorpheusCamera : MonoBehaviour
{
    public bool includeHeadTracking = true;
    public float resolutionQualityScale = 1.25f;

    /// <summary>
    /// Eye cameras live on child objects; their order of rendering comes from the depth set in
    /// CloneCameraSettings.
    /// </summary>
    private Camera  m_cameraLeft = null;
    private Camera  m_cameraRight = null;

    private GameObject  m_cameraLeftObject = null;
    private GameObject  m_cameraRightObject = null;
    private GameObject  m_trackerObject = null;
    private GameObject  offsetObject = null;

    /// <summary>
    /// Tangents of the half-angles of the eye's view, filled by Morpheus.GetFovTangents.
    /// BuildProjectionMatrix scales them by the near plane.
    /// </summary>
    private float   m_fovTanTop = 0.0f;
    private float   m_fovTanBottom = 0.0f;
    private float   m_fovTanIn = 0.0f;
    private float   m_fovTanOut = 0.0f;

    private float   m_interpupilaryDistance = 0.0f;

    private RenderTexture   m_leftTexture = null;
    private RenderTexture   m_rightTexture = null;

    private Material    m_leftDistortion = null;
    private Material    m_rightDistortion = null;

    /// <summary>
    /// Values saved in OnPreCull and restored in OnPostRender.
    /// </summary>
    private int m_cullingMask = 0;
    private RenderingPath m_path = RenderingPath.VertexLit;

    private void CloneCameraSettings(Camera source, Camera target)
    {
        target.clearFlags = source.clearFlags;
        target.backgroundColor = source.backgroundColor;
        target.cullingMask = source.cullingMask;
        target.projectionMatrix = source.projectionMatrix;
        target.fieldOfView = source.fieldOfView;
        target.nearClipPlane = source.nearClipPlane;
        target.farClipPlane = source.farClipPlane;
        target.rect = source.rect;
        // One below the source's depth, so the eye cameras render before the main camera and their
        // textures are filled by the time its OnRenderImage runs.
        target.depth = source.depth - 1;
        target.renderingPath = source.renderingPath;
        target.useOcclusionCulling = source.useOcclusionCulling;
        target.hdr = source.hdr;
    }

    private GameObject CreateClonedCamera(string nameSuffix)
    {
        // Named "morpheus_" plus this object's name plus the suffix.
        GameObject obj = new GameObject("morpheus_" + name + nameSuffix);
        obj.AddComponent(typeof(Camera));
        obj.transform.parent = gameObject.transform;
        obj.AddComponent<ScreenFader>();

        Camera clonedCamera = obj.GetComponent<Camera>();
        Camera targetCamera = GetComponent<Camera>();

        CloneCameraSettings(targetCamera, clonedCamera);

        return obj;
    }

    void Awake()
    {
        // Get IPD/FOV
        m_interpupilaryDistance = Morpheus.GetIpd();

        m_cameraLeftObject = CreateClonedCamera("_left");
        m_cameraRightObject = CreateClonedCamera("_right");

        Morpheus.GetDistortionMaterials(out m_leftDistortion, out m_rightDistortion);

        m_cameraLeft = m_cameraLeftObject.GetComponent<Camera>();
        m_cameraRight = m_cameraRightObject.GetComponent<Camera>();

        // Create left/right render textures
        int cameraTargetWidth;
        int cameraTargetHeight;
        // Each eye gets half the output width. For example, a 1920x1080 screen at scale 1.25 gives
        // textures of 1200x1350.
        if (camera.targetTexture)
        {
            cameraTargetWidth = camera.targetTexture.width / 2;
            cameraTargetHeight = camera.targetTexture.height;
        }
        else
        {
            cameraTargetWidth = Screen.width / 2;
            cameraTargetHeight = Screen.height;
        }

        int leftRightTargetWidth = (int)(cameraTargetWidth * resolutionQualityScale);    // Resolution boost
        int targetHeight = (int)(cameraTargetHeight * resolutionQualityScale);       // Resolution boost

        m_leftTexture = new RenderTexture(leftRightTargetWidth, targetHeight, 24, RenderTextureFormat.Default);
        m_leftTexture.filterMode = FilterMode.Bilinear;
        // An antiAliasing setting of 0 in QualitySettings becomes 1, because a render texture
        // needs at least one sample.
        m_leftTexture.antiAliasing = camera.targetTexture ? camera.targetTexture.antiAliasing : (QualitySettings.antiAliasing > 0 ? QualitySettings.antiAliasing : 1);
        m_leftTexture.Create();

        m_rightTexture = new RenderTexture(leftRightTargetWidth, targetHeight, 24, RenderTextureFormat.Default);
        m_rightTexture.antiAliasing = camera.targetTexture ? camera.targetTexture.antiAliasing : (QualitySettings.antiAliasing > 0 ? QualitySettings.antiAliasing : 1);
        m_rightTexture.filterMode = FilterMode.Bilinear;
        m_rightTexture.Create();

        m_cameraLeft.targetTexture = m_leftTexture;
        m_cameraRight.targetTexture = m_rightTexture;

        Morpheus.GetFovTangents(out m_fovTanOut, out m_fovTanIn, out m_fovTanBottom, out m_fovTanTop);
    }

    void OnDestroy()
    {
        // The eye textures are this camera's own; they go with it.
        Destroy(m_leftTexture);
        Destroy(m_rightTexture);
    }

    private Matrix4x4 BuildProjectionMatrix(Morpheus.eSide side)
    {
        float near = camera.nearClipPlane;
        float far = camera.farClipPlane;

        float top = m_fovTanTop * near;
        float bottom = m_fovTanBottom * near;
        float inside = m_fovTanIn * near;
        float outside = m_fovTanOut * near;

        if (side == Morpheus.eSide.Left)
        {
            // The left eye's outer edge is on its left, so the outside tangent bounds the left
            // side. The right eye mirrors this.
            return Frustum(-outside, inside, -bottom, top, near, far);
        }
        else
        {
            return Frustum(-inside, outside, -bottom, top, near, far);
        }
    }

    /// <summary>
    /// Builds an OpenGL-style perspective matrix from near-plane bounds that need not be centered.
    /// Take near 0.1, outside tangent 1.2 and inside tangent 1.0 for the left eye: l=-0.12 and
    /// r=0.1, so mat[0,2]=(-0.02)/0.22, about -0.091, which shifts the view center.
    /// </summary>
    static Matrix4x4 Frustum(float l, float r, float b, float t, float n, float f)
    {
        Matrix4x4 mat = Matrix4x4.zero;
        mat[0, 0] = 2.0f * n / (r - l);
        mat[0, 1] = 0.0f;
        mat[0, 2] = (r + l) / (r - l);
        mat[0, 3] = 0.0f;

        mat[1, 0] = 0.0f;
        mat[1, 1] = 2.0f * n / (t - b);
        mat[1, 2] = (t + b) / (t - b);
        mat[1, 3] = 0.0f;

        mat[2, 0] = 0.0f;
        mat[2, 1] = 0.0f;
        mat[2, 2] = -(f + n) / (f - n);
        mat[2, 3] = -2.0f * f * n / (f - n);

        mat[3, 0] = 0.0f;
        mat[3, 1] = 0.0f;
        mat[3, 2] = -1.0f;
        mat[3, 3] = 0.0f;

        return mat;
    }

    void LateUpdate()
    {
        Camera cameraComponent = GetComponent<Camera>();
        bool isEnabled = cameraComponent.enabled;
        if (isEnabled)
        {
            // The eye cameras are moved back under this object before the tracker is destroyed,
            // because destroying the tracker would take its children with it.
            if (!includeHeadTracking)
            {
                // Remove tracker from camera hierarchy
                {
                    m_cameraLeftObject.transform.parent = gameObject.transform;
                    m_cameraRightObject.transform.parent = gameObject.transform;

                    // Delete tracker object and its offset
                    if (m_trackerObject != null)
                    {
                        // Detached first so it leaves the hierarchy at once, since Destroy only
                        // takes effect later in the frame.
                        m_trackerObject.transform.parent = null;
                        Destroy(m_trackerObject);
                        m_trackerObject = null;
                        Destroy(offsetObject);
                        offsetObject = null;
                    }
                }
            }
            else
            {
                // Add offset point
                if (m_trackerObject == null)
                {
                    // Built when head tracking comes on, at the camera's current pose. The tracker
                    // moves under it, and ResetCameraOffset shifts it.
                    offsetObject = new GameObject("morpheus_offset");
                    // The pose is set in world space before parenting, so the offset's local pose
                    // under the camera starts as the identity.
                    offsetObject.transform.position = gameObject.transform.position;
                    offsetObject.transform.rotation = gameObject.transform.rotation;
                    offsetObject.transform.parent = gameObject.transform;

                    // Add tracker
                    m_trackerObject = new GameObject("morpheus_" + name + "_tracker");
                    m_trackerObject.transform.parent = offsetObject.transform;
                    m_trackerObject.AddComponent<MorpheusTracker>();
                }

                // Hook up tracker
                {
                    m_cameraLeftObject.transform.parent = m_trackerObject.transform;
                    m_cameraRightObject.transform.parent = m_trackerObject.transform;
                }
            }

            // Move cameras to their offsets
            {
                // The eyes are placed half the IPD left and right of their parent with no local
                // rotation. For example, an IPD of 0.064 gives ±0.032.
                m_cameraLeftObject.transform.localPosition = new Vector3(-m_interpupilaryDistance / 2.0f, 0.0f, 0.0f);
                m_cameraRightObject.transform.localPosition = new Vector3(m_interpupilaryDistance / 2.0f, 0.0f, 0.0f);
                m_cameraLeftObject.transform.localRotation = new Quaternion(0, 0, 0, 1);
                m_cameraRightObject.transform.localRotation = new Quaternion(0, 0, 0, 1);
            }


            // Copy other camera's settings and override as necessary
            {
                // Settings are copied every frame so changes to the main camera reach the eyes.
                // The overrides come after the copy because the copy would overwrite them. The
                // copy also runs before OnPreCull, so it picks up the real culling mask.
                CloneCameraSettings(cameraComponent, m_cameraLeft);
                CloneCameraSettings(cameraComponent, m_cameraRight);

                m_cameraLeft.clearFlags = CameraClearFlags.Color;
                m_cameraRight.clearFlags = CameraClearFlags.Color;

                m_cameraLeft.projectionMatrix = BuildProjectionMatrix(Morpheus.eSide.Left);
                m_cameraRight.projectionMatrix = BuildProjectionMatrix(Morpheus.eSide.Right);
            }
        }

        // The eyes render only while the main camera is enabled.
        m_cameraLeft.enabled = isEnabled;
        m_cameraRight.enabled = isEnabled;
    }

    /// <summary>
    /// Moves the offset by minus the tracker's local position, so the tracked pose lines up with
    /// the camera again. It needs the objects that LateUpdate builds while head tracking is on.
    /// </summary>
    public void ResetCameraOffset()
    {
        offsetObject.transform.localPosition = -m_trackerObject.transform.localPosition;
    }

    void OnPreCull()
    {
        // Save culling mask and clear all layers, consume render pass (rendring will happen the OnRenderImage function)
        {
            // With no layers and the cheapest path, the main camera's own pass draws nothing. Its
            // output is then written in OnRenderImage.
            m_cullingMask = camera.cullingMask;
            camera.cullingMask = 0;
            
            m_path = camera.renderingPath;
            camera.renderingPath = RenderingPath.VertexLit;
        }
    }

    void OnPostRender()
    {
        // Restore culling and rendering path
        {
            // Restoring after each render keeps the real mask visible to other code and to the
            // next LateUpdate copy.
            camera.cullingMask = m_cullingMask;
            camera.renderingPath = m_path;
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // Update destination
        RenderTexture.active = dst;

        // Draw (with or without distortion)
        if (m_leftDistortion && m_rightDistortion)
        {
            // Both eyes are drawn through the same unit rect, so where each one lands on dst
            // depends on its material.
            Graphics.DrawTexture(new Rect(0, 0, 1, 1), m_leftTexture, m_leftDistortion);
            Graphics.DrawTexture(new Rect(0, 0, 1, 1), m_rightTexture, m_rightDistortion);
        }
        else
        {
            // Without distortion, each eye fills one half of the output side by side. For example,
            // a 1920-wide dst gives two 960-wide halves.
            float width = (dst != null ? dst.width / 2 : Screen.width / 2);
            float height = (dst != null ? dst.height : Screen.height);
            GUI.DrawTexture(new Rect(0, 0, width, height), m_leftTexture, ScaleMode.StretchToFill, false, width / height);
            GUI.DrawTexture(new Rect(width, 0, width, height), m_rightTexture, ScaleMode.StretchToFill, false, width / height);
        }
    }
}
