/*
 * Creates one button from the prefab at each anchor, parented under this component and named
 * Button 1, Button 2 and so on in anchor order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TicTacToeComponent : BombComponent
{
  public GameObject[] ButtonAnchors;
  public KeypadButton ButtonPrefab;
  public float ButtonScale;
  List<KeypadButton> buttons;
  protected override void Start()
  {
    base.Start();
    for (int i = 0; i < ButtonAnchors.Length; i++)
    {
      GameObject goAnchor = ButtonAnchors[i];
      var button = Instantiate(ButtonPrefab) as KeypadButton;
      button.transform.parent = transform;
      button.transform.position = goAnchor.transform.position;
      button.name = string.Format("Button {0}", i + 1);
    }
  }
}
