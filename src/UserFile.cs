using System;
using System.Xml;					   // parsing file
using System.Collections;

namespace _52Pickup
{
	#region User File

	// UserFile holds the users and their properties.
	// It reads from and writes to a file of users in XML format.
	public class UserFile
	{
		/// <summary>
		/// Keyed by nickname. Each value is a Hashtable of that user's string fields.
		/// </summary>
		Hashtable userHash = new Hashtable(16);

		public UserFile()
		{
		}
	
		public Hashtable UserHash
		{
			get { return userHash; }
		}

		// Checks that p_fname is a valid xml file of users. If it is valid, return a true
		// If not valid, return a false.
		public static bool HasUsers(string p_fname)
		{
			bool retval = false;
			
			// Load the saved xml file.
			XmlDocument xmlDoc = new XmlDocument();
			// No external DTDs or entities are fetched while loading. A missing or unparsable
			// file, or a root element with no child, gives false.
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.Load (p_fname);
				if(	(xmlDoc.DocumentElement   != null) &&
					(xmlDoc.DocumentElement.FirstChild   != null)    )
				{
					retval = true;
				}
			}
			catch (Exception)
			{
				retval = false;
			}
			return retval;
		}


		// Loads the xml file into the userHash. Returns false on error. If the file contains zero users, this is not an error
		public bool LoadUsers(string p_fname)
		{
			bool retval = true;

			// Load the saved xml file.
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			// Cleared before loading, so a failed load leaves only the users read before the
			// error.
			userHash.Clear(); // Remove whatever is in the present Hashtable

			try
			{
				xmlDoc.Load (p_fname);

				// Get a handle on the node <users>. And assign it to xmlNode. 
				// We are now traversing the tree.
				XmlNode xmlNode = xmlDoc.DocumentElement;
				
				// move to the first node in the list
				xmlNode = xmlNode.FirstChild; 

				// Every child of the root is treated as a user. A child without a nickname
				// attribute, or a non-element child such as a comment, throws and makes the load
				// return false.
				for ( ; xmlNode!= null; xmlNode = xmlNode.NextSibling)
				{
					// A repeated nickname makes the Add below throw, ending the load with false.
					Hashtable ht = new Hashtable(8);

					//Fill the hash
					// Read the attribute value.
					ht["nickname"] = xmlNode.Attributes["nickname"].Value;
					NodeToHash(ref ht, "yob", xmlNode);
					NodeToHash(ref ht, "gender", xmlNode);
					NodeToHash(ref ht, "location", xmlNode);
					NodeToHash(ref ht, "email", xmlNode);
					NodeToHash(ref ht, "get", xmlNode);
					NodeToHash(ref ht, "f", xmlNode);
					NodeToHash(ref ht, "rememberpw", xmlNode);
					NodeToHash(ref ht, "password", xmlNode);
					//General network game flags
					NodeToHash(ref ht, "fbuser", xmlNode, "false");
					NodeToHash(ref ht, "fbautologin", xmlNode, "false");
					NodeToHash(ref ht, "fbchallengecheckstartup", xmlNode, "false");

					//Add it to the master hash
					userHash.Add(xmlNode.Attributes["nickname"].Value, ht);
				}
			}
			catch (Exception )
			{
				retval = false;
			}
			return retval;
		}

		/// <summary>
		/// A missing element (null node) or blank text stores defaultValue. Adding a key already in
		/// ht throws, even from the catch block.
		/// </summary>
		private bool NodeToHash(ref Hashtable ht, string nodeName, XmlNode srcNode, string defaultValue)
		{
			bool retval = false;
			try
			{
				string strTemp = srcNode.SelectSingleNode(nodeName).InnerText.Trim();
				if(strTemp == "")
				{
					ht.Add(nodeName, defaultValue);
				}
				else
				{
					ht.Add(nodeName, strTemp);
				}
				retval = true;
			}
			catch (Exception )
			{
				ht.Add(nodeName, defaultValue);
				retval = false;
			}
			return retval;
		}
		private bool NodeToHash(ref Hashtable ht, string nodeName, XmlNode srcNode)
		{
			return NodeToHash(ref ht, nodeName, srcNode, "");
		}
	

		/// <summary>
		/// Order follows the Hashtable, neither sorted nor in file order.
		/// </summary>
		public string[] GetNickNames()
		{
			string[] retval = new string[UserHash.Count];
			UserHash.Keys.CopyTo(retval, 0);
			return retval;
		}

