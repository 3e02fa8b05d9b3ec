/*
 * A table-of-contents header row that shows a label and always reports the fixed BaseHeight.
 */
using TMPro;
using UnityEngine;

public class MissionTableOfContentsHeaderEntry : MissionTableOfContentsEntry
{
    public TextMeshPro HeaderText;
    public float BaseHeight;		

    public void Setup(string text)
    {		  
        HeaderText.text = text;
    }

    public override float GetHeight()
    {
        return BaseHeight;
    }
}
