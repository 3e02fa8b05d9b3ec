/*
 * Freeplay round options, with a factory for the default of three modules and a Time of 300, and a
 * shallow copy through Clone.
 */
using System;

namespace Assets.Scripts.Settings
{
    public class FreeplaySettings : ICloneable
    {
        public int ModuleCount;
        public float Time;
        public bool IsHardCore;
        public bool HasNeedy;

        public static FreeplaySettings CreateDefaultFreeplaySettings()
        {
            return new FreeplaySettings
            {
                ModuleCount = 3,
                Time = 300f,
            };
        }

        /// <summary>
        /// MemberwiseClone is enough because every field is a value type, so the copy shares
        /// nothing with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
