using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Bomb component holding the area object that widgets are built on.
/// </summary>
public class WidgetComponent : BombComponent
{
    public GameObject WidgetArea; //The Transform of the parent plate object the widgets will construct upon

}
