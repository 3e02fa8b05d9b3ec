/*
 * Replaces legacy TextMesh components with TextMeshPro ones in the active scene when Action4 is
 * pressed on the active InControl device; Action3 then toggles fonts. For each TextMesh,
 * ConvertTextMesh picks the ConversionParams entry whose OriginalFont matches, adds a TextMeshPro
 * and a TextMeshProConversionResult to the same object, and copies over text, size, anchor,
 * alignment, color and sorting. It also moves the transform so the text keeps its place. The roots
 * found by the last conversion are stored for ToggleSDF, and the object survives scene loads so it
 * can run again in later scenes.
 */
using System;
using System.Collections.Generic;
using InControl;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

public class TextMeshProConverter : MonoBehaviour
{
	public TextMeshProConversionParam[] ConversionParams;
	public List<GameObject> IgnoredRootObjs;

	protected List<GameObject> sceneRootObjects;
	protected bool usingSDF;

	public TextMeshProConverter()
	{
	}

	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void Update()
	{
		// Both buttons are checked every frame, so converting and toggling can happen in the same
		// frame, with conversion first.
		if (InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action4.WasPressed)
		{
			ConvertActiveTextMeshesInScene();
		}

		if (InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action3.WasPressed)
		{
			ToggleSDF();
		}
	}

	public bool ConfiguredCorrectly()
	{
		return true;
	}

