/*
 * In-place Fisher–Yates shuffles of an IList, one drawing from a given System.Random and the other
 * from Unity's global random state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
  public static class Extensions
  {

		public static void Shuffle<T>(this IList<T> list, System.Random rng)
		{
			int n = list.Count;
			while (n > 1) {			
				n--;
				int k = rng.Next(n + 1);
				T value = list[k];				
				list[k] = list[n];				
				list[n] = value;
			}
		}

		public static void Shuffle<T>(this IList<T> list) {
			int n = list.Count;			
			while (n > 1) {
				n--;
				// The int Range excludes its max, so k is 0..n, matching rng.Next(n + 1).
				int k = UnityEngine.Random.Range(0, n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}
  }
}
