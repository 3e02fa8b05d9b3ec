/*
 * Player-services subclass for PS4 that adds nothing to AbstractServices.
 */
using System.Security.Policy;

namespace Assets.Scripts.Services.PS4
{
    public class ServicesPS4 : AbstractServices
    {
        public ServicesPS4()
        {
        }
    }
}
