/*
 * Holds the binder's ordered section list, which is built by appending through AddSection. Copy
 * returns a copy with a new list that shares the same section objects.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.BombBinder
{
    [Serializable]
    public class TableOfContentsMetaData
    {
        public List<SectionMetaData> Sections;


        public TableOfContentsMetaData()
        {
            Sections = new List<SectionMetaData>();
        }

        public void AddSection(string title, List<string> missionIDs, bool addUnlockArrow = true)
        {
            SectionMetaData section = new SectionMetaData();
            // Numbers are 1-based and follow insertion order, so with two sections already present
            // the new one gets 3; the unlock threshold is left at its default of 0.
            section.SectionNum = Sections.Count + 1;
            section.Title = title;
            section.MissionIDs = missionIDs;

            Sections.Add(section);
        }

        /// <summary>
        /// Returns a shallow copy of TOC data
        /// </summary>
        public TableOfContentsMetaData Copy()
        {
            // Only the list is new, so changing a section through the copy, such as its unlock
            // flag, also changes it in the original.
            return new TableOfContentsMetaData
            {
                Sections = new List<SectionMetaData>(Sections)
            };
        }
    }
}
