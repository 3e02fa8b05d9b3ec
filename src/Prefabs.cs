using UnityEngine;

/// <summary>
/// The prefabs that scripts instantiate at run time, reachable from anywhere through Instance.
/// </summary>
public class Prefabs : MonoBehaviour
{
    public static Prefabs Instance { get; protected set; }

    // One is picked at random per round; each holds a GameplayMusicController.
    public GameObject[] MusicPrefabs;
    public BombGenerator BombGenerator;
    public NeedyTimer NeedyTimerPrefab;
    public StatusLight StatusLightPrefab;
    public DeathBar DeathBarPrefab;
    public GameObject StageIndicatorLED_On;
    public GameObject StageIndicatorLED_Off;

    protected void Awake()
    {
        Instance = this;
    }

    protected void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
