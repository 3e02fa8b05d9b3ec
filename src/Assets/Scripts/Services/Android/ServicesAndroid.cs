/*
 * Player-services subclass for Android that adds nothing to AbstractServices.
 */
using System.Security.Policy;

namespace Assets.Scripts.Services.Android
{
    public class ServicesAndroid : AbstractServices
    {
        public ServicesAndroid()
        {
        }
    }
}
