/*
 * Keypad component that pages through SymbolPool.Symbols: Start wires each button's parent and
 * index, then each button press fills every button with the next symbols in order.
 */
using UnityEngine;
using System;
using Assets.Scripts.Props;
using Assets.Scripts.Records;

public class TestKeypad: BombComponent, IButtonParent
{
	public KeypadButton[] buttons;

	private int symbolIndex;

	protected override void Start()
	{
		symbolIndex = 0;

		for (int i = 0; i < buttons.Length; i++)
		{
			KeypadButton btn = buttons[i];
			btn.ParentComponent = this;
			btn.ButtonIndex = i;
		}

		ShowNextSymbols();
	}
	
	/// <summary>
	/// Example with four buttons and ten symbols: pages show symbols 0 to 3, then 4 to 7, then 8, 9
	/// and two blanks, after which the index wraps to 0.
	/// </summary>
	private void ShowNextSymbols()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			if (symbolIndex < SymbolPool.Symbols.Count)
			{
				buttons[i].Text.text = SymbolPool.Symbols[symbolIndex];
				symbolIndex++;
			}
			else
			{
				buttons[i].Text.text = String.Empty;
			}
		}

		// Loop around symbols
		if (symbolIndex >= SymbolPool.Symbols.Count)
		{
			symbolIndex = 0;
		}
	}

	public bool ButtonDown(int index)
	{
		ShowNextSymbols();

		return false;
	}

	public bool ButtonUp(int index)
	{
		return false;
	}

	public bool IsLocked()
	{
		return Bomb.HasDetonated;
	}
}
