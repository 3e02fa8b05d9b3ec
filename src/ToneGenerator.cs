/*
 * Plays a tune as a generated sine wave. Update steps through a float array of frequencies, one
 * note every noteTime seconds, and sets frequency, which OnAudioFilterRead turns into samples for
 * the attached audio source. Update also scales the source's volume by the master volume level
 * each frame. PlayTune and StopTune start and end playback and enable or disable the audio source;
 * PlayFrequency sounds a single pitch without a tune.
 */
using UnityEngine;

public class ToneGenerator : MonoBehaviour
{
    public double frequency;
    private double increment;
    private double phase;
    private double sampling_frequency = 48000.0;
    public double gain = 0.2f;

    private float currentTime;
    private float[] currentTune;
    public static float QUIET;
    private int currentNote;
    private int correctNote;

    private float volume = 1.0f;
    float noteTime = 0.7f;
    float cutoffTime = 0.2f;

    public static float C = 554.37f;
    public static float D = 587.33f;
    public static float E = 659.25f;
    public static float F = 698.46f;
    public static float G = 783.99f;
    public static float A = 880.0f;
    public static float B = 987.77f;
    private bool mIsPlaying;


    void Start()
    {
        mIsPlaying = false;
    }

    void Update()
    {
        audio.volume = volume * DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel;
        currentTime += Time.deltaTime;
        // Example with noteTime 0.7 and cutoffTime 0.2: at 0.9 s the note is 1 with 0.5 s of its
        // slot left, so tune[1] plays. At 1.25 s only 0.15 s remain, so QUIET plays, separating it
        // from the next note.
        currentNote = (int)(currentTime / noteTime);

        if (currentTune != null)
        {
            if (currentNote >= currentTune.Length)
            {
                StopTune();
            }
            else
            {
                if ((currentNote + 1) * noteTime - currentTime < cutoffTime)
                    frequency = QUIET;
                else
                    frequency = currentTune[currentNote];
            }
        }
    }

    public void PlayTune(float[] tune)
    {
        currentTune = tune;
        mIsPlaying = true;
        audio.enabled = true;
        currentTime = 0;
    }

    public void StopTune()
    {
        currentTune = null;
        frequency = QUIET;
        mIsPlaying = false;
        audio.enabled = false;
    }

    public int GetTuneIndex()
    {
        return currentNote;
    }

    public bool IsPlaying()
    {
        return mIsPlaying;
    }

    public void PlayFrequency(float freq)
    {
        audio.enabled = true;
        frequency = freq;
    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        // The phase step per sample assumes 48000 samples per second; at 880 Hz it is about 0.1152
        // rad. Both channels of stereo output get the same sample.
        increment = frequency * 2 * Mathf.PI / sampling_frequency;
        for (int i = 0; i < data.Length; i += channels)
        {
            phase = phase + increment;
            data[i] = (float)(gain * Mathf.Sin((float)phase));
            if (channels == 2)
                data[i + 1] = data[i];
            if (phase > 2 * Mathf.PI)
                phase = 0;
        }
    }

    public void SetVolume(float v)
    {
        volume = v;
    }
}
