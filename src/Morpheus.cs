using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// This class is a MonoBehaviour and is intended to be added in an empty GameObject.
/// It MUST ONLY BE PLACED ONCE in the scene. Do NOT let it get added a second time
/// when using prefabs.
///
/// You do not need to access the Morpheus singleton from your scripts at all because
/// it does all the work in the background by itself.
/// 
/// </summary>
public partial class Morpheus : MonoBehaviour
{
		public int forwardPredictionUS = 40000;
		/// <summary>
		/// GetIpd multiplies this by interpupillaryDistanceInMeters, so the defaults give 0.063
		/// world units and a scale of 100 gives 6.3.
		/// </summary>
		public float scaleFromMeters = 1f;
		public float interpupillaryDistanceInMeters = 0.063f;

	private const KeyCode KeyL1 = KeyCode.Joystick1Button4;
	private const KeyCode KeyR1 = KeyCode.Joystick1Button5;

	protected enum eInitializationState
	{
		NONE,
		STARTUP_COMPLETE,
		DELAY_TWO_SECONDS,
		POST_STARTUP_COMPLETE,
		GET_DISTORTION_MAP_COMPLETE,
		CREATE_DISTORTION_MATERIALS_COMPLETE,
		CAMERA_INITIALIZATION_COMPLETE,
		INITIALIZATION_DONE,
	}

	public enum eSide
	{
		Left = 0,
		Right = 1,
	}

	#region Private and protected variables

	protected static Morpheus s_instance = null;
	protected eInitializationState _initializationState = eInitializationState.NONE;

	protected float _fovTanIn;
	protected float _fovTanOut;
	protected float _fovTanBottom;
	protected float _fovTanTop;

	protected float _cameraFov;
	protected float _cameraAspect;

	protected int _lastTrackerUpdate = -1;

	protected Vector3 _trackerTranslation;
	protected Quaternion _trackerRotation;

	protected Material _distortionMaterialLeft;
	protected Material _distortionMaterialRight;

	#endregion
	#region Public variables

	/// <summary>
	/// While this is empty, initialization never tries to connect and only the passthrough
	/// materials exist.
	/// </summary>
	public string HMDServerAddress = string.Empty;
	public string HMDServerPort = "7899";

	#endregion
	#region Static Methods

	/// <summary>
	/// Updates the positional and rotational tracker for the HMD.
	/// </summary>
	/// <returns>Returns true if the tracker updated without errors; otherwise, false.</returns>
	/// <param name="translation">HMD translation.</param>
	/// <param name="rotation">HMD rotation.</param>
	public static bool UpdateTracker(out Vector3 translation, out Quaternion rotation)
	{
		Morpheus morpheus = _GetInstance();
		if (morpheus == null)
		{
			translation = Vector3.zero;
			rotation = Quaternion.identity;
			return false;
		}
		return morpheus._UpdateTracker(out translation, out rotation);
	}

	/// <summary>
	/// Resets the calibration of the tracker in the morpheus class
	/// </summary>
	public static void TrackerCalibrateReset()
	{
		Morpheus morpheus = _GetInstance();
		if (morpheus != null)
		{
			morpheus.HmdTrackerCalibrateReset();
		}
	}

	/// <summary>
	/// Gets the field of view tangents for the left and right eyes
	/// </summary>
	/// <returns>Returns true if there were no errors initializing the morpheus.</returns>
	/// <param name="fovTanOutside">Left fov tangent</param>
	/// <param name="fovTanInside">Right fov tangent</param>
	/// <param name="fovTanBottom">Bottom fov tangent</param>
	/// <param name="fovTanTop">Top fov tangent</param>
	public static bool GetFovTangents(out float fovTanOutside, out float fovTanInside, out float fovTanBottom, out float fovTanTop)
	{
		Morpheus morpheus = _GetInstance();

		if (morpheus != null && morpheus._initializeMorpheus())
		{
			fovTanOutside = morpheus._fovTanOut;
			fovTanInside = morpheus._fovTanIn;
			fovTanBottom = morpheus._fovTanBottom;
			fovTanTop = morpheus._fovTanTop;
			return true;
		}
		else
		{
			// Fallback is tan(45°) = 1 on every side, a symmetric 90° view.
			fovTanOutside = Mathf.Tan(Mathf.PI / 4);
			fovTanInside = fovTanOutside;
			fovTanBottom = fovTanOutside;
			fovTanTop = fovTanOutside;
			return false;
		}
	}
	/// <summary>
	/// Gets the interpupillary distance for our HMD in world units
	/// (the distance in meters multiplied by the scale from meters)
	/// </summary>
	/// <returns>Interpupillary distance (in world units).</returns>
	public static float GetIpd()
	{
		Morpheus morpheus = _GetInstance();
		if (morpheus != null)
		{
			return morpheus._GetIpd();
		}
		// Same value as the default interpupillaryDistanceInMeters at a scale of 1.
		return 0.063f;
	}

