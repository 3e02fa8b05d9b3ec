// Namespaces the scripts import that hold none of their types.
namespace Assets.Scripts.Cache { }
namespace Assets.Scripts.Missions.Problems { }
namespace Assets.Scripts.Serializable { }
namespace Assets.Scripts.Services.Internal { }
namespace Assets.Scripts.Settings.Migration { }
