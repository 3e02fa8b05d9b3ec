using UnityEngine;

/// <summary>
/// Where a holdable (the bomb, the binder, the dossier) starts, and the target it faces when held.
/// </summary>
public class HoldableSpawnPoint : MonoBehaviour
{
    public HoldableTarget HoldableTarget;
}
