using UnityEngine;
using TMPro;
using log4net;

/// <summary>
/// The bomb's serial number plate: six characters, letters and digits, always ending in a digit.
/// The rules read it through the bomb's WidgetManager.
/// </summary>
public class SerialNumber : Widget
{
    public static readonly int LENGTH = 6;

    /// <summary>
    /// O is left out so it cannot be mistaken for 0, and Y so no one wonders if it is a vowel.
    /// </summary>
    protected static readonly string LETTERS = "ABCDEFGHIJKLMNPQRSTUVWXZ";
    protected static readonly string DIGITS = "0123456789";
    protected static readonly string VOWELS = "AEIU";

    protected static readonly ILog logger = LogManager.GetLogger(typeof(SerialNumber));

    /// <summary>
    /// Shows the serial; optional.
    /// </summary>
    public TextMeshPro SerialText;

    public string Serial { get; protected set; }

    /// <summary>
    /// The serial's last character, always a digit.
    /// </summary>
    public int LastDigit
    {
        get { return Serial[Serial.Length - 1] - '0'; }
    }

    public bool IsLastDigitEven
    {
        get { return LastDigit % 2 == 0; }
    }

    /// <summary>
    /// Drawn with UnityEngine.Random, so a bomb generated from the same seed gets the same serial.
    /// </summary>
    public override void InitWidget(WidgetManager widgetManager)
    {
        string serial = string.Empty;
        for (int i = 0; i < LENGTH - 1; i++)
        {
            string pool = Random.value < 0.5f ? LETTERS : DIGITS;
            serial += pool[Random.Range(0, pool.Length)];
        }
        serial += DIGITS[Random.Range(0, DIGITS.Length)];
        Serial = serial;

        if (SerialText != null)
        {
            SerialText.text = Serial;
        }

        logger.InfoFormat("Serial number: {0}", Serial);
    }

    public bool HasVowel()
    {
        foreach (char c in Serial)
        {
            if (VOWELS.IndexOf(c) >= 0)
            {
                return true;
            }
        }
        return false;
    }
}
