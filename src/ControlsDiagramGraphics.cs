/*
 * Holds the five fadeable groups that ControlsDiagram shows or hides per tutorial state; any of
 * them may be left null.
 */
using UnityEngine;

public class ControlsDiagramGraphics : MonoBehaviour
{
    public ChildTransparency BaseGraphic;
    public ChildTransparency Select;
    public ChildTransparency ChangeSelection;
    public ChildTransparency Deselect;
    public ChildTransparency Rotate;
}
