/*
 * Builds three one-button menu screen templates that share one layout. Each builder gets a root
 * Selectable and its object from MenuKit.Root, adds its own screen component to that object, then
 * hands both to Page, which writes a title and two lines of text and gives the root its button.
 * Each returns the screen component, which MenuScreens.Configure passes to EngineHost.Prefab.
 */
using UnityEngine;

namespace Assets.Scenes.Menus
{
    /// <summary>
    /// The one-button screens: the controls reference (pushed on wrong controller input), and the
    /// pages before and after the controls tutorial. Child 0 of each root is its button.
    /// </summary>
    public static class ControlsScreenPrefabs
    {
        public static ControlsScreen BuildControls()
        {
            GameObject go;
            Selectable root = MenuKit.Root("ControlsScreen", out go);
            ControlsScreen screen = go.Add<ControlsScreen>();
            // Each of the two lines carries its own newline, so the mouse and the gamepad
            // instructions take two rows apiece.
            Page(go.transform, root, "Back", "Controls",
                "Mouse: move to choose, left click to select or pick up, right click to go back or put down,\ndrag with the left button held to turn what you hold.",
                "Gamepad: left stick to choose, A to select or pick up, B to go back or put down,\nright stick to turn what you hold.");
            return screen;
        }

        public static ControlsTutorialIntro BuildIntro()
        {
            GameObject go;
            Selectable root = MenuKit.Root("ControlsTutorialIntro", out go);
            ControlsTutorialIntro screen = go.Add<ControlsTutorialIntro>();
            Page(go.transform, root, "Continue", "Controls Tutorial",
                "Before your first bomb, learn the controls on two practice bombs:",
                "pick a bomb up, cut a wire, press a button, turn the bomb over and put it down.");
            return screen;
        }

        public static ControlsTutorialComplete BuildComplete()
        {
            GameObject go;
            Selectable root = MenuKit.Root("ControlsTutorialComplete", out go);
            ControlsTutorialComplete screen = go.Add<ControlsTutorialComplete>();
            Page(go.transform, root, "Continue", "Tutorial Complete",
                "You know the controls.",
                "The missions are in the binder in the next room.");
            return screen;
        }

        /// <summary>
        /// Text sits on the left at x -0.5, stepping down from the title at 0.3 to the lines at
        /// 0.15 and 0.05, and the button is centred below at -0.25. The button's name also serves
        /// as its label.
        /// </summary>
        static void Page(Transform t, Selectable root, string button, string title, string line1, string line2)
        {
            MenuKit.Text("Title", t, MenuKit.At(-0.5f, 0.3f), title);
            MenuKit.Text("Text1", t, MenuKit.At(-0.5f, 0.15f), line1);
            MenuKit.Text("Text2", t, MenuKit.At(-0.5f, 0.05f), line2);
            // The root gets this button as its only child, so it is the one thing the player can
            // select on the page.
            SceneKit.Children(root, 1, MenuKit.Button(button, t, 0f, -0.25f, button));
        }
    }
}
