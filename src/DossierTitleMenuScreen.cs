using System;
using Assets.Scripts.DossierMenu;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Spawns a dossier MainMenu at a spawn point and puts it in the player's hands as a menu screen.
/// Awake builds the menu, adds scale-in and scale-out animations, and makes it the screen's only
/// selectable child. EnterScreen places it by mode. Update dismisses the screen once nothing is
/// held. In ControlsTutorialScreen mode the screen leaves and calls OnScreenExitComplete; otherwise
/// MenuManager pops it.
/// </summary>
public class DossierTitleMenuScreen : MenuScreen
{
    public enum DossierMode
    {
        MenuManager,
        ControlsTutorialScreen
    }

    public MainMenu DossierMenuPrefab;
    public HoldableSpawnPoint DossierSpawn;
    public Color AmbientLight;
    public GameObject Light;
    public Transform BaseTrans;
    public Transform ControlsScreenTransform;
    [HideInInspector]
    public DossierMode Mode;

    /// <summary>
    /// Used as the LeaveScreen callback in ControlsTutorialScreen mode, so it must be set before
    /// the dossier is dismissed.
    /// </summary>
    public System.Action OnScreenExitComplete;

    public MainMenu MainMenu { get; protected set; }

    protected override void Awake()
    {
        base.Awake();

        MainMenu = Instantiate(DossierMenuPrefab, DossierSpawn.transform.position, DossierSpawn.transform.rotation) as MainMenu;
        MainMenu.Selectable.Parent = GetComponent<Selectable>();
        MainMenu.transform.parent = BaseTrans;
        MainMenu.transform.localScale = Vector3.one;
        MainMenu.PageToShowOnPickup = MenuPageEnum.SetupMenu;

        // Animations added at runtime. The scale-in does not make entry wait for it to finish.
        MenuAnimateInLocalScaleDefaultEase scaleIn = MainMenu.gameObject.AddComponent<MenuAnimateInLocalScaleDefaultEase>();
        scaleIn.TweenType = LeanTweenType.easeInQuad;
        scaleIn.WaitForComplete = false;

        MenuAnimateOutLocalScaleDefaultEase scaleOut = MainMenu.gameObject.AddComponent<MenuAnimateOutLocalScaleDefaultEase>();
        scaleOut.TweenType = LeanTweenType.easeOutQuad;

        // The dossier is the only child, so SelectRootDefault in SetupSelection has just this one
        // item to choose.
        GetComponent<Selectable>().Children = new[]{MainMenu.Selectable};
    }

    public override void EnterScreen(System.Action onComplete)
    {
        if (Mode == DossierMode.ControlsTutorialScreen)
        {
            // In tutorial mode the dossier base takes the controls-screen pose and the ambient
            // light is left unchanged.
            BaseTrans.localPosition = ControlsScreenTransform.localPosition;
            BaseTrans.localScale = ControlsScreenTransform.localScale;
            BaseTrans.localRotation = ControlsScreenTransform.localRotation;
        }
        else
        {
            RenderSettings.ambientLight = AmbientLight;
            DossierSpawn.HoldableTarget.AnimationIndex = -2;
        }

        MainMenu.FloatingHoldable.Initialize();
        MainMenu.FloatingHoldable.HoldableTarget = DossierSpawn.HoldableTarget;

        // The extra light is on only outside tutorial mode.
        Light.SetActive(Mode != DossierMode.ControlsTutorialScreen);

        base.EnterScreen(onComplete);
    }

    public override void SetupSelection()
    {
        base.SetupSelection();
        KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault(true);
        KTInputManager.Instance.SelectableManager.HandleInteract(true);
    }

    protected override void Update()
    {
        base.Update();

        if(selectionActive)
        {
            // When the player stops holding the dossier, the screen dismisses itself. Escape is
            // passed to the input manager's cancel handling instead of closing directly.
            if (KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == null)
            {
                DismissDossierMenu();
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                KTInputManager.Instance.HandleCancel();
            }
        }
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection();
        KTInputManager.Instance.RootSelectable = null;
    }

    protected void DismissDossierMenu()
    {
        KTInputManager.Instance.LetGo();

        if (Mode == DossierMode.ControlsTutorialScreen)
        {
            ReleaseSelection();
            // Selection is released before leaving, so the tutorial screen's SetupSelection in
            // OnScreenExitComplete can take over input.
            LeaveScreen(OnScreenExitComplete, true);
        }
        else
        {
            MenuManager.Instance.SetCameraAnimationTarget(-1);
            MenuManager.Instance.PopScreen(null);
        }
    }
}
