/*
 * Fills the version text with the manual classification and adds a website line below it unless
 * the demo settings hide that reference.
 */
using Assets.Scripts;
using UnityEngine.UI;
using Assets.Scripts.Manual;
using TMPro;
using UnityEngine;
public class MirroredScreen : MonoBehaviour
{

	public TextMeshPro ManualVersionText;

	protected void Start()
	{
	    // The early return leaves out the second line that holds the website.
	    if (DemoManager.Instance.Settings.HideManualWebsiteReference)
	    {
	        ManualVersionText.text = string.Format("Bomb Defusal Manual version {0} required", ManualMetaData.BOMB_CLASSIFICATION);
	        return;
	    }

        ManualVersionText.text = string.Format("Bomb Defusal Manual version {0} required\nwww.handbook-site.example", ManualMetaData.BOMB_CLASSIFICATION);
    }
}
