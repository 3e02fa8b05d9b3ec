/*
 * Runs the symbol keypad module: on Awake it takes four symbols from the keypad rule set for a
 * chosen list, shows them as text and textures on the buttons and registers itself as their
 * parent. Each press is judged by the rule set; a wrong press gives a strike, and the last correct
 * press passes the module.
 */
using Events;
using Assets.Scripts.Rules;
using Assets.Scripts.Missions;
using UnityEngine;
using System.Collections.Generic;
using log4net;
using Assets.Scripts.Records;

public class KeypadComponent : BombComponent, IButtonParent
{
    protected static ILog logger = LogManager.GetLogger(typeof(KeypadComponent));

    public KeypadButton[] buttons;
    public Texture[] SymbolTextures;

    public Color SymbolColor = Color.white;

    private int pListIndex;

    protected override void Awake()
    {
        base.Awake();

        ComponentType = ComponentTypeEnum.Keypad;

        // The same list index is used to pick symbols and to judge every later press, so both
        // agree on one ordering.
        pListIndex = RuleManager.Instance.KeypadRuleSet.GetPListIndex();

        List<string> symbols = RuleManager.Instance.KeypadRuleSet.GetSymbols(pListIndex, 4);

        // Four symbols are requested and the log reads indices 0 to 3, so the code expects exactly
        // four buttons.
        for (int i = 0; i < buttons.Length; i++)
        {
            KeypadButton b = buttons[i];
            int symbolIndex = SymbolPool.Symbols.IndexOf(symbols[i]);
            b.SetText(symbols[i]);
            b.SymbolImage.renderer.material.mainTexture = SymbolTextures[symbolIndex];
            // Reading renderer.material gives each button its own material copy; it is registered
            // with the texture so both are destroyed together.
            InstanceDestroyer.AddObjectToDestroy(b.SymbolImage.gameObject, b.SymbolImage.renderer.material);
            b.ParentComponent = this;
            b.ButtonIndex = i;
        }

        logger.InfoFormat("Symbols selected: \"{0}\", \"{1}\", \"{2}\", \"{3}\"", buttons[0].Text.text, buttons[1].Text.text, buttons[2].Text.text, buttons[3].Text.text);
    }

    public override void BatchComplete()
    {
        base.BatchComplete();

        // Colours each symbol's material: its own copy from Awake, or the atlas it was packed into.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SymbolImage.renderer.sharedMaterial.color = SymbolColor;
        }
    }

    public bool ButtonDown(int index)
    {
        KeypadButton pushedButton = buttons[index];

        // A button already down returns false without a strike, so repeat presses cost nothing.
        if (pushedButton.IsStayingDown)
        {
            return false;
        }

        if (BombComponentEvents.OnKeypadButtonPushed != null)
        {
            BombComponentEvents.OnKeypadButtonPushed(this, pushedButton);
        }

        bool pushResult = RuleManager.Instance.KeypadRuleSet.ButtonPushed(pListIndex, index, buttons);

        if (!pushResult)
        {
            HandleStrike(InteractionTypeEnum.PushButton);
            return false;
        }
        else
        {
            //Count the number of buttons already staying down; once all the other buttons are down, this push defuses.
            int staysDownCount = 0;

            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].IsStayingDown)
                {
                    staysDownCount++;
                }
            }

            // The pushed button is not counted yet, because KeypadButton sets IsStayingDown only
            // after this returns true; with four buttons, three already down means this press is
            // the last.
            if (staysDownCount == buttons.Length - 1)
            {
                HandlePass();
            }
            return true;
        }
    }

    /// <summary>
    /// Releases have no effect on this module.
    /// </summary>
    public bool ButtonUp(int index)
    {
        return false;
    }

	public bool IsLocked()
	{
		// After detonation every button ignores input.
		return Bomb.HasDetonated;
	}
}
