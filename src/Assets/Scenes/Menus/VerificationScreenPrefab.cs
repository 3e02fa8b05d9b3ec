using TMPro;
using UnityEngine;

namespace Assets.Scenes.Menus
{
    /// <summary>
    /// The manual verification screen: the code's digit fields with their cursor backings, and a
    /// keypad whose children the screen reads by index (0-8 the digits 1-9, 10 the 0, 11 delete,
    /// 13 learn more, 14 submit; 9 and 12 are empty slots of the 3-wide grid).
    /// </summary>
    public static class VerificationScreenPrefab
    {
        /// <summary>As many fields as ManualMetaData.LOCK_CODE has digits.</summary>
        public const int DigitCount = 3;

        public static VerificationScreen Build()
        {
            GameObject go;
            Selectable root = MenuKit.Root("VerificationScreen", out go);
            Transform t = go.transform;

            VerificationScreen screen = go.Add<VerificationScreen>();
            screen.DescriptionText = MenuKit.Text("Description", t, MenuKit.At(-0.5f, 0.3f), "");
            screen.VeriCodeFieldLabelText = MenuKit.Text("FieldLabel", t, MenuKit.At(-0.5f, 0.12f), "");

            screen.Digits = new TextMeshPro[DigitCount];
            screen.DigitBackings = new VerificationDigitBacking[DigitCount];
            for (int i = 0; i < DigitCount; i++)
            {
                float x = -0.1f + i * 0.07f;
                screen.Digits[i] = MenuKit.Text("Digit" + i, t, MenuKit.At(x, 0.12f), "");
                VertexColor backing = MenuKit.Backing("DigitBacking" + i, t, MenuKit.At(x, 0.12f, 0.005f), new Vector3(0.05f, 0.07f, 0.002f));
                screen.DigitBackings[i] = backing.gameObject.Add<VerificationDigitBacking>();
            }

            Vector3 fieldBackingPosition = MenuKit.At(-0.03f, 0.12f, 0.01f);
            Vector3 fieldBackingSize = new Vector3(0.24f, 0.1f, 0.002f);
            screen.IncorrectBacking = MenuKit.Backing("IncorrectBacking", t, fieldBackingPosition, fieldBackingSize).gameObject.Add<FlashAndFadeVertAlpha>();
            screen.CorrectBacking = MenuKit.Backing("CorrectBacking", t, fieldBackingPosition, fieldBackingSize);

            Selectable[] keys = new Selectable[15];
            for (int digit = 1; digit <= 9; digit++)
            {
                keys[digit - 1] = Key(t, "Key" + digit, digit - 1, digit.ToString());
            }
            keys[10] = Key(t, "Key0", 10, "0");
            keys[11] = Key(t, "Delete", 11, "Delete");
            keys[13] = Key(t, "LearnMore", 13, "Learn More");
            keys[14] = Key(t, "Submit", 14, "Submit");
            SceneKit.Children(root, 3, keys);
            root.DefaultSelectableIndex = 0;
            return screen;
        }

        /// <summary>A keypad key, placed by its index in the 3-wide grid.</summary>
        static Selectable Key(Transform parent, string name, int index, string label)
        {
            float x = 0.25f + (index % 3) * 0.08f;
            float y = 0.12f - (index / 3) * 0.07f;
            return MenuKit.Button(name, parent, MenuKit.At(x, y), new Vector3(0.07f, 0.06f, 0.01f), label);
        }
    }
}
