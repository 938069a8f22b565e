/*
 * Paints the game's scenery, table top and overlay screens through the inherited bufferG graphics.
 * Most methods take no arguments and instead read shared static state in GameStatus, layout
 * rectangles in coors and the FacebookAccess singleton. Score numbers are rendered once into
 * cached bitmaps by the Make… methods, and the Draw… methods keep reusing those bitmaps until they
 * are rebuilt. The background is composed once into its own bitmap and then copied on each call.
 * CenterScene sets the translation and clip that later drawing depends on, and AdjustNameFontSize
 * fits the name fonts before the info panel uses them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;

namespace _52Pickup {

	public class Draw52Pickup : DrawCardGame {

		Color activeColor;
		Color inactiveColor;
		/// <summary>
		/// Owning window; its client size places the in-play phrase, the hill overlap strip and the
		/// game-over message.
		/// </summary>
		Form form;

		/// <summary>
		/// Cached digit bitmaps for the two trick scores. They stay null until
		/// MakeTrickScore1Bitmap or MakeTrickScore2Bitmap runs, and DrawTrick1Score and
		/// DrawTrick2Score draw nothing while they are null.
		/// </summary>
		Bitmap trickScore1Bitmap = null;
		Bitmap trickScore2Bitmap = null;
		/// <summary>
		/// The player and top-score bitmaps are built lazily by their draw methods on first use.
		/// After that, only MakePlayerScoreBitmap and MakeHighScoreBitmap replace them, so a
		/// changed score shows only after the matching Make call.
		/// </summary>
		Bitmap playerScoreBitmap = null;
		Bitmap highScoreBitmap   = null;
		/// <summary>
		/// Digit strip shared by the player, top-score and score-to-beat bitmaps; the constructor
		/// sets it from gameImages.trickScoreDigits.
		/// </summary>
		Bitmap scoreDigitsBitmap = null;
		/// <summary>
		/// Built only by MakeScoreToBeatBitmap and drawn by DrawChallengerInfo without a null
		/// check, so it must exist before a challenge is displayed.
		/// </summary>
		Bitmap scoreToBeatBitmap = null;
		GameImages gameImages;

		/// <summary>
		/// The label and data fonts take their pixel sizes from coors. nameFont and
		/// socialNetworkFont start at the same sizes but are replaced by shrunken copies in
		/// AdjustNameFontSize.
		/// </summary>
		Font labelFont   = new Font("Comic Sans MS", coors.fontSize, FontStyle.Bold, GraphicsUnit.Pixel);
		Font dataFont    = new Font("Comic Sans MS", coors.dataFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
		Font nameFont    = new Font("Comic Sans MS", coors.dataFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
		Font socialNetworkFont = new Font("Comic Sans MS", coors.socialNetworkFontSize, FontStyle.Regular, GraphicsUnit.Pixel);

		/// <summary>
		/// Composite of sky, rainbow and hill at the current surface size. It is rebuilt only when
		/// the size changes or a redraw is requested.
		/// </summary>
		Bitmap stableBackground = null;
		/// <summary>
		/// Starts as an empty Size, so the first call with a non-empty surface always triggers a
		/// rebuild.
		/// </summary>
		Size   prevSurfaceSize;
		
		/// <summary>
		/// Only the card images go to the base class; the full GameImages set is kept here for
		/// scenery, panels and overlays.
		/// </summary>
		public Draw52Pickup(Form p_form, ref GameImages p_gameImages) : base(p_form, ref p_gameImages.cardImages){
			this.form      = p_form;
			this.activeColor   = Color.Blue;
			this.inactiveColor = Color.White;
			this.scoreDigitsBitmap = p_gameImages.trickScoreDigits;
			this.gameImages = p_gameImages;
		}

		/// <summary>
		/// Swaps in an infinite clip while it works, so the whole cached background is copied even
		/// after CenterScene has narrowed the clip to the minimal window. The previous clip is
		/// restored on both exit paths.
		/// </summary>
		public override void DrawBackground(Point p_offset) {
			Region oldClippingRegion = this.GetClippingRegion();
			Region infiniteClippingRegion = new Region();
			infiniteClippingRegion.MakeInfinite();
			this.SetClippingRegion(infiniteClippingRegion);

			try{
				// The size and the request flag are recorded before building, so one request
				// causes exactly one rebuild attempt.
				if(prevSurfaceSize != GameStatus.surfaceSize || GameStatus.requestBackgroundRedraw){
					prevSurfaceSize = GameStatus.surfaceSize;
					GameStatus.requestBackgroundRedraw = false;

					// The new bitmap is created before the old one is disposed. If the Bitmap
					// constructor throws, stableBackground still holds the previous image.
					Bitmap oldBackground = stableBackground;
					stableBackground = new Bitmap(GameStatus.surfaceSize.Width, GameStatus.surfaceSize.Height);
					if(oldBackground != null) oldBackground.Dispose();
					Graphics g = Graphics.FromImage(stableBackground);
					// The base background is painted first and then covered by scenery layers from
					// back to front: sky, rainbow, hill.
					base.DrawBackground(g, new Point(0, 0));

					// Up to 1024 pixels wide, the sky and hill are drawn at native size from the
					// left edge; wider surfaces stretch both to the full width while keeping their
					// heights.
					if(GameStatus.surfaceSize.Width <= 1024){
						g.DrawImageUnscaled(      gameImages.darkSkyBMP, 0, 0);
						// Only the 512x508 region starting at x 512 of the rainbow image is drawn.
						// It is lifted by the hill and rainbow heights but moved down 60 pixels,
						// so the hill drawn next overlaps its lower part. With a 768-high surface,
						// a 200-high hill and a 508-high rainbow, y = 768 - 200 - 508 + 60 = 120.
						g.DrawImage(              gameImages.rainbowBMP, 0, GameStatus.surfaceSize.Height - gameImages.bottomHillBMP.Height - gameImages.rainbowBMP.Height + 60, new Rectangle(512, 0, 512, 508), GraphicsUnit.Pixel);
						g.DrawImageUnscaled(      gameImages.bottomHillBMP, 0, GameStatus.surfaceSize.Height - gameImages.bottomHillBMP.Height);
					}else{
						g.DrawImage(              gameImages.darkSkyBMP, new Rectangle(0, 0, GameStatus.surfaceSize.Width, gameImages.darkSkyBMP.Height));
						g.DrawImage(              gameImages.rainbowBMP, 0, GameStatus.surfaceSize.Height - gameImages.bottomHillBMP.Height - gameImages.rainbowBMP.Height + 60, new Rectangle(512, 0, 512, 508), GraphicsUnit.Pixel);
						g.DrawImage(              gameImages.bottomHillBMP, new Rectangle(0, GameStatus.surfaceSize.Height - gameImages.bottomHillBMP.Height, GameStatus.surfaceSize.Width, gameImages.bottomHillBMP.Height));
					}
					g.Dispose();

				}
			}catch(ArgumentException){
				// something is wrong with the region size so move on until its fixed
				this.SetClippingRegion(oldClippingRegion);
				// Returning here skips the copy for this frame. Because prevSurfaceSize was
				// already updated, later frames at the same size skip the rebuild and draw
				// whatever stableBackground still holds.
				return;
			}
			// Normal path on every call: one unscaled copy of the cache at p_offset, so the
			// scenery cost is paid only on rebuilds.
			bufferG.Graphics.DrawImageUnscaled(stableBackground, p_offset.X, p_offset.Y);
			this.SetClippingRegion(oldClippingRegion);

		}
		/// <summary>
		/// Draws the table-top overlays in a fixed order; the trick scores appear only once their
		/// bitmaps have been made.
		/// </summary>
		public void DrawTableTop() {
			DrawTrick1Score();
			DrawTrick2Score();
			DrawInfoConsole();		// includes score & player names & facebook bubble
		}

		/// <summary>
		/// Rebuilds nameFont at coors.dataFontSize, then drops it one pixel per pass until
		/// TextRenderer measures the nickname no wider than coors.playerName. Starting from the
		/// base size on each call lets a shorter name grow back to full size. A
		/// NullReferenceException stops the shrinking and keeps the last font built.
		/// </summary>
		public void AdjustNameFontSize() {
			  string fontName = nameFont.Name;
			  float  fontSize = coors.dataFontSize;
			  FontStyle fontStyle = nameFont.Style;
		
				nameFont = new Font(fontName, fontSize, fontStyle, GraphicsUnit.Pixel);

				if (GameStatus.internetNickname != null){
				  try{
					while(TextRenderer.MeasureText(GameStatus.internetNickname, nameFont).Width > coors.playerName.Width){
						nameFont = new Font(fontName, fontSize-=1, fontStyle, GraphicsUnit.Pixel);                        
					}
				  }catch(NullReferenceException){
				  
				  }
				}
				// The bubble name is refitted against coors.networkBubbleText in the same way, but
				// only when a social network user name is present; otherwise socialNetworkFont
				// keeps its previous size.
				if(FacebookAccess.GetInstance().FacebookUserName != ""){
		
						  fontName = socialNetworkFont.Name;
						  fontSize = coors.socialNetworkFontSize;
						  fontStyle = FontStyle.Regular;
						  socialNetworkFont = new Font(fontName, fontSize, fontStyle, GraphicsUnit.Pixel);
						  
						  // determine size of text string
						  try{
							while(TextRenderer.MeasureText(FacebookAccess.GetInstance().FacebookUserName, socialNetworkFont).Width > coors.networkBubbleText.Width) {
								socialNetworkFont = new Font(fontName, fontSize-=1, fontStyle, GraphicsUnit.Pixel);                        
							}
							
						  }catch(NullReferenceException){
							
						  }
				}
		}

		/// <summary>
		/// p_status chooses where one arrow sits in a three-character slot before "Internet". The
		/// values -1, -2 and -3 move a '&gt;' from left to right, and 1, 2 and 3 move a '&lt;' from
		/// right to left. Any other value, such as 0, shows the word alone.
		/// </summary>
		public void DrawInternetStatus(int p_status) {
                    String str = "Internet";
                    switch (p_status) {
                        case -1:
                            str = ">  "+str;
                            break;
                        case -2:
                            str = " > "+str;
                            break;
                        case -3:
                            str = "  >"+str;
                            break;
                        case 1:
                            str = "  <"+str;
                            break;
                        case 2:
                            str = " < "+str;
                            break;
                        case 3:
                            str = "<  "+str;
                            break;
                    }

                    // Right alignment inside coors.internetStatus, together with the monospaced
                    // font, keeps the word fixed while only the arrow moves between frames.
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Far;

                    // The font and format are created on each call and disposed after drawing.
                    Font font = new Font(FontFamily.GenericMonospace, 9, FontStyle.Regular, GraphicsUnit.Pixel);
                    bufferG.Graphics.DrawString(str,
                                                font,
                                                Brushes.Black,
                                                coors.internetStatus,
                                                format);
                    font.Dispose();
                    format.Dispose();


		}

	    /// <summary>
	    /// While help, play-phrase help, internet help or the first-time screen is showing, both
	    /// title images are drawn 50 pixels higher than in normal play.
	    /// </summary>
	    public void DrawTitles() {

			if( GameStatus.showingHelp || 
				GameStatus.showingPlayPhraseHelp || 
				GameStatus.showingInternetHelp || 
				GameStatus.showingFirstTime){
					bufferG.Graphics.DrawImageUnscaled(gameImages.moreEnjoyableBMP, 100,  0);
					bufferG.Graphics.DrawImageUnscaled(gameImages.pickupTitleBMP,   280, 30);
				}else{
					bufferG.Graphics.DrawImageUnscaled(gameImages.moreEnjoyableBMP, 100, 50);
					bufferG.Graphics.DrawImageUnscaled(gameImages.pickupTitleBMP,   280, 80);
				}
		}

		/// <summary>
		/// These Make… methods rebuild a cached bitmap from the current value. Call them after the
		/// value changes, because the draw methods keep reusing the cache.
		/// </summary>
		public void MakePlayerScoreBitmap(){
			playerScoreBitmap = MakeScoreBitmap(GameStatus.player1Score, scoreDigitsBitmap);
		}
		public void MakeHighScoreBitmap (){
		      highScoreBitmap = MakeScoreBitmap(GameStatus.highScore, scoreDigitsBitmap);
		}
		public void MakeScoreToBeatBitmap(){
		      // Reads the challenge score from the FacebookAccess singleton; DrawChallengerInfo
		      // needs this bitmap.
		      scoreToBeatBitmap = MakeScoreBitmap(FacebookAccess.GetInstance().ChallengeData.score, scoreDigitsBitmap);
		}

		
		/// <summary>
		/// Lazily builds the player score bitmap on first use, then picks one of two layouts. With
		/// an empty social network Id, the label and digits go in coors' score rectangles.
		/// Otherwise they go in a fixed spot at y 10, with the label at x 400 and the digits at x
		/// 480.
		/// </summary>
		private void DrawSinglePlayerScore() {
			
			if(playerScoreBitmap == null){
				playerScoreBitmap = MakeScoreBitmap(GameStatus.player1Score, scoreDigitsBitmap);
			} 
			
			try{
				if(FacebookAccess.GetInstance().Id==""){
			
				     bufferG.Graphics.DrawString("Score:", 
										  labelFont, 
										  new SolidBrush(colors.activeScoreLabel), 
										  coors.scoreOnlyPlayerLabel);


				     bufferG.Graphics.DrawImageUnscaled(playerScoreBitmap, 
										  coors.scoreOnlyPlayer.X, 
										  coors.scoreOnlyPlayer.Y);
				}else{
				     bufferG.Graphics.DrawString("Score:", 
										  labelFont, 
										  new SolidBrush(colors.activeScoreLabel), 
										  new Rectangle(400, 10, 70, 26));							 
				
				     bufferG.Graphics.DrawImageUnscaled(playerScoreBitmap, 
										  480, 
										  11);
				}
			}catch(ArgumentNullException e){
				// An ArgumentNullException from either draw call is logged to the console, and the
				// rest of the frame continues.
				Console.WriteLine(e.Message + " in DrawSinglePlayerScore");
			}
		}

		/// <summary>
		/// Trick score bitmaps take their digit strip as an argument, unlike the other score
		/// bitmaps.
		/// </summary>
		public void MakeTrickScore1Bitmap(Bitmap p_bmp){
			trickScore1Bitmap = MakeScoreBitmap(GameStatus.trick1Score, p_bmp);
		}

		public void DrawTrick1Score() {
			if(trickScore1Bitmap != null){
				// Centres the digits within the trickbox1 width, measured from scoreTrickbox1.X. A
				// 100-wide box and a 40-wide bitmap give scoreTrickbox1.X + 30. A bitmap wider
				// than the box gives a negative shift and extends to the left.
				int offset = coors.scoreTrickbox1.X + (coors.trickbox1.Width - trickScore1Bitmap.Width) / 2;
				bufferG.Graphics.DrawImageUnscaled(trickScore1Bitmap, offset, coors.scoreTrickbox1.Y);
			}
		}
		public void MakeTrickScore2Bitmap(Bitmap p_bmp){
			trickScore2Bitmap = MakeScoreBitmap(GameStatus.trick2Score, p_bmp);
		}

		/// <summary>
		/// Draws underlined blue text centred in coors.helpOnlineLink, styled to look like a link.
		/// </summary>
		public void DrawOnlineHelpLink() { 
			Font font = new Font("arial", 12, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Pixel);
			
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;

			bufferG.Graphics.DrawString("More help online...", 
				font, 
				Brushes.Blue, 
				coors.helpOnlineLink, 
				format);
			
		}
		
		public void DrawTrick2Score() {
			if(trickScore2Bitmap != null){
				// Uses the same centring as DrawTrick1Score, with trickbox2 and scoreTrickbox2.
				int offset = coors.scoreTrickbox2.X + (coors.trickbox2.Width - trickScore2Bitmap.Width) / 2;
				
				bufferG.Graphics.DrawImageUnscaled(trickScore2Bitmap, offset, coors.scoreTrickbox2.Y);
			}
		}

	  /// <summary>
	  /// Draws nothing unless a nickname exists. With an empty social network Id, it uses coors'
	  /// label and name rectangles and the fitted nameFont. Otherwise it uses a fixed 10-pixel font
	  /// on the row at y 22, with the name starting at x 55 to the right of the label.
	  /// </summary>
	  private void DrawPlayerName(){
		if (GameStatus.internetNickname != null){

			if(FacebookAccess.GetInstance().Id==""){
				StringFormat format = new StringFormat();
				format.LineAlignment= StringAlignment.Center;
				format.Alignment = StringAlignment.Near;
				bufferG.Graphics.DrawString("Player:", 
						  labelFont, 
						  new SolidBrush(colors.activePlayerLabel), 
						  coors.playerNameLabel, 
						  format);

				// The same StringFormat is reused: vertical centring carries over, and only the
				// horizontal alignment changes from near for the label to centred for the name.
				format.Alignment = StringAlignment.Center;
				bufferG.Graphics.DrawString(GameStatus.internetNickname, 
						  nameFont, 
						  new SolidBrush(colors.activePlayerName), 
						  coors.playerName, 
						  format);
            }else{			
			Font font = new Font("Comic Sans MS", 10, FontStyle.Bold, GraphicsUnit.Pixel);


				bufferG.Graphics.DrawString("Player:", 
						  font, 
						  new SolidBrush(colors.pileLabel), 
						  new Rectangle(15, 22, 190, 26));

				bufferG.Graphics.DrawString(GameStatus.internetNickname, 
						  font, 
						  new SolidBrush(colors.pileName), 
						  new Rectangle(55, 22, 190, 26));
		
			}
		}

	  }

		/// <summary>
		/// Layers the bubble image, then the logo, then the name; the name uses socialNetworkFont
		/// as fitted to coors.networkBubbleText by AdjustNameFontSize.
		/// </summary>
		public void DrawSocialNetworkBubble(Bitmap logo, string networkName){

  		bufferG.Graphics.DrawImageUnscaled(gameImages.networkBubbleBMP, coors.networkBubble);
  		bufferG.Graphics.DrawImageUnscaled(logo, coors.networkBubbleLogo);

			bufferG.Graphics.DrawString(networkName, 
					  socialNetworkFont, 
					  new SolidBrush(Color.Black),
						  coors.networkBubbleText);

		}



		/// <summary>
		/// Mirrors DrawPlayerName's two layouts. With an empty social network Id, it uses coors
		/// rectangles with the label and data fonts. Otherwise it uses a 10-pixel font, with the
		/// value on the row at y 10 starting at x 55.
		/// </summary>
		private void DrawPileName(){
		 
		 if(FacebookAccess.GetInstance().Id==""){
				bufferG.Graphics.DrawString("Layout:", 
						  labelFont, 
						  new SolidBrush(colors.pileLabel), 
						  coors.pileNameLabel);

		        bufferG.Graphics.DrawString(GameStatus.pileName, 
						  dataFont, 
						  new SolidBrush(colors.pileName), 
						  coors.pileName);
			}else{
				Font font = new Font("Comic Sans MS", 10, FontStyle.Bold, GraphicsUnit.Pixel);
				bufferG.Graphics.DrawString("Layout:",
						font, 
						new SolidBrush(colors.pileLabel), 
						coors.pileNameLabel);

		        bufferG.Graphics.DrawString(GameStatus.pileName, 
						font, 
						new SolidBrush(colors.pileName), 
						new Rectangle(55, 10, 190, 26));
			}
		}

		 private void DrawTopScore(){
								// The label drops its colon when net play is on and the player is
								// below the high score; in that case the "on the net:" text drawn
								// below follows it.
								bufferG.Graphics.DrawString( GameStatus.playNet && GameStatus.player1Score < GameStatus.highScore ?"Top":"Top:", 
						labelFont, 
						new SolidBrush(colors.activePlayerLabel), 
						coors.topScoreLabel);
				
				// Built lazily from the same digit strip as the other score bitmaps; if it is
				// still null, nothing more is drawn.
				if(highScoreBitmap == null){
					highScoreBitmap = MakeScoreBitmap(GameStatus.highScore, gameImages.trickScoreDigits);
				}
				if(highScoreBitmap != null){
					// Full-size digits, shifted 52 pixels left of coors.topScore.X, appear when
					// net play is off or the player has reached the high score. Otherwise the
					// digits are squeezed into half of coors.topScore and the net record holder is
					// named.
					if(!GameStatus.playNet || GameStatus.player1Score >= GameStatus.highScore){
						bufferG.Graphics.DrawImageUnscaled(highScoreBitmap, coors.topScore.X -52, coors.topScore.Y);
					}else{

						// plot smaller scaled score since we don't have a new net high score...
						// scale score to ~50%...
						int width  = coors.topScore.Width / 2;
						// The whole bitmap is stretched into the half-size box regardless of its
						// own size; for example, a 120x40 topScore box gives a 60x20 destination.
						int height = coors.topScore.Height / 2;

						bufferG.Graphics.DrawImage(highScoreBitmap, new Rectangle(coors.topScore.X, coors.topScore.Y, width, height));

						// The centred format applies only to the net player's name; "on the net:"
						// uses default alignment.
						Font smallFont = new Font(FontFamily.GenericSansSerif, 12, GraphicsUnit.Pixel);
        StringFormat format = new StringFormat();
        format.Alignment = StringAlignment.Center;
						
						bufferG.Graphics.DrawString( "on the net:", 
						  smallFont, 
						  Brushes.White, 
						  coors.onTheNet);

						// draw net player...
						if(GameStatus.highScoreNetPlayer != null){
							bufferG.Graphics.DrawString( GameStatus.highScoreNetPlayer,
							  smallFont, 
							  Brushes.Yellow, 
							  coors.topScoreName,
							  format);
						}						
					}
				}
	   }

	  /// <summary>
	  /// Composes the info panel from back to front. The order is: panel image, layout name, player
	  /// name, then either the challenger block (when a challenge is active) or the top score, then
	  /// the player score. The social network bubble comes last, and only when logged in.
	  /// </summary>
	  public void DrawInfoConsole(){

		bufferG.Graphics.DrawImageUnscaled(gameImages.topPanelBMP, 6, 5);

		DrawPileName();
		DrawPlayerName();
		if(FacebookAccess.GetInstance().ChallengeData.active){
				DrawChallengerInfo();
		}else{
				DrawTopScore();
		}
		
		DrawSinglePlayerScore();
		
		if(FacebookAccess.GetInstance().LoggedIn){
		  DrawSocialNetworkBubble(gameImages.facebookLogo28x28BMP, FacebookAccess.GetInstance().FacebookUserName);
		}
	  }
	  /// <summary>
	  /// Requires scoreToBeatBitmap from MakeScoreToBeatBitmap, because DrawImage throws on a null
	  /// image. Only the score-to-beat label uses the centred format; the challenger label and name
	  /// use default alignment.
	  /// </summary>
	  public void DrawChallengerInfo(){
                    // draw score to beat.
				    bufferG.Graphics.DrawImage(
										   scoreToBeatBitmap,  
										   coors.scoreToBeat.X, 
										   coors.scoreToBeat.Y);

					Font smallFont = new Font(FontFamily.GenericSansSerif, 12, GraphicsUnit.Pixel);
					StringFormat format = new StringFormat();
					format.Alignment = StringAlignment.Center;

					// draw 'challenger' label
					bufferG.Graphics.DrawString("Challenger:", 
					  smallFont, 
					  Brushes.White, 
					  coors.challengerNameLabel);
					  					
					// draw the challenger's name
					bufferG.Graphics.DrawString(FacebookAccess.GetInstance().ChallengeData.challengerName, 
					  smallFont, 
					  Brushes.Yellow, 
					  coors.challengerName);

					// draw the score to beat
					if(FacebookAccess.GetInstance().ChallengeData.active){
						bufferG.Graphics.DrawString("Score to beat: ", 
						  smallFont, 
						  Brushes.White, 
						  coors.scoreToBeatLabel,
						  format);
					}						
  }

  /// <summary>
  /// Prefixes the phrase according to whether a challenge is active, then centres it across the
  /// minimal window width. An 800-pixel width and a 300-pixel string give x 250. The y is 100
  /// pixels above the client bottom, and MainScreen.TranslateAdjustedPositionToScreenPoint converts
  /// the point before drawing.
  /// </summary>
  public void DrawPlayPhraseInPlay(string p_phrase){

    string str = "";
    
    if(FacebookAccess.GetInstance().ChallengeData.active){
    	str = "Challenged play phrase: ";
    }else{
    	str = "Play phrase: ";
    }
    
    str += p_phrase;
    
    int offset = (GameSetup.minimalWindowSizeX - TextRenderer.MeasureText(str, dataFont).Width)/ 2;
                    bufferG.Graphics.DrawString(str, 
					  dataFont, 
					  Brushes.White, 
					  MainScreen.TranslateAdjustedPositionToScreenPoint(new Point(offset, form.ClientSize.Height  - 100)));


  }
		


	  /// <summary>
	  /// Cards are painted in ThrowOrder; the top-card outlines are added only while the game state
	  /// is PLAYING.
	  /// </summary>
	  public void DrawPile(ScreenPositions p_sp){
		DrawPositions(p_sp, SearchOrder.ThrowOrder);
		if(GameStatus.state == GameStates.PLAYING){
		  DrawPileTopCardHighlights(p_sp);
		}
	  }

	  /// <summary>
	  /// Outlines every filled pile place that no other card overlaps. One card-sized rectangle is
	  /// reused, and only its position changes. Each card gets a 1-pixel opaque blue line plus a
	  /// 3-pixel half-transparent (alpha 127) blue line on top.
	  /// </summary>
	  public void DrawPileTopCardHighlights(ScreenPositions p_sp){
	    IEnumerator it = p_sp.GetPileEnumerator();
	    Rectangle r = new Rectangle(0, 0, GameSetup.cardWidth, GameSetup.cardHeight);

        it.Reset();
        while (it.MoveNext()) {
	      if(((PlaceDesc)it.Current).state != CardState.NO_FILL){
	        if(!p_sp.IsCardOverlapped(((PlaceDesc)it.Current).index)){
	        
			  r.X = ((PlaceDesc)it.Current).xposit;
			  r.Y = ((PlaceDesc)it.Current).yposit;
						
      	      bufferG.Graphics.DrawRectangle(new Pen(new SolidBrush(Color.FromArgb(255, Color.Blue)), 1), r);				  
			  bufferG.Graphics.DrawRectangle(new Pen(new SolidBrush(Color.FromArgb(127, Color.Blue)), 3), r);				  
			}
	      }			   
        }
	  }

	  /// <summary>
	  /// For LEFT, shades the left 33 pixels of the hovered card and all of trickbox1. For RIGHT,
	  /// shades the 32 pixels starting 33 pixels in, plus trickbox2. Both use alpha 94. A negative
	  /// whiPlace skips the card strip but still shades the trick box, and any other whiSide draws
	  /// nothing.
	  /// </summary>
	  public void DrawHooverShading(ScreenPositions p_sp, HooverShaderData p_hsd){
		if(p_hsd.whiSide == HooverShading.LEFT) {
			if(p_hsd.whiPlace >= 0) {
		      bufferG.Graphics.FillRectangle(
		      	new SolidBrush(Color.FromArgb(94, Color.SkyBlue)), 
		        p_sp.GetPlace(p_hsd.whiPlace).xposit, 
		        p_sp.GetPlace(p_hsd.whiPlace).yposit, 
		        33, 
		        GameSetup.cardHeight);
			}
		    bufferG.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(94, Color.AliceBlue)), coors.trickbox1);
      	} else if(p_hsd.whiSide == HooverShading.RIGHT) {
			if(p_hsd.whiPlace >= 0) {
      		  bufferG.Graphics.FillRectangle(
      		  	new SolidBrush(Color.FromArgb(94, Color.SkyBlue)),
                p_sp.GetPlace(p_hsd.whiPlace).xposit + 33,
                p_sp.GetPlace(p_hsd.whiPlace).yposit, 
                32,
                GameSetup.cardHeight);
			}
		    bufferG.Graphics.FillRectangle(
		    	new SolidBrush(Color.FromArgb(94, Color.AliceBlue)), 
		    	coors.trickbox2);
		  }
        }
	  
	  // a bit of a kludge, disturbs the clipping Region...
	  public void CenterScene(){
      	// Centres the minimal-size scene in a larger surface by translating by half the spare
      	// space. A 1200x900 surface with an 800x600 minimum gives spare space of 400 and 300, so
      	// the translation is (200, 150). Smaller surfaces clamp to zero and pin the scene to the
      	// top-left. ResetTransform stops repeated calls from adding up.
      	float offsetX = GameStatus.surfaceSize.Width - GameSetup.minimalWindowSizeX;
      	float offsetY = GameStatus.surfaceSize.Height - GameSetup.minimalWindowSizeY;
		if (offsetX < 0) { offsetX = 0; }
		if (offsetY < 0) { offsetY = 0; }
			
        bufferG.Graphics.ResetTransform();
      	bufferG.Graphics.TranslateTransform(offsetX / 2, offsetY / 2);
      	
      	// limit clip to internal coordinates...
      	SetClippingRegion(new Region(new RectangleF(0, 0, GameSetup.minimalWindowSizeX, GameSetup.minimalWindowSizeY)));
      	
      }
      	


	  /// <summary>
	  /// Draws tutorial page GameStatus.tutorialPage, from 1 to 3, in a panel placed 10 pixels in
	  /// from the right edge of the minimal window at y 100. Any other page value draws only the
	  /// pointer, the panel and its title.
	  /// </summary>
	  public void DrawTutorial(Point p_point){

		int offsetX = GameSetup.minimalWindowSizeX - gameImages.tutorialBackgroundBMP.Width - 10;
		int offsetY = 100;
			
        // An X of -1 means the mouse pointer image is not drawn.
        if(p_point.X != -1){
          bufferG.Graphics.DrawImageUnscaled(gameImages.mousePointerBMP, p_point.X, p_point.Y);
        }

		bufferG.Graphics.DrawImageUnscaled(gameImages.tutorialBackgroundBMP, offsetX, offsetY);

		SolidBrush activeTutorialBrush = null;
		StringFormat centerFormat = new StringFormat();
		centerFormat.Alignment = StringAlignment.Center;

		bufferG.Graphics.PageUnit = GraphicsUnit.Pixel;
		// A 30-pixel tab stop indents the tab-prefixed lines of the page text.
		centerFormat.SetTabStops(0, new float[] {30});
		bufferG.Graphics.DrawString("Tutorial", 
		    new Font("arial", 20, FontStyle.Bold, GraphicsUnit.Pixel),
			new SolidBrush(Color.Yellow),
			new Rectangle(offsetX, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 20),
			centerFormat);

		// The title is centred and the page bodies are left-aligned. On each page, the counter and
		// the "Click…" prompt share one rectangle, with the prompt switched to far alignment so
		// the two sit at opposite ends of the same row.
		centerFormat.Alignment = StringAlignment.Near;
		
		switch(GameStatus.tutorialPage){
		  case 1:
			// Page 1 stacks five card images 22 pixels apart, each covering all but the top strip
			// of the one before. Beside them is a text column 232 wide that starts 112 pixels
			// down.
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[15], offsetX + 247, offsetY + 40 + 147 - 30);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[27], offsetX + 247, offsetY + 40 + 147 - 30 + 22);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 0], offsetX + 247, offsetY + 40 + 147 - 30 + 44);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[38], offsetX + 247, offsetY + 40 + 147 - 30 + 66);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[50], offsetX + 247, offsetY + 40 + 147 - 30 + 88);

			// str is declared in this case but is in scope for the whole switch block, so the
			// later cases assign it without redeclaring it.
			string str = "Object:\n\tRemove cards from the pile to\n\tmake sets and straights to score\n\tthe most points.\n\n";
			bufferG.Graphics.DrawString(str,
			    new Font("arial", 16, FontStyle.Bold, GraphicsUnit.Pixel),
				new SolidBrush(Color.White),
				new Rectangle(offsetX + 15, offsetY + 40, 297, gameImages.tutorialBackgroundBMP.Height - 40),
				centerFormat);
			str = "Click on the left or right side of a card to place it into one of two \"trick\" piles.\n\nCards must be either the same value as the card above it, or one value lower.\n\nThe Ace fits below 2s and above Kings.";
			bufferG.Graphics.DrawString(str,
			    new Font("arial", 16, FontStyle.Bold, GraphicsUnit.Pixel),
				new SolidBrush(Color.White),
				new Rectangle(offsetX + 15, offsetY + 40 + 112, 232, gameImages.tutorialBackgroundBMP.Height - 40),
				centerFormat);		
				
			activeTutorialBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 0));
			bufferG.Graphics.DrawString("1/3", 
				new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
				activeTutorialBrush,
				new Rectangle(offsetX + 15, offsetY + 40 + 320, gameImages.tutorialBackgroundBMP.Width - 30, 20),
				centerFormat);
			centerFormat.Alignment = StringAlignment.Far;
			bufferG.Graphics.DrawString("Click for next page", 
				new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
				activeTutorialBrush,
				new Rectangle(offsetX + 15, offsetY + 40 + 320, gameImages.tutorialBackgroundBMP.Width - 30, 20),
				centerFormat);
			
			break;
		  case 2:
			// Page 2 stacks eleven card images 22 pixels apart, starting at the top of the text
			// area.
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[23], offsetX + 247, offsetY + 40);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 9], offsetX + 247, offsetY + 40 + 22);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 8], offsetX + 247, offsetY + 40 + 44);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 7], offsetX + 247, offsetY + 40 + 66);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 6], offsetX + 247, offsetY + 40 + 88);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 5], offsetX + 247, offsetY + 40 + 110);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[31], offsetX + 247, offsetY + 40 + 132);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[44], offsetX + 247, offsetY + 40 + 154);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[17], offsetX + 247, offsetY + 40 + 176);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[42], offsetX + 247, offsetY + 40 + 198);
			bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[41], offsetX + 247, offsetY + 40 + 220);

			str = "You receive the most points by forming a straight flush in either trick. A straight flush is 2 or more cards of the same suit in descending order.\n\nYou can make your tricks as long as you like since you can run a set into a straight and vice versa.\n\nSwitch between tricks to uncover cards needed by the other trick. This is the winning strategy for the most points.";
			bufferG.Graphics.DrawString(str,
			    new Font("arial", 16, FontStyle.Bold, GraphicsUnit.Pixel),
				new SolidBrush(Color.White),
				new Rectangle(offsetX + 15, offsetY + 40, 232, gameImages.tutorialBackgroundBMP.Height - 40),
				centerFormat);		

			activeTutorialBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 0));
			bufferG.Graphics.DrawString("2/3", 
				new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
				activeTutorialBrush,
				new Rectangle(offsetX + 15, offsetY + 40 + 320, gameImages.tutorialBackgroundBMP.Width - 30, 20),
				centerFormat);
			centerFormat.Alignment = StringAlignment.Far;
			bufferG.Graphics.DrawString("Click for next page", 
				new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
				activeTutorialBrush,
				new Rectangle(offsetX + 15, offsetY + 40 + 320, gameImages.tutorialBackgroundBMP.Width - 30, 20),
				centerFormat);			
			break;
		  case 3:
			// Page 3 has no card images, so its text spans the panel width minus 30 pixels.
			str = "You can keep 13 cards in each trick. When a trick is full, or you can no longer add to it, you can \"call\" the trick. This is done simply by clicking on it.\n\nWhen you call a trick, its cards are moved to a bottom discard pile and you can start adding again from the top.\n\nIf your trick was full when you called it, the bottom card is moved to the top of the empty trick so you can continue a run.";
			bufferG.Graphics.DrawString(str,
			    new Font("arial", 16, FontStyle.Bold, GraphicsUnit.Pixel),
				new SolidBrush(Color.White),
				new Rectangle(offsetX + 15, offsetY + 40, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 40),
				centerFormat);	

			activeTutorialBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 0));
			bufferG.Graphics.DrawString("3/3", 
				new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
				activeTutorialBrush,
				new Rectangle(offsetX + 15, offsetY + 40 + 320, gameImages.tutorialBackgroundBMP.Width - 30, 20),
				centerFormat);
			centerFormat.Alignment = StringAlignment.Far;
			bufferG.Graphics.DrawString("Click to end tutorial", 
				new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
				activeTutorialBrush,
				new Rectangle(offsetX + 15, offsetY + 40 + 320, gameImages.tutorialBackgroundBMP.Width - 30, 20),
				centerFormat);			
			break;
		  default:
			str = "default";
		  break;
		}
	  }

	  /// <summary>
	  /// Places two tutorial panels side by side with a 20-pixel gap and centres them as a pair. An
	  /// 800-pixel minimal width with 330-pixel panels gives offsetX = (800 - 680) / 2 = 60. The
	  /// left panel lists the rules, and the right panel shows a column of cards with the points
	  /// for each.
	  /// </summary>
	  public void DrawHelp(){
		int offsetX = (GameSetup.minimalWindowSizeX - (gameImages.tutorialBackgroundBMP.Width * 2 + 20)) / 2;
		int offsetY = 100;
		StringFormat centerFormat = new StringFormat();
		centerFormat.Alignment = StringAlignment.Center;
		bufferG.Graphics.PageUnit = GraphicsUnit.Pixel;

		// A 25-pixel tab stop lines up the text after each step number.
		centerFormat.SetTabStops(0, new float[] {25});
		
		bufferG.Graphics.DrawImageUnscaled(gameImages.tutorialBackgroundBMP, offsetX, offsetY);
		bufferG.Graphics.DrawImageUnscaled(gameImages.tutorialBackgroundBMP, offsetX + 20 + gameImages.tutorialBackgroundBMP.Width, offsetY);

		Font titleFont = new Font("arial", 20, FontStyle.Bold, GraphicsUnit.Pixel);
		SolidBrush helpTitleBrush = new SolidBrush(Color.Yellow);

		bufferG.Graphics.DrawString("How to Play",
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);		
		// The right-hand title starts 25 pixels past the left panel, which is 5 pixels more than
		// the gap between the panels.
		bufferG.Graphics.DrawString("Scoring",
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX + gameImages.tutorialBackgroundBMP.Width + 25, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);
	
		
		
		Font textFont = new Font("arial", 16, FontStyle.Bold, GraphicsUnit.Pixel );
		SolidBrush foregroundBrush = new SolidBrush(Color.White);
		string str = "1.\tClick cards from the top of the\n\tpile. Click on the left or right side\n\tof the card to choose a trick pile.\n\n"+
						"2.\tSelect cards to form straights or\n\tsets.\n\n"+
						"3.\tIf no more cards can go to a trick\n\tpile, click the trick to empty it.\n\n"+
						"4.\tIf a trick has 13 cards, you must\n\tempty it, but you can still play\n\tfrom the bottom card (which will\n\tmove to the top.)\n";

		centerFormat.Alignment = StringAlignment.Near;
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 15, offsetY + 50, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		

		centerFormat.Alignment = StringAlignment.Far;
		bufferG.Graphics.DrawString("Click to close",
			new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
			new SolidBrush(Color.FromArgb(255, 255, 255, 0)),
			new Rectangle(offsetX + 15, offsetY + 360, gameImages.tutorialBackgroundBMP.Width - 30, 20),
			centerFormat);		
		centerFormat.Alignment = StringAlignment.Near;
		// offsetX moves to the right panel's inner margin (20 gap + 15 margin + panel width); all
		// card and score positions below are relative to it.
		offsetX += 20 + 15 + gameImages.tutorialBackgroundBMP.Width;

		// Twelve card images are stacked 22 pixels apart. Each score line below is drawn 65 pixels
		// to the right and 15 pixels below the top of its card, so line n pairs with card n. The
		// twelfth card has no line.
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[31], offsetX, offsetY + 40);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[17], offsetX, offsetY + 40 + 22);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 3], offsetX, offsetY + 40 + 44);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[41], offsetX, offsetY + 40 + 66);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[15], offsetX, offsetY + 40 + 88);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[28], offsetX, offsetY + 40 + 110);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 2], offsetX, offsetY + 40 + 132);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 1], offsetX, offsetY + 40 + 154);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[ 0], offsetX, offsetY + 40 + 176);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[12], offsetX, offsetY + 40 + 198);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[11], offsetX, offsetY + 40 + 220);
		bufferG.Graphics.DrawImageUnscaled(gameImages.cardImages[10], offsetX, offsetY + 40 + 242);

		// This font has no GraphicsUnit, so its size of 10 is in points rather than the pixels
		// used by the other fonts. Its fixed pitch keeps the score columns aligned.
		Font monospaceFont = new Font(FontFamily.GenericMonospace, 10, FontStyle.Bold);
		bufferG.Graphics.DrawString("5 + 1 = 6  (Straight)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		bufferG.Graphics.DrawString("5 + 2 = 7  (Straight)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 22 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		bufferG.Graphics.DrawString("5 + 3 = 8  (Straight)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 44 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		bufferG.Graphics.DrawString("10+ 4 = 14 (Set)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 66 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		bufferG.Graphics.DrawString("10+ 5 = 15 (Set)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 88 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		bufferG.Graphics.DrawString("10+ 6 = 16 (Set)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 110 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
			
		bufferG.Graphics.DrawString("20+ 7 = 27 (Straight Flush)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 132 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		bufferG.Graphics.DrawString("20+ 8 = 28 (Straight Flush)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 154 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		bufferG.Graphics.DrawString("20+ 9 = 29 (Straight Flush)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 176 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		bufferG.Graphics.DrawString("20+10 = 30 (Straight Flush)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 198 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		bufferG.Graphics.DrawString("20+11 = 31 (Straight Flush)",
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 220 + 15, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		

		// Antialiasing is switched on only for the rule under the last score line, and the
		// previous smoothing mode is restored afterwards.
		System.Drawing.Drawing2D.SmoothingMode oldSM = bufferG.Graphics.SmoothingMode;
		bufferG.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		// The rule sits 20 pixels below the last score line's top. It runs from 5 pixels into the
		// text column to 30 pixels short of the panel width.
		bufferG.Graphics.DrawLine(new Pen(new SolidBrush(Color.White), 1),
			offsetX + 65 + 5, 
			offsetY + 40 + 220 + 15 + 20, 
			offsetX + gameImages.tutorialBackgroundBMP.Width - 30, 
			offsetY + 40 + 220 + 15 + 20);		
		bufferG.Graphics.SmoothingMode = oldSM;
		
		str = "         Straight = 5 pts\n"+
		      "             Set = 10 pts\n"+
		      "  Straight flush = 20 pts\n\n"+
		      "   +1 for each card added";
		
		bufferG.Graphics.DrawString(str,
			monospaceFont,
			foregroundBrush,
			new Rectangle(offsetX + 65, offsetY + 40 + 220 + 15 + 20 + 5, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		

	  }

	  /// <summary>
	  /// Uses the same two-panel layout as DrawHelp, with a text block in each panel and the close
	  /// prompt under the right panel only.
	  /// </summary>
	  public void DrawPlayPhraseHelp(){
		int offsetX = (GameSetup.minimalWindowSizeX - (gameImages.tutorialBackgroundBMP.Width * 2 + 20)) / 2;
		int offsetY = 100;
		StringFormat centerFormat = new StringFormat();
		centerFormat.Alignment = StringAlignment.Center;
		bufferG.Graphics.PageUnit = GraphicsUnit.Pixel;

		centerFormat.SetTabStops(0, new float[] {25});
		
		bufferG.Graphics.DrawImageUnscaled(gameImages.tutorialBackgroundBMP, offsetX, offsetY);
		bufferG.Graphics.DrawImageUnscaled(gameImages.tutorialBackgroundBMP, offsetX + 20 + gameImages.tutorialBackgroundBMP.Width, offsetY);

		Font titleFont = new Font("arial", 20, FontStyle.Bold, GraphicsUnit.Pixel);
		SolidBrush helpTitleBrush = new SolidBrush(Color.Yellow);

		bufferG.Graphics.DrawString("Play Phrases",
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);		
		bufferG.Graphics.DrawString("Details",
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX + gameImages.tutorialBackgroundBMP.Width + 25, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);
	
		
		
		Font textFont = new Font("arial", 16, FontStyle.Bold, GraphicsUnit.Pixel );
		SolidBrush foregroundBrush = new SolidBrush(Color.White);
		string str = 
		  "A play phrase allows you to replay\n" +
		  "the exact same game deal at a later\n" +
		  "time. It also means you can play\n" +
		  "another peron's exact deal to see\n" +
		  "if you can out-score them.\n\n" +
		  "The game generates play phrases\n" +
		  "automatically and you can also have\n" +
		  "it generate new ones by pressing the\n" +
		  "\"Play Phrase\" button.\n\n" +
		  "If you want to replay a game later\n" +
		  "you can simply select your previous\n" +
		  "game from the high score list.\n";

		centerFormat.Alignment = StringAlignment.Near;
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 15, offsetY + 50, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		

		str = 
		  "A play phrase can only be generated\n" +
		  "automatically or pasted in from our\n" +
		  "website. This restriction exists to\n" +
		  "ensure all phrases on the Internet\n" +
		  "score boards are family friendly.\n\n" +
		  "From our Internet high score list,\n" +
		  "select and copy (ctrl-c) the play\n" +
		  "phrase shown then open or return to\n" +
		  "the game's main screen and paste\n" +
		  "(ctrl-v) the phrase.\n\n" +
		  "You can then try to make a new high\n" +
		  "score using the exact deal used on\n" +
		  "the high score board.\n";

		centerFormat.Alignment = StringAlignment.Near;
		// The right block starts at the right panel's inner margin: offsetX + 20 gap + panel width
		// + 15.
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 20 + gameImages.tutorialBackgroundBMP.Width + 15, offsetY + 50, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		


		centerFormat.Alignment = StringAlignment.Far;
		bufferG.Graphics.DrawString("Click to close",
			new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
			new SolidBrush(Color.FromArgb(255, 255, 255, 0)),
			new Rectangle(offsetX + 20 + gameImages.tutorialBackgroundBMP.Width  + 15, offsetY + 360, gameImages.tutorialBackgroundBMP.Width - 30, 20),
			centerFormat);		
	  }



	  /// <summary>
	  /// Draws the options backdrop at the fixed point (239, 200). The title is centred over a
	  /// width taken from the tutorial background, not the options image. The close prompt is
	  /// right-aligned in a 100-pixel box, 215 pixels in and 90 pixels down.
	  /// </summary>
	  public void DrawOptions(){

		int offsetX = 239;
		int offsetY = 200;
		StringFormat centerFormat = new StringFormat();
		centerFormat.Alignment = StringAlignment.Center;
		bufferG.Graphics.PageUnit = GraphicsUnit.Pixel;

		centerFormat.SetTabStops(0, new float[] {25});
		
		bufferG.Graphics.DrawImageUnscaled(gameImages.optionsScreenBMP, offsetX, offsetY);
		
		Font titleFont = new Font("arial", 20, FontStyle.Bold, GraphicsUnit.Pixel);
		SolidBrush helpTitleBrush = new SolidBrush(Color.Yellow);

		bufferG.Graphics.DrawString("Options",
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);		

		centerFormat.Alignment = StringAlignment.Far;
		bufferG.Graphics.DrawString("Click to close",
			new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
			new SolidBrush(Color.FromArgb(255, 255, 255, 0)),
			new Rectangle(offsetX + 215, offsetY + 90, 100, 20),
			centerFormat);		

	  }

	  /// <summary>
	  /// Identical in layout to DrawOptions apart from the title text.
	  /// </summary>
	  public void DrawLogin(){

		int offsetX = 239;
		int offsetY = 200;
		StringFormat centerFormat = new StringFormat();
		centerFormat.Alignment = StringAlignment.Center;
		bufferG.Graphics.PageUnit = GraphicsUnit.Pixel;

		centerFormat.SetTabStops(0, new float[] {25});
		
		bufferG.Graphics.DrawImageUnscaled(gameImages.optionsScreenBMP, offsetX, offsetY);
		
		Font titleFont = new Font("arial", 20, FontStyle.Bold, GraphicsUnit.Pixel);
		SolidBrush helpTitleBrush = new SolidBrush(Color.Yellow);

		bufferG.Graphics.DrawString("Login",
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);		

		centerFormat.Alignment = StringAlignment.Far;
		bufferG.Graphics.DrawString("Click to close",
			new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
			new SolidBrush(Color.FromArgb(255, 255, 255, 0)),
			new Rectangle(offsetX + 215, offsetY + 90, 100, 20),
			centerFormat);		

	  }
          /// <summary>
          /// Uses the same two-panel layout as DrawPlayPhraseHelp, with setup text on the left and
          /// scoreboard text on the right.
          /// </summary>
          public void DrawInternetHelp(){
		int offsetX = (GameSetup.minimalWindowSizeX - (gameImages.tutorialBackgroundBMP.Width * 2 + 20)) / 2;
		int offsetY = 100;
		StringFormat centerFormat = new StringFormat();
		centerFormat.Alignment = StringAlignment.Center;
		bufferG.Graphics.PageUnit = GraphicsUnit.Pixel;

		centerFormat.SetTabStops(0, new float[] {25});
		
		bufferG.Graphics.DrawImageUnscaled(gameImages.tutorialBackgroundBMP, offsetX, offsetY);
		bufferG.Graphics.DrawImageUnscaled(gameImages.tutorialBackgroundBMP, offsetX + 20 + gameImages.tutorialBackgroundBMP.Width, offsetY);

		Font titleFont = new Font("arial", 20, FontStyle.Bold, GraphicsUnit.Pixel);
		SolidBrush helpTitleBrush = new SolidBrush(Color.Yellow);

		bufferG.Graphics.DrawString("Internet Setup",
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);		
		bufferG.Graphics.DrawString("Internet Scoreboards",
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX + gameImages.tutorialBackgroundBMP.Width + 25, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);
	
		
		Font textFont = new Font("arial", 16, FontStyle.Bold, GraphicsUnit.Pixel );
		SolidBrush foregroundBrush = new SolidBrush(Color.White);
		string str = "52-Pickup supports Internet score-\n"+
		             "boards so you can compete and try\n"+
		             "to out-score other players. You can\n"+
		             "even play their exact same cards by\n"+
		             "use of their play phrases.\n\n"+
		             "Internet play is turned off by default.\n"+
		             "You need to create a new user then\n"+
		             "your scores can be sent to the\n"+
		             "Internet scoreboards.\n\n"+
		             "You can also have multiple users\n"+
		             "setup on the same computer and\n"+
		             "choose between them for your\n"+
		             "scoring.\n";

		centerFormat.Alignment = StringAlignment.Near;
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 15, offsetY + 50, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		

		str =
		    "Your scores are sent to the Internet\n"+
		    "to be compared with the Internet\n"+
		    "scoreboards. If you make the top\n"+
		    "100 you will be receive a ranking.\n\n"+
		    "When you want to view the Internet\n"+
		    "scoreboards, your browser will open\n"+
		    "appropriately.\n\n"+
		    "Unless you check \"Access Internet\n"+
		    "automatically\", you'll be prompted\n"+
		    "each time the games want to connect\n"+
		    "to the Internet. If you let the game\n"+
		    "automatically connect to the Internet\n"+
		    "then it will provide the Internet\n"+
		    "highscore in the game.\n";

		centerFormat.Alignment = StringAlignment.Near;
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 20 + gameImages.tutorialBackgroundBMP.Width + 15, offsetY + 50, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		


		centerFormat.Alignment = StringAlignment.Far;
		bufferG.Graphics.DrawString("Click to close",
			new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
			new SolidBrush(Color.FromArgb(255, 255, 255, 0)),
			new Rectangle(offsetX + 20 + gameImages.tutorialBackgroundBMP.Width  + 15, offsetY + 360, gameImages.tutorialBackgroundBMP.Width - 30, 20),
			centerFormat);		
	  }

	  /// <summary>
	  /// Draws a single panel centred on the minimal width, titled with Application.ProductName.
	  /// The distributor block is drawn only when both p_company and p_url are non-empty. It holds
	  /// a label, the company, p_url as a link, a closing line and a scoreboard link.
	  /// </summary>
	  public void DrawAbout(string p_company, string p_url){

		int offsetX = (GameSetup.minimalWindowSizeX - gameImages.tutorialBackgroundBMP.Width)/ 2;
		int offsetY = 100;
		StringFormat centerFormat = new StringFormat();
		centerFormat.Alignment = StringAlignment.Center;
		bufferG.Graphics.PageUnit = GraphicsUnit.Pixel;

		centerFormat.SetTabStops(0, new float[] {25});
		
		// White is filled under the background image first, so any transparent parts of the image
		// show white in this dialog.
		bufferG.Graphics.FillRectangle(Brushes.White, new Rectangle(offsetX, offsetY, gameImages.tutorialBackgroundBMP.Width, gameImages.tutorialBackgroundBMP.Height));
		bufferG.Graphics.DrawImageUnscaled(gameImages.tutorialBackgroundBMP, offsetX, offsetY);

		Font titleFont = new Font("arial", 20, FontStyle.Bold, GraphicsUnit.Pixel);
		SolidBrush helpTitleBrush = new SolidBrush(Color.Yellow);
		Font link = new Font("arial", 12, FontStyle.Bold | FontStyle.Underline, 
		                             GraphicsUnit.Pixel);

		bufferG.Graphics.DrawString(Application.ProductName,
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);		
	
		
		
		Font textFont = new Font("arial", 16, FontStyle.Bold, GraphicsUnit.Pixel );
		SolidBrush foregroundBrush = new SolidBrush(Color.White);
		string str = "Copyright © 1992-2009, ValviRen Inc.";

		centerFormat.Alignment = StringAlignment.Near;
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 10, offsetY + 60, gameImages.tutorialBackgroundBMP.Width - 20, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
        str = "http://DravaVan.example/52Pickup/";
        // Links are drawn in the underlined 12-pixel font into fixed coors rectangles, independent
        // of offsetX.
        bufferG.Graphics.DrawString(str, link, Brushes.Yellow, coors.aboutLinkMine, centerFormat);

		if(p_company != "" && p_url != ""){
        str = "Your game is distributed by:\n";
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 15, offsetY + 140, 
			              gameImages.tutorialBackgroundBMP.Width - 30, 
			              gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		
		
		
		// The company name is centred; the alignment returns to near for the text that follows.
		centerFormat.Alignment = StringAlignment.Center;
		bufferG.Graphics.DrawString(p_company,
			textFont,
			Brushes.Yellow,
			new Rectangle(offsetX + 15, offsetY + 165, 
			              gameImages.tutorialBackgroundBMP.Width - 30, 
			              gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
        bufferG.Graphics.DrawString(p_url, 
          link, Brushes.Yellow, coors.aboutLinkSponsor, centerFormat);
		centerFormat.Alignment = StringAlignment.Near;

		str = "in exchange for free banner ads\n"+
		      "on the internet score boards";
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 15, offsetY + 215, 
			              gameImages.tutorialBackgroundBMP.Width - 30, 
			              gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
        str = "http://DravaVan.example/52Pickup/highs";
        bufferG.Graphics.DrawString(str, link, Brushes.Yellow, coors.aboutLinkScores, centerFormat);
		}
     
		centerFormat.Alignment = StringAlignment.Far;
		bufferG.Graphics.DrawString("Click to close",
			new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
			new SolidBrush(Color.FromArgb(255, 255, 255, 0)),
			new Rectangle(offsetX + 15, offsetY + 360, gameImages.tutorialBackgroundBMP.Width - 30, 20),
			centerFormat);		

	  }

	  /// <summary>
	  /// Draws a single centred panel like DrawAbout, with a white fill under the image. The two
	  /// body texts are placed at absolute y 225 and 304 rather than relative to offsetY.
	  /// </summary>
	  public void DrawFirstTimeScreen(){

		int offsetX = (GameSetup.minimalWindowSizeX - gameImages.tutorialBackgroundBMP.Width)/ 2;
		int offsetY = 100;
		StringFormat centerFormat = new StringFormat();
		centerFormat.Alignment = StringAlignment.Center;
		bufferG.Graphics.PageUnit = GraphicsUnit.Pixel;

		centerFormat.SetTabStops(0, new float[] {25});
		
		bufferG.Graphics.FillRectangle(Brushes.White, new Rectangle(offsetX, offsetY, gameImages.tutorialBackgroundBMP.Width, gameImages.tutorialBackgroundBMP.Height));
		bufferG.Graphics.DrawImageUnscaled(gameImages.tutorialBackgroundBMP, offsetX, offsetY);

		Font titleFont = new Font("arial", 20, FontStyle.Bold, GraphicsUnit.Pixel);
		SolidBrush helpTitleBrush = new SolidBrush(Color.Yellow);

		bufferG.Graphics.DrawString("Getting Started...",
			titleFont,
			helpTitleBrush,
			new Rectangle(offsetX, offsetY+15, gameImages.tutorialBackgroundBMP.Width, 25),
			centerFormat);		
	
		
		
		Font textFont = new Font("arial", 16, FontStyle.Bold, GraphicsUnit.Pixel );
		SolidBrush foregroundBrush = new SolidBrush(Color.White);
		string str = "Create an internet player...";

		centerFormat.Alignment = StringAlignment.Near;
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 15, 225, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		
		
        str = "* Be sure to read the help about\n  play phrases and internet play";
		bufferG.Graphics.DrawString(str,
			textFont,
			foregroundBrush,
			new Rectangle(offsetX + 15,  304, gameImages.tutorialBackgroundBMP.Width - 30, gameImages.tutorialBackgroundBMP.Height - 45),
			centerFormat);		


     
		centerFormat.Alignment = StringAlignment.Far;
		bufferG.Graphics.DrawString("Click to close",
			new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel),
			new SolidBrush(Color.FromArgb(255, 255, 255, 0)),
			new Rectangle(offsetX + 15, offsetY + 360, gameImages.tutorialBackgroundBMP.Width - 30, 20),
			centerFormat);		

	  }



	  /// <summary>
	  /// When p_whiHighlight is 6 or 7, draws the yes or no button at half opacity using a colour
	  /// matrix that scales alpha by 0.5. A value of 0 skips building the matrix, and other values
	  /// build it but draw nothing. The label and the button for the current playNet setting are
	  /// then drawn at full opacity, covering the faint copy when the highlighted button is the one
	  /// already selected.
	  /// </summary>
	  public void DrawMainMenu(int p_whiHighlight){
	    
	    if(p_whiHighlight != 0){
  		  float[][] matrixItems = { new float[] {1, 0, 0, 0, 0},  
						            new float[] {0, 1, 0, 0, 0},  
						            new float[] {0, 0, 1, 0, 0},
						            new float[] {0, 0, 0, .5f, 0}, 
						            new float[] {0, 0, 0, 0, 1}};

		  ColorMatrix newColorMatrix = new ColorMatrix(matrixItems);

		  ImageAttributes imageAttributes = new ImageAttributes();
		  imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);



        switch(p_whiHighlight){
          case 6:
            bufferG.Graphics.DrawImage(gameImages.yesCheckBMP, new Rectangle(467, 510, 99, 63), 0, 0, 99, 63, GraphicsUnit.Pixel, imageAttributes);
            break;
          case 7:
            bufferG.Graphics.DrawImage(gameImages.noXBMP, new Rectangle(559, 510, 99, 63), 0, 0, 99, 63, GraphicsUnit.Pixel, imageAttributes);
            break;
          default:
            break;
          }
        }
        bufferG.Graphics.DrawImageUnscaled(gameImages.playInternetBMP, 196, 525);

		if(GameStatus.playNet){
			bufferG.Graphics.DrawImageUnscaled(gameImages.yesCheckBMP, 467, 510);
		}else{
			bufferG.Graphics.DrawImageUnscaled(gameImages.noXBMP, 559, 510);
		}
	  }
	  
	  /// <summary>
	  /// Walks the manager's drawers and draws only the one that is the Opened drawer, compared by
	  /// reference; if none matches, nothing is drawn.
	  /// </summary>
	  public void DrawButtonDrawer(ButtonDrawerManager p_bdm){
	    IEnumerator it = p_bdm.GetEnumerator();
        while (it.MoveNext()) {
          if(it.Current == p_bdm.Opened){
			((ButtonDrawer)it.Current).Draw(bufferG.Graphics);	    
          }
        }
	  }

	  /// <summary>
	  /// Draws the given drawer directly, whether or not it is the opened one.
	  /// </summary>
	  public void DrawButtonDrawer(ButtonDrawer p_bd){
		p_bd.Draw(bufferG.Graphics);	    
	  }

	  /// <summary>
	  /// Draws the phrase in the label font at coors.playPhrase with default alignment.
	  /// </summary>
	  public void DrawPlayPhrase(string p_str){
		bufferG.Graphics.DrawString(p_str, 
					  labelFont, 
					  new SolidBrush(Color.White), 
					  coors.playPhrase);
	  }

	  /// <summary>
	  /// Copies the overlap image, minus its bottom 20 rows, into a strip starting 100 pixels above
	  /// the client bottom. The strip is stretched to the client width at unchanged height.
	  /// </summary>
	  public void DrawHillCardOverlap(){
		bufferG.Graphics.DrawImage(
							gameImages.bottomHillOverlapBMP,  
							new Rectangle(
							  0, 
							  form.ClientSize.Height - 100, 
							  form.ClientSize.Width, 
							  gameImages.bottomHillOverlapBMP.Height - 20),
							new Rectangle(
							  0, 
							  0, 
							  gameImages.bottomHillOverlapBMP.Width, 
							  gameImages.bottomHillOverlapBMP.Height - 20), 
							  GraphicsUnit.Pixel);
	  }

	  /// <summary>
	  /// Centres the game-over text both horizontally and vertically in the whole client rectangle,
	  /// so multi-line messages stay centred too.
	  /// </summary>
	  public void DrawGameOverMessage(){
      	  Font fontStyle = new Font("Comic Sans MS", 22, FontStyle.Bold, GraphicsUnit.Pixel);
      	  SolidBrush brushStyle = new SolidBrush(Color.White);

      	  StringFormat sf = new StringFormat();
      	  sf.Alignment = StringAlignment.Center;
      	  sf.LineAlignment = StringAlignment.Center;
          bufferG.Graphics.DrawString(GameStatus.gameOverMessage, fontStyle, brushStyle, form.ClientRectangle, sf);
	  }
	}
}
