using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// Simon: four coloured buttons in a diamond (red at the top, then blue, green and yellow
    /// clockwise), each flashing through its Animator's "Flash" trigger, and the tone generator.
    /// </summary>
    public static class SimonModule
    {
        const float ButtonSize = 0.05f;
        const float Reach = 0.05f;

        public static BombComponent Build()
        {
            SimonComponent module = ModuleKit.Module<SimonComponent>("SimonModule", ComponentTypeEnum.Simon);
            Vector3 centre = new Vector3(-0.01f, ModuleKit.PartHeight, -0.01f);
            // In SimonComponent's colour order: red, blue, green, yellow.
            module.buttons = new[]
            {
                Button("Red", module.transform, centre + new Vector3(0f, 0f, Reach)),
                Button("Blue", module.transform, centre + new Vector3(Reach, 0f, 0f)),
                Button("Green", module.transform, centre + new Vector3(0f, 0f, -Reach)),
                Button("Yellow", module.transform, centre + new Vector3(-Reach, 0f, 0f))
            };
            // Three by three around the centre, so directions move between the buttons as seen.
            Selectable[] children = new Selectable[9];
            children[1] = module.buttons[0].GetComponent<Selectable>();
            children[5] = module.buttons[1].GetComponent<Selectable>();
            children[7] = module.buttons[2].GetComponent<Selectable>();
            children[3] = module.buttons[3].GetComponent<Selectable>();
            SceneKit.Children(module.GetComponent<Selectable>(), 3, children);

            GameObject tone = SceneKit.Obj("Tone", module.transform);
            tone.Add<AudioSource>();
            module.toneGenerator = tone.Add<ToneGenerator>();
            return module;
        }

        static SimonButton Button(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = SceneKit.Obj(name, parent, localPosition);
            SceneKit.Selectable(go, new Vector3(ButtonSize, 0.02f, ButtonSize));
            go.Add<Animator>();
            return go.Add<SimonButton>();
        }
    }
}
