using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The keypad: four symbol buttons in two rows (Button1 and Button2 on top). Its Awake puts a
    /// symbol of the rule set's list on each, as text and as the image's texture.
    /// </summary>
    public static class KeypadModule
    {
        const float ButtonSize = 0.06f;
        const float ButtonSpacing = 0.075f;

        public static BombComponent Build()
        {
            KeypadComponent module = ModuleKit.Module<KeypadComponent>("KeypadModule", ComponentTypeEnum.Keypad);
            module.buttons = new KeypadButton[4];
            Selectable[] children = new Selectable[module.buttons.Length];
            for (int i = 0; i < module.buttons.Length; i++)
            {
                Vector3 position = new Vector3(-0.01f + ((i % 2) - 0.5f) * ButtonSpacing, ModuleKit.PartHeight, -0.01f + (0.5f - i / 2) * ButtonSpacing);
                module.buttons[i] = Button("Button" + (i + 1), module.transform, position);
                children[i] = module.buttons[i].GetComponent<Selectable>();
            }
            SceneKit.Children(module.GetComponent<Selectable>(), 2, children);
            module.SymbolTextures = SymbolTextures();
            return module;
        }

        static KeypadButton Button(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = SceneKit.Obj(name, parent, localPosition);
            SceneKit.Selectable(go, new Vector3(ButtonSize, 0.02f, ButtonSize));
            KeypadButton button = go.Add<KeypadButton>();
            button.Text = SceneKit.Text("Symbol", go.transform, new Vector3(0f, 0.011f, 0f), "");
            button.SymbolImage = SceneKit.Box("Image", go.transform, new Vector3(0f, 0.0105f, 0f), new Vector3(ButtonSize * 0.7f, 0.001f, ButtonSize * 0.7f));
            return button;
        }

        /// <summary>A blank texture per symbol, in SymbolPool.Symbols order, named after its file.</summary>
        static Texture[] SymbolTextures()
        {
            Texture[] textures = new Texture[SymbolPool.Symbols.Count];
            for (int i = 0; i < textures.Length; i++)
            {
                textures[i] = new Texture2D(1, 1) { name = SymbolPool.GetFileName(SymbolPool.Symbols[i]).Replace(".png", "") };
            }
            return textures;
        }
    }
}
