/*
 * Declares a drawing hook that takes a graphics surface, a point and a by-reference bitmap.
 */
using System.Drawing;

namespace _52Pickup
{
	public interface AlterationInterface
	{
		void DrawAlteration(Graphics p_g, Point p_point, ref Bitmap p_bitmap);
	}
}
