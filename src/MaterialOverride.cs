using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using UnityEngine;

///<summary>
/// this class should be placed at the level of the component you want to override the materials
/// for, since it replaces the material for the affected component. if you need to replace materials
/// for multiple components (such as in a button that has both an arrow and a ring), use the Prefab
/// Override for each child individually
///</summary>
public class MaterialOverride : MonoBehaviour {

    public string PathToMaterial;

    public bool InputBasedOverride;
    public string PathToGamepadMaterial;
    public string PathToGamepadNonVRMaterial;
    public string PathToGazeMaterial;
    public string PathToMouseMaterial;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PrefabOverride));

    ///<summary>
    /// Load the material specified for the current platform (and, if requested, the current
    /// control type) and assign it to this object's renderer
    ///</summary>
    void Awake () {
        // Paths are relative to the platform's Resources folder; on PC a PathToMaterial of
        // "Mats/Ring" loads "PC/Mats/Ring". This default is used unless InputBasedOverride is set.
        string materialName = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + this.PathToMaterial;
        if (InputBasedOverride) {
            // Gaze and mouse are checked first, so VR mode only chooses between the two gamepad
            // materials for any other control type.
            if (KTInputManager.Instance.CurrentControlType == ControlType.Gaze) {
                materialName = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + this.PathToGazeMaterial;
            }
            else if (KTInputManager.Instance.CurrentControlType == ControlType.Mouse) {
                materialName = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + this.PathToMouseMaterial;
            }
            else if (AbstractPlatformUtil.Instance.IsVRMode () == true) {
                materialName = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + this.PathToGamepadMaterial;
            }
            else {
                materialName = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + this.PathToGamepadNonVRMaterial;
            }
        }
        logger.DebugFormat ("Material override: InputBased: {0}, CurrentControlType: {1}, Path: \"{2}\"", this.InputBasedOverride, KTInputManager.Instance.CurrentControlType, materialName);
        // If nothing exists at the path, the load yields null and the renderer is left without a
        // material.
        this.renderer.material = Resources.Load<Material> (materialName);
        // Registers the material now on the renderer so it is destroyed along with this object.
        InstanceDestroyer.AddObjectToDestroy (this.gameObject, this.renderer.material);
    }
}
