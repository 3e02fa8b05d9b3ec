using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using UnityEngine;

///<summary>
/// Instantiates, as a child of this object, the prefab specified for the current platform (and, if
/// requested, the current control type). The counterpart of MaterialOverride for whole prefabs.
///</summary>
public class PrefabOverride : MonoBehaviour
{
    public string PathToPrefab;

    public bool InputBasedOverride;
    public string PathToGamepadPrefab;
    public string PathToGamepadNonVRPrefab;
    public string PathToGazePrefab;
    public string PathToMousePrefab;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PrefabOverride));

    /// <summary>
    /// Made in Awake, so it exists before any Start reads it.
    /// </summary>
    public GameObject PrefabInstance { get; protected set; }

    protected void Awake()
    {
        // Paths are relative to the platform's Resources folder, and the choice follows
        // MaterialOverride: gaze, then mouse, then the VR or non-VR gamepad prefab.
        string prefabName = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + this.PathToPrefab;
        if (this.InputBasedOverride)
        {
            if (KTInputManager.Instance.CurrentControlType == ControlType.Gaze)
            {
                prefabName = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + this.PathToGazePrefab;
            }
            else if (KTInputManager.Instance.CurrentControlType == ControlType.Mouse)
            {
                prefabName = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + this.PathToMousePrefab;
            }
            else if (AbstractPlatformUtil.Instance.IsVRMode())
            {
                prefabName = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + this.PathToGamepadPrefab;
            }
            else
            {
                prefabName = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + this.PathToGamepadNonVRPrefab;
            }
        }
        logger.DebugFormat("Prefab override: InputBased: {0}, CurrentControlType: {1}, Path: \"{2}\"", this.InputBasedOverride, KTInputManager.Instance.CurrentControlType, prefabName);

        GameObject prefab = Resources.Load<GameObject>(prefabName);

        // The instance takes this object's place, keeping the prefab's own scale.
        this.PrefabInstance = Instantiate(prefab) as GameObject;
        this.PrefabInstance.transform.parent = this.transform;
        this.PrefabInstance.transform.localPosition = Vector3.zero;
        this.PrefabInstance.transform.localRotation = Quaternion.identity;
        this.PrefabInstance.transform.localScale = prefab.transform.localScale;
    }
}
