/*
 * A lazily created singleton. On first access it instantiates the LoadingOverlay prefab from
 * Resources and keeps it across scene loads. It forwards Enable(delay) and Disable to the
 * LoadingOverlayLabel in its children. Both do nothing when the prefab has no such label.
 */
using UnityEngine;

public class LoadingOverlay
{
	private static LoadingOverlay instance = null;

	private GameObject overlayGameObject;
	private LoadingOverlayLabel loadingLabel;

	private LoadingOverlay()
	{
		GameObject prefab = Resources.Load<GameObject>( "All/Prefabs/LoadingOverlay" );
		overlayGameObject = GameObject.Instantiate( prefab ) as GameObject;
		overlayGameObject.gameObject.SetActive( true );

		loadingLabel = overlayGameObject.GetComponentInChildren<LoadingOverlayLabel>();

		GameObject.DontDestroyOnLoad( overlayGameObject );
	}

	public static LoadingOverlay Instance
	{
		get {
			if( instance == null ) {
				instance = new LoadingOverlay();
			}
			return instance;
		}
	}

	public void Enable( float delay )
	{
		if( loadingLabel != null ) {
			loadingLabel.Enable( delay );
		}
	}

	public void Disable()
	{
		if( loadingLabel != null ) {
			loadingLabel.Disable();
		}
	}
}
