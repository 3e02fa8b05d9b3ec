/*
 * Added by TextMeshProConverter beside each TextMeshPro it creates. It records the two fonts
 * ToggleSDF swaps between, the kept original or its duplicate, and flags a person should check:
 * tabs in the text, unconverted line spacing and non-uniform world scale.
 */
using System;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

public class TextMeshProConversionResult : MonoBehaviour
{
	public TextMeshProFont NewFont;
	public TextMeshProFont AlternateFont;

	[Tooltip("Should be deleted. Useful for keeping references before breaking them.")]
	public TextMesh Original;
	[Tooltip("Should be deleted once conversion is verified by a human. Useful for repositioning text.")]
	public GameObject OriginalDuplicate;
	public bool TextHasTabs = false;

	[Tooltip("If this value is not 1, then line spacing has been lost during conversion. This value represents the lost value.")]
	public float LostLineSpacing = 1;

	[Tooltip("Should be false, otherwise there will be problems with aliasing or blurring.")]
	public bool UniformScale = true;
}
