/*
 * Fades a black rectangle in over a set time: each frame the base RunNext calls DrawFilteredImage,
 * which fills the rectangle at the current alpha and raises that alpha by a fixed step until it
 * reaches maxOpaque, which marks the animation completed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _52Pickup
{
    /// <summary>
    /// A BrushOverlayAnimation will display a rectangle with a starting opaque value
    /// and progress a rectangle with an increasing opaque value.
    /// </summary>
    public class BrushOverlayAnimation : AnimationObject
    {
        private int stepSize;  //in shades after each fps
        private int milliseconds;
        private int maxOpaque;
        private int curOpaque;
        private Rectangle rectangle;
        public BrushOverlayAnimation(Rectangle p_rectangle, int p_maxOpaque, int p_milliseconds, int p_fps)
            : base(p_fps)
        {
            maxOpaque = p_maxOpaque;
            milliseconds = p_milliseconds;
            curOpaque = 0;
            rectangle = p_rectangle;
            // With 500 ms at 20 fps, frames is 10, so maxOpaque 200 gives a step of 20; when
            // frames is 0 the full opacity is reached in one step.
            int frames = (p_milliseconds * p_fps) / 1000;
            stepSize = frames > 0 ? maxOpaque / frames : maxOpaque;
        }

        protected override Point GetNewPosition()
        {
            return new Point(rectangle.X, rectangle.Y);
        }
        public void SetPoints(Point[] p_points)
        {        }

        public override void DrawFilteredImage(Graphics p_g, Point p_point)
        {
            // Caps the alpha at maxOpaque, which must lie in 0–255 for Color.FromArgb.
            if (curOpaque > maxOpaque) curOpaque = maxOpaque;
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(curOpaque, 0, 0, 0)))
                p_g.FillRectangle(brush, rectangle);
            curOpaque += stepSize;
            if (curOpaque >= maxOpaque) completed = true;
        }

    }
}
