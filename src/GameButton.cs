/*
 * Supplies an MD5 hex-digest helper and the base image button. The button draws its bitmap
 * stretched into its rectangle, either as is or, in TRANS status, through a color matrix that
 * halves alpha.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace _52Pickup
{
	static class Utilities
	{
		public static string CreateMD5HexHash(string input )
		{
			System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
			// The input is encoded with the system default code page before hashing, so non-ASCII
			// text can hash differently between machines. Each byte becomes two lowercase hex
			// digits, giving 32 characters.
			byte[] hash = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(input));
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("x2"));
			}
			return sb.ToString();
		}		
	}

	/// <summary>
	/// Surprise.... A button
	/// </summary>
	public class GameButton
	{
		public enum STATUS
		{
			NORMAL = 0,
			TRANS,
		}
		protected Rectangle	location;
		private   STATUS	status;

		private Rectangle	sourceLocation;

		protected Bitmap		bmp;
		
		private ColorMatrix colorMatrix;
		private ImageAttributes imageAtt;
		/// <summary>
		/// This is the identity matrix except that alpha is scaled by 0.5, so TRANS draws the image
		/// at half opacity.
		/// </summary>
		private static float[][] matrixItems = { 
											   new float[] { 1, 0, 0, 0, 0},
											   new float[] { 0, 1, 0, 0, 0},
											   new float[] { 0, 0, 1, 0, 0},
											   new float[] { 0, 0, 0, 0.5f, 0},
											   new float[] { 0, 0, 0, 0, 1}};
		
		public GameButton( Rectangle p_location, Bitmap p_bmp )
		{
			location = p_location;
			bmp = p_bmp;
			status = STATUS.NORMAL;

			// Reads the bitmap's size here, so the bitmap must be non-null when the button is
			// built.
			sourceLocation = new Rectangle(0,0,p_bmp.Width, p_bmp.Height);
			colorMatrix = new ColorMatrix(matrixItems);
			imageAtt = new ImageAttributes();	
			imageAtt.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap );
		}
		//----------------------------------------------------------
		public STATUS Status
		{
			get { return status; }
			set { status = value; }
		}
		//----------------------------------------------------------
		public void Draw( Graphics p_g )
		{
			// Status only chooses the drawing path; the drawers set it just before each Draw call.
			switch( status )
			{
				case STATUS.NORMAL:
				{
					p_g.DrawImage( 
						bmp,                                             
						location );
				}
					break;
				case STATUS.TRANS:
				{
					p_g.DrawImage(
						bmp,
						location,
						0,
						0,
						bmp.Width,
						bmp.Height,
						GraphicsUnit.Pixel,
						imageAtt );      
				}
					break;
			}
		}
		//----------------------------------------------------------
	}
}
