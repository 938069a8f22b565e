using System.Drawing;

namespace _52Pickup
{
    /// <summary>
    /// An Animation that moves from point to point at a constant
    /// speed along a directed path.
    /// </summary>
    public class MoveAnimation : AnimationObject
    {
        private Point[] points;
        private int count;
        //override to get the next position for the animated object
        protected override Point GetNewPosition()
        {
            // Completion is flagged once count passes the last point. The modulo keeps the index
            // in range, so that last call returns points[0] again.
            if (count >= points.Length)
                completed = true;
            Point nextPoint = points[count % points.Length];
            count++;
            return nextPoint;
        }
        //set the points that the animation will follow
        public void SetPoints(Point[] p_points)
        {
            points = p_points;
        }

        /// <summary>
        /// Ignores alterations: always a plain draw at the point.
        /// </summary>
        public override void DrawFilteredImage(Graphics p_g, Point p_point)
        {
            p_g.DrawImage(alteredBMP, p_point);
        }
    }
}
