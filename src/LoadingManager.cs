/*
 * Runs the title and loading screen. Awake turns off vsync, enforces a minimum aspect ratio and
 * creates the input manager. Start initialises platform, logging and services, then fades in from
 * black. When the fade-in completes, LoadScene loads SceneName asynchronously with activation held
 * back, then waits until at least MinTotalLoadTime has passed. It then starts the title music and
 * shows the continue prompt. The first touchpad tap, button or mouse click picks a control type
 * and calls LoadMainScene. LoadMainScene fades out, and OnFadeComplete then lets the prepared
 * scene activate. listenForContinue gates that input.
 */
using System;
using System.Collections;
using Assets.Scripts;
using BombGame;
using Assets.Scripts.Input;
using Assets.Scripts.Logging;
using Assets.Scripts.Platform;
using Assets.Scripts.Services;
using Assets.Scripts.VR;
using UnityEngine;
using log4net;

public class LoadingManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in LoadScene, after Start has configured logging. The input handlers that use it
	/// are only reachable after ShowContinueButton, which follows that assignment.
	/// </summary>
	protected static ILog logger;

	public string SceneName = "mainScene";
	public float FadeInTime = 1.0f;
	public float MinTotalLoadTime = 5.0f;
	public float FadeOutTime = 2.0f;
	/// <summary>
	/// Length of the screen fade to black. FadeOutTime is the music fade length.
	/// </summary>
	public float QuickFadeOutTime = 0.5f;
	public float TextFadeTime = 0.5f;
	public float SkySphereFadeInTime = 2.0f;
	public GameObject InputManagerPrefab;
	public PlayerController PlayerController;
	public DarkTonic.MasterAudio.PlaylistController PlaylistController;
	public TMPro.TextMeshPro LoadingText;
	public PulseChildOpacity ContinueText;
	public TMPro.TextMeshPro ManualVersionText;
	public Selectable ContinueSelectable;
	public GameObject Overlay;
	public GameObject SkySphere;
	public FollowCamera TitleFollowCamera;

	public KTInputManager KTInputManager { get; protected set; }

	protected bool listenForContinue;
	/// <summary>
	/// Kept so OnFadeComplete can release the scene activation held back in LoadScene.
	/// </summary>
	protected AsyncOperation loadAsyncOperation;

	public void Awake()
	{
		if( QualitySettings.vSyncCount != 0 )
		{
			Debug.LogError( "VSync was enabled at load time! This might cause cause crashes on certain system configurations when launching with DK2 on 0.7.0.0 runtime!" );
			QualitySettings.vSyncCount = 0;
		}

		// minimum resolution check
		if( ((float)Screen.width / (float)Screen.height) < Constants.MIN_ASPECT_RATIO ) {
			Screen.SetResolution( Constants.STANDALONE_FALLBACK_RESOLUTION.width, Constants.STANDALONE_FALLBACK_RESOLUTION.height, Screen.fullScreen );
		}

		// The prefab must carry a KTInputManager component, or the next line throws.
		KTInputManager = ( Instantiate( InputManagerPrefab ) as GameObject ).GetComponent<KTInputManager>();
		KTInputManager.RootSelectable = null;

		// need to do awake work before platform-specific initializatino
		listenForContinue = false;
		// Starts silent so the later FadeToVolume ramps up from zero.
		PlaylistController.PlaylistVolume = 0;
		Screen.showCursor = false;
	}

	public void Start()
	{
		// need to do start work before platform-specific initializatino
		Debug.Log( "Initializing platform..." );
		AbstractPlatformUtil.Instance.Initialize();
		// Logging is configured before services and the other managers initialise, and before
		// LoadScene fetches its logger.
		LogMan.SetupLogging();
		AbstractServices.Instance.Initialize();
		LeanTween.init();
		DemoManager.Instance.Initialize();
		BuildInfoManager.Instance.Initialize();
		// Replaces any controller assigned in the inspector with the one the platform creates.
		PlayerController = AbstractPlatformUtil.Instance.CreatePlayerController();
		KTInputManager.SetPlayerController( PlayerController );

		if( !AbstractPlatformUtil.Instance.IsVRMode() )
		{
			// Turns vsync on for two end-of-frame waits and then off again. This happens only
			// outside VR mode.
			StartCoroutine( FixStretchingBug() );
		}

		LoadingText.gameObject.SetActive( true );
		ContinueText.gameObject.SetActive( false );
		ManualVersionText.gameObject.SetActive( false );
		SkySphere.gameObject.SetActive( false );

		// The title camera is pointed at the player but stays disabled until the continue prompt
		// appears.
		TitleFollowCamera.TransformToFollow = PlayerController.GetActiveCenterTransform().transform;
		TitleFollowCamera.enabled = false;
		// Fades from opaque black to transparent. Loading starts only from the completion
		// callback.
		ScreenFaderUtil.Instance.Fade(Color.black, new Color( 0, 0, 0, 0 ), FadeInTime, false, FadeInComplete );
	}

	protected IEnumerator FixStretchingBug()
	{
		QualitySettings.vSyncCount = 1;

		// not sure why but we need to wait here
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		QualitySettings.vSyncCount = 0;
	}		

	protected void FadeInComplete()
	{
		StartCoroutine( LoadScene() );
	}

	protected IEnumerator LoadScene()
	{
		yield return 0;

		// Set back to false in OnFadeComplete once the new scene may activate.
		AbstractPlatformUtil.Instance.SetHardwareLevelsLoading( true );

		logger = LogManager.GetLogger( typeof( LoadingManager ) );

		logger.InfoFormat( "Bundle Version: {0}\nManual Version: {1}\nVerification Code: {2}", BuildInfoManager.Instance.BuildInfo.Version, Assets.Scripts.Manual.ManualMetaData.BOMB_CLASSIFICATION, Assets.Scripts.Manual.ManualMetaData.LOCK_CODE );

		logger.InfoFormat( "Loading: {0}", SceneName );
		float startTime = Time.realtimeSinceStartup;

		// start loading
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		loadAsyncOperation = Application.LoadLevelAsync( SceneName );
		// With activation held, the loaded scene does not replace the title screen until
		// OnFadeComplete releases it.
		loadAsyncOperation.allowSceneActivation = false;

		// While activation is held, progress stops at 0.9, so this loop ends when loading is
		// finished. Waiting for 1.0 would never end.
		while( loadAsyncOperation.progress < 0.9f )
		{
			yield return 0;
		}
		// done loading, wait for MinTotalLoadTime to be reached before ending the scene
		float loadTime = Time.realtimeSinceStartup - startTime;
		logger.InfoFormat( "Finished loading: {0} sec(s)", loadTime.ToString( "F2" ));

		// display loading time and wait if needed
		float timeLeft = MinTotalLoadTime - loadTime;
		if( timeLeft > 0 )
		{
			// wait until we're done
			yield return new WaitForSeconds( timeLeft );
		}

		// wait for input to continue
		PlaylistController.ChangePlaylist( "Title", true );
		PlaylistController.PlayNextSong();
		PlaylistController.FadeToVolume( 0.25f, FadeInTime, null );
		ShowContinueButton();

		AbstractPlatformUtil.Instance.SetHardwareLevelsSetup( true );
	}

	protected void ShowContinueButton() {
		// Enables the button, mouse and Escape checks in Update.
		listenForContinue = true;

		// initialize input
		KTInputManager.Instance.TouchpadControls.OnTapDown += HandleContinueTap;

		TitleFollowCamera.enabled = true;

		// cursor setup
		if( AbstractPlatformUtil.Instance.IsControlTypeSupported( ControlType.Mouse ) ) {
			KTInputManager.Instance.MouseControls.Cursor.EnableCursor();
		}

		// transition LoadingText to SkySphere
		LeanTween.value( LoadingText.gameObject, (float newValue) => {
			Color c = LoadingText.color;
			c.a = newValue;
			LoadingText.color = c;
		}, LoadingText.color.a, 0.0f, TextFadeTime ).setOnComplete(() => {
			LoadingText.gameObject.SetActive( false );

			SkySphere.renderer.material.SetFloat( "_Blend", 0.0f );
			// The renderer's material instance is registered with InstanceDestroyer together with
			// the sky sphere.
			InstanceDestroyer.AddObjectToDestroy( SkySphere.gameObject, SkySphere.renderer.material );
			SkySphere.gameObject.SetActive(true);

			ContinueText.gameObject.SetActive(true);
			ContinueText.SetAnimation( PulseChildOpacity.AnimationState.Idle );
			ContinueText.Opacity = 0;

			ManualVersionText.gameObject.SetActive( true );
			Color colour = ManualVersionText.color;
			colour.a = 0;
			ManualVersionText.color = colour;

			LeanTween.value( SkySphere.gameObject, (float newValue) => {
				SkySphere.renderer.material.SetFloat( "_Blend", newValue );
			}, 0.0f, 1.0f, SkySphereFadeInTime );

			LeanTween.value( ManualVersionText.gameObject, (float newValue) => {
				ContinueText.Opacity = newValue;
				Color c = ManualVersionText.color;
				c.a = newValue;
				ManualVersionText.color = c;
			}, 0.0f, 1.0f, TextFadeTime ).setOnComplete(() => {
				ContinueText.SetAnimation( PulseChildOpacity.AnimationState.FadeOut );
			});
		} );
	}

	protected void HandleContinueTap()
	{
		logger.Debug( "Received tap input to continue, loading main scene." );
		// A tap selects gaze control before the main scene loads.
		KTInputManager.Instance.SetControlType( ControlType.Gaze );
		LoadMainScene();
	}

	public void Update()
	{
		if( listenForContinue )
		{
			// Escape is checked first and quits without considering any other input that frame.
			if( Input.GetKeyDown( KeyCode.Escape ) )
			{
				AbstractPlatformUtil.Instance.QuitApplication();
				return;
			}

			// Gamepad buttons take precedence. Mouse clicks count only when no button was pressed
			// this frame and the platform supports mouse control.
			if( InControl.InputManager.ActiveDevice.AnyButton.WasPressed )
			{
				logger.Debug( "Received button input to continue, loading main scene." );
				KTInputManager.Instance.SetControlType( ControlType.Gamepad );
				LoadMainScene();
			}
			else
			{
				if( AbstractPlatformUtil.Instance.IsControlTypeSupported( ControlType.Mouse ) && ( Input.GetMouseButtonDown( 0 ) || Input.GetMouseButtonDown( 1 ) ) )
				{
					logger.Debug( "Received mouse input to continue, loading main scene." );
					KTInputManager.Instance.SetControlType( ControlType.Mouse );
					LoadMainScene();
				}
			}
		}
	}

	public void LoadMainScene()
	{
		// Cleared first so Update cannot start the transition a second time.
		listenForContinue = false;
		KTInputManager.Instance.TouchpadControls.OnTapDown -= HandleContinueTap;
		KTInputManager.Instance.ClearSelection();

		// do a short period where we fade out everything, then fade in the main-scene specific stuff
		// needed to avoid the scenty-edge effect on certain platforms
		PlaylistController.FadeToVolume( 0.0f, FadeOutTime, null );

		// Example: FadeOutTime 2 and QuickFadeOutTime 0.5 give min 0.5, halved to a 0.25 s delay.
		LoadingOverlay.Instance.Enable( Mathf.Min(FadeOutTime, QuickFadeOutTime) / 2 );

		// Fades from transparent to black over QuickFadeOutTime, then continues in
		// OnQuickFadeComplete.
		ScreenFaderUtil.Instance.Fade( new Color( 0, 0, 0, 0 ), Color.black, QuickFadeOutTime, true, OnQuickFadeComplete );
	}

	protected void OnQuickFadeComplete() {
		// Recentres the camera while the screen is black, before the scene switches.
		AbstractVRDevice.Instance.RecenterGameCamera();

		OnFadeComplete();
		return;
	}

	protected void OnFadeComplete()
	{
		// Stops any title tweens still running on these objects before the scene switches.
		LeanTween.cancel( LoadingText.gameObject );
		ContinueText.SetAnimation( PulseChildOpacity.AnimationState.Idle );
		LeanTween.cancel( ManualVersionText.gameObject );

		Destroy( PlaylistController.gameObject );

		// all done, revert to standard
		loadAsyncOperation.allowSceneActivation = true;
		AbstractPlatformUtil.Instance.SetHardwareLevelsLoading( false );
	}
}