	/// <summary>
	/// With duplicateOriginal, a clone of the object is kept beside it for repositioning. With
	/// keepOriginal, the TextMesh stays and is referenced from the result; otherwise it is
	/// destroyed. Returns null and changes nothing when there is no renderer or no matching font,
	/// and the missing-font case is logged as an error.
	/// </summary>
	public TextMeshPro ConvertTextMesh(TextMesh textMesh, bool duplicateOriginal, bool keepOriginal)
	{
		// If a text object has no renderer then we can warn about it and continue
		if (textMesh.GetComponent<Renderer>() == null)
		{
			Debug.LogWarning(
				string.Format("Text mesh {0} does not have a renderer... Skipping conversion. Text contents: {1}",
					textMesh.gameObject.name, textMesh.text), textMesh.gameObject);
			return null;
		}

		TextMeshPro resultTMPro = null;

		bool fontMatched = false;

		// Match original font to replacement font
		for (int i = 0; i < ConversionParams.Length; i++)
		{
			// The first entry with the same font wins; the break at the end of this block stops
			// the search.
			if (ConversionParams[i].OriginalFont == textMesh.font)
			{
				// Ok, we found the right font. Now let's do the conversion.
				fontMatched = true;

				GameObject originalDupe = null;

				if (duplicateOriginal)
				{
					// Cloned before any component is added, so the copy carries only the TextMesh.
					// Its local transform is copied again after reparenting.
					originalDupe = Instantiate(textMesh.gameObject) as GameObject;
					originalDupe.transform.parent = textMesh.transform.parent;
					originalDupe.transform.localPosition = textMesh.transform.localPosition;
					originalDupe.transform.localRotation = textMesh.transform.localRotation;
					originalDupe.transform.localScale = textMesh.transform.localScale;
				}

				bool isInactive = false;
				Transform inactiveParent = null;
				bool wasActiveSelf = true;

				// An inactive object is detached and activated while the components are added.
				// Afterwards it goes back to its parent with its own activeSelf, which stays true
				// when only an ancestor was inactive.
				if (!textMesh.gameObject.activeInHierarchy)
				{
					isInactive = true;
					inactiveParent = textMesh.transform.parent;
					wasActiveSelf = textMesh.gameObject.activeSelf;
					textMesh.transform.parent = null;
					textMesh.gameObject.SetActive(true);
				}

				// Sorting layer and order are read from the original renderer here and reapplied
				// to the TextMeshPro at the end.
				int origLayerID = textMesh.renderer.sortingLayerID;
				int origOrder = textMesh.renderer.sortingOrder;

				resultTMPro = textMesh.gameObject.AddComponent<TextMeshPro>();
				TextMeshProConversionResult resultTMPConv =
					textMesh.gameObject.AddComponent<TextMeshProConversionResult>();

				if (isInactive)
				{
					// Set the parent back after setting the new properties
					textMesh.transform.parent = inactiveParent;
					textMesh.gameObject.SetActive(wasActiveSelf);
				}

				resultTMPConv.NewFont = ConversionParams[i].TMProFont;
				resultTMPConv.AlternateFont = ConversionParams[i].TMProAlternativeFont;
				resultTMPConv.OriginalDuplicate = originalDupe;

				// A difference on any axis, e.g. lossyScale (1, 1, 2), marks the scale as
				// non-uniform.
				if (!Mathf.Approximately(textMesh.transform.lossyScale.x, textMesh.transform.lossyScale.y) ||
				    !Mathf.Approximately(textMesh.transform.lossyScale.x, textMesh.transform.lossyScale.z))
				{
					resultTMPConv.UniformScale = false;
				}

				// Set the new font
				resultTMPro.font = ConversionParams[i].TMProFont;
				if (textMesh.text.Contains("\t"))
				{
					resultTMPConv.TextHasTabs = true;
				}
				// Carriage returns are dropped, and for rich text a tag such as <color=#ff0000>
				// becomes <#ff0000>.
				string replacedText = textMesh.text.Replace("\r", String.Empty);
				if (textMesh.richText)
				{
					replacedText = replacedText.Replace("<color=#", "<#");
				}
				resultTMPro.text = replacedText;

				// Do simple property setting now
				if (textMesh.offsetZ != 0)
				{
					// offsetZ is scaled by localScale.z and applied along the object's own z axis.
					OffsetTransform(textMesh.transform, 0, 0, textMesh.offsetZ * textMesh.transform.localScale.z);
				}

				// Example: a 40-point font with characterSize 0.1 gives fontSize 4.
				resultTMPro.fontSize = textMesh.font.fontSize * textMesh.characterSize;


				if (textMesh.lineSpacing != 1)
				{
					// Log it for a human to figure out what to do.
					resultTMPConv.LostLineSpacing = textMesh.lineSpacing;
				}

				// Set anchor
				switch (textMesh.anchor)
				{
					case TextAnchor.LowerCenter:
						resultTMPro.anchor = AnchorPositions.Bottom;
						break;
					case TextAnchor.LowerLeft:
						resultTMPro.anchor = AnchorPositions.BottomLeft;
						break;
					case TextAnchor.LowerRight:
						resultTMPro.anchor = AnchorPositions.BottomRight;
						break;
					case TextAnchor.MiddleCenter:
						resultTMPro.anchor = AnchorPositions.Center;
						break;
					case TextAnchor.MiddleLeft:
						resultTMPro.anchor = AnchorPositions.Left;
						break;
					case TextAnchor.MiddleRight:
						resultTMPro.anchor = AnchorPositions.Right;
						break;
					case TextAnchor.UpperCenter:
						resultTMPro.anchor = AnchorPositions.Top;
						break;
					case TextAnchor.UpperLeft:
						resultTMPro.anchor = AnchorPositions.TopLeft;
						break;
					case TextAnchor.UpperRight:
						resultTMPro.anchor = AnchorPositions.TopRight;
						break;
				}

				// Y placement
				float yOffsetAmount = 1;
				// Example with YOffsetTopAnchor 0.5, YOffsetBottomAnchor -0.3 and
				// OffsetReferenceFontSize 1: a middle anchor uses 0.1, so with localScale.y 2 and
				// fontSize 4 the object moves 2 × 4 × 0.1 = 0.8 along its local up axis.
				switch (textMesh.anchor)
				{
					case TextAnchor.LowerCenter:
					case TextAnchor.LowerLeft:
					case TextAnchor.LowerRight:
						yOffsetAmount = ConversionParams[i].YOffsetBottomAnchorMultiplier;
						break;
					case TextAnchor.MiddleCenter:
					case TextAnchor.MiddleLeft:
					case TextAnchor.MiddleRight:
						yOffsetAmount = ConversionParams[i].YOffsetMiddleAnchorMultiplier;
						break;
					case TextAnchor.UpperCenter:
					case TextAnchor.UpperLeft:
					case TextAnchor.UpperRight:
						yOffsetAmount = ConversionParams[i].YOffsetTopAnchorMultiplier;
						break;
				}
				// Don't forget to take scale into account.
				OffsetTransform(textMesh.transform, 0,
					(textMesh.transform.localScale.y * resultTMPro.fontSize)*yOffsetAmount, 0);

				// Set alignment
				switch (textMesh.alignment)
				{
					case TextAlignment.Center:
						resultTMPro.alignment = AlignmentTypes.Center;
						break;
					case TextAlignment.Left:
						resultTMPro.alignment = AlignmentTypes.Left;
						break;
					case TextAlignment.Right:
						resultTMPro.alignment = AlignmentTypes.Right;
						break;
				}

				resultTMPro.richText = textMesh.richText;

				// Copy renderer props.
				resultTMPro.color = textMesh.color;
				resultTMPro.sortingLayerID = origLayerID;
				resultTMPro.sortingOrder = origOrder;
				resultTMPro.enableKerning = true;

				if (keepOriginal)
				{
					resultTMPConv.Original = textMesh;
				}
				else
				{
					// Only the TextMesh component is destroyed; the object keeps its new
					// TextMeshPro and result component.
					DestroyImmediate(textMesh);
				}

				// No need to keep looking for font.
				break;
			}

		}

		if (!fontMatched)
		{
			Debug.LogError(
				string.Format("Text mesh {0} with font {1} has no suitable font replacement. Text contents: {2}",
					textMesh.gameObject.name, textMesh.font.name, textMesh.text), textMesh.gameObject);
		}

		return resultTMPro;
	}

