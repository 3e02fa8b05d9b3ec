/*
 * Scrolls a material's texture vertically to follow the values passed to UpdateScroll. Freeze
 * holds the texture still for FreezeTime, then eases over CatchUpDuration to where the rhythm
 * maker says the value would be by then, ignoring UpdateScroll until the tween completes. Init
 * must supply the rhythm maker first.
 */
using UnityEngine;

public class ScrollingIndicator : MonoBehaviour
{
  public Transform IndicatorMarker;

  public float FreezeTime;
  public float CatchUpDuration;

  public float TempTweenVar;

  protected bool isCatchingUp;
  protected float currentValue;
  protected RhythmMaker rhythmMaker;

  public virtual void Init(RhythmMaker rhythm)
  {
    rhythmMaker = rhythm;
  }

  public virtual void Freeze()
  {
    float targetValue = currentValue + rhythmMaker.TimeToValue(FreezeTime + CatchUpDuration);
    TempTweenVar = currentValue;
    LeanTween.value(gameObject, TempTweenVar, targetValue, CatchUpDuration)
    .setDelay(FreezeTime)
    .setEase(LeanTweenType.easeInSine)
    .setOnUpdate((float val) =>
    {
      TempTweenVar = val;
      UpdateTexture(TempTweenVar);
    })
    .setOnComplete(() => { isCatchingUp = false; });
    isCatchingUp = true;
  }

  public virtual void UpdateScroll(float value)
  {
    if (!isCatchingUp)
    {
      currentValue = value;
      UpdateTexture(currentValue);
    }
  }

  protected virtual void UpdateTexture(float value)
  {
    float val = 0.8333333f;

    val += value;

    // Wraps the offset into [0, 1); for example, a value of 0.5 gives 1.3333, which becomes
    // 0.3333.
    while (val >= 1f)
    {
      val--;
    }

    renderer.material.mainTextureOffset = new Vector2(0, val);
  }
}