	/// <summary>
	/// Gets the distortion materials for the HMD
	/// </summary>
	/// <returns>Returns true if there were no errors initializing the morpheus.</returns>
	/// <param name="distortionMaterialLeft">Distortion material for the left lens.</param>
	/// <param name="distortionMaterialRight">Distortion material for the right lens.</param>
	public static bool GetDistortionMaterials(out Material distortionMaterialLeft, out Material distortionMaterialRight)
	{
		Morpheus morpheus = _GetInstance();
		if (morpheus != null)
		{
			return morpheus._GetDistortionMaterials(out distortionMaterialLeft, out distortionMaterialRight);
		}
		else
		{
			distortionMaterialLeft = null;
			distortionMaterialRight = null;
			return false;
		}
	}

	#endregion
	#region Protected Methods

	/// <summary>
	/// Gets the instance of the morpheus singleton.
	/// </summary>
	/// <returns>THe singleton</returns>
	protected static Morpheus _GetInstance()
	{
		// The scene is searched only until an instance is cached. A null result is not cached, so
		// every call searches again while none exists.
		if (s_instance == null)
		{
			Morpheus[] allObjects = FindObjectsOfType(typeof(Morpheus)) as Morpheus[];

			if (allObjects.Length == 0)
			{
				Debug.LogError("Please create one gameobject and add the Morpheus component to it.");
				return null;
			}

			if (allObjects.Length > 1)
			{
				Debug.LogError("You have too many components with the Morpheus gameobject.  Please create just one.\n");

				// The first component found is kept. Extra ones are only disabled, not destroyed.
				for (int i = 1; i < allObjects.Length; ++i)
				{
					Debug.Log("Disabling extra Morpheus gameobject called : " + allObjects[i].name + "\n");
					allObjects[i].enabled = false;
				}
			}

			s_instance = allObjects[0];
			// The result is ignored here. Later calls through _initializeMorpheus retry until it
			// succeeds.
			s_instance._initializeMorpheus();
		}
		return s_instance;
	}

	/// <summary>
	/// rawData must hold at least width * height * 4 bytes. The texels go up as plain RGBA8, and
	/// the shader pass rebuilds the two 16-bit channels into an RGHalf target. Returns null if that
	/// shader is missing.
	/// </summary>
	private static RenderTexture loadR16G16Texture(byte[] rawData, int width, int height) {
        // Morpheus textures are R16G16.  We need to load as an 8-bit texture
        // and convert that to a floating point format.

        Color32[] textureData = new Color32[width * height];
        for (int i = 0; i < textureData.Length; i++) {
            textureData[i].r = rawData[i * 4 + 0];
            textureData[i].g = rawData[i * 4 + 1];
            textureData[i].b = rawData[i * 4 + 2];
            textureData[i].a = rawData[i * 4 + 3];
        }
        Shader pass = Shader.Find("R8G8B8A8ToR16G16F");
        if (pass == null)
        {
            Debug.Log("Error: Could not load R8G8B8A8ToF16G16F shader");
            return null;
        }
        Material passMat = new Material(pass);
        RenderTexture dest = new RenderTexture(width, height, 1, RenderTextureFormat.RGHalf);
        // The last argument marks the texture linear, so the raw bytes reach the shader without
        // sRGB conversion.
        Texture2D src = new Texture2D(width, height, TextureFormat.ARGB32, false, true);
        src.SetPixels32(textureData);
        src.Apply();
        passMat.SetTexture("_MainTex", src);
        // With a null source, the blit samples the material's _MainTex set above.
        Graphics.Blit(null, dest, passMat);
        return dest;
    }