	public void ConvertActiveTextMeshesInScene()
	{
		if (!ConfiguredCorrectly())
		{
			return;
		}

		// Stored so ToggleSDF later visits the same roots.
		sceneRootObjects = ObjectFinder.GetActiveRootGameObjectsInScene();

		// Convert text
		ConvertTextMeshes(sceneRootObjects);
	}

	public void ConvertTextMeshes(List<GameObject> rootObjects)
	{
		foreach (GameObject o in rootObjects)
		{
			// Inactive children are included, which is why ConvertTextMesh has to handle inactive
			// objects.
			foreach (TextMesh m in o.GetComponentsInChildren<TextMesh>(true))
			{
				ConvertTextMesh(m, false, false);
			}
		}
	}

	/// <summary>
	/// Only reaches objects under the roots found by the last conversion; until one has run, it does
	/// nothing.
	/// </summary>
	public void ToggleSDF()
	{
		if (sceneRootObjects == null)
		{
			return;
		}

		foreach (GameObject o in sceneRootObjects)
		{
			foreach (TextMeshProConversionResult m in o.GetComponentsInChildren<TextMeshProConversionResult>(true))
			{
				TextMeshPro textTMP = m.GetComponent<TextMeshPro>();

				// usingSDF starts false, so the first call applies NewFont and the next applies
				// AlternateFont. An object without an AlternateFont keeps its current font on that
				// turn.
				if (usingSDF)
				{
					if (m.AlternateFont != null)
					{
						textTMP.font = m.AlternateFont;
					}
				}
				else
				{
					textTMP.font = m.NewFont;
				}
			}
		}

		usingSDF = !usingSDF;
	}

	protected static void OffsetTransform(Transform transform, float x, float y, float z)
	{
		OffsetTransform(transform, new Vector3(x,y,z));
	}
	
	/// <summary>
	/// Children are unparented before the move and reparented after it, so they keep their world
	/// positions. The offset is rotated by localRotation but not scaled; e.g. a 90° turn about y
	/// moves offset (0, 0, 1) to (1, 0, 0) in parent space.
	/// </summary>
	protected static void OffsetTransform(Transform transform, Vector3 offset)
	{
		List<Transform> children = new List<Transform>(transform.childCount);
		for (int i = 0; i < transform.childCount; i++)
		{
			// Get all children so we can unparent
			children.Add(transform.GetChild(i));
		}

		// Unparent all children
		for (int i = 0; i < children.Count; i++)
		{
			children[i].parent = null;
		}

		Vector3 localPos = transform.localPosition;
		localPos += transform.localRotation*offset;

		transform.localPosition = localPos;

		// Reparent
		for (int i = 0; i < children.Count; i++)
		{
			children[i].parent = transform;
		}
	}
}
