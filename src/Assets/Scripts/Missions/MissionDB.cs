using System;
using System.Collections.Generic;
using Assets.Scripts.BombBinder;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// The contents of the missions data file: every mission, and the binder's table of contents
    /// that lists them by ID in sections.
    /// </summary>
    [Serializable]
    public class MissionDB
    {
        public List<MissionData> Missions = new List<MissionData>();
        public TableOfContentsMetaData TableOfContents = new TableOfContentsMetaData();
    }
}
