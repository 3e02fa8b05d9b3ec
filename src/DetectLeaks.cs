/*
 * A debug component that survives scene loads and reports or frees loaded resources. Action4 lists
 * loaded textures, Action3 unloads unused assets, and a right bumper or trigger forces a managed
 * garbage collection. The same actions, plus audio and GameObject listings, are also on the
 * component's context menu. All listings go through PrintObjectList, which logs each name and
 * flags names of interest.
 */
using System;
using System.Text;
using UnityEngine;

using InControl;

public class DetectLeaks : MonoBehaviour
{
    public string NameToLookFor;

    #region Mono
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Update()
    {
        if(InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action4.WasPressed)
        {
            this.ListLoadedTextures();
        }
        if (InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action3.WasPressed)
        {
            this.UnloadAssets();
        }
        if (InputManager.ActiveDevice != null)
        {
            // WasPressed fires once per press, so holding the button does not collect every frame.
            if (InputManager.ActiveDevice.RightBumper.WasPressed || InputManager.ActiveDevice.RightTrigger.WasPressed)
            {
                this.MonoGC();
            }
        }
    }
    #endregion

    #region Garbage Collecting
    [ContextMenu("Unload Unused Assets")]
    public void UnloadAssets()
    {
        Debug.Log("Calling Resources.UnloadUnusedAssets()");
        Resources.UnloadUnusedAssets();
    }

    [ContextMenu("Mono Garbage Collect")]
    public void MonoGC()
    {
        Debug.Log("Calling System.GC.Collect()");
        System.GC.Collect();
    }
    #endregion

    #region Telescope
    [ContextMenu("List Loaded Texture2Ds")]
    public void ListLoadedTextures()
    {
        Debug.Log("Texture2D currently loaded in Resources:");
        // FindObjectsOfTypeAll also returns loaded assets and inactive objects, not only scene
        // objects.
        PrintObjectList(Resources.FindObjectsOfTypeAll(typeof(Texture2D)));
    }

    [ContextMenu("List Loaded Sounds")]
    public void ListLoadedAudio()
    {
        Debug.Log("AudioClip currently loaded in Resources:");
        PrintObjectList(Resources.FindObjectsOfTypeAll(typeof(AudioClip)));
    }

    [ContextMenu("List Loaded GameObjects")]
    public void ListLoadedGameObjects()
    {
        Debug.Log("GameObject currently loaded in Resources:");
        PrintObjectList(Resources.FindObjectsOfTypeAll(typeof(GameObject)));
    }

    protected void PrintObjectList(UnityEngine.Object[] objs)
    {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < objs.Length; i++)
        {
            var name = objs[i].name;

            // Unnamed objects are skipped and left out of the combined list.
            if (String.IsNullOrEmpty(name))
            {
                continue;
            }
            if (name == this.NameToLookFor)
            {
                Debug.Log("Object " + this.NameToLookFor + " is loaded!");
            }
            // Matches are logged one by one, and every named object still goes into the single
            // newline-separated log at the end.
            if (name.Contains("Gameplay-") || name.Contains("GameplayRoom-"))
            {
                Debug.Log(string.Format("GAMEPLAY object {0} is loaded.", name));
            }
            else if (name.Contains("Setup-") || name.Contains("UnlockState-"))
            {
                Debug.Log(string.Format("SETUP object {0} is loaded.", name));
            }

            builder.AppendFormat("{0}\n", name);
        }
        Debug.Log(builder.ToString());
    }
    #endregion
}
