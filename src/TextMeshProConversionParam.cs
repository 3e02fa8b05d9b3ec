using System;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

/// <summary>
/// Maps one legacy font to its TextMeshPro fonts, with vertical offsets measured at
/// OffsetReferenceFontSize.
/// </summary>
[Serializable]
public class TextMeshProConversionParam
{
	public Font OriginalFont;
	public TextMeshProFont TMProFont;
	public TextMeshProFont TMProAlternativeFont;
	public float OffsetReferenceFontSize = 1;
	public float YOffsetTopAnchor;
	public float YOffsetBottomAnchor;

	public float YOffsetTopAnchorMultiplier
	{
		// Offset per unit of font size. For example, an offset of 0.2 at reference size 2 gives
		// 0.1.
		get { return YOffsetTopAnchor/OffsetReferenceFontSize; }
	}
	
	public float YOffsetMiddleAnchorMultiplier
	{
		get
		{
			// This creates a number that is half the difference between the top anchor and bottom anchor offsets. Essentially it's the middle of the top offset and the bottom offset.
			float middle = (YOffsetTopAnchor - YOffsetBottomAnchor) / 2 + YOffsetBottomAnchor;

			// OffsetReferenceFontSize must not be 0, or these multipliers become infinite or NaN.
			return middle / OffsetReferenceFontSize;
		}
	}
	
	public float YOffsetBottomAnchorMultiplier
	{
		get { return YOffsetBottomAnchor/OffsetReferenceFontSize;}
	}
	
}
