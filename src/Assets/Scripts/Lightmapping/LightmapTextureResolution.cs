/*
 * Named lightmap atlas size and texel density settings for a bake; both atlas dimensions default
 * to 4096, with 50 texels per world unit.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Lightmapping
{
	[Serializable]
	public class LightmapTextureResolution
	{
		public string Name;

		[Tooltip("Applied to LightmapEditorSettings.maxAtlasHeight before baking")]
		public int MaxAtlasWidth = 4096;
		[Tooltip("Applied to LightmapEditorSettings.maxAtlasWidth before baking")]
		public int MaxAtlasHeight = 4096;
		[Tooltip("Applied to LightmapEditorSettings.resolution before baking")]
		public int TexelsPerWorldUnit = 50;
	}
}