    /// <summary>
	/// Connects to the HMD server and creates the distortion materials as needed
	/// </summary>
	private bool _initializeMorpheus()
	{

		// Once the state is INITIALIZATION_DONE, the whole body is skipped. Before that, each call
		// may make one more connection attempt.
		if (_initializationState != eInitializationState.INITIALIZATION_DONE)
		{

			// Passthrough materials are built first, so callers get usable materials even if the
			// server never answers.
			if (_distortionMaterialLeft == null && _distortionMaterialRight == null)
			{
				Shader shader = Shader.Find("Morpheus/PostProcess");
				if (shader == null)
				{
					Debug.Log("No distortion shader found\n");
					return false;
				}

				// Each texel stores its own coordinates (texel 10,20 holds r=10, g=20), so a
				// lookup returns the input position and the image passes through undistorted.
				Texture2D nullTexture = new Texture2D(256, 256, TextureFormat.RGBA32, false);
				Color32[] nullColors = new Color32[256 * 256];
				for (int y = 0; y < 256; y++) {
					for (int x = 0; x < 256; x++) {
						nullColors[x + y * 256].r = (byte)x;
						nullColors[x + y * 256].g = (byte)y;
						nullColors[x + y * 256].b = 0;
						nullColors[x + y * 256].a = 0;
					}
				}
				nullTexture.SetPixels32(nullColors);
				nullTexture.Apply();

				_distortionMaterialLeft = new Material(shader);
				_distortionMaterialLeft.SetTexture("rDistortion", nullTexture);
				_distortionMaterialLeft.SetTexture("gDistortion", nullTexture);
				_distortionMaterialLeft.SetTexture("bDistortion", nullTexture);
				_distortionMaterialLeft.SetVector("texture_offset", new Vector4(0, 0, 0, 0));
				_distortionMaterialLeft.SetVector("texture_scale", new Vector4(1, 1, 0, 0));
				_distortionMaterialLeft.SetFloat("side", -0.5f);

				_distortionMaterialRight = new Material(shader);
				_distortionMaterialRight.SetTexture("rDistortion", nullTexture);
				_distortionMaterialRight.SetTexture("gDistortion", nullTexture);
				_distortionMaterialRight.SetTexture("bDistortion", nullTexture);
				_distortionMaterialRight.SetVector("texture_offset", new Vector4(0, 0, 0, 0));
				_distortionMaterialRight.SetVector("texture_scale", new Vector4(1, 1, 0, 0));
				_distortionMaterialRight.SetFloat("side", 0.5f);
				Debug.Log("Passthrough distortion created");
			}

			// Returns without counting an attempt when the address or port is empty.
			// _connectionTries is never reset, so after the limit this instance stops connecting.
			if (HMDServerAddress.Length == 0 || HMDServerPort.Length == 0 || _connectionTries >= HMDServerMaxConnectionAttempts)
				return false;

			Debug.Log("Initializing Morpheus\n");

			Debug.Log("Attempting to connect to HMD Server " + HMDServerAddress + ":" + HMDServerPort + " (try " + (_connectionTries + 1) + ")");
			// Counted before connecting, so failed connects use up the limit too.
			_connectionTries++;
			_hmdHandle = hmdclientConnect(HMDServerAddress, HMDServerPort, 0);
			if (_hmdHandle == System.IntPtr.Zero)
				return false;

			// The native call fills the tangents in the order in, out, top, bottom.
			int err = PrxHmdStartup(_hmdHandle, out _fovTanIn, out _fovTanOut, out _fovTanTop, out _fovTanBottom);
			if (err != (int)hmdError.Success) {
				UnityEngine.Debug.Log("Error: Unexpected error: " + err);
				CleanupHmdHandle();
				return false;
			}

			UnityEngine.Debug.Log(err + " " + _fovTanIn + " " + _fovTanOut + " " + _fovTanTop + " " + _fovTanBottom);

            // Get binary map information
            uint width;
            uint height;
            uint slices;
            uint dmapType;
            uint sliceSizeBytes;
            // Spins with no limit while the server reports NotReady, blocking the caller. Any
            // other error drops the handle.
            while ((err = PrxHmdTrackerGetDistortionMapInfo(_hmdHandle, out width, out height, out slices, out dmapType, out sliceSizeBytes)) != (int)hmdError.Success) {
                if (err != (int)hmdError.NotReady) {
                    UnityEngine.Debug.Log("Error: Unexpected error: " + err);
                    CleanupHmdHandle();
                    return false;
                }
            }
            // Exactly three slices are needed, one each for the r, g and b distortion textures.
            if (slices != NUM_DISTORTION_MAP_SLICES) {
                UnityEngine.Debug.Log("Error: Unexpected number of slices: " + slices);
                CleanupHmdHandle();
                return false;
            }
            if (dmapType != DISTORTION_MAP_TYPE_R16G16) {
                UnityEngine.Debug.Log("Error: Unexpected distortion map type: " + dmapType);
                CleanupHmdHandle();
                return false;
            }

            // Load distortion map data
            byte[] dataBuf = new byte[sliceSizeBytes];
            // eye 0 feeds the left material and eye 1 the right, matching eSide. color 0..2 map to
            // rDistortion, gDistortion and bDistortion.
            for (ushort eye = 0; eye < 2; eye++) {
                for (ushort color = 0; color < NUM_DISTORTION_MAP_SLICES; color++) {
                    while ((err = PrxHmdTrackerGetDistortionMapSlice(_hmdHandle, eye, color, dataBuf, sliceSizeBytes)) != (int)hmdError.Success) {
                        if (err != (int)hmdError.NotReady) {
                            UnityEngine.Debug.Log("Error: Unexpected error: " + err );
                            CleanupHmdHandle();
                            return false;
                        }
                    }
                    RenderTexture correctionMap = loadR16G16Texture(dataBuf, (int)width, (int)height);
                    _distortionTextures[eye, color] = correctionMap;
                }
            }

            Shader passthroughMap = Shader.Find("Morpheus/PostProcess");
            if (passthroughMap == null)
            {
                Debug.Log("No distortion shader found\n");
                return false;
            }

            // Worked case: tanIn = tanOut = 1 gives dist_scale_x = 0.5. tanTop = 1.2 and tanBottom
            // = 0.8 give dist_scale_y = 0.5, so dist_offset_x = 0.6 and dist_offset_y1 = 0.5.
            float dist_scale_x = 1.0f / (_fovTanIn + _fovTanOut);
            float dist_scale_y = 1.0f / (_fovTanTop + _fovTanBottom);

            // dist_offset_x comes from the vertical tangents and goes in the second vector
            // component. The y offsets come from horizontal tangents and go in the first.
            float dist_offset_x = _fovTanTop * dist_scale_y;
            // The left eye uses the outer tangent, the right eye the inner one.
            float dist_offset_y1 = _fovTanOut * dist_scale_x;
            float dist_offset_y2 = _fovTanIn * dist_scale_x;

            // create override materials
            _distortionMaterialLeft = new Material(passthroughMap);
            _distortionMaterialLeft.SetTexture("rDistortion", _distortionTextures[0, 0]);
            _distortionMaterialLeft.SetTexture("gDistortion", _distortionTextures[0, 1]);
            _distortionMaterialLeft.SetTexture("bDistortion", _distortionTextures[0, 2]);
            _distortionMaterialLeft.SetVector("texture_offset", new Vector4(dist_offset_y1, dist_offset_x, 0, 0));
            _distortionMaterialLeft.SetVector("texture_scale", new Vector4(dist_scale_x, dist_scale_y, 0, 0));
            // side is -0.5 for the left lens and +0.5 for the right.
            _distortionMaterialLeft.SetFloat("side", -0.5f);

            _distortionMaterialRight = new Material(passthroughMap);
            _distortionMaterialRight.SetTexture("rDistortion", _distortionTextures[1, 0]);
            _distortionMaterialRight.SetTexture("gDistortion", _distortionTextures[1, 1]);
            _distortionMaterialRight.SetTexture("bDistortion", _distortionTextures[1, 2]);
            _distortionMaterialRight.SetVector("texture_offset", new Vector4(dist_offset_y2, dist_offset_x, 0, 0));
            _distortionMaterialRight.SetVector("texture_scale", new Vector4(dist_scale_x, dist_scale_y, 0, 0));
            _distortionMaterialRight.SetFloat("side", 0.5f);

            _initializationState = eInitializationState.INITIALIZATION_DONE;
			Debug.Log("Morpheus initialized\n");
		}
		return true;
	}

