using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace _52Pickup
{
    /// <summary>
    /// Base for per-frame drawing changes. When an AnimationObject holds any of these, they draw
    /// the bitmap instead of the object's plain draw.
    /// </summary>
    public abstract class AlterAnimationObject
            : AlterationInterface
    {
        public AlterAnimationObject() { }
        /// <summary>
        /// The bitmap comes by ref as the object's altered bitmap, so an alteration may swap it for
        /// the frames after.
        /// </summary>
        public abstract void DrawAlteration(Graphics p_g, Point p_point, ref Bitmap p_bitmap);
    }
    /// <summary>
    /// A TransparencyChange object for the animation for the purpose
    /// of altering the opacity of an object during the animation.
    /// </summary>
    public class TransparencyChange : AlterAnimationObject, AlterationInterface
    {
        protected int start, end;
        protected int time;
        protected long lastTime;
        public TransparencyChange(int p_startOpaqueness, int p_endOpaqueness, int p_timeSpan)
        {
            start = p_startOpaqueness;
            end = p_endOpaqueness;
            time = p_timeSpan;
        }
        public override void DrawAlteration(Graphics p_g, Point p_point, ref Bitmap p_bitmap)
        {
        }

    }
    /// <summary>
    /// A RotateAnimationObject allows an AnimationObject to rotate while it is
    /// animating across the screen
    /// </summary>
    public class RotateAnimationObject : AlterAnimationObject, AlterationInterface
    {
        protected float angle;
        protected float rotation;
        public RotateAnimationObject(float p_angle)
        {
            angle = p_angle;
            // Rotation starts at one step, not zero, so the first frame is already turned by
            // angle.
            rotation = angle;
        }
        public override void DrawAlteration(Graphics p_g, Point p_point, ref Bitmap p_bitmap)
        {
            // Keep the caller's transform and restore it after drawing, so this rotation doesn't
            // leak into later draws.
            Matrix mtx = p_g.Transform;
            // Translate to the sprite's centre, rotate, translate back: it turns about its centre.
            // A 40x20 sprite at (100,50) turns about (120,60).
            p_g.TranslateTransform(p_point.X + p_bitmap.Width / 2, p_point.Y + p_bitmap.Height / 2);
            p_g.RotateTransform(rotation);
            p_g.TranslateTransform(
                    (p_point.X + p_bitmap.Width / 2) * -1,
                    (p_point.Y + p_bitmap.Height / 2) * -1
            );
            p_g.DrawImage(p_bitmap, p_point);
            p_g.Transform = mtx;
            mtx.Dispose();
            // Rotation accumulates each frame: angle 5 gives 5, 10, 15 degrees.
            rotation += angle;
        }

    }
    /// <summary>
    /// An oriented animation object alteration is for altering an object
    /// so that it properly rotates to point at the target that it is moving
    /// to.
    /// </summary>
    public class OrientedAnimationObject : RotateAnimationObject, AlterationInterface
    {
        protected Point target;
        public OrientedAnimationObject(Point p_target) :
            base(0.0f)
        {
            target = p_target;
        }
        public override void DrawAlteration(Graphics p_g, Point p_point, ref Bitmap p_bitmap)
        {
            float a, b;
            int offset = -90;
            a = p_point.X - target.X;
            b = p_point.Y - target.Y;
            if (a < 0)
            {
                offset = 90;
            }
            float slope = (float)(b / a);
            // Atan gives -90..90 degrees (57.29578 turns radians into degrees); the ±90 offset
            // picks the half depending on whether the target is left or right. With the target 10
            // px to the right on the same row, a=-10, b=0, rotation 90. At the target itself (a=0,
            // b=0) there is no direction, so the last rotation is kept.
            if (a != 0 || b != 0)
                rotation = (((float)Math.Atan(slope)) * 57.29578f) + offset;
            // Base adds angle, which is 0, so rotation is set fresh each frame and doesn't
            // accumulate.
            base.DrawAlteration(p_g, p_point, ref p_bitmap);

        }
    }

}
