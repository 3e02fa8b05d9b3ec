/*
 * Empty marker component whose presence on an object is its only signal.
 */
using UnityEngine;

public class ExcludeFromStaticBatch : MonoBehaviour
{
}