	/// <summary>
	/// Gets the distortion materials for the HMD
	/// </summary>
	/// <returns>Returns true if there were no errors initializing the morpheus.</returns>
	/// <param name="distortionMaterialLeft">Distortion material for the left lens.</param>
	/// <param name="distortionMaterialRight">Distortion material for the right lens.</param>
	protected bool _GetDistortionMaterials(out Material distortionMaterialLeft, out Material distortionMaterialRight)
	{
		// Materials are handed out even on failure: the passthrough ones, or null if the shader is
		// missing.
		bool success = _initializeMorpheus();

		distortionMaterialLeft = _distortionMaterialLeft;
		distortionMaterialRight = _distortionMaterialRight;

		return success;
	}

	/// <summary>
	/// Resets the calibration of the tracker in the morpheus class
	/// </summary>
	protected void HmdTrackerCalibrateReset()
	{
		PrxHmdTrackerCalibrateReset(_hmdHandle);
	}
	/// <summary>
	/// Interpupillary distance of this device in world units
	/// </summary>
	/// <returns>Interpupillary distance (world units).</returns>
	protected float _GetIpd()
	{
		return interpupillaryDistanceInMeters * scaleFromMeters;
	}

	/// <summary>
	/// Releases the HMD handle when the application quits.
	/// </summary>
	protected void OnApplicationQuit()
	{
		CleanupHmdHandle();
	}

