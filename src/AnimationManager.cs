using System.Collections.Generic;
using System.Drawing;

namespace _52Pickup
{
    public class AnimationManager
    {
        private int fps;

        /// <summary>
        /// True until every object has completed or Stop has cleared them.
        /// </summary>
        public bool running
        {
            get
            {
                if (animationObjects.Count > 0) return true;
                else return false;
            }
        }
        //holds all of the animation objects
        private List<AnimationObject> animationObjects = new List<AnimationObject>();
        public AnimationManager(int p_fps)
        {
            fps = p_fps;
        }
        /// <summary>
        /// Adds an animation object to the animation manager for display on the next 
        /// RunNext() call.  This object will remain in the animation manager until its
        /// animation has completed.
        /// 
        /// Once added to the manager, the object's fps will be set to the manager's fps.
        /// </summary>
        /// <param name="p_ao"></param>
        public bool AddObject(AnimationObject p_ao)
        {
            if (p_ao.Valid())
            {
                // The manager's fps replaces the object's, and frameDelay becomes 1000 / fps.
                p_ao.SetFPS(fps);
                animationObjects.Add(p_ao);
                return true;
            }
            return false;
        }
        //remove all animated objects from the queue
        public void Stop()
        {
            // Drops objects without raising their completion events.
            animationObjects.Clear();
        }
        //move the animations to the next position and raise the completion
        //events of all animations that have been completed.
        public void RunNext(Graphics p_g)
        {
            int count = 0;
            System.Collections.IEnumerator IE = animationObjects.GetEnumerator();
            // Finished objects are gathered first because removing from the List while enumerating
            // it throws InvalidOperationException.
            AnimationObject[] finished = new AnimationObject[animationObjects.Count];
            while (IE.MoveNext())
            {
                if (((AnimationObject)IE.Current).RunNext(p_g) == 1) 
                {
                    finished[count++] = (AnimationObject)IE.Current;
                }
            }

            // Events fire only after every object has drawn this frame. Each object is still in
            // the list while its own handler runs.
            for (int i = 0; i < count; i++)
            {
                finished[i].CallCompletionEvent();
                animationObjects.Remove(finished[i]);
            }
        }
    }
}
