using UnityEngine;

using TMPro;

/// <summary>
/// A two-digit seven-segment readout. It shows DisplayValue while on and is blank while off.
/// </summary>
public class SevenSegDisplay : MonoBehaviour
{
    public TextMeshPro Digits;

    protected bool on = true;
    protected int displayValue;

    public bool On
    {
        get { return on; }
        set
        {
            on = value;
            Refresh();
        }
    }

    public int DisplayValue
    {
        get { return displayValue; }
        set
        {
            displayValue = value;
            Refresh();
        }
    }

    protected void Awake()
    {
        Refresh();
    }

    protected void Refresh()
    {
        Digits.text = on ? displayValue.ToString("00") : string.Empty;
    }
}
