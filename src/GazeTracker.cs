/*
 * Each frame, casts along this transform's up axis against layer 11 to choose the gazed Selectable
 * and reports it to GazeControls. A current selection whose StickyGaze is set is kept while any of
 * four offset rays still hits it, which allows slight gaze drift. Otherwise it is dropped and the
 * centre ray picks anew, accepting a hit only when it is the root selectable or one of its
 * descendants. ClearSelection, called by GazeControls on interact and cancel, forces the next
 * frame to pick again.
 */
using UnityEngine;

public class GazeTracker : MonoBehaviour
{
    public GazeControls GazeControls;

    /// <summary>
    /// Held between frames; GazeControls.Select ignores re-selection of the same one.
    /// </summary>
    private Selectable selectable;
    /// <summary>
    /// Offset of the four side rays, applied along world X and Y rather than the transform's own
    /// axes.
    /// </summary>
    public float RayRadius;

    void Update()
    {
        Ray ray = new Ray(transform.position, transform.up);
        Debug.DrawRay(ray.origin, ray.direction);
        RaycastHit hit;

        int selectionLayerMask = 1 << 11;

        // Raycast off of the four sides of the camera plane to see if we're still staring at the selectable
        bool foundControl = false;
        // Side rays run parallel to the centre ray and start RayRadius away from it.
        Ray up = new Ray(new Vector3(transform.position.x, transform.position.y - RayRadius, transform.position.z), transform.up);
        Ray left = new Ray(new Vector3(transform.position.x - RayRadius, transform.position.y, transform.position.z), transform.up);
        Ray right = new Ray(new Vector3(transform.position.x + RayRadius, transform.position.y, transform.position.z), transform.up);
        Ray down = new Ray(new Vector3(transform.position.x, transform.position.y + RayRadius, transform.position.z), transform.up);
        Ray[] rays = {up, left, right, down};
        foreach (Ray r in rays)
        {
            Debug.DrawRay(r.origin, r.direction);
            // All hits are checked, so the selection is kept even when something nearer blocks it.
            RaycastHit[] hits = Physics.RaycastAll(r, 100, selectionLayerMask);
            foreach (RaycastHit raycastHit in hits)
            {
                if (raycastHit.collider.gameObject.GetComponent<SelectableArea>() != null)
                {
                    if (raycastHit.collider.gameObject.GetComponent<SelectableArea>().Selectable != null)
                    {
                        // Only a StickyGaze selectable that equals the current selection keeps it;
                        // a non-sticky one is dropped here every frame and must be re-hit by the
                        // centre ray.
                        if (raycastHit.collider.gameObject.GetComponent<SelectableArea>().Selectable.StickyGaze)
                        {
                            if (raycastHit.collider.gameObject.GetComponent<SelectableArea>().Selectable == selectable)
                            {
                                foundControl = true;
                            }
                        }
                    }
                }
                if (foundControl)
                {
                    break;
                }
            }
            if (foundControl)
            {
                break;
            }
        }

        if (!foundControl)
        {
            selectable = null;
        }

        // The centre ray uses only the nearest hit, and it picks only when nothing was kept above.
        bool isHit = Physics.Raycast(ray, out hit, 100, selectionLayerMask);

        if (isHit)
        {
            if (selectable == null)
            {
                if (hit.collider.gameObject.GetComponent<SelectableArea>() != null)
                {
                    if (hit.collider.gameObject.GetComponent<SelectableArea>().Selectable != null)
                    {
                        Selectable s = hit.collider.gameObject.GetComponent<SelectableArea>().Selectable;

                        // Selectable selection check happens here
                        Selectable temp = s;
                        bool validSelectable = false;
                        // Walks up Parent links until the root is found, a parent is null, or a
                        // selectable is its own parent. For example, a selectable whose parent's
                        // parent is the root is accepted.
                        do
                        {
                            if (temp == KTInputManager.Instance.RootSelectable)
                            {
                                validSelectable = true;
                                break;
                            }
                            temp = temp.Parent;
                        } while (temp != null && temp != temp.Parent);

                        if (validSelectable)
                        {
                            selectable = s;
                            GazeControls.Select(selectable);
                        }
                    }
                }
            }
        }

        // Deselect is repeated every frame while nothing is gazed.
        if (selectable == null)
        {
            GazeControls.Deselect();
        }
    }

    /// <summary>
    /// Deselects first, while currentSelectable in GazeControls is still set, then forgets the
    /// local choice.
    /// </summary>
    public void ClearSelection()
    {
        GazeControls.Deselect();
        selectable = null;
    }

}
