/*
 * Static delegate fields signalling lights turning off and on, each passed an initial-state flag.
 */
namespace Events
{
	public class EnvironmentEvents
	{
		public delegate void LightsOffEvent(bool initialState);
		public delegate void LightsOnEvent(bool initialState);

		public static LightsOffEvent OnLightsOff;
		public static LightsOffEvent OnLightsOn;
	}
}
