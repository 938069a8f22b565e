/*
 * Reversibly scrambles ASCII text by adding a repeating key byte to each text byte and
 * Base64-encoding the result. Decrypt undoes this by Base64-decoding and subtracting the same key
 * bytes.
 */
using System;
using System.Text;

namespace _52Pickup
{
	public class SimpleEncryption
	{
		// ------------------------------------------------------------------
		public SimpleEncryption( string p_strKey )
		{
			m_strKey = p_strKey;
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			// Characters outside ASCII become ? bytes in both the key and the text, so such text
			// does not decrypt back to the original.
			m_byteKey = encoding.GetBytes(m_strKey);
		}
		// ------------------------------------------------------------------
		public string Encrypt( string p_str )
		{
			string resultString = "";
			byte[] rgStringBytes, rgEncoded;
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			rgStringBytes = encoding.GetBytes( p_str);
			rgEncoded = new byte[rgStringBytes.Length];				

			for(int i = 0; i < rgStringBytes.Length; ++i )
			{
				// The byte cast wraps modulo 256. For example, 122 plus a key byte of 200 gives
				// 66, and Decrypt's subtraction wraps it back to 122.
				rgEncoded[i] = (byte)(rgStringBytes[i] + m_byteKey[i % (m_byteKey.Length)]);
			}
			
			resultString = Convert.ToBase64String(rgEncoded);
			return resultString;
		}
		// ------------------------------------------------------------------
		public string Decrypt( string p_str )
		{
			string resultString = "";
			byte[] rgStringBytes, rgDecoded;
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			// Input that is not valid Base64 makes FromBase64String throw a FormatException.
			rgStringBytes = Convert.FromBase64String(p_str);
			rgDecoded = new byte[rgStringBytes.Length];

			for(int i = 0; i < rgStringBytes.Length; ++i )
			{
				rgDecoded[i] = (byte)(rgStringBytes[i] - m_byteKey[i % (m_byteKey.Length)]);
			}

			resultString = encoding.GetString( rgDecoded );

			return resultString;
		}
		// ------------------------------------------------------------------


		// ------------------------------------------------------------------
		private string	m_strKey;
		private byte[]	m_byteKey;
		// ------------------------------------------------------------------
	}
}
