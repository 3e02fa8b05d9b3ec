using UnityEngine;
using System.Collections;
using BombGame;
using InControl;

/// <summary>
/// Loading screen: fades in, loads the gameplay scene in the background, then waits for a minimum
/// time or a player input before fading out and activating it.
/// </summary>
public class GameplayLoadingManager : MonoBehaviour
{
    public string SceneName = "gameplayScene";

    public GameObject InputManagerPrefab;

    public float FadeInTime = 1;

    // How long we keep the loading screen up, regardless of load time
    public float MinTotalLoadTime = 5;

    public float FadeOutTime = 2;

    protected AsyncOperation loadAsyncOperation;
    protected bool listenForContinue = false;

    public void Awake() {
        Instantiate(InputManagerPrefab);
    }

    public void Start() {
        ScreenFaderUtil.Instance.Fade(Color.black, new Color(0,0,0,0), FadeInTime, false, FadeInComplete);
    }

    protected void FadeInComplete() {
        StartCoroutine(LoadScene()); 
    }

    protected IEnumerator LoadScene() {
        // Waits for one frame so that all coroutines that were started this frame finish before level load unloads them.
        yield return 0;
        
        float startTime = Time.realtimeSinceStartup;
        // Activation is held back so the scene does not replace this one until the fade-out has
        // finished.
        loadAsyncOperation = Application.LoadLevelAsync(SceneName);
        loadAsyncOperation.allowSceneActivation = false;
        
        // With activation disabled, Unity's progress stops at 0.9 until activation is allowed, so
        // 0.9 means loaded.
        while (loadAsyncOperation.progress < 0.9f) {
            yield return 0;
        }

        // Hide loading spinner and prompt player to continue
        LoadingOverlay.Instance.Disable();
        listenForContinue = true;
        KTInputManager.Instance.TouchpadControls.OnTapDown += HandleContinueTap;
        
        // Wait a minimum amount of time so there is a smooth fade, load time taken into account
        float loadTime = Time.realtimeSinceStartup - startTime;
        // Load time counts against the minimum, e.g. a 2-second load with a 5-second minimum waits
        // 3 more seconds.
        float timeLeft = MinTotalLoadTime - loadTime;
        if (timeLeft > 0) {
            yield return new WaitForSeconds(timeLeft);
        }

        // A press during the wait has already continued.
        if (listenForContinue) {
            LoadGameplayScene();
        }
    }

    protected void HandleContinueTap() {
        LoadGameplayScene();
    }

    public void Update() {
        if (listenForContinue) {
            if (InputManager.ActiveDevice.AnyButton.WasPressed || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape)) {
                LoadGameplayScene();
            }
        }
    }

    /// <summary>
    /// Reached from a tap, the timer or Update; turning off listening and unsubscribing first
    /// keeps the others from repeating it.
    /// </summary>
    public bool LoadGameplayScene() {
        listenForContinue = false;
        KTInputManager.Instance.TouchpadControls.OnTapDown -= HandleContinueTap;

        LoadingOverlay.Instance.Enable(FadeOutTime / 2.0f);
        
        ScreenFaderUtil.Instance.Fade(new Color(0,0,0,0), Color.black, FadeOutTime, true, OnFadeComplete);
        return false;
    }

    protected void OnFadeComplete() {
        // Only now may the loaded scene replace the loading scene, after the screen is black.
        loadAsyncOperation.allowSceneActivation = true;
    }
}
