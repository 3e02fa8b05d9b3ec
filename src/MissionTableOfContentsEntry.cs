/*
 * Base for table-of-contents rows, each of which reports its own height.
 */
using UnityEngine;

public abstract class MissionTableOfContentsEntry : MonoBehaviour
{
    public abstract float GetHeight();
}
