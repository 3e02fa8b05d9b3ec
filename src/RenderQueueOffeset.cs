/*
 * Keeps a renderer's material render queue at its starting queue plus Offset plus TemporaryOffset,
 * checked in every LateUpdate.
 */
using UnityEngine;

public class RenderQueueOffeset : MonoBehaviour
{
	protected int baseRenderQueue;
	public int Offset;
	protected Material materialToDestroy;

	public int TemporaryOffset { get; set; }

	protected int lastSetRenderQueue = -1;


	protected void Awake()
	{
		if (renderer.sharedMaterials.Length > 1) {
		}
		// Read once from the shared material, so offsets always add to the original queue instead
		// of compounding.
		baseRenderQueue = renderer.sharedMaterial.renderQueue;
		TemporaryOffset = 0;
	}


	protected void LateUpdate()
	{
		int targetQueue = baseRenderQueue + Offset + TemporaryOffset;
		if (lastSetRenderQueue != targetQueue) {
			// Reading renderer.material gives this renderer its own material instance; the
			// previously tracked instance is destroyed when it differs, and the current one is
			// destroyed in OnDestroy.
			renderer.material.renderQueue = targetQueue;

			if (materialToDestroy != null && renderer.material != materialToDestroy) {
				Destroy(materialToDestroy);
			}

			materialToDestroy = renderer.material;
		}
	}


	protected void OnDestroy()
	{
		if (materialToDestroy != null) {
			Destroy(materialToDestroy);
		}
	}
}
