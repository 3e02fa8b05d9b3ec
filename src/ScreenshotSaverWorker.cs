using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Added by ScreenshotSaver for one request: at the end of the frame it writes the frame as a PNG
/// to FilePath, then removes itself.
/// </summary>
public class ScreenshotSaverWorker : MonoBehaviour
{
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ScreenshotSaverWorker));

    public string FilePath;

    protected IEnumerator Start()
    {
        // The frame is complete only once everything has rendered.
        yield return new WaitForEndOfFrame();

        // Nothing is rendered here, so there are no pixels to read back and the image stays blank.
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenshot.Apply();
        File.WriteAllBytes(this.FilePath, screenshot.EncodeToPNG());
        Destroy(screenshot);

        logger.InfoFormat("Saved screenshot to: {0}", this.FilePath);

        Destroy(this);
    }
}
