/*
 * A wire that can be cut. Its prefab holds an intact and a snipped model for each of five colors.
 * SetColor keeps one color and destroys the other intact models. RefreshModel then shows the
 * intact or snipped model of that color and points the selection highlight at it. Interact snips
 * the wire once, which notifies the parent and OnSnippedEvent, swaps the model and plays feedback.
 * SetColor has to run before Interact, because RefreshModel uses the chosen color.
 */
using UnityEngine;

using log4net;

using DarkTonic.MasterAudio;

public class SnippableWire : InteractiveObject
{

    public delegate void WireSnippedDel(SnippableWire wire);
	/// <summary>
	/// Called with this wire when it is snipped, after ParentComponent has been told.
	/// </summary>
	public WireSnippedDel OnSnippedEvent;

    public bool Interactive = true;

    public GameObject WireBlack;
    public GameObject WireBlue;
    public GameObject WireRed;
    public GameObject WireWhite;
    public GameObject WireYellow;

    public GameObject WireSnippedBlack;
    public GameObject WireSnippedBlue;
    public GameObject WireSnippedRed;
    public GameObject WireSnippedWhite;
    public GameObject WireSnippedYellow;

    protected Selectable selectable;

	public IWireParent ParentComponent;
	/// <summary>
	/// Passed to ParentComponent.WireSnipped so the parent can tell which of its wires was cut.
	/// </summary>
	public int WireIndex;

	protected bool snipped;
	public bool Snipped
	{
		get { return snipped; }
		set
		{
			// Notifications fire only on a change from unsnipped to snipped. Setting false just
			// clears the flag, and neither direction refreshes the model.
			if (value != snipped)
			{
				snipped = value;
				if (snipped)
				{
					if (ParentComponent != null)
					{
						ParentComponent.WireSnipped(WireIndex);
					}
					if (OnSnippedEvent != null)
					{
                        OnSnippedEvent(this);
					}
				}
			}
		}
	}

    protected BombGame.WireColor color;
    protected bool hasColorBeenSet;
    protected static new ILog logger = LogManager.GetLogger (typeof(SnippableWire));

	public void SetRandomColor ()
	{
		const int NumberOfColors = 5;
		// Random.value lies in 0..1, so a value of 0.5 gives 2.5, which truncates to 2.
		int newColor = (int)(Random.value * NumberOfColors);
		// Random.value may return exactly 1, which would give NumberOfColors, so step back to the last color
		if (newColor == NumberOfColors)
		{
			newColor -= 1;
		}
		SetColor ((BombGame.WireColor)newColor);
	}
	
	public void SetColor (BombGame.WireColor newColor)
	{
	    // Refused after the first call, because the other intact models were destroyed then.
	    if (hasColorBeenSet)
	    {
	        logger.Error("Tried to set wire color, but color has already been set (and thus other colors have already been destroyed).");
	        return;
	    }
		color = newColor;
		
		// Every intact model except the chosen one has its parent object destroyed.
		if (color != BombGame.WireColor.black)
		{
            Destroy(WireBlack.transform.parent.gameObject);
		}
		if (color != BombGame.WireColor.blue)
		{
            Destroy(WireBlue.transform.parent.gameObject);
		}
		if (color != BombGame.WireColor.red)
		{
            Destroy(WireRed.transform.parent.gameObject);
		}
		if (color != BombGame.WireColor.white)
		{
            Destroy(WireWhite.transform.parent.gameObject);
		}
		if (color != BombGame.WireColor.yellow)
		{
            Destroy(WireYellow.transform.parent.gameObject);
		}

	    hasColorBeenSet = true;
		RefreshModel ();
	}
	
	protected void RefreshModel ()
	{
        // Fetched on every refresh. Each branch moves the highlight to whichever model of the
        // chosen color is now active.
        selectable = GetComponent<Selectable>();
        switch (color)
        {
            case BombGame.WireColor.black:
                WireBlack.SetActive(!snipped);
                WireSnippedBlack.SetActive(snipped);
                if (snipped)
                {
                    selectable.Highlight = WireSnippedBlack.GetComponent<Highlightable>();
                }
                else
                {
                    selectable.Highlight = WireBlack.GetComponent<Highlightable>();
                }
                break;
            case BombGame.WireColor.blue:
                WireBlue.SetActive(!snipped);
                WireSnippedBlue.SetActive(snipped);
                if (snipped)
                {
                    selectable.Highlight = WireSnippedBlue.GetComponent<Highlightable>();
                }
                else
                {
                    selectable.Highlight = WireBlue.GetComponent<Highlightable>();
                }
                break;
            case BombGame.WireColor.red:
                WireRed.SetActive(!snipped);
                WireSnippedRed.SetActive(snipped);
                if (snipped)
                {
                    selectable.Highlight = WireSnippedRed.GetComponent<Highlightable>();
                }
                else
                {
                    selectable.Highlight = WireRed.GetComponent<Highlightable>();
                }
                break;
            case BombGame.WireColor.white:
                WireWhite.SetActive(!snipped);
                WireSnippedWhite.SetActive(snipped);
                if (snipped)
                {
                    selectable.Highlight = WireSnippedWhite.GetComponent<Highlightable>();
                }
                else
                {
                    selectable.Highlight = WireWhite.GetComponent<Highlightable>();
                }
                break;
            case BombGame.WireColor.yellow:
                WireYellow.SetActive(!snipped);
                WireSnippedYellow.SetActive(snipped);
                if (snipped)
                {
                    selectable.Highlight = WireSnippedYellow.GetComponent<Highlightable>();
                }
                else
                {
                    selectable.Highlight = WireYellow.GetComponent<Highlightable>();
                }
                break;
        }
	}

    public BombGame.WireColor GetColor()
    {
        return color;
    }

    /// <summary>
    /// ContextMenu lets the snip be triggered from the component menu in the Unity editor.
    /// </summary>
    [ContextMenu("Snip")]
    public override void Interact()
    {
        base.Interact();

        // Does nothing once the wire is snipped or when Interactive is false.
        if (Interactive && !Snipped)
        {
            //turn off highlight. We will turn it back on after the wire is snipped.
            GetComponent<Selectable>().Highlight.Off();

            // The setter sends the snip notifications before the model changes.
            Snipped = true;

            RefreshModel();
            // The highlight is fetched again because RefreshModel pointed it at the snipped model.
            GetComponent<Selectable>().Highlight.On(Highlightable.HighlightType.Selection);

            KTInputManager.Instance.AddInteractionPunch(transform.position, 1f, 0.75f, 0.3f);
            MasterAudio.PlaySound3DFollowTransformAndForget("snip", transform);
        }
    }

}
