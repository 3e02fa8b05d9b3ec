using UnityEngine;

/// <summary>
/// A room the player stands in (setup, gameplay, menus). The room's lighting, when it has a
/// LightmapRoom, goes back to its default configuration on SetInitialState.
/// </summary>
public class Room : MonoBehaviour
{
    public Transform PlayerSpawnPosition;
    public ShadowInfo ShadowInfo;

    public virtual void SetInitialState()
    {
        LightmapRoom lightmapRoom = GetComponent<LightmapRoom>();
        if (lightmapRoom != null)
        {
            lightmapRoom.SetConfig(lightmapRoom.LightingConfigs[lightmapRoom.DefaultLightingConfig], true);
        }
    }

    public void CombineStaticBatches()
    {
        StaticCombiner.CombineStatic(gameObject);
    }

    /// <summary>
    /// Called when a round played in this room ends, after pacing has stopped.
    /// </summary>
    public virtual void OnRoundEnd()
    {
    }
}
