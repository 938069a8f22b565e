using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace _52Pickup
{
    // Tutorial Manager
    internal class TutorialManager
    {
        /// <summary>
        /// Run returns an action for the caller; m_state holds the next internal step.
        /// </summary>
        public enum TutorialState
        {
            PRESTART,
            MOVE_POINTER,
            POINTER_ARRIVAL,
            WAIT,
            SELECTION,
            DO_NOTHING,
            DONE
        }

        private TutorialState m_state;    // Current state of tutorial
        private int waitTimeMS;                // Time to wait in current state
        private DateTime startWaitTime;        // Starter
        private Point m_pointerPosition;       // Will be constant or invalid during simulation
        private Point m_startPosition;         // Start position of the animation
        private Point m_destPosition;          // Destination of the animation

        /// <summary>
        /// 104 slots, but only the first numPoints are set; the rest stay (0,0).
        /// </summary>
        Point[] pointList; // Set-up of the animation
        private int curPoint;  // Last arrival point
        private int numPoints;

        // ctor
        public TutorialManager()
        {
            m_state = TutorialState.PRESTART;
            waitTimeMS = 0;
            startWaitTime = DateTime.Now;
            curPoint = 0;

            pointList = SetPoints();

            m_pointerPosition = new Point(-1, -1);
        } // ctor

        // Hand coded approx... how 'bout that for an approach
        private Point[] SetPoints()
        {
            Point[] tl = new Point[104];

            // List of points [current approx]

            tl[0] = new Point(300, 150); tl[1] = new Point(338, 327);
            tl[2] = new Point(644, 341); tl[3] = new Point(226, 298);
            tl[4] = new Point(336, 158); tl[5] = new Point(537, 373);
            tl[6] = new Point(464, 349); tl[7] = new Point(344, 124);
            tl[8] = new Point(471, 149); tl[9] = new Point(501, 112);
            tl[10] = new Point(247, 224); tl[11] = new Point(314, 316);
            tl[12] = new Point(29, 270); tl[13] = new Point(576, 388);
            tl[14] = new Point(532, 158); tl[15] = new Point(165, 299);
            tl[16] = new Point(612, 164); tl[17] = new Point(304, 371);
            tl[18] = new Point(88, 229); tl[19] = new Point(482, 212);
            tl[20] = new Point(614, 125); tl[21] = new Point(689, 123);
            tl[22] = new Point(482, 124); tl[23] = new Point(65, 196);
            tl[24] = new Point(683, 202); tl[25] = new Point(211, 124);
            tl[26] = new Point(682, 259); tl[27] = new Point(310, 234);
            tl[28] = new Point(413, 127); tl[29] = new Point(611, 186);
            tl[30] = new Point(276, 393); tl[31] = new Point(636, 324);
            tl[32] = new Point(35, 264); tl[33] = new Point(408, 349);
            tl[34] = new Point(161, 381); tl[35] = new Point(197, 170);
            tl[36] = new Point(0, 224); tl[37] = new Point(439, 304);
            tl[38] = new Point(170, 209); tl[39] = new Point(516, 262);
            tl[40] = new Point(401, 391); tl[41] = new Point(536, 309);
            tl[42] = new Point(382, 254); tl[43] = new Point(604, 278);
            tl[44] = new Point(337, 306); tl[45] = new Point(73, 315);
            tl[46] = new Point(334, 316); tl[47] = new Point(270, 121);
            tl[48] = new Point(578, 333); tl[49] = new Point(419, 199);
            tl[50] = new Point(573, 263); tl[51] = new Point(63, 270);
            tl[52] = new Point(509, 320); tl[53] = new Point(660, 251);
            tl[54] = new Point(76, 270); tl[55] = new Point(447, 267);
            tl[56] = new Point(447, 166); tl[57] = new Point(17, 205);
            tl[58] = new Point(247, 221); tl[59] = new Point(372, 263);
            tl[60] = new Point(98, 255); tl[61] = new Point(352, 214);
            tl[62] = new Point(335, 213); tl[63] = new Point(540, 211);
            tl[64] = new Point(277, 176); tl[65] = new Point(74, 193);
            tl[66] = new Point(15, 195);

            // Must equal the number of assigned entries, since the last leg ends at index
            // numPoints - 1.
            numPoints = 67;

            for (int i = 0; i < numPoints; i++)
            {
                // Offset applies to the set entries only, e.g. (300,150) becomes (333,155).
                tl[i].X += 33; tl[i].Y += 5;
            }

            return tl;
        } // points

        // Primary loop execution, return rostered state of this manager
        public TutorialState Run()
        {
            // DO_NOTHING means "still animating": nothing changes until PointerArrivedEvent fires.
            TutorialState actionableState = TutorialState.DO_NOTHING;

            switch (m_state)
            {
                case TutorialState.PRESTART:
                    // incoming, long-form for now, fob off to tutorial manager
                    m_state = TutorialState.DO_NOTHING;
                    actionableState = TutorialState.MOVE_POINTER;
                    // The first leg runs from point 0 to 1. curPoint is reset so the next
                    // MOVE_POINTER starts from point 1.
                    m_startPosition = TranslateAdjustedPositionToScreenPoint(pointList[0]);
                    m_destPosition = TranslateAdjustedPositionToScreenPoint(pointList[1]);
                    // (-1,-1) marks the pointer as having no fixed position while the caller
                    // animates it.
                    m_pointerPosition = new Point(-1, -1);
                    curPoint = 0;
                    break;
                case TutorialState.MOVE_POINTER:
                    // curPoint is the last arrival index and each leg runs to curPoint + 1. WAIT
                    // stops before curPoint + 1 can pass numPoints - 1.
                    curPoint++;
                    m_startPosition = TranslateAdjustedPositionToScreenPoint(pointList[curPoint]);
                    m_destPosition = TranslateAdjustedPositionToScreenPoint(pointList[curPoint + 1]);
                    m_pointerPosition = new Point(-1, -1);
                    m_state = TutorialState.DO_NOTHING;
                    actionableState = TutorialState.MOVE_POINTER;
                    break;
                case TutorialState.POINTER_ARRIVAL:
                    // incoming transition from animate manager
                    m_state = TutorialState.WAIT;
                    actionableState = TutorialState.POINTER_ARRIVAL;
                    // The pointer parks on the point it just reached.
                    m_pointerPosition = TranslateAdjustedPositionToScreenPoint(pointList[curPoint + 1]);
                    // Pause of one second before the selection is reported.
                    waitTimeMS = 1000;
                    startWaitTime = DateTime.Now;
                    break;
                case TutorialState.WAIT:
                    // leaving state POINTER_ARRIVE, go wait first
                    if (DateTime.Now.Subtract(startWaitTime).TotalMilliseconds > waitTimeMS)
                    {
                        actionableState = TutorialState.SELECTION;
                        // If at the last point, don't go to MOVE_POINTER
                        if (curPoint >= (numPoints - 2))
                        {
                            m_state = TutorialState.DO_NOTHING;
                        }
                        else
                        {
                            m_state = TutorialState.MOVE_POINTER;
                        }
                    }
                    break;
                case TutorialState.DONE:
                    m_pointerPosition = new Point(-1, -1);
                    // DONE is reported on every call until Reset.
                    actionableState = m_state;
                    break;
            }

            return actionableState;
        } // Run

        public void PointerArrivedEvent(object sender, AnimationFinishedEventArgs e)
        {
            // Overrides any state; it is expected while Run is idling in DO_NOTHING.
            m_state = TutorialState.POINTER_ARRIVAL;
        }

        // Public accessor
        public void Stop()
        {
            m_state = TutorialState.DONE;
        }

        // Public accessor
        public void Reset()
        {
            // The next Run restarts from point 0.
            m_state = TutorialState.PRESTART;
        }

    #region Coord transform
        // Translate a screen point into an AdjustedPointerPosition;
        private Point TranslateScreenPointToAdjustedPosition(Point p_point)
        {
            // Determine translation x and y from the vid surface
            // to our internal canvas; canvas is @ 0,0 if surface
            // is 800x600 or smaller. Surface could have dead space otherwise.
            int wDead = GameStatus.surfaceSize.Width - GameSetup.minimalWindowSizeX;
            // Centers the 800x600 canvas, e.g. a 1024x768 surface gives offsets of 112 and 84;
            // smaller surfaces give 0.
            int hDead = GameStatus.surfaceSize.Height - GameSetup.minimalWindowSizeY;
            if (wDead < 0) { wDead = 0; }
            if (hDead < 0) { hDead = 0; }
            // Integer halving rounds down, so one spare pixel (801 wide) gives an offset of 0.
            wDead /= 2;
            hDead /= 2;

            return new Point(p_point.X - wDead, p_point.Y - hDead);
        } // TranslateScreenPointToAdjustedPosition

        // Translate an adjusted (known game aspects) position to a screen point
        private Point TranslateAdjustedPositionToScreenPoint(Point p_point)
        {
            // Determine translation x and y from the vid surface
            // to our internal canvas; canvas is @ 0,0 if surface
            // is 800x600 or smaller. Surface could have dead space otherwise.
            int wDead = GameStatus.surfaceSize.Width - GameSetup.minimalWindowSizeX;
            int hDead = GameStatus.surfaceSize.Height - GameSetup.minimalWindowSizeY;
            if (wDead < 0) { wDead = 0; }
            if (hDead < 0) { hDead = 0; }
            wDead /= 2;
            hDead /= 2;

            // Inverse of TranslateScreenPointToAdjustedPosition; both must use the same offsets.
            return new Point(p_point.X + wDead, p_point.Y + hDead);
        } // TranslateAdjustedPositionToScreenPoint

        #endregion Coord transform

        #region Public accesor/mutators

        // Current point
        public Point pointerPosition
        {
            get
            {
                return m_pointerPosition;
            }
        }

        // Start point at feeding stage of animation
        public Point startPosition
        {
            get
            {
                return m_startPosition;
            }
        }

        // Target for the pointer as animated right now
        public Point destPosition
        {
            get
            {
                return m_destPosition;
            }
        }

        #endregion Public accesor/mutators

    } // TutorialManager
}
