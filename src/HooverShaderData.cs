/*
 * Pairs an integer place with a shading side of none, left or right.
 */
namespace _52Pickup
{
	public struct HooverShaderData
	{
		public int whiPlace;
		public HooverShading whiSide;
	}

	public enum HooverShading {NONE, LEFT, RIGHT};
}
