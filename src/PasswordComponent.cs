/*
 * Runs a password module whose spinners and display stay dark until activation. On activation it
 * takes a word from the password rule set and gives each spinner its own character options.
 * Pressing submit joins the spinners' current characters and compares the result with that word,
 * passing on a match and registering a strike otherwise. Activate must run before any press, since
 * Init sets the word and makes this component the submit button's parent.
 */
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using UnityEngine;

public class PasswordComponent : BombComponent, IButtonParent
{
  public List<CharSpinner> Spinners;

  public GameObject DisplayOn;

  public GameObject DisplayOff;

  public GameObject DisplayGlow;

  public KeypadButton SubmitButton;

  string correctWord;

  PasswordRuleSet ruleSet;

  protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(PasswordComponent));

  protected override void Awake()
  {
    base.Awake();
    ComponentType = ComponentTypeEnum.Password;
  }

  protected override void Start()
  {
    base.Start();
    
    foreach (CharSpinner spinner in Spinners)
    {
      spinner.Display.renderer.enabled = false;
    }
    DisplayOff.SetActive(true);
    DisplayOn.SetActive(false);
    DisplayGlow.SetActive(false);
  }

  public override void Activate()
  {
    base.Activate();
    
    foreach (CharSpinner spinner in Spinners)
    {
      spinner.Display.renderer.enabled = true;
    }
    DisplayOff.SetActive(false);
    DisplayOn.SetActive(true);
    DisplayGlow.SetActive(true);
    Init();
  }

  void Init()
  {
      ruleSet = RuleManager.Instance.PasswordRuleSet;
      correctWord = ruleSet.GetWord();
      // The values list is indexed by spinner position, so it needs at least as many entries as
      // there are spinners; each spinner receives its own copy.
      List<List<char>> values = ruleSet.GetCharacterValues(correctWord);
      for (int i = 0; i < Spinners.Count; i++)
      {
        Spinners[i].Options = new List<char>(values[i]);
        Spinners[i].UpdateDisplay();
      }

    SubmitButton.ParentComponent = this;
  }

  public bool ButtonDown(int index)
  {
    string playerWord = string.Empty;
    for (int i = 0; i < Spinners.Count; i++)
    {
      playerWord += Spinners[i].GetCurrentChar();
    }

    // The comparison is exact and case-sensitive over all the joined characters.
    if (playerWord == correctWord)
    {
        Logger.Debug(string.Format("Password Pass Input: {0} Real Password: {1}", playerWord, correctWord));
        HandlePass();
    }
    else
    {
        Logger.Debug(string.Format("Password Strike Input: {0} Real Password: {1}", playerWord, correctWord));
        HandleStrike(InteractionTypeEnum.PushButton);
    }

    return false;
  }

  public bool ButtonUp(int index)
  {
    return false;
  }

  public bool IsLocked()
  {
    // Reports the module as locked once the bomb has detonated.
    return Bomb.HasDetonated;
  }
}
