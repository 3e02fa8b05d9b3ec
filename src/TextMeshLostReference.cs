/*
 * Holds two references: a legacy TextMesh and a TextMeshPro.
 */
using System;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

public class TextMeshLostReference : MonoBehaviour 
{
	public TextMesh LostReference;
	public TextMeshPro NewReference;
}
