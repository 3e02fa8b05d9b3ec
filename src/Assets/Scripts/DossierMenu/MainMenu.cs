using UnityEngine;

namespace Assets.Scripts.DossierMenu
{
    /// <summary>
    /// The dossier: a holdable folder that opens on a menu page when picked up. The setup menu
    /// page has a back button, which puts the dossier down, and a button that returns to the
    /// launcher. The buttons are the children of the dossier's Selectable.
    /// </summary>
    public class MainMenu : MonoBehaviour
    {
        public GameObject SetupMenuPage;
        public Selectable BackButton;
        public Selectable ReturnToLauncherButton;

        public Selectable Selectable { get; protected set; }
        public FloatingHoldable FloatingHoldable { get; protected set; }

        public MenuPageEnum PageToShowOnPickup { get; set; }

        protected void Awake()
        {
            Selectable = GetComponent<Selectable>();
            Selectable.OnInteract += PickUp;

            FloatingHoldable = GetComponent<FloatingHoldable>();
            FloatingHoldable.OnLetGo += () => SetupMenuPage.SetActive(false);

            BackButton.OnInteract += CommonMenuUtil.Back;
            ReturnToLauncherButton.OnInteract += CommonMenuUtil.ReturnToLauncher;
        }

        /// <summary>
        /// Returns true, so the selection drills into the page's buttons.
        /// </summary>
        protected bool PickUp()
        {
            ShowPage(PageToShowOnPickup);
            return true;
        }

        protected void ShowPage(MenuPageEnum page)
        {
            SetupMenuPage.SetActive(page == MenuPageEnum.SetupMenu);
        }
    }
}
