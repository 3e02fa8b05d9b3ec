using System.Collections;

using UnityEngine;

using log4net;

using Assets.Scripts.Missions;
using Assets.Scripts.Props;

namespace Assets.Scripts.Pacing
{
    /// <summary>
    /// Tension events during a round, for missions with PacingEventsEnabled: now and then the room's
    /// lights go out (its emergency lighting) and come back a few seconds later. Times are drawn
    /// from the engine's random numbers, which the bomb generator seeds.
    /// </summary>
    public class PaceMaker : MonoBehaviour
    {
        protected static ILog logger = LogManager.GetLogger(typeof(PaceMaker));

        public float MinTimeBetweenEvents = 40f;
        public float MaxTimeBetweenEvents = 80f;
        public float MinLightsOutTime = 6f;
        public float MaxLightsOutTime = 12f;

        protected EmergencyLight emergencyLight;
        protected bool lightsOut;

        public void StartRound(Mission mission)
        {
            if (!mission.PacingEventsEnabled)
            {
                logger.Info("Pacing events disabled");
                return;
            }

            logger.Info("Pacing events enabled");
            emergencyLight = SceneManager.Instance.CurrentRoom.GetComponentInChildren<EmergencyLight>();
            StartCoroutine(PacingRoutine());
        }

        public void EndRound()
        {
            StopAllCoroutines();
            if (lightsOut)
            {
                LightsBackOn();
            }
        }

        protected IEnumerator PacingRoutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(MinTimeBetweenEvents, MaxTimeBetweenEvents));

                float duration = Random.Range(MinLightsOutTime, MaxLightsOutTime);
                logger.InfoFormat("Pacing event: lights out for {0:0.0} s", duration);
                lightsOut = true;
                emergencyLight.Activate();

                yield return new WaitForSeconds(duration);

                LightsBackOn();
            }
        }

        protected void LightsBackOn()
        {
            logger.Info("Pacing event: lights back on");
            lightsOut = false;
            emergencyLight.Deactivate();
        }
    }
}
