/*
 * Holds one mission's editor-set data as a Unity ScriptableObject asset: display text, debug and
 * tutorial flags, generator settings, photo materials and a pacing toggle.
 */
using UnityEngine;

namespace Assets.Scripts.Missions
{
    public class Mission : ScriptableObject
    {
        public static string INVALID_MISSION_ID = string.Empty;

        /// <summary>
        /// The ID is the asset's own name, so renaming the asset changes the ID.
        /// </summary>
        public string ID => name;

        [Tooltip("The mission name as it appears in the bomb binder.")]
        public string DisplayName = string.Empty;
        [TextArea(3, 5)]
        public string Description = string.Empty;
        [Tooltip("Internal notes. Not shown in game.")]
        [TextArea(3, 5)]
        public string DeveloperNotes = string.Empty;
        [Tooltip("Toggle whether or not this appears in release builds.")]
        public bool IsDebugMission;

        /// <summary>
        /// Any TutorialType other than None counts as a tutorial.
        /// </summary>
        public bool IsTutorial => TutorialType != TutorialTypeEnum.None;

        [Tooltip("Controls whether the Tutorial detail page or the Mission detail page is used.")]
        public TutorialTypeEnum TutorialType;

        /// <summary>
        /// Created inline so a new instance starts with a settings object rather than null.
        /// </summary>
        public GeneratorSetting GeneratorSetting = new GeneratorSetting();

        [Tooltip("The material used in the Polaroid photo, if any.")]
        public string PhotoMaterialVR;
        [Tooltip("The material used in the Polaroid photo, if any.")]
        public string PhotoMaterialNonVR;

        [Tooltip("Controls whether or not all pacing events are enabled.")]
        public bool PacingEventsEnabled;
    }
}
