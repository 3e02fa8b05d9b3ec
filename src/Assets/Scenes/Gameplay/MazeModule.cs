using System.Collections.Generic;
using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The maze module: a screen in the middle with the arrow buttons around it. Its Awake lays the
    /// cells out from the cell prototype on the screen's Background, whose local square from -0.5
    /// to 0.5 is the screen.
    /// </summary>
    public static class MazeModule
    {
        const float ScreenSize = 0.11f;

        /// <summary>
        /// The cells' own scale on the Background: a cell places its walls half of 1/60 of its
        /// local unit from its centre, and the cells are 0.15 of the Background apart.
        /// </summary>
        const float CellScale = 0.15f * 60f;

        public static BombComponent Build()
        {
            InvisibleWallsComponent module = ModuleKit.Module<InvisibleWallsComponent>("MazeModule", ComponentTypeEnum.Maze);
            Vector3 screen = new Vector3(0f, ModuleKit.PartHeight, 0f);
            module.ScreenOff = SceneKit.Box("ScreenOff", module.transform, screen, new Vector3(ScreenSize, 0.004f, ScreenSize));
            module.ScreenOn = SceneKit.Box("ScreenOn", module.transform, screen, new Vector3(ScreenSize, 0.004f, ScreenSize));
            module.Background = SceneKit.Obj("Background", module.transform, screen + new Vector3(0f, 0.003f, 0f));
            module.Background.transform.localScale = Vector3.one * ScreenSize;
            // A cell is cloned as a root and then put on the Background keeping its size, so the
            // prototype has the size a cell has there: the Background's scale times the cell's.
            module.CellProto = Cell(module.transform, ScreenSize * CellScale);

            float d = ScreenSize / 2f + 0.022f;
            module.Buttons = new List<KeypadButton>
            {
                Button("Up", "▲", module.transform, new Vector3(0f, ModuleKit.PartHeight, d)),
                Button("Left", "◀", module.transform, new Vector3(-d, ModuleKit.PartHeight, 0f)),
                Button("Right", "▶", module.transform, new Vector3(d, ModuleKit.PartHeight, 0f)),
                Button("Down", "▼", module.transform, new Vector3(0f, ModuleKit.PartHeight, -d))
            };
            Selectable up = module.Buttons[0].GetComponent<Selectable>();
            Selectable left = module.Buttons[1].GetComponent<Selectable>();
            Selectable right = module.Buttons[2].GetComponent<Selectable>();
            Selectable down = module.Buttons[3].GetComponent<Selectable>();
            SceneKit.Children(module.GetComponent<Selectable>(), 3, null, up, null, left, null, right, null, down, null);
            return module;
        }

        static KeypadButton Button(string name, string arrow, Transform parent, Vector3 localPosition)
        {
            KeypadButton button = KeypadButtonPart.Build(name, parent, localPosition, new Vector3(0.025f, 0.01f, 0.025f));
            button.Text.text = arrow;
            return button;
        }

        /// <summary>
        /// The cell prototype (hidden): its dot, the player's marker, the two identifier rings and
        /// the goal, shown as texts; the wall prefab it copies when the player walks into a wall.
        /// In the cell's space a cell is 1/60 wide.
        /// </summary>
        static InvisibleMazeCell Cell(Transform parent, float scale)
        {
            const float unit = 1f / 60f;
            GameObject go = SceneKit.Box("Cell", parent, Vector3.zero, new Vector3(unit * 0.3f, unit * 0.05f, unit * 0.3f));
            go.transform.localScale = Vector3.one * scale;
            InvisibleMazeCell cell = go.Add<InvisibleMazeCell>();
            Vector3 above = new Vector3(0f, unit * 0.1f, 0f);
            cell.PlayerIndicator = Marker("Player", go.transform, above, "●");
            cell.Identifier1 = Marker("Identifier1", go.transform, above, "○");
            cell.Identifier2 = Marker("Identifier2", go.transform, above, "◎");
            cell.Goal = Marker("Goal", go.transform, above, "▲");
            // A wall is copied as a root and then put on its cell keeping its size: a tenth of a
            // cell thick.
            cell.WallPrefab = EngineHost.Prefab(() => Wall(unit * 0.1f * scale));
            go.SetActive(false);
            return cell;
        }

        static GameObject Marker(string name, Transform parent, Vector3 localPosition, string text)
        {
            GameObject marker = SceneKit.Text(name, parent, localPosition, text).gameObject;
            marker.SetActive(false);
            return marker;
        }

        /// <summary>A wall: its first child is the bricks the cell keeps.</summary>
        static GameObject Wall(float scale)
        {
            GameObject go = SceneKit.Obj("WallPrefab");
            go.transform.localScale = Vector3.one * scale;
            SceneKit.Box("Wall", go.transform, Vector3.zero, Vector3.one);
            return go;
        }
    }
}
