/*
 * Serializable record for one binder section, holding its title, number, mission IDs and unlock
 * threshold, plus an unlocked flag that is kept only at runtime.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.BombBinder
{
    [Serializable]
    public class SectionMetaData
    {
        public string Title;

        public int SectionNum;

        public List<string> MissionIDs;

        public int PreviousSectionCompletionCountRequiredBeforeUnlock;

        [NonSerialized]
        public bool IsUnlocked;
    }
}
