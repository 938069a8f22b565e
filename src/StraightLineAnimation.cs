using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _52Pickup
{
    /// <summary>
    /// a StraightLineAnimation allows the user to animate an object from a starting point to an 
    /// ending point in a straight line across the drawing surface.
    /// </summary>
    public class StraightLineAnimation : AnimationObject
    {
        private Point startPoint;
        private Point endPoint;
        private bool pointSet;
        private float dx;
        private float dy;
        private float xi;
        private float yi;
        private float steps;
        private float x;
        private float y;
        private int k;

        public StraightLineAnimation(int p_fps)
            : base(p_fps)
        {
        }
        public bool LoadAnimationSource()
        {
            if (!pointSet)
                return false;
            return true;
        }
        public void SetMovement(Point p_start, Point p_end)
        {
            startPoint = p_start;
            endPoint = p_end;
            // Start minus end, so the signs are opposite to travel; direction is set again on xi
            // and yi below.
            dx = startPoint.X - endPoint.X;
            dy = startPoint.Y - endPoint.Y;
            float seconds;
            //use the longer distance (x or y) to determine the steps for the animation using distance. . vector
            if (Math.Abs(dx) > Math.Abs(dy))
            {
                //this is more immediately determined by the speed in pixels per second
                seconds = dx / speed;
            }
            else
            {
                seconds = dy / speed;
            }

            // Uses speed and fps as they are when this runs. A later SetSpeed or the manager's
            // SetFPS in AddObject doesn't recompute steps.
            steps = Math.Abs(seconds * fps);
            xi = Math.Abs(dx / steps);
            yi = Math.Abs(dy / steps);
            if (startPoint.X > endPoint.X)
            {
                xi *= -1;
            }
            if (startPoint.Y > endPoint.Y)
            {
                yi *= -1;
            }
            // Start one step back because GetNewPosition adds the increment before returning, so
            // the first frame lands on startPoint.
            x = startPoint.X - xi;
            y = startPoint.Y - yi;
            k = 1;
            pointSet = true;
        }

        protected override Point GetNewPosition()
        {
            x += xi;
            y += yi;
            // Once k reaches steps, the exact endPoint is returned, so rounding never leaves the
            // sprite short. With 60 steps, 59 rounded points come first.
            if (k >= steps)
            {
                completed = true;
                return endPoint;
            }
            k++;

            return new Point((int)Math.Round(x), (int)Math.Round(y));
        }
    }
}
