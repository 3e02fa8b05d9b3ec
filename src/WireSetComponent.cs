/*
 * Runs a simple wires module: at Start it trims its prefab wires to a random count between
 * MIN_WIRES and MAX_WIRES, gives each a random colour and registers them as selectable children. A
 * snipped wire reports its index to WireSnipped, which compares it with the solution index that
 * the rule set computes from this component through the colour query methods. A match passes the
 * module and any other index strikes.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;

public class WireSetComponent : BombComponent, IWireParent
{
  public List<SnippableWire> wires;

  private Selectable selectable;

  protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WireSetComponent));

  public static readonly int MIN_WIRES = 3;
  public static readonly int MAX_WIRES = 6;

  public int WireCount
  {
    get { return wires.Count; }
  }

  protected override void Awake()
  {
    base.Awake();
    ComponentType = ComponentTypeEnum.Wires;
  }

  protected override void Start()
  {
    Selectable selectable = GetComponent<Selectable>();

    // Random number between min and max
    int random = (int)(Random.value * (MAX_WIRES - MIN_WIRES + 1)) + MIN_WIRES;
    // Unity's Random.value can return 1.0, making random 7, which the clamp reduces to 6; a value
    // of 0.5 gives (int)2.0 + 3 = 5.
    int numOfWires = Mathf.Clamp(random, MIN_WIRES, MAX_WIRES);
    // If the prefab holds fewer wires than chosen, this is negative and nothing is removed.
    int numOfWiresToRemove = wires.Count - numOfWires;

    logger.DebugFormat("Num wires: {0} Removing {1} wires...", numOfWires, numOfWiresToRemove);

    // Remove random amount of wires
    for (int i = 0; i < numOfWiresToRemove; i++)
    {
      RemoveRandomWire();
    }

    logger.DebugFormat("Wires.Count is now {0}", wires.Count);

    // WireIndex matches each wire's position in wires after removal, the same index WireSnipped
    // and the colour queries use; Children slots past the remaining wires are set to null.
    for (int i = 0; i < selectable.Children.Length; i++)
    {
      if (i < wires.Count)
      {
        wires[i].WireIndex = i;
        wires[i].ParentComponent = this;
  	wires[i].SetRandomColor();
        selectable.Children[i] = wires[i].GetComponent<Selectable>();
        wires[i].GetComponent<Selectable>().Parent = selectable;
      }
      else
      {
        selectable.Children[i] = null;
      }
    }
  }

  protected void RemoveRandomWire()
  {
    // Remove a wire from a random index
    if (wires.Count > 0)
    {
      int randomIndex = Random.Range(0, wires.Count);
      logger.DebugFormat("Removing wire {0} at index {1}",
                         wires[randomIndex], randomIndex);

      SnippableWire wire = wires[randomIndex];
      wires.RemoveAt(randomIndex);
      Destroy(wire.gameObject);
    }
  }

  public void WireSnipped(int indexOfCutWire)
  {
    int solutionIndex = GetSolutionIndex();

    // The solution is recomputed at every cut from the current wires. A wrong cut strikes even
    // after the module is solved, while cutting the correct wire again does nothing.
    if (indexOfCutWire == solutionIndex)
    {
      if (!IsSolved)
      {
        logger.Debug(string.Format("Correct wire snipped: {0}!", indexOfCutWire));
        HandlePass();
      }
    }
    else
    {
      logger.DebugFormat("Wrong wire snipped: {0} but solution is {1}!",
                         indexOfCutWire, solutionIndex);
      HandleStrike(InteractionTypeEnum.CutWire);
    }
  }

  protected int GetSolutionIndex()
  {
    return RuleManager.Instance.WireRuleSet.GetSolutionIndex(this);
  }

  public int GetColorCount(BombGame.WireColor color)
  {
    int count = 0;

    foreach (var wire in wires)
    {
      if (wire.GetColor() == color)
      {
        ++count;
      }
    }

    logger.DebugFormat("There are {0} {1} wires.", count, color);

    return count;
  }

  /// <summary>
  /// Returns -1 when no wire has the colour, as GetLastIndexOfColor does.
  /// </summary>
  public int GetFirstIndexOfColor(BombGame.WireColor color)
  {
    for(int i = 0; i < wires.Count; ++i)
    {
      if(wires[i].GetColor() == color)
      {
	return i;
      }
    }

    logger.DebugFormat("Tried to get index of Color {0} wire, but none exists.", color);
    return -1;
  }

  public int GetLastIndexOfColor(BombGame.WireColor color)
  {
    int lastIndex = -1;

    for(int i = 0; i < wires.Count; ++i)
    {
      if(wires[i].GetColor() == color)
      {
	lastIndex = i;
      }
    }

    return lastIndex;
  }

  public BombGame.WireColor GetColorOfWireIndex(int index)
  {
    return wires[index].GetColor();
  }
}
