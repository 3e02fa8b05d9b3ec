using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Coroutines that run a delegate later; start them with StartCoroutine.
    /// </summary>
    public static class Util
    {
        public static IEnumerator PerformDelegateAfterDelayRoutine(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        public static IEnumerator PerformDelegateAfterNextUpdate(Action action)
        {
            yield return null;
            action();
        }
    }
}
