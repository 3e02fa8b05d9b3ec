/*
 * Reveals a TextMeshPro string one character at a time and plays a typewriter key sound for each
 * letter. Awake takes whatever text the component already shows as the full text and blanks the
 * display. TypeText works out a slightly randomized pause for each letter, restarts the reveal
 * coroutine, and returns the total time the reveal will take, not counting the start delay. Cancel
 * and ImmediatelyShowText stop a running reveal, and ImmediatelyShowText also shows the whole text
 * at once.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

public class TypewrittenText : MonoBehaviour
{
    public float LetterDuration = 0.08f;

    public float MaxRandomDurationModifier = 0.02f;

    protected TextMeshPro textMesh;

    protected Coroutine routine;

    protected float[] letterDurations;

    protected string fullText;

    public string FullText
    {
        get { return fullText;  }
        set
        {
            // Setting new text stops any reveal in progress but leaves the displayed text as it
            // was.
            Cancel();
            fullText = value;
        }
    }

    void Awake()
    {
        textMesh = GetComponent<TextMeshPro>();
        fullText = textMesh.text;
        textMesh.text = string.Empty;
    }

    [ContextMenu("Type Text")]
    public float TypeText(float delay = 0.0f)
    {
        float totalDuration = 0.0f;

        letterDurations = new float[fullText.Length];
        for (int i = 0; i < letterDurations.Length; i ++)
        {
            // Each letter's pause is LetterDuration plus or minus up to MaxRandomDurationModifier,
            // which with the defaults gives 0.06 to 0.10 s.
            float randomTime = LetterDuration + (Random.Range(-1.0f, 1.0f) * MaxRandomDurationModifier);
            letterDurations[i] = randomTime;
            totalDuration += randomTime;
        }
        textMesh.text = string.Empty;

        // Stopping any running reveal first keeps two coroutines from appending to the same text.
        Cancel();
        routine = StartCoroutine(TypeRoutine(delay));

        return totalDuration;
    }

    protected IEnumerator TypeRoutine(float delay)
    {
        char[] characters = fullText.ToCharArray();

        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }

        for(int i = 0; i < characters.Length; i ++)
        {
            textMesh.text += characters[i];
            PlaySound();

            // The pause comes after each letter, so the first letter appears right after the delay
            // and the total matches the sum that TypeText returned.
            yield return new WaitForSeconds(letterDurations[i]);
        }

        routine = null;
    }

    public void Cancel(bool clearText = false)
    {
        if (routine != null)
        {
            StopCoroutine(routine);
        }

        // Without clearText, stopping leaves the partly typed text on screen.
        if (clearText == true)
        {
            textMesh.text = string.Empty;
        }
    }

    public void ImmediatelyShowText()
    {
        Cancel();
        textMesh.text = FullText;
    }

    public void PlaySound()
    {
        MasterAudio.PlaySound3DAtTransformAndForget("TypewriterKey", transform);
    }
}
