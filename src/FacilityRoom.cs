using UnityEngine;

using Assets.Scripts.DossierMenu;

/// <summary>
/// The room a round is played in. The round starts in the room's default (dark) lighting and
/// ActivateCeilingLights switches to CeilingLightsConfig.
/// </summary>
public class FacilityRoom : Room
{
    public HoldableSpawnPoint BombSpawnPosition;
    public MainMenu MainMenu;

    // The name of the LightmapRoom configuration with the ceiling lights on.
    public string CeilingLightsConfig = "LightsOn";

    public void ActivateCeilingLights()
    {
        GetComponent<LightmapRoom>().SetConfig(CeilingLightsConfig);
    }
}
