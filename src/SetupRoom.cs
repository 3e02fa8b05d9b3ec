using UnityEngine;

using Assets.Scripts.DossierMenu;

/// <summary>
/// The room between rounds: the freeplay briefcase, the bomb binder and the menu.
/// </summary>
public class SetupRoom : Room
{
    public FreeplayDevice FreeplayDevice;
    public BombBinder BombBinder;
    public MainMenu MainMenu;

    // Where the binder goes back to when the room is left.
    public HoldableSpawnPoint BombBinderSpawn;
}