		public Hashtable GetUser(string p_strNickName)
		{
			return (Hashtable) (UserHash[p_strNickName]);
		}

		public void AddUser(Hashtable p_htNewUser)
		{
			// Throws if the nickname is already present or is null.
			userHash.Add(p_htNewUser["nickname"], p_htNewUser);

		}

		public void RemoveUser(string p_userName)
		{
			UserHash.Remove(p_userName);
		}

		public bool WriteUsers(string p_fname)
		{
			bool retval = false;
						
			XmlDocument xmldoc = new XmlDocument();
			
			// Create the top node
			XmlNode rootNode = xmldoc.CreateNode(XmlNodeType.Element,"users","");
			// Add the Hashtable to rootnode
			foreach(string strKey in userHash.Keys)
			{
				XmlNode e= xmldoc.CreateElement("user");
		
				XmlAttribute attr= xmldoc.CreateAttribute("nickname");

				// Written from the user's own "nickname" entry, not the hash key. The two must
				// agree, or a reload keys the user differently.
				attr.Value = (string) ((Hashtable)userHash[strKey])["nickname"];

				e.Attributes.Append(attr);

				// Add the elements
				XmlNode yobElement = xmldoc.CreateElement("yob");
				yobElement.InnerText = Convert.ToString(((Hashtable)userHash[strKey])["yob"]);
				e.AppendChild(yobElement);

				XmlNode genderElement = xmldoc.CreateElement("gender");
				genderElement.InnerText = Convert.ToString(((Hashtable)userHash[strKey])["gender"]);
				e.AppendChild(genderElement);
				
				XmlNode locElement = xmldoc.CreateElement("location");
				locElement.InnerText = (string) ((Hashtable)userHash[strKey])["location"];
				e.AppendChild(locElement);

				XmlNode emailElement = xmldoc.CreateElement("email");
				emailElement.InnerText = (string) ((Hashtable)userHash[strKey])["email"];
				e.AppendChild(emailElement);

				XmlNode getElement = xmldoc.CreateElement("get");
				getElement.InnerText = Convert.ToString(((Hashtable)userHash[strKey])["get"]);
				e.AppendChild(getElement);

				XmlNode fElement = xmldoc.CreateElement("f");
				fElement.InnerText = (string) ((Hashtable)userHash[strKey])["f"];
				e.AppendChild(fElement);

				XmlNode rememberPWElement = xmldoc.CreateElement("rememberpw");
				rememberPWElement.InnerText = Convert.ToString(((Hashtable)userHash[strKey])["rememberpw"]);
				e.AppendChild(rememberPWElement);

				XmlNode passwordElement = xmldoc.CreateElement("password");
				passwordElement.InnerText = Convert.ToString(((Hashtable)userHash[strKey])["password"]);
				e.AppendChild(passwordElement);
				
				XmlNode fbuserElement = xmldoc.CreateElement("fbuser");
				fbuserElement.InnerText = Convert.ToString(((Hashtable)userHash[strKey])["fbuser"]);
				e.AppendChild(fbuserElement);
				
				XmlNode fbautologinElement = xmldoc.CreateElement("fbautologin");
				fbautologinElement.InnerText = Convert.ToString(((Hashtable)userHash[strKey])["fbautologin"]);
				e.AppendChild(fbautologinElement);
				
				XmlNode fbchallengecheckstartupElement = xmldoc.CreateElement("fbchallengecheckstartup");
				fbchallengecheckstartupElement.InnerText = Convert.ToString(((Hashtable)userHash[strKey])["fbchallengecheckstartup"]);
				e.AppendChild(fbchallengecheckstartupElement);

				rootNode.AppendChild(e);
			}
			xmldoc.AppendChild(rootNode);
			// Overwrites the whole file with the users currently in memory.
			xmldoc.Save(p_fname);
			retval = true;

			return retval;
		}

		/*** This function is useful to get a value without getting into exceptions. Returns empty string if key not found.
		 */
		public string UserValue(string user, string key)
		{
			//Does user exist
			if(!userHash.ContainsKey(user))
			{
				return "";
			}
			

			//Does key exist
			if(!((Hashtable)userHash[user]).ContainsKey(key))
			{
				return "";
			}
			
			//Both exist, check value
			return (string) ((Hashtable)userHash[user])[key];

		}

	}
	#endregion
}
