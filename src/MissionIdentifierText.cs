/*
 * Shows a title in one of two TextMeshPro objects. The text is first laid out in the single-line
 * object; if it wraps onto more than one line, it is shown in the double-line object instead, and
 * only one of the two objects is active.
 */
using TMPro;
using UnityEngine;

public class MissionIdentifierText : MonoBehaviour
{
    public TextMeshPro SingleLine;
    public TextMeshPro DoubleLine;

    protected string text;
    public string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            // Identical text is skipped, which avoids a new layout pass and any toggling.
            if (value != text)
            {
                text = value;

                SingleLine.text = text;

                // NOTE: This step is necessary to detect the number
                // of lines, otherwise you'll be at 1 always.
                SingleLine.ForceMeshUpdate();

                if (SingleLine.textInfo.lineCount > 1)
                {
                    DoubleLine.text = this.text;
                    DoubleLine.gameObject.SetActive(true);
                    SingleLine.gameObject.SetActive(false);
                }
                else
                {
                    DoubleLine.gameObject.SetActive(false);
                    SingleLine.gameObject.SetActive(true);
                }
            }
        }
    }
}
