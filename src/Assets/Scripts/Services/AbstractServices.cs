using Assets.Scripts.Services.Steam;
using log4net;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The platform's online services (sign-in, stats and achievements). The base does nothing, so
    /// a platform without services keeps it as is; this platform's services are ServicesSteam.
    /// </summary>
    public abstract class AbstractServices
    {
        protected static ILog logger = LogManager.GetLogger(typeof(AbstractServices));

        protected static AbstractServices instance;

        public static AbstractServices Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServicesSteam();
                }
                return instance;
            }
        }

        /// <summary>
        /// Called by LoadingManager.Start once logging is configured.
        /// </summary>
        public virtual void Initialize()
        {
            logger.InfoFormat("Initializing services: {0}", GetType().Name);
        }

        /// <summary>
        /// Called once the local stats have been loaded, so the services can merge with them.
        /// </summary>
        public virtual void OnDataLoaded()
        {
            logger.InfoFormat("Services data loaded: {0}", GetType().Name);
        }
    }
}
