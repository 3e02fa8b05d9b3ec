/*
 * Shows one stage of the wire sequence: InitPage binds the page to NUM_PER_PAGE consecutive slots
 * of the shared sequence list, activates and colours the prefab wire for each real slot, and
 * destroys the rest. Each snip is matched back to its slot, recorded in the shared list and
 * checked against the rule set, and a wrong cut is reported to the parent as a strike. IsValid
 * lets the parent decide whether the page may be left.
 */
using System.Collections.Generic;

using UnityEngine;

using TMPro;

using Assets.Scripts.Rules;

public class WireSequencePage : MonoBehaviour
{
  public WireSequenceComponent ParentComponent;

  public List<WireSequenceWire> Wires;

  public TextMeshPro OneText;
  public TextMeshPro TwoText;
  public TextMeshPro ThreeText;

  private List<WireSequenceComponent.WireConfiguration> wireSequence;
  private int startIndex;

  protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(WireSequencePage));

  public void InitPage(int index, int numPerPage, List<WireSequenceComponent.WireConfiguration> ws)
  {
    this.wireSequence = ws;
    // Page 2 with 3 per page starts at slot 6, and its labels read 7, 8 and 9.
    this.startIndex = index * numPerPage;

    OneText.text = string.Empty + (this.startIndex + 1);
    TwoText.text = string.Empty + (this.startIndex + 2);
    ThreeText.text = string.Empty + (this.startIndex + 3);

    for (int i = this.startIndex; i < this.startIndex + numPerPage; ++i)
    {
      var config = this.wireSequence[i];
      // Wires is read as a grid with one row per source position and one column per destination:
      // with 3 per page, position 1 going to To 2 uses Wires[5].
      var wire = Wires[(i - this.startIndex) * numPerPage + config.To];
      if (!config.NoWire)
      {
        wire.OnSnippedEvent += OnWireSnipped;

        config.Wire = wire;
        wireSequence[i] = config;

        wire.gameObject.SetActive(true);
        wire.SetColor(config.Color);
      }
    }

    // Relies on prefab wires starting inactive, so only those activated above survive; destroyed
    // entries remain in the Wires list.
    for (int i = Wires.Count - 1; i >= 0; --i)
    {
      if (!Wires[i].gameObject.activeSelf)
      {
        Destroy(Wires[i].gameObject);
      }
    }
  }

  public void InitFinishedPage()
  {
    for (int i = Wires.Count - 1; i >= 0; --i)
    {
      if (!Wires[i].gameObject.activeSelf)
      {
        Destroy(Wires[i].gameObject);
      }
    }
  }

  protected void OnWireSnipped(WireSequenceWire wire)
  {
    WireSequenceComponent.WireConfiguration foundConfig = new WireSequenceComponent.WireConfiguration()
    {
      NoWire = true,
    };

    // Searches the whole sequence by reference, not just this page's slots; an unmatched wire
    // leaves foundConfig as the NoWire default.
    for (int i = 0; i < wireSequence.Count; ++i)
    {
      var w = this.wireSequence[i];
      if (w.Wire == wire)
      {
        foundConfig = wireSequence[i];
        foundConfig.IsSnipped = true;
        wireSequence[i] = foundConfig;
        break;
      }
    }

    if (foundConfig.NoWire)
    {
      Logger.Error("A wire was snipped that is not a part of this page of the sequence. This is bad, 'cause I don't know what to do!");
    }
    else
    {
      ParentComponent.PlayerStarted();
      Logger.Info("Snipped wire of color " + foundConfig.Color + " of number " + foundConfig.Number + " to index " + foundConfig.To);
      // Only cutting a wire the rules say to keep strikes here; missed cuts are caught by IsValid
      // when the player presses down.
      if (!RuleManager.Instance.WireSequenceRuleSet.ShouldBeSnipped(foundConfig.Color, foundConfig.Number, foundConfig.To))
      {
        ParentComponent.HandleWrongWireCut();
      }
    }
  }

  /// <summary>
  /// True when every wire on this page that the rules require cut has been snipped; blank slots and
  /// wires that should stay are ignored.
  /// </summary>
  public bool IsValid()
  {
    bool isValid = true;
    for (int i = this.startIndex; i < this.startIndex + WireSequenceRuleSetGenerator.NUM_PER_PAGE; ++i)
    {
      if (!this.wireSequence[i].NoWire)
      {
        if (RuleManager.Instance.WireSequenceRuleSet.ShouldBeSnipped(this.wireSequence[i].Color, this.wireSequence[i].Number, this.wireSequence[i].To))
        {
          if (!this.wireSequence[i].Wire.Snipped)
          {
            isValid = false;
          }
        }
      }
    }

    return isValid;
  }
}
