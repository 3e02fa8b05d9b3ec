/*
 * Each request adds a new ScreenshotSaverWorker to this object, holding the target file path.
 */
using UnityEngine;

public class ScreenshotSaver : MonoBehaviour
{
	public void RequestScreenshot( string path ) {
		// create worker
		var worker = gameObject.AddComponent<ScreenshotSaverWorker>();
		worker.FilePath = path;
	}
}
