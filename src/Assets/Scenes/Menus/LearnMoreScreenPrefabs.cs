/*
 * Builds the two forms of the game overview screen from one shared table of title and body pairs.
 * The non-headset form turns each pair into its own AnimatedPanel, all at the same spot, with
 * Previous and Next buttons whose behaviour lives in LearnMoreScreenNonVR. The headset form writes
 * every pair at once in a column under a single Next button. Each builder returns its screen
 * component for MenuScreens.Configure to turn into a prefab.
 */
using UnityEngine;

namespace Assets.Scenes.Menus
{
    /// <summary>
    /// The game overview ("learn more"): without a headset its panels are stepped through with
    /// Previous and Next; in a headset one page with a single button.
    /// </summary>
    public static class LearnMoreScreenPrefabs
    {
        /// <summary>
        /// Each row is a title then a body; both builders read indexes 0 and 1, and the row count
        /// sets how many panels the non-headset form gets.
        /// </summary>
        static readonly string[][] Panels =
        {
            new[] { "The Defuser", "One player is alone in a room with a bomb. The Defuser can see and touch the bomb,\nbut does not know how to defuse it." },
            new[] { "The Experts", "The other players are the Experts. They have the Bomb Defusal Manual,\nbut cannot see the bomb. Only talking gets the bomb defused." },
            new[] { "The Bomb", "A bomb is made of modules. Disarm every module before the timer runs out.\nEach mistake is a strike; too many strikes and the bomb explodes." },
            new[] { "The Manual", "The Experts need the manual's version that goes with this game.\nCheck it next, with the verification code printed in the manual." }
        };

        public static LearnMoreScreenNonVR BuildNonVR()
        {
            GameObject go;
            Selectable root = MenuKit.Root("LearnMoreScreen", out go);
            Transform t = go.transform;
            LearnMoreScreenNonVR screen = go.Add<LearnMoreScreenNonVR>();

            // All panels share the position At(0, 0.1) and so overlap; each has a
            // ChildTransparency that can fade it on its own.
            screen.Panels = new AnimatedPanel[Panels.Length];
            for (int i = 0; i < Panels.Length; i++)
            {
                GameObject panel = SceneKit.Obj("Panel" + i, t, MenuKit.At(0f, 0.1f));
                panel.Add<ChildTransparency>();
                screen.Panels[i] = panel.Add<AnimatedPanel>();
                MenuKit.Text("Title", panel.transform, new Vector3(-0.5f, 0.15f, 0f), Panels[i][0]);
                MenuKit.Text("Body", panel.transform, new Vector3(-0.5f, 0.05f, 0f), Panels[i][1]);
            }

            Selectable previous = MenuKit.Button("Previous", t, -0.15f, -0.25f, "Previous");
            previous.gameObject.Add<ChildTransparency>();
            screen.PreviousButton = previous.gameObject.Add<FadeOnOff>();
            // The screen hides Previous in its Awake, before the button's Start would make its area.
            MenuKit.Area(previous);

            Selectable next = MenuKit.Button("Next", t, 0.15f, -0.25f, "Next");
            // The screen is given Next's text object, not its selectable.
            screen.NextButtonText = next.GetComponentInChildren<TMPro.TextMeshPro>();

            // Previous is child 0 and Next child 1; the default index of 1 starts the selection on
            // Next, since Previous is hidden at first.
            SceneKit.Children(root, 2, previous, next);
            root.DefaultSelectableIndex = 1;
            return screen;
        }

        public static LearnMoreScreenVR BuildVR()
        {
            GameObject go;
            Selectable root = MenuKit.Root("LearnMoreScreen", out go);
            Transform t = go.transform;
            LearnMoreScreenVR screen = go.Add<LearnMoreScreenVR>();

            for (int i = 0; i < Panels.Length; i++)
            {
                // Rows step down 0.15 per pair: pair 0 puts its title at 0.35 and body at 0.3,
                // pair 3 its title at -0.1 and body at -0.15, above the button at -0.3.
                MenuKit.Text("Title" + i, t, MenuKit.At(-0.5f, 0.35f - i * 0.15f), Panels[i][0]);
                MenuKit.Text("Body" + i, t, MenuKit.At(-0.5f, 0.3f - i * 0.15f), Panels[i][1]);
            }

            Selectable button = MenuKit.Button("Next", t, 0f, -0.3f, "Next");
            screen.NextButtonText = button.GetComponentInChildren<TMPro.TextMeshPro>();
            SceneKit.Children(root, 1, button);
            return screen;
        }
    }
}
