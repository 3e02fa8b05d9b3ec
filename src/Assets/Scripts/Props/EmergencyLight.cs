using UnityEngine;

using log4net;

namespace Assets.Scripts.Props
{
    /// <summary>
    /// The room's emergency lighting. Activate puts the current room's LightmapRoom into the
    /// emergency configuration over whatever it shows; Deactivate returns it to that.
    /// </summary>
    public class EmergencyLight : MonoBehaviour
    {
        protected static ILog logger = LogManager.GetLogger(typeof(EmergencyLight));

        // The name of the LightmapRoom configuration used while the emergency lights are on.
        public string EmergencyConfig = "Emergency";

        public void Activate()
        {
            logger.InfoFormat("Emergency lights on: {0}", EmergencyConfig);
            GetLightmapRoom().SetOverrideConfig(EmergencyConfig);
        }

        public void Deactivate()
        {
            logger.Info("Emergency lights off");
            GetLightmapRoom().ClearOverrideConfig();
        }

        protected LightmapRoom GetLightmapRoom()
        {
            return SceneManager.Instance.CurrentRoom.GetComponent<LightmapRoom>();
        }
    }
}