	#endregion
	#region HMD library managment code for Morpheus

	#region Constants

    /// <summary>
    /// This must equal the dmapType reported by the server, or initialization stops.
    /// </summary>
    protected const byte DISTORTION_MAP_TYPE_R16G16 = 2;
    protected const byte NUM_DISTORTION_MAP_SLICES = 3;

	#endregion
	#region Dll and I/O methods

    [DllImport("hmd_client", EntryPoint = "hmdclientConnect")]
    protected static extern System.IntPtr hmdclientConnect([MarshalAs(UnmanagedType.LPStr)]string remoteAddress,
                                                           [MarshalAs(UnmanagedType.LPStr)]string port, ushort udp_port);

    [DllImport("HmdClientUnity", EntryPoint = "PrxHmdStartup")]
    protected static extern int PrxHmdStartup(System.IntPtr handle, out float tanIn, out float tanOut, out float tanTop, out float tanBottom);

    [DllImport("HmdClientUnity", EntryPoint = "PrxHmdUpdate")]
    protected static extern int PrxHmdUpdate(System.IntPtr hmdHandle, long orientation_usec, out float quatX, out float quatY, out float quatZ,
                                                                out float quatW, out float posX, out float posY, out float posZ);

    [DllImport("HmdClientUnity", EntryPoint = "PrxHmdTerminate")]
    protected static extern int PrxHmdTerminate(System.IntPtr hmdHandle);

    [DllImport("HmdClientUnity", EntryPoint = "PrxHmdTrackerCalibrateReset")]
    protected static extern int PrxHmdTrackerCalibrateReset(System.IntPtr hmdHandle);

    [DllImport("HmdClientUnity", EntryPoint = "PrxHmdTrackerGetDistortionMapInfo")]
    protected static extern int PrxHmdTrackerGetDistortionMapInfo(System.IntPtr hmdHandle, out uint width, out uint height, out uint slices, out uint distortionMapType, out uint sliceSizeBytes);

    [DllImport("HmdClientUnity", EntryPoint = "PrxHmdTrackerGetDistortionMapSlice")]
    protected static extern int PrxHmdTrackerGetDistortionMapSlice(System.IntPtr hmdHandle, ushort eye, ushort slice, byte[] data, ulong bufferLen);

    /// <summary>
    /// CleanupHmdHandle zeroes the handle, so after OnApplicationQuit this finalizer does not
    /// terminate it a second time.
    /// </summary>
    ~Morpheus() {
        if (_hmdHandle != System.IntPtr.Zero) {
            PrxHmdTerminate(_hmdHandle);
        }
    }

    /// <summary>
    /// Zeroing after terminate makes repeated calls harmless and lets a later initialization
    /// connect again.
    /// </summary>
    protected void CleanupHmdHandle() {
	    if (_hmdHandle != System.IntPtr.Zero) {
    	    PrxHmdTerminate(_hmdHandle);
        	_hmdHandle = System.IntPtr.Zero;
        }
    }

    // The handle of the open HMD to the service
    private System.IntPtr _hmdHandle = System.IntPtr.Zero;

	// The number of times we've tried to connection to the HMD
	private uint _connectionTries = 0;

	// Cache of the renderer textures we've loaded
	private Texture[,] _distortionTextures = new Texture[2,3];

	/// <summary>
	/// Compared with _connectionTries, which counts every attempt for the life of this component.
	/// </summary>
	public int HMDServerMaxConnectionAttempts = 10;

	#endregion
	#endregion

}
