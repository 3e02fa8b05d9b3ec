/*
 * Prototype bomb module where pressing a keypad button makes a seven-segment readout count toward
 * a value and releasing it counts back to zero. Start numbers the read buttons and then the vent
 * buttons in one shared sequence. Each press or release cancels the running count and starts a new
 * one from whatever the display currently shows.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Records;
using log4net;

namespace Assets.Prototype.GasVent
{
    public class GasVentComponent : BombComponent, IButtonParent
    {
        public KeypadButton[] ReadButtons;
        public KeypadButton[] VentButtons;
        public SevenSegDisplay Readout;
        public float CountTime = 0.035f;

        protected static ILog Logger = LogManager.GetLogger(typeof(GasVentComponent));

        protected override void Start()
        {
            base.Start();

            // One counter across both arrays, so with two read buttons the vent buttons get
            // indices 2 and 3.
            int i = 0;
            for (int j = 0; j < ReadButtons.Length; j++)
            {
                ReadButtons[j].ParentComponent = this;
                ReadButtons[j].ButtonIndex = i++;
            }

            for (int j = 0; j < VentButtons.Length; j++)
            {
                VentButtons[j].ParentComponent = this;
                VentButtons[j].ButtonIndex = i++;
            }

            Readout.On = true;
        }

        public bool ButtonDown(int index)
        {
            StopAllCoroutines();
            // Target is ten times the index plus one, so index 2 counts to 30; stopping first
            // keeps two counts from stepping the display against each other.
            StartCoroutine(CountTo((index + 1) * 10));

            return false;
        }

        /// <summary>
        /// Steps the display by one every CountTime seconds, so going from 30 to 0 takes 30 steps,
        /// about 1.05 seconds at the default 0.035.
        /// </summary>
        protected IEnumerator CountTo(int targetValue)
        {
            while (Readout.DisplayValue != targetValue)
            {
                if (targetValue > Readout.DisplayValue)
                {
                    Readout.DisplayValue++;
                }
                else
                {
                    Readout.DisplayValue--;
                }
                yield return new WaitForSeconds(CountTime);
            }
        }

        public bool ButtonUp(int index)
        {
            StopAllCoroutines();
            StartCoroutine(CountTo(0));

            return false;
        }

        public bool IsLocked()
        {
            return Bomb.HasDetonated;
        }
    }
}
