/*
 * Sets up a fixed tutorial wire set. The second wire is removed and destroyed, and the rest are
 * renumbered, given fixed colours and linked to this Selectable's children. Each snip is only
 * forwarded to OnWireSnipped, with no rule check here.
 */
using UnityEngine;
using System.Collections.Generic;
using log4net;

public class TutorialWireSetComponent : MonoBehaviour, IWireParent
{
	public delegate void WireSnippedDelegate(int wireIndex);
	public WireSnippedDelegate OnWireSnipped;
	public List<SnippableWire> wires = null; // Number is defined in the inspector
	private Selectable selectable;
	
	protected static ILog logger = LogManager.GetLogger(typeof(WireSetComponent));

	protected void Start ()
	{
		selectable = GetComponent<Selectable>();
		
		SnippableWire sw = wires[1];
		// The list needs at least two wires, and after the removal every later wire shifts down
		// one index.
		wires.RemoveAt(1);
		Destroy(sw.gameObject);
		logger.DebugFormat("Wires.Count is now {0}", wires.Count);

		for (int i = 0; i < selectable.Children.Length; i++)
		{
			if (i < wires.Count)
			{
				wires[i].WireIndex = i;
				wires[i].ParentComponent = this;
				// Colours follow the new index: red, white, blue, yellow, then red for index 4 and
				// beyond.
				switch (i)
				{
					case 0:
						wires[i].SetColor(BombGame.WireColor.red);
						break;
					case 1:
						wires[i].SetColor(BombGame.WireColor.white);
						break;
					case 2:
						wires[i].SetColor(BombGame.WireColor.blue);
						break;
					case 3:
						wires[i].SetColor(BombGame.WireColor.yellow);
						break;
					case 4:
					default:
						wires[i].SetColor(BombGame.WireColor.red);
						break;
				}
				selectable.Children[i] = wires[i].GetComponent<Selectable>();
				wires[i].GetComponent<Selectable>().Parent = selectable;
			}
			else
			{
				selectable.Children[i] = null;
			}
		}
	}

	public void WireSnipped (int indexOfCutWire)
	{
		if (OnWireSnipped != null)
		{
			OnWireSnipped(indexOfCutWire);
		}
	}
}
