/*
 * Builds clickable image buttons, groups them into drawers, and tracks which drawer is open and
 * which button was last pushed. A mouse point flows from ButtonDrawerManager.checkPush to the open
 * drawer's IsButtonPushed and then to the button's pushed, which fires the button's delegate.
 * checkOver follows the same path through IsOverButton, which records the hovered button in the
 * drawer's over field. Each drawer's Draw later reads that field to choose between normal and
 * half-transparent drawing. The radio and choice drawers also keep a selected button and change
 * which buttons are faded or drawn at all.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;

namespace _52Pickup
{
	/// <summary>
	/// This is a game button that when pushed, triggers a call to another function
	/// </summary>
	///
	public class DrawerButton : GameButton
	{	
		// Functioning parts of a button
		private DrawButtonEvent	method_call;

		public Rectangle Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		public Bitmap Bmp
		{
			get
			{
				return bmp;
			}
		}

		/// <summary>
		/// The bitmap reference is handed to the base class, which keeps it as the image to draw
		/// and measures its full size.
		/// </summary>
		public DrawerButton( Rectangle p_location, 
			ref Bitmap p_bmp , 
			DrawButtonEvent p_event )
			: base( p_location, p_bmp)
		{
			method_call = p_event;
		}

		/// <summary>
		/// On a hit, the callback fires before true is returned, so asking whether a point pushed
		/// the button also triggers its action.
		/// </summary>
		public bool pushed( Point p_point )
		{
			if( location.Contains( p_point ) )
			{
				push();
				return true;
			}
			return false;
		}
		public bool over( Point p_point )
		{
			if( location.Contains(p_point) )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// With no delegate stored, a push does nothing.
		/// </summary>
		public void push()
		{
			if( method_call != null )
			{
				method_call();
			}
		}
	}
	//-------------------------------------------------------------------
	public class ButtonDrawer : IEnumerable
	{
		// button we are over
		protected DrawerButton[]	drawerButtons;
		protected DrawerButton over;
		public ButtonDrawer( DrawerButton[] p_buttons )
		{
			// The array reference itself is kept, so later changes to its elements are seen by hit
			// tests and drawing.
			drawerButtons = p_buttons;
		}
		//----------------------------------------------------------------
		public IEnumerator GetEnumerator()
		{
			return new bdEnumerator( drawerButtons );
		}
		//----------------------------------------------------------------
		public class bdEnumerator : IEnumerator
		{
			private int iter = -1;
			private DrawerButton[] buttons;
			public bdEnumerator( DrawerButton[] p )
			{
				buttons = p;
			}
		
			object IEnumerator.Current
			{
				get { return buttons[iter]; }
			}
			void IEnumerator.Reset()
			{
				iter = -1;
			}
			bool IEnumerator.MoveNext()
			{
				++iter;
				// Iteration ends when the index reaches the array length; for a 3-button drawer
				// MoveNext returns true for indexes 0, 1 and 2, and false on the fourth call.
				if( iter == buttons.Length )
					return false;
				
				return true;
			}
		}
		//----------------------------------------------------------------
		public virtual DrawerButton IsButtonPushed( Point p_point )
		{
			// A drawer built without an array reports no button.
			if( drawerButtons == null )
			{
				return null;
			}
			IEnumerator iter = drawerButtons.GetEnumerator();
			while( iter.MoveNext() )
			{
				// Only the first button containing the point counts. If rectangles overlap, the
				// earlier array entry wins and only its callback runs.
				if( ((DrawerButton)iter.Current).pushed( p_point ) )
				{
					return (DrawerButton)iter.Current;
				}
			}
			return null;
		}
		//----------------------------------------------------------------
		public DrawerButton IsOverButton( Point p_point )
		{
			if( drawerButtons == null )
			{
				return null;
			}
			else
			{
				IEnumerator iter = drawerButtons.GetEnumerator();
				while( iter.MoveNext() )
				{
					// Null entries are skipped. The hit button is remembered in over for Draw, and
					// over is cleared when nothing is hit.
					if( (iter.Current != null) && 
						((DrawerButton)iter.Current).over( p_point ) )
					{
						over = (DrawerButton)iter.Current;
						return(over);
					}
				}
				over = null;
			}
			return(over);
		}
	
		//----------------------------------------------------------------
		// Draw should be overwritten for more than basic button drawing
		public virtual void Draw(Graphics p_g)
		{
			// Relies on the last IsOverButton call: the hovered button is drawn half transparent
			// and all the others normally.
			foreach( DrawerButton button in drawerButtons )
			{
				if( button == over )   
				{
					button.Status = GameButton.STATUS.TRANS;
				}
				else
				{
					button.Status = GameButton.STATUS.NORMAL;
				}
				button.Draw(p_g);
			}		
		}
	}
	//-------------------------------------------------------------------
	public class ButtonDrawerManager : IEnumerable
	{
		public IEnumerator GetEnumerator()
		{
			return new bdmEnumerator( drawers );
		}
		//----------------------------------------------------------------
		public class bdmEnumerator : IEnumerator
		{
			private int iter = -1;
			private ButtonDrawer[] drawers;
			public bdmEnumerator( ButtonDrawer[] p )
			{
				drawers = p;
			}
		
			object IEnumerator.Current
			{
				get { return drawers[iter]; }
			}
			void IEnumerator.Reset()
			{
				iter = -1;
			}
			bool IEnumerator.MoveNext()
			{
				++iter;
				if( iter == drawers.Length )
					return false;
				
				return true;
			}
		}
		//----------------------------------------------------------------
		public ButtonDrawerManager( ButtonDrawer[] p_drawers )
		{
			// Starts with no drawer open and nothing pushed.
			drawers = p_drawers;
			opened = null;
			pushed = null;
		}
		//----------------------------------------------------------------
		public ButtonDrawer Opened
		{
			get
			{
				return opened;
			}
			set
			{
				// Opening a drawer, or setting null to close it, always forgets the last pushed
				// button.
				pushed = null;
				opened = value;
			}
		}

		public DrawerButton whiPushed
		{
			get
			{
				return pushed;
			}
		}
		//----------------------------------------------------------------
		public bool checkPush( Point p_point )
		{
			bool	result = false;

			// Only the open drawer's buttons are hit-tested, so with no drawer open every click is
			// ignored.
			if( opened == null )
				return false;

			DrawerButton button = opened.IsButtonPushed( p_point );
			if( button != null )
			{
				// Recording the hit lets whiPushed report the button after its callback has
				// already run.
				SetButtonPushed( button );
				result = true;
			}
			return result;
		}
		//---------------------------------------------------------------
		public DrawerButton checkOver( Point p_point )
		{
			DrawerButton result = null;

			if( opened != null )
			{
				// With no drawer open there is nothing to hover, and the open drawer's over field
				// is left unchanged.
				result = opened.IsOverButton(p_point );
            }

			return result;
		}
		//----------------------------------------------------------------
		private void SetOpenCloseStatus( ButtonDrawer p )
		{
			pushed = null;
            // Works as a toggle: passing the drawer that is already open closes it, and any other
            // drawer becomes the open one.
            if( opened == p )
            {
                opened = null;
                return;
            }
			opened = p;
		}
		//---------------------------------------------------------------
		public void OpenDrawer()
		{
		}
		//---------------------------------------------------------------
		private void SetButtonPushed( DrawerButton p )
		{
			pushed = p;
		}
		//---------------------------------------------------------------
		public void SpaceOutButtonsX( int p_minX, int p_maxX )
		{
			// Spaces each drawer's buttons using a unit of one quarter of the spare width. The
			// first button moves one unit right of its own current X, and each next button starts
			// one unit after the previous right edge. Example: a range of 400 with three 100-wide
			// buttons leaves 100 spare, so the unit is 25 and the buttons land at X0+25, X0+150
			// and X0+275. p_minX enters only through the range width.
			int rangeMinMax = p_maxX - p_minX;
			for( int i = 0; i < drawers.Length; ++i )
			{
				// figure out minimum total button space
				int totalButtonWidth = 0;
				IEnumerator iter = drawers[i].GetEnumerator();
				while( iter.MoveNext() )
				{
					totalButtonWidth += ((DrawerButton)iter.Current).Location.Width;
				}
				int buffer = rangeMinMax - totalButtonWidth;
				// If the buttons are wider than the range, the unit is negative and the buttons
				// are pulled closer together.
				int unit = buffer / 4;
				int iNewX = 0;

				// Reset sets the custom enumerator back to -1, so the second pass starts again at
				// the first button.
				iter.Reset();

				// draw first button!
				if( iter.MoveNext() )
				{
					Rectangle rFirstLocation = ((DrawerButton)iter.Current).Location;

					iNewX = rFirstLocation.X + unit;
					((DrawerButton)iter.Current).Location = new Rectangle( 
						iNewX, 
						((DrawerButton)iter.Current).Location.Y, 
						((DrawerButton)iter.Current).Location.Width, 
						((DrawerButton)iter.Current).Location.Height );
					iNewX += ((DrawerButton)iter.Current).Location.Width + unit;
				}

				// draw all other buttons!
				while( iter.MoveNext() )
				{
					((DrawerButton)iter.Current).Location = new Rectangle( 
						iNewX, 
						((DrawerButton)iter.Current).Location.Y, 
						((DrawerButton)iter.Current).Location.Width, 
						((DrawerButton)iter.Current).Location.Height );
					iNewX += ((DrawerButton)iter.Current).Location.Width + unit;
				}
			}
		}
		private ButtonDrawer			opened;
		private ButtonDrawer[]			drawers;
		/// <summary>
		/// pushed is only ever a button from the opened drawer, because every change of opened
		/// clears it.
		/// </summary>
		private DrawerButton			pushed;
	}
	//-------------------------------------------------------------------
	public class RadiobuttonDrawer : ButtonDrawer
	{
		//-------------------------------------------------------------------
		public DrawerButton		selected;
		//-------------------------------------------------------------------
		public RadiobuttonDrawer( DrawerButton[] p_buttons ) : base( p_buttons )
		{
			selected = null;
		}
		//-------------------------------------------------------------------
		public override DrawerButton IsButtonPushed( Point p_point )
		{
			// IsOverButton finds the hit and also updates over. The base call then repeats the hit
			// test only to fire that button's callback, and its return value is ignored.
			DrawerButton result = IsOverButton( p_point );
			
			if( result != null )
			{
				selected = result;
				base.IsButtonPushed( p_point );
			}
			return result;
		}
		//-------------------------------------------------------------------
		public override void Draw(Graphics p_g)
		{
			// Fading is the reverse of the base drawer: the selected and hovered buttons are drawn
			// opaque, and every other button is half transparent.
			foreach( DrawerButton button in drawerButtons )
			{
				// draw with the fade
				if( button == selected )
				{
					button.Status = GameButton.STATUS.NORMAL;
				}
				else if( button == over ) 
				{
					button.Status = GameButton.STATUS.NORMAL;
				}
				else
				{
					button.Status = GameButton.STATUS.TRANS;
				}
				
				button.Draw(p_g);
			}
		}
		//-------------------------------------------------------------------
		public DrawerButton	Selected
		{
			set
			{
				selected = value;
				// Assigning a button both selects it and fires its callback, so the value must not
				// be null.
				selected.push();
			}
			get
			{
				return selected;
			}
		}
		//-------------------------------------------------------------------
	}
	//-------------------------------------------------------------------
	public class ChoiceButtonDrawer : RadiobuttonDrawer
	{
		//-------------------------------------------------------------------
		public ChoiceButtonDrawer( DrawerButton[] p_buttons ) : base( p_buttons )
		{
		}
		//-------------------------------------------------------------------
		// Draw should be overwritten for more than basic button drawing
		public override void Draw(Graphics p_g)
		{
			// Only the selected button (opaque) and the hovered button (faded) are drawn. All
			// other buttons are not painted at all.
			foreach( DrawerButton button in drawerButtons )
			{
				// draw with the fade
				if( button == selected )
				{
					button.Status = GameButton.STATUS.NORMAL;
					button.Draw(p_g);
				}		

				else if( button == over ) 
				{
					button.Status = GameButton.STATUS.TRANS;
					button.Draw(p_g);
				}
			}
		}
		//-------------------------------------------------------------------
	}
}
