/*
 * Makes HTTP GET requests against a configured server root. It returns the response body as text,
 * or a tab-separated string starting with failure and 0 when the request fails. After any failure,
 * a shared timestamp blocks new attempts for one minute, and calls in that window return at once
 * without touching the network. Query parameters are joined, scrambled with SimpleEncryption and
 * sent as one keywords value. Failures also queue a short message on
 * GameStatus.internetResultsQueue.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Collections;

namespace _52Pickup
{
	public static class InternetConnection
	{
		// ---------------------------------------------------
		static InternetConnection()
		{
			// A static constructor runs once, so the root address is fixed for the life of the
			// process.
			m_strROOTADDRESS = Properties.Settings.Default.ServerRoot;
		}
		// ---------------------------------------------------
		public static string CallFile( string p_strFile, Hashtable p_htParameters )
		{
			// Check if should skip the attempt and write a memory entry
			lock( objLock )
			{
				// A zero tick count means no pending back-off. Otherwise calls before the stored
				// time are refused, and once that time passes the mark is cleared before the
				// request is tried.
				if( timeToNextAttempt.Ticks != 0 )
				{
					if( DateTime.Now.Ticks < timeToNextAttempt.Ticks )
					{
						return "failure\t0\tWaiting out retry attempt";
					}
				}
				timeToNextAttempt = new DateTime(0);
			}

			string strURLToCall = BuildFileGetString( p_strFile, p_htParameters );

			string strResult = "";
            WebResponse response = null;
            Stream stream = null;
			try
			{
				WebRequest req = WebRequest.Create( strURLToCall );
				// The timeout is in milliseconds, so ten seconds. A timeout arrives as a
				// WebException with Timeout status and is handled below.
				req.Timeout = 10000;
				response = req.GetResponse();
				stream = response.GetResponseStream();
				System.Text.Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
				StreamReader stream_reader = new StreamReader(stream, encode);
				char[] c_array = new char[256];

				// Reads in chunks of up to 256 characters, decoded as UTF-8, until Read returns 0
				// at the end of the stream.
				int count = stream_reader.Read(c_array, 0, 256);
				while( count > 0 )
				{
					string str = new String(c_array, 0, count);
					strResult += str;
					count = stream_reader.Read(c_array, 0, 256);
				}

				stream_reader.Close();
				response.Close();

			}
			catch( WebException execption )
			{
	            if ( execption.Status == WebExceptionStatus.Timeout ) 
	            {
	                strResult = "failure\t0\tConnection timed out";
					GameStatus.internetResultsQueue.Enqueue( "Connection time out");
				}
	            else
	            {
	                strResult = "failure\t0\t" + execption.ToString();
					GameStatus.internetResultsQueue.Enqueue( "Connection failure");
	            }
				lock( objLock )
				{
					// Both failure branches move the next allowed attempt one minute ahead, so the
					// lock-guarded check at the top refuses calls until then.
					timeToNextAttempt = DateTime.Now.AddMinutes( 1 );
				}
			}
			catch(Exception e )
			{
				strResult = "failure\t0\t" + e.ToString();
				GameStatus.internetResultsQueue.Enqueue( "Connection failure");
				lock( objLock )
				{
					timeToNextAttempt = DateTime.Now.AddMinutes( 1 );
				}
			}
			return strResult;
		}
		// ---------------------------------------------------
		static string BuildFileGetString( string p_strFile, Hashtable p_htParameters )
		{
			// With parameters, the URL becomes root/file?keywords= followed by the encoded string;
			// without parameters it is just root/file.
			string result = m_strROOTADDRESS + "/" + p_strFile;
			if( p_htParameters != null )
			{
				result += "?keywords=";
				string strKeys = "";

				// Build full keywords string
				foreach (DictionaryEntry entry in p_htParameters)
				{
					string entryKey = "";
					string entryValue = "";

					if( entry.Key != null )
					{
						entryKey = entry.Key.ToString();
						// Escaping & and = keeps the joined key=value&... text splittable, for
						// example a value x=y is sent as x%3dy.
						entryKey = entryKey.Replace("&", "%26");
						entryKey = entryKey.Replace("=", "%3d");
					}
					if( entry.Value != null )
					{
						entryValue = entry.Value.ToString();
						entryValue = entryValue.Replace("&", "%26");
						entryValue = entryValue.Replace("=", "%3d");
					}
					strKeys = strKeys + entryKey + "=" + entryValue + "&";
				}
				// Drops the separator after the last pair. Hashtable enumeration order is
				// unspecified, so the order of pairs can vary between calls.
				strKeys = strKeys.TrimEnd(new char[] { '&' } );

				// Encrypt the whole string
				SimpleEncryption qs = new SimpleEncryption( "ENCRYPTION_KEY_PLACEHOLDER" );
				string encryptedString = qs.Encrypt( strKeys );

				// Fix + as it has special meaning in links
				encryptedString = encryptedString.Replace("+", "%2b");
				encryptedString = encryptedString.Replace("/", "%2f");
				encryptedString = encryptedString.Replace("=", "%3d");

				result += encryptedString;
			}

			return result;
		}
		// ---------------------------------------------------
		static string	m_strROOTADDRESS;
			// The timeToNextAttempt is to throttle attempts that fail
		static DateTime timeToNextAttempt = new DateTime(0);
		static object objLock = new object();
	}
}
