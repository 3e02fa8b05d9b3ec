/*
 * Marker component carrying build-time and runtime exclusion flags, both true by default.
 */
using UnityEngine;

public class ExcludeFromTexturePack : MonoBehaviour
{
  public bool ExcludeFromBuildTime = true;
  public bool ExcludeFromRuntime = true;
}
