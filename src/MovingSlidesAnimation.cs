/*
 * Plays a sprite-sheet animation in which SlideDescription gives each frame's screen point and
 * delay, plus the frame size and frame count. GetNewPosition cycles through the frames, going back
 * to the first after numFrames, and sets the frame delay. DrawFilteredImage then copies the
 * matching cell of a horizontal strip to that point. Nothing here sets completed, so the manager
 * keeps it until Stop clears the list.
 */
using System.Drawing;

namespace _52Pickup
{
    public class MovingSlidesAnimation : AnimationObject
    {
        public struct SlideDescription
        {
            public struct Frames
            {
                public Frames(Point p, int p_delay)
                {
                    point = p;
                    delay = p_delay;
                }
                public Point point;
                public int delay;
            }

            public Frames[] frames;
            public Bitmap bmp;
            public Size frameSize;
            public int numFrames;
        }

        private int count;
        private SlideDescription slideDescription;
        public MovingSlidesAnimation(int p_fps, SlideDescription p_sd)
            : base(p_fps)
        {
            slideDescription = p_sd;
            SetBitmap(p_sd.bmp);
        }

        protected override Point GetNewPosition()
        {
            // With numFrames 4, the fifth call returns frames[0] again; numFrames must not exceed
            // frames.Length.
            if (count >= slideDescription.numFrames)
                count = 0;
            Point nextPoint = slideDescription.frames[count].point;
            SetFrameDelay(slideDescription.frames[count].delay);
            count++;
            return nextPoint;
        }

        public override void DrawFilteredImage(Graphics p_g, Point p_point)
        {
            // The three points are the target's upper-left, upper-right and lower-left corners;
            // with 32 px frames at (10,10) they are (10,10), (41,10) and (10,41).
            Point[] points = new Point[3];
            Point srcPoint = new Point();
            points[0] = p_point;
            points[1].X = p_point.X + slideDescription.frameSize.Width - 1;
            points[1].Y = p_point.Y;
            points[2].X = p_point.X;
            points[2].Y = p_point.Y + slideDescription.frameSize.Height - 1;
            // count has already been advanced by GetNewPosition, so the frame shown is count - 1.
            // With 32 px frames, after frames[0] the source x is 0.
            srcPoint.X = (count - 1) * slideDescription.frameSize.Width;
            srcPoint.Y = 0;
            using (Bitmap sheet = new Bitmap("../../resources/bunny-set-1.png"))
                p_g.DrawImage(sheet, points,
                    new Rectangle(srcPoint, slideDescription.frameSize), GraphicsUnit.Pixel);
        }
    }
}
