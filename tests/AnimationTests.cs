/*
 * Checks that an OrientedAnimationObject drawn at the very point it was created with still paints
 * its sprite: a 6 by 6 all-red bitmap drawn at (20,20) must leave canvas pixel (23,23) red.
 */
using System.Drawing;
using Xunit;

namespace _52Pickup.Tests
{
	public class AnimationTests
	{
		[Fact]
		public void AnOrientedObjectAtItsTargetIsStillDrawn()
		{
			OrientedAnimationObject orient = new OrientedAnimationObject(new Point(20, 20));
			using (Bitmap sprite = new Bitmap(6, 6))
			using (Bitmap canvas = new Bitmap(40, 40))
			using (Graphics g = Graphics.FromImage(canvas))
			{
				using (Graphics s = Graphics.FromImage(sprite))
				{
					s.Clear(Color.Red);
				}
				Bitmap drawn = sprite;
				orient.DrawAlteration(g, new Point(20, 20), ref drawn);
				Assert.Equal(Color.Red.ToArgb(), canvas.GetPixel(23, 23).ToArgb());
			}
		}
	}
}
