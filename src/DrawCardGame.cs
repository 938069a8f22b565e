using System.Drawing; 
using System.Windows.Forms; 

namespace _52Pickup
{

	/// <summary>
	/// View.
	/// Draws the card view for CardGame MVC, handles double buffering
	/// </summary>
	public class DrawCardGame 
	{
		private const int ANIMATION_SPEED = 50; //ms

		//Double Buffering
		private BufferedGraphicsContext bufferContext;
		/// <summary>
		/// All drawing targets this buffer. Nothing reaches the screen until Render.
		/// </summary>
		protected BufferedGraphics bufferG; // off screen buffer
		private Graphics curGraphicsObject; //current graphics object to draw to

		#region Data MVC stuff
		//MVC
		private Bitmap[] cardImages;
		private Brush backgroundBrush;

		private Form form;
		private Region clippingRegion;

		#endregion

		//Constructor
		public DrawCardGame(Form p_form, ref Bitmap[] p_cardImages)
		{
			// The form must be set first: SetBuffer reads its size and the window Graphics needs
			// its handle.
			form = p_form;
			clippingRegion = new Region();

			//Set up
			SetBackgroundBrush();
			SetImages(ref p_cardImages);
			SetBuffer();
			curGraphicsObject = Graphics.FromHwnd(form.Handle);
		}
		private void SetImages(ref Bitmap[] p_cardImages)
		{
			cardImages = p_cardImages;
		}
		/// <summary>
		/// Sets the clip on the buffer only. The clippingRegion field keeps the value from the
		/// constructor.
		/// </summary>
		protected void SetClippingRegion(Region p_r)
		{
			bufferG.Graphics.Clip = p_r;
		}
		protected Region GetClippingRegion()
		{
			return clippingRegion;
		}
		private void SetBackgroundBrush()
		{
			backgroundBrush = new SolidBrush(colors.backgroundColor);
		}

		private void SetBuffer()
		{
			// The +1 keeps the full-form allocation below the limit, so it gets a real off-screen
			// buffer.
			bufferContext = BufferedGraphicsManager.Current;
			// Sets the maximum size for the primary graphics buffer 
			// of the buffered graphics context for the application  
			// domain. Any allocation requests exceeding this value  
			// will be rendered using the Graphics.FromHwnd method. 
			bufferContext.MaximumBuffer = new Size(form.Width + 1, form.Height + 1) ; 
			// Allocates a graphics buffer the size of this form 
			// using the pixel format of the Graphics created by  
			// the Form, project to form to make sure it looks right
			// and using the format of a System.Drawing.Bitmap. 
			using (Graphics formGraphics = form.CreateGraphics())
				bufferG = bufferContext.Allocate(formGraphics, new Rectangle(0, 0, 
				form.Width, form.Height)); 

			//Make text look smooth
			bufferG.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

		}

		/// <summary>
		/// SearchOrder.PlaceOrder uses the general enumerator. Any other value uses the pile
		/// enumerator.
		/// </summary>
		public void DrawPositions(ScreenPositions p_screenPositions, int p_order)
		{
			System.Collections.IEnumerator posIter;
			if (p_order == SearchOrder.PlaceOrder)
			{
				posIter = p_screenPositions.GetEnumerator();
			}
			else // usually SearchOrder.ThrowOrder
			{
				posIter = p_screenPositions.GetPileEnumerator();
			}
			posIter.Reset();
			while (posIter.MoveNext())
			{
				// Only FILLED places are drawn. NO_FILL and any other state are skipped.
				if (((PlaceDesc)posIter.Current).state == CardState.NO_FILL )
				{
					// Empty place desc
				}
				else
				{
					if (((PlaceDesc)posIter.Current).state == CardState.FILLED )
					{
						// Card index is 1-based: index 1 draws cardImages[0].
						bufferG.Graphics.DrawImageUnscaled
							( 
							cardImages[((PlaceDesc)posIter.Current).card.index - 1 ],
							((PlaceDesc)posIter.Current).xposit,
							((PlaceDesc)posIter.Current).yposit
							);
					}
				}
			}

		}

