using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _52Pickup
{
    /// <summary>
    /// Hands the final position and completionInfo of a finished animation to eventOnCompletion
    /// handlers.
    /// </summary>
    public class AnimationFinishedEventArgs
        : EventArgs
    {
        private Point endPoint;
        private int iInfo;

        public AnimationFinishedEventArgs(Point p_dest, int p_iInfo)
        {
            endPoint = p_dest;
            iInfo = p_iInfo;
        }

        public Point dest
        {
            get { return endPoint; }
            set { endPoint = value; }
        }
        public int info
        {
            get { return iInfo; }
            set { iInfo = value; }
        }
    }

    /// <summary>
    /// An AnimationObject is the basis for all animations.  It holds the
    /// basic location and display information necessary for the drawing
    /// of an animation.  This type cannot be instatiated on its own, so
    /// it cannot be used without setting a bitmap as an animation object.
    /// </summary>
    public abstract class AnimationObject
    {
        protected int speed;    //speed at which the object(s) should move (pixels / sec)
        protected int fps;
        private Point curPt; //current point location of the object
        private int returnOnCompletion; //what info, if any to return upon completion
        protected bool completed;   //informs manager that the object is done with it's animation
        private Bitmap originalBMP;
        protected Bitmap alteredBMP;   //altered by alteration objects
        protected Size surfaceSize;
        private EventHandler<AnimationFinishedEventArgs> AnimationFinishedEvent;
        private List<AlterAnimationObject>
                            alterations = new List<AlterAnimationObject>(5);
        protected long frameDelay;
        protected long startDelay;
        private DateTime lastDrawTimeTicks = System.DateTime.Now;
        protected long frameCount;
        protected bool showFirstFrame;
        protected Delegate completionDelegate;
        /// <summary>
        /// Add and remove lock on the instance so subscriptions made at the same time don't lose
        /// each other's change to the delegate.
        /// </summary>
        public event EventHandler<AnimationFinishedEventArgs> eventOnCompletion
        {
            add
            {
                lock (this)
                {
                    AnimationFinishedEvent += value;
                }
            }
            remove
            {

                lock (this)
                {
                    AnimationFinishedEvent -= value;
                }
            }
        }
        /// <summary>
        /// Only sets fps; frameDelay is left as is until SetFPS runs.
        /// </summary>
        public AnimationObject(int p_fps)
        {
            fps = p_fps;
            completed = false;
            frameCount = 0;
            showFirstFrame = false;
        }
        public AnimationObject()
        {
            completed = false;
            frameCount = 0;
            showFirstFrame = false;
        }

        /// <summary>
        /// Sets whether or not the animation will show the first frame
        /// of the animation.  This is useful if you use a straight line
        /// animation and wish to see the initial frame before the 
        /// animation.
        /// </summary>
        /// <param name="p_b">whether to show the first frame</param>
        public void ShowFirstFrame(bool p_b)
        {
            showFirstFrame = p_b;
        }
        /// <summary>
        /// Advances one frame: takes the next position, draws it, then returns 1 if completed was
        /// set during this call, else 0. The frame that completes is still drawn.
        /// </summary>
        public int RunNext(Graphics p_g)
        {
            curPt = GetNewPosition();
            frameCount++;
            DrawFilteredImage(p_g, curPt);
            //if the animation has completed, return 1
            return completed ? 1 : 0;
        }

        protected abstract Point GetNewPosition();
        //default draw call, subclasses may override to do different things
        //with the drawing space while animating
        public virtual void DrawFilteredImage(Graphics p_g, Point p_point)
        {
            // Each alteration draws the bitmap itself, so two alterations draw it twice. With
            // none, the bitmap is drawn unchanged.
            System.Collections.IEnumerator IE;
            IE = alterations.GetEnumerator();
            if (alterations.Count > 0)
            {
                while (IE.MoveNext())
                {
                    ((AlterAnimationObject)IE.Current)
                        .DrawAlteration(p_g, p_point, ref alteredBMP);
                }
            }
            else
            {
                p_g.DrawImage(alteredBMP, p_point);
            }

        }
        //gets the current position of the object
        public Point curPosition
        {
            get { return curPt; }
        }
        protected void SetFrameDelay(long p_delay)
        {
            frameDelay = p_delay;
        }

        //getter and setter for the piece of completion information
        public int completionInfo
        {
            get { return returnOnCompletion; }
            set { returnOnCompletion = value; }
        }

        //sets the bitmap, pretty self explanatory 
        public void SetBitmap(Bitmap p_bmp)
        {
            // Both fields refer to the same Bitmap instance.
            alteredBMP = originalBMP = p_bmp;
        }
        //Sets the speed of the movement (px/sec)
        public void SetSpeed(int p_pxSec)
        {
            speed = p_pxSec;
        }
        //Sets the frames per second of the movement (frames / sec)
        public void SetFPS(int p_fps)
        {
            if (p_fps != 0)
            {
                // Integer milliseconds: 30 fps gives 33. Zero fps gives no delay rather than
                // dividing by zero.
                frameDelay = 1000 / p_fps;
            }
            else
            {
                frameDelay = 0;
            }
            fps = p_fps;
        }

        //sets the surface size for the animation so that it can ensure
        //that it will never animate off the screen.
        public void SetSurfaceSize(Size p_size)
        {
            surfaceSize = p_size;
        }
        //sets the amount of time to wait before beginning the animation,
        //in milliseconds
        public void SetStartDelay(long p_delay)
        {
            startDelay = p_delay;
            // The delay counts from this call.
            lastDrawTimeTicks = System.DateTime.Now;
        }
        public void SetAlteration(AlterAnimationObject p_aao)
        {
            alterations.Add(p_aao);
        }

        public void CallCompletionEvent()
        {
            // Copy to a local so a handler removed between the null check and the call can't leave
            // a null delegate.
            EventHandler<AnimationFinishedEventArgs> temp = AnimationFinishedEvent;
            if (temp != null)
                temp(this, new AnimationFinishedEventArgs(curPosition, completionInfo));
        }

        /// <summary>
        /// Always true, so AddObject never rejects an object.
        /// </summary>
        public bool Valid()
        {
            return true;
        }

    }
}
