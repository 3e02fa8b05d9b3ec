/*
 * Holds only an empty constructor and has no state or behaviour.
 */
using Assets.Scripts.Services.Internal;
using UnityEngine;

public class LargeTextureFinder
{

	public LargeTextureFinder()
	{
	}
}
