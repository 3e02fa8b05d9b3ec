using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// A single wire in a wire sequence widget.
/// </summary>

public class WireSequenceWire : InteractiveObject
{
	public delegate void WireSnippedDel(WireSequenceWire wire);
	//The function to call when the wire is snipped.
	public WireSnippedDel OnSnippedEvent;

	public Material blackMaterial;

	public Material blueMaterial;

	public Material redMaterial;

	public Material geenMaterial;

	public Material yellowMaterial;

	public Material blackMaterialHighlight;
	
	public Material blueMaterialHighlight;
	
	public Material redMaterialHighlight;
	
	public Material geenMaterialHighlight;
	
	public Material yellowMaterialHighlight;

    public GameObject SnippedModel;
    public GameObject UnsnippedModel;

    public IWireParent ParentComponent;
    public int WireIndex;

    public bool Interactive = true;

    protected bool snipped = false;               					//If wire is cut, it cannot be removed
	protected bool _isHighlighted = false;
	protected BombGame.WireColor color;

	public bool Snipped
	{
		get {
			return snipped;
		}
		set {
			// Acts only on a change, so setting the same value again plays no sound and reports
			// nothing.
			if(value != snipped)
			{
				snipped = value;
				
				if(snipped)
				{
                    SnippedModel.SetActive(true);
                    UnsnippedModel.SetActive(false);
                    SnippedModel.GetComponent<Highlightable>().On(Highlightable.HighlightType.Interaction);
                    MasterAudio.PlaySound3DFollowTransformAndForget("snip", transform);
                    if (ParentComponent != null) {
                        // The parent is told the wire's index before the delegate runs.
                        ParentComponent.WireSnipped(WireIndex);
                    }

                    if (OnSnippedEvent != null)
                    {
                        OnSnippedEvent(this);
                    }

                } else {
					// Setting false only deselects; it does not swap the models back.
					Selectable thisSelectable = GetComponent<Selectable>();
					if(thisSelectable.OnDeselect != null)
					{
						thisSelectable.OnDeselect(null); //Deselect
					}
				}
			}
		}
	}

    public void SetRandomColor() {
        int length = 5;

        // Random.value can be exactly 1, so the product lies in 0 to 5, e.g. 0.5 * 5 = 2.5 becomes
        // 2.
        int randomColoured = (int)(UnityEngine.Random.value * length);
        //Failsafe, keeps random being 1.0f in conversion from causing a 5 to be returned.
        if (randomColoured == length)
            randomColoured--;

        // Indexes 0 to 4 map to the first five WireColor values.
        SetColor((BombGame.WireColor)randomColoured);
    }

    public void SetColor(BombGame.WireColor newColour)
    {
        Material newMaterial;
        switch (newColour)
        {
            case BombGame.WireColor.black:
                newMaterial = blackMaterial;
                break;
            case BombGame.WireColor.red:
                newMaterial = redMaterial;
                break;
            case BombGame.WireColor.blue:
                newMaterial = blueMaterial;
                break;
            default: //yellow and white are the same
                newMaterial = yellowMaterial;
                break;
        }

        // Inactive children are included, so both the snipped and unsnipped models get the colour.
        foreach (MeshRenderer meshRenderer in gameObject.GetComponentsInChildren<MeshRenderer>(true)) {
            // Renderers tagged Highlight keep their own material.
            if (meshRenderer.gameObject.tag != "Highlight") {
                meshRenderer.material = newMaterial;
                // The material now on the renderer is registered with InstanceDestroyer together
                // with its object.
                InstanceDestroyer.AddObjectToDestroy(meshRenderer.gameObject, meshRenderer.material);
            }

        }

        this.color = newColour;
    }

	public BombGame.WireColor GetColor() {
		return color;
	}

	/*----------------------------------------------------------------
	|Overrides
	----------------------------------------------------------------*/
	//Wire sequence expects to have snips called in any order, and for each one a corresponding wire object,
    // So it cannot hide or disable wires without breaking the puzzle 

	[ContextMenu("Snip")]
	public override void Interact()
	{
		// The base interaction runs even when the wire is not Interactive.
		base.Interact();

        if (Interactive) {
            Snipped = true;
        }
    }
}
