/*
 * Test component that tints its renderer red while the chosen input, right mouse button or Escape,
 * is held and green otherwise, checked every frame. A separate helper records the down, held and
 * up states of Escape as three digits per call and logs the whole history.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Test
{
    using Input = UnityEngine.Input;

    public class TouchpadTester : MonoBehaviour
    {
        public enum InputTypeEnum { Mouse1, Escape };

        public InputTypeEnum InputType;

        protected int count = 0;
        protected List<StringBuilder> history = new List<StringBuilder>();

        private void Update()
        {
            switch (InputType)
            {
                case InputTypeEnum.Mouse1:
                    renderer.material.color = Input.GetMouseButton(1) ? Color.red : Color.green;
                    break;
                case InputTypeEnum.Escape:
                    renderer.material.color = Input.GetKey(KeyCode.Escape) ? Color.red : Color.green;
                    break;
            }
        }

        /// <summary>
        /// Each call appends one triple, e.g. "110, " when down and held are true and up is false.
        /// After 150 triples a new StringBuilder starts, and every stored line is logged again on
        /// each call, so output grows with the history.
        /// </summary>
        private void DoVerboseLogging()
        {
            bool keyDown = Input.GetKeyDown(KeyCode.Escape);
            bool keyHeld = Input.GetKey(KeyCode.Escape);
            bool keyUp = Input.GetKeyUp(KeyCode.Escape);

            if (count == 150 || history.Count == 0)
            {
                count = 0;
                history.Add(new StringBuilder());
            }

            StringBuilder currentLine = history[history.Count - 1];
            currentLine.Append(keyDown ? "1" : "0");
            currentLine.Append(keyHeld ? "1" : "0");
            currentLine.Append(keyUp ? "1" : "0");
            currentLine.Append(", ");
            count++;

            for (int i = 0; i < history.Count; i++)
            {
                Debug.Log(String.Format("Entry {0} of {1}: {2}", i + 1, history.Count, history[i]));
            }
        }
    }
}
