using System;

namespace Assets.Scripts.Components.VennWire
{
	/// <summary>
	/// Flags: colours combine by OR. Red | Blue is 3, and all three together are 7. Each value must
	/// stay a distinct power of two.
	/// </summary>
	[Flags]
	public enum VennWireColor
	{
		None = 0,
		Red = 1,
		Blue = 2,
		White = 4
	}
}
