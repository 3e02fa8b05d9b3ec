using System.Collections.Generic;
using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The password module: five letter spinners side by side on a display (Spinner1 on the left),
    /// each with its button above (previous letter) and below (next letter), and the submit button
    /// under them.
    /// </summary>
    public static class PasswordModule
    {
        const int Letters = 5;
        const float Spacing = 0.03f;
        const float DisplayZ = 0.015f;

        public static BombComponent Build()
        {
            PasswordComponent module = ModuleKit.Module<PasswordComponent>("PasswordModule", ComponentTypeEnum.Password);
            Vector3 display = new Vector3(0f, ModuleKit.PartHeight - 0.005f, DisplayZ);
            Vector3 displaySize = new Vector3(Letters * Spacing, 0.004f, 0.03f);
            module.DisplayOff = SceneKit.Box("DisplayOff", module.transform, display, displaySize);
            module.DisplayOn = SceneKit.Box("DisplayOn", module.transform, display, displaySize);
            module.DisplayGlow = SceneKit.Box("DisplayGlow", module.transform, display, displaySize * 1.05f);

            // Children: the up buttons in the first row, the down buttons in the second, submit
            // in the middle of the third.
            Selectable[] children = new Selectable[Letters * 3];
            module.Spinners = new List<CharSpinner>();
            for (int i = 0; i < Letters; i++)
            {
                CharSpinner spinner = Spinner("Spinner" + (i + 1), module.transform, new Vector3((i - (Letters - 1) / 2f) * Spacing, ModuleKit.PartHeight, DisplayZ));
                module.Spinners.Add(spinner);
                children[i] = spinner.UpButton.GetComponent<Selectable>();
                children[Letters + i] = spinner.DownButton.GetComponent<Selectable>();
            }
            module.SubmitButton = KeypadButtonPart.Build("Submit", module.transform, new Vector3(0f, ModuleKit.PartHeight, -0.065f), new Vector3(0.07f, 0.01f, 0.025f));
            module.SubmitButton.Text.text = "SUBMIT";
            children[Letters * 2 + Letters / 2] = module.SubmitButton.GetComponent<Selectable>();
            SceneKit.Children(module.GetComponent<Selectable>(), Letters, children);
            return module;
        }

        static CharSpinner Spinner(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = SceneKit.Obj(name, parent, localPosition);
            CharSpinner spinner = go.Add<CharSpinner>();
            Vector3 size = new Vector3(0.022f, 0.01f, 0.018f);
            spinner.UpButton = KeypadButtonPart.Build("Up", go.transform, new Vector3(0f, 0f, 0.033f), size);
            spinner.UpButton.Text.text = "▲";
            spinner.DownButton = KeypadButtonPart.Build("Down", go.transform, new Vector3(0f, 0f, -0.033f), size);
            spinner.DownButton.Text.text = "▼";
            spinner.Display = SceneKit.Text("Letter", go.transform, Vector3.zero, "");
            return spinner;
        }
    }
}