		public void DrawCard(ScreenPositions p_sp, int p_iPlace)
		{
			
			// A place with no card draws nothing.
			if( p_sp.GetPlace(p_iPlace).card != null ) 
			{
				bufferG.Graphics.DrawImageUnscaled
					( 
					cardImages[p_sp.GetPlace(p_iPlace).card.index - 1 ],
					p_sp.GetPlace(p_iPlace).xposit,
					p_sp.GetPlace(p_iPlace).yposit
					);
			}			

		}

		public virtual void DrawBackground()
		{
			DrawBackground(new Point(0, 0));

		}

		public virtual void DrawBackground(Point p_offset)
		{
			DrawBackground(bufferG.Graphics, p_offset);
		}

		/// <summary>
		/// Fills a form-sized area from the offset. A nonzero offset leaves a strip along the top
		/// or left unfilled.
		/// </summary>
		public virtual void DrawBackground(Graphics p_g, Point p_offset)
		{
			p_g.FillRectangle(backgroundBrush, 
				p_offset.X,
				p_offset.Y,
				form.Width, 
				form.Height);
		}
		public void Render()
		{
			
			//Render the buffer to the screen
			//print out our main frame
			bufferG.Render(curGraphicsObject);
		}

		/// <summary>
		/// Disposes the current Graphics and draws to the caller's one until EndPaint. Every
		/// BeginPaint must be paired with EndPaint.
		/// </summary>
		public void BeginPaint(Graphics p_g)
		{
			curGraphicsObject.Dispose();
			curGraphicsObject = p_g;
		}

		/// <summary>
		/// Does not dispose p_g; the caller that passed it owns it.
		/// </summary>
		public void EndPaint()
		{
			//Back to normal.
			curGraphicsObject = Graphics.FromHwnd(form.Handle);
		}

		public void DrawAnimations(AnimationManager p_am)
		{
			p_am.RunNext(bufferG.Graphics);
		}

		//See how to scale an Image to a specified size in C#.
		//http://www.codeproject.com/csharp/ResizeImageFile.asp
		public Bitmap MakeScoreBitmap(int p_i, Bitmap bmp)
		{
			// bmp is a strip of ten digit cells, each bmp.Width/10 wide, with digit d at x = d *
			// cell width.
			Rectangle r;
			r = new Rectangle(0,0,0,0);
           
			// Share of each digit's cell kept, cropped from the left. Indexed by digit 0..9.
			double[] scaleFactor = new double[11] {.95, .70,.85,.85,.90,.90,1,1,.90,1,1};
            
			
			int i; 
			int nChars;
			int j;
			string s = System.Convert.ToString(p_i);
			int strlen = s.Length;
			int width = 0;
			Bitmap b;
			try
			{
				//Figure out how wide..
				for (j = strlen-1; j >= 0; j --)
				{
					// Example: with a 200 px strip (20 px cells), score 17 gives 14 + 20 = 34,
					// plus 1 = 35.
					width += (int) ((bmp.Width/10) * (scaleFactor[System.Convert.ToInt32(s.Substring(j,1))]));
				}
				width++; //for border line

				//make it sized to help. Make return value.
				b = new Bitmap(width, bmp.Height);
				Graphics g = System.Drawing.Graphics.FromImage(b);
				// Digits are drawn right to left. For 17, the 7 fills x 14..33 and the 1 fills x
				// 0..13, leaving column 34 for the border.
				for (j = b.Width-1, i = strlen-1; i >= 0; i--)
				{
					// do each full number.
					nChars = (int) ((bmp.Width/10) * (scaleFactor[System.Convert.ToInt32(s.Substring(i,1))]));
					j -= nChars;
					r = new Rectangle(j, 0, nChars,b.Height);
					Rectangle actual = new Rectangle();
					actual.X = bmp.Width/10 * System.Convert.ToInt32(s.Substring(i,1));
					actual.Y = 0;
					actual.Width = nChars;
					actual.Height = bmp.Height;
					
					g.DrawImage(bmp, r, actual, System.Drawing.GraphicsUnit.Pixel);
				}
				g.Dispose();
			}
			catch (System.FormatException e)
			{
				// A negative score hits "-" in the digit parse and ends up here, returning null.
				System.Console.WriteLine(e.Message + " in MakeScoreBitmap");
				b = null;
			}
			return b;
		}

	}


}
