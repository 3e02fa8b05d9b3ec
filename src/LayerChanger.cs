/*
 * On Start, sets this object's layer to Layer. When ModifyChildren is true, it recurses so every
 * descendant gets the same layer.
 */
using UnityEngine;

public class LayerChanger : MonoBehaviour
{
	public int Layer;
	public bool ModifyChildren = false;

	void Start()
	{
		ChangeLayer( gameObject );
	}

	protected void ChangeLayer( GameObject go )
	{
		go.layer = Layer;

		if( ModifyChildren )
		{
			for( int i=0; i<go.transform.childCount; ++i )
			{
				GameObject child = go.transform.GetChild( i ).gameObject;
				ChangeLayer( child );
			}
		}
	}
}
