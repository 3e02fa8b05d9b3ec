/*
 * Holds an inspector-assigned array of strip objects, with no behaviour.
 */
using UnityEngine;

public class RedactedStrip : MonoBehaviour
{
	public GameObject[] Strips;
}
