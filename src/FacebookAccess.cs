/*
 * Wraps a set of server-side scripts that handle a Facebook login, session and social calls, using
 * one shared FacebookAccess instance that holds the current token, session and user state. Login
 * runs in a fixed order. GetToken obtains an auth token, and LoginScreenURL embeds it. The user
 * signs in through a modal dialog. GetSession then trades the token for a session key and secret,
 * and SetupUser uses that session to fetch the user's name. The other calls (feed, notification,
 * friends, user info, logout) reuse the stored session key and secret. Any of them can throw when
 * the response contains error_code.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using _52Pickup.Properties;
using Microsoft.Win32;


namespace _52Pickup
{
    /// <summary>
    /// Single shared connection to Facebook. It is reached only through GetInstance, and its fields
    /// persist between calls until Clear or a successful Logout.
    /// </summary>
    public class FacebookAccess : ISocialNetwork
    {



        /// <summary>
        /// Script names below are passed to InternetConnection.CallFile, while facebook_Login and
        /// the authorize URL are opened directly.
        /// </summary>
        public static readonly string facebook_API_KEY              = "YOUR_FACEBOOK_API_KEY";
        public static readonly string facebook_TokenScript          = "facebookToken.v.1.5.pl";
        public static readonly string facebook_SessionScript        = "facebookSession.v.1.5.pl";
        public static readonly string facebook_UserInfoScript       = "facebookUserGetInfo.v.1.5.pl";
        public static readonly string facebook_Login                = "http://www.facebook.com/login.php";
        public static readonly string facebook_ExpireSessionScript  = "facebookExpireSession.v.1.5.pl";
        public static readonly string facebook_SendFeedScript       = "facebookSendFeed.v.1.5.pl";
        public static readonly string facebook_GetFriendsScript     = "facebookGetFriends.v.1.5.pl";
        public static readonly string facebook_SendNotificationScript = "facebookSendNotification.v.1.5.pl";
        public static readonly string facebook_CheckScript          = "facebookCheck.v.1.5.pl";

        public static readonly string facebook_dbChallengeScript    = "facebookdbchallenge.v.1.5.pl";

        /// <summary>
        /// Sent as the v query parameter in both login and offline-access URLs.
        /// </summary>
        public static readonly string facebook_V = "1.0";

        private string authToken;
        private FacebookChallengeData challengeData;
        private string expires;
        private string facebookUserName;
        /// <summary>
        /// Holds the map from friend uid to name that the last GetFriends call produced.
        /// </summary>
        private Hashtable friends;
        private string gameNickname;
        /// <summary>
        /// Created lazily by GetInstance, and every caller shares it.
        /// </summary>
        private static FacebookAccess instance;
        private bool loggedIn;
        private string sessionKey;
        private string sessionSecret;
        private string id;

        public FacebookChallengeData ChallengeData
        {
            get { return challengeData; }
        }

        public string FacebookUserName
        {
            get { return facebookUserName; }
            set { facebookUserName = value; }
        }

        public string AuthToken
        {
            get { return authToken; }
            set { authToken = value; }
        }

        public string SessionSecret
        {
            get { return sessionSecret; }
            set { sessionSecret = value; }
        }

        public string SessionKey
        {
            get { return sessionKey; }
            set { sessionKey = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public Hashtable Friends
        {
            get { return friends; }
        }

        public string Expires
        {
            get { return expires; }
            set { expires = value; }
        }

        public bool LoggedIn
        {
            get { return loggedIn; }
        }

        public string GameNickname
        {
            get { return gameNickname; }
            set { gameNickname = value; }
        }

        public string Name
        {
            get { return "Facebook"; }
        }

        /// <summary>
        /// Private, so the only way to get an object is GetInstance. Clear sets every field to its
        /// empty default.
        /// </summary>
        private FacebookAccess()
        {
            Clear();
        }

        /// <summary>
        /// The instance is built on first call, and later calls return the same object with
        /// whatever session it holds.
        /// </summary>
        public static FacebookAccess GetInstance()
        {
            if (instance == null)
            {
                instance = new FacebookAccess();
            }
            return instance;
        }

        /// <summary>
        /// Any failure in the login sequence wipes all state before rethrowing, so a half-finished
        /// login leaves no token or session behind.
        /// </summary>
        public void Login(string p_gameNickname)
        {
            gameNickname = p_gameNickname;
            try
            {

                // The token must exist before LoginScreenURL, because the URL carries it.
                SetupLogin();
                string url = LoginScreenURL();
                FacebookLoginScreen fls = new FacebookLoginScreen(url);
                // Blocks until the dialog closes. The session is only requested afterwards, once
                // the user has had the chance to approve the token.
                fls.ShowDialog();
                // Fills SessionKey and SessionSecret. SetupUser depends on them for its user-info
                // call.
                Hashtable session = GetSession();
                SetupUser(gameNickname, (String) session["uid"]);
            }
            catch (Exception e)
            {
                Clear();
                throw e;
            }
        }

        /// <summary>
        /// GameNickname and Id are assigned before the network call. If that call throws, they stay
        /// set and loggedIn keeps its previous value.
        /// </summary>
        private void SetupUser(string gameUserName, string p_uid)
        {
            GameNickname = gameUserName;
            Id = p_uid;
            string[] uids = { p_uid };
            string[] fields = { "first_name", "last_name" };
            string userData = this.callGetUserInfo(uids, fields);
            Hashtable users = ParseUserXmlFirstNameLastName(userData);
            // Null if the response held no entry for this uid.
            FacebookUserName = (String)users[p_uid];
            // Set last, so it becomes true only after the name lookup succeeded.
            loggedIn = true;
        }

        /// <summary>
        /// Strings are reset to empty rather than null. ChallengeData and Friends get fresh
        /// objects, so anyone holding the old ones no longer sees changes made here.
        /// </summary>
        public void Clear()
        {
            authToken = "";
            challengeData = new FacebookChallengeData();
            expires = "";
            facebookUserName = "";
            friends = new Hashtable();
            gameNickname = "";
            sessionKey = "";
            sessionSecret = "";
            id = "";
            loggedIn = false;
        }

        public void SetupLogin()
        {
            AuthToken = GetToken();
        }


        /// <summary>
        /// Does nothing when not logged in.
        /// </summary>
        public void Logout()
        {
            if (loggedIn == false)
            {
                return;
            }

            Hashtable vars = new Hashtable();

            vars["session_key"] = SessionKey;
            vars["session_secret"] = SessionSecret;

            string response = InternetConnection.CallFile(facebook_ExpireSessionScript, vars);

            // A response with error_code 453 still counts as logged out, and state is cleared. Any
            // other error code throws and keeps the session.
            if (response.Contains("error_code") == true && response.Contains("\"error_code\":453")==false)
            {
                throw new Exception("Facebook error while trying to log out");
            }

            Clear();

        }

        /**
         * Sends a feed message to facebook containing the information passed in
         * the tokens HashTable. See the Flash side for the parameters used.
         **/
        public void SendFeed(int whiFeed, Hashtable tokens)
        {
            if (loggedIn == false)
            {
                return;
            }

            // Same table as the caller's, so the session key and secret are added into the
            // caller's tokens.
            Hashtable vars = tokens;

            vars["session_secret"] = SessionSecret;
            vars["session_key"] = SessionKey;

            string response = InternetConnection.CallFile(facebook_SendFeedScript, vars);

            // Error code 341 is tolerated silently, and any other error_code throws.
            if (response.Contains("error_code") == true && response.Contains("\"error_code\":341") == false)
            {
                throw new Exception("Facebook error occurred which sending feed");
            }

        }

        /**
         * Sends a challenge containing the information passed in
         * the tokens HashTable. Returns false if the server reports an error.
         **/
        public bool SendFacebookChallenge( String[] to_ids, Hashtable tokens)
        {
            bool retVal = true;

            // The tokens are posted as given, with no session fields added.
            Hashtable vars = tokens;

            
            string response = InternetConnection.CallFile(facebook_dbChallengeScript, vars);

            if (response.Contains("error_code") == true)
            {
                retVal = false;
            }

            return retVal;
        }

        public void SendNotification(String[] to_ids, Hashtable tokens)
        {
            Hashtable vars = tokens;

            vars["session_secret"] = SessionSecret;
            vars["session_key"] = SessionKey;
            vars["type"] = "user_to_user";
            // The ids are sent as one comma list, so {"12","34"} becomes "12,34".
            vars["uids"] = string.Join(",", to_ids);

            string response = InternetConnection.CallFile(facebook_SendNotificationScript, vars);

            // Only code 4 itself passes without an exception; a longer code such as 403 throws.
            if (response.Contains("error_code") == true && System.Text.RegularExpressions.Regex.IsMatch(response, "\"error_code\":4\\b") == false)
            {
                throw new Exception("Facebook error occurred which sending feed");
            }
        }

        public Hashtable GetFriends(string uid)
        {
            // Results are built in a local table that shares the field's name. The field is
            // replaced only after parsing finishes.
            Hashtable vars =  new Hashtable();
            Hashtable friends = new Hashtable();

            vars["uid"] = uid;
            vars["session_secret"] = SessionSecret;
            vars["session_key"] = SessionKey;

            string response = InternetConnection.CallFile(facebook_GetFriendsScript, vars);

            if (response.Contains("error_code") == true)
            {
                throw new Exception("Facebook error occurred while getting friends");
            }

            // Scans the raw text instead of using a JSON parser. For {"name":"Ann Lee","uid":42}
            // it skips 8 characters past "name": (including the opening quote) and takes Ann Lee
            // up to the next quote. It then skips the 6 characters of "uid": and takes 42 up to
            // the next }, so uid has to be the last field in each object.
            int pos = -1;
            while ((pos = response.IndexOf("\"name\":")) > -1)
            {
                response = response.Substring(pos + 8);
                string name = response.Substring(0, response.IndexOf("\""));

                pos = response.IndexOf("\"uid\":");
                response = response.Substring(pos + 6);
                string uid_num = response.Substring(0, response.IndexOf("}"));
                friends[uid_num] = name;
            }

            // A response with no "name": entries leaves an empty table here.
            this.friends = friends;

            return friends;
        }

        public string LoginScreenURL()
        {
            // Uses the singleton's token, which matches this object whenever it was obtained
            // through GetInstance.
            return facebook_Login + "?api_key=" + facebook_API_KEY + "&v=" + facebook_V + "&auth_token=" + FacebookAccess.GetInstance().AuthToken;
        }


        public bool GotOnlineAccess()
        {
            bool retVal = false;
            Hashtable vars = new Hashtable();
            vars["f"] = 1;
            vars["session_key"] = FacebookAccess.GetInstance().SessionKey;
            vars["session_secret"] = FacebookAccess.GetInstance().SessionSecret;
            vars["ext_perm"] = "offline_access";

            string response = InternetConnection.CallFile(facebook_CheckScript, vars);

            // Returns true only when the response contains the tab-separated sequence success, 0,
            // 1. Any other text, including error responses, gives false without throwing.
            if (response.Contains( "success\t0\t1") == true)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }

        public string OfflineAccessURL()
        {
            return "http://www.facebook.com/authorize.php?api_key=" + facebook_API_KEY + "&v=" + facebook_V + "&ext_perm=offline_access";
            
        }

        /// <summary>
        /// Restores a session the caller already holds, without the login dialog. It returns false
        /// instead of throwing when the user lookup fails, and the session key and secret stay set
        /// in that case.
        /// </summary>
        public bool SetSession(String p_gameUserName, String p_sessionKey, String p_uid, String p_sessionSecret)
        {
            bool retVal = true;
            SessionKey = p_sessionKey;
            SessionSecret = p_sessionSecret;
            // Expires is fixed at "0" because this path never receives an expiry from the server.
            Expires = "0";

            try
            {
                SetupUser(p_gameUserName, p_uid);
            }
            catch (Exception)
            {
                retVal = false;
            }
            return retVal;
        }

        public Hashtable GetSession()
        {
            Hashtable vars = new Hashtable();
            Hashtable perms = new Hashtable();

            vars["auth_token"] = AuthToken;

            string response = InternetConnection.CallFile(facebook_SessionScript, vars);

            if (response.Contains("error_code") == true)
            {
                throw new Exception("Facebook error occurred while getting session");
            }

            // Drops the first and last characters, which are the enclosing braces of the object.
            response = response.Substring(1, response.Length - 2);

            // Each comma-separated pair is split on colon, and surrounding quotes are stripped
            // from key and value. For example, {"session_key":"abc","uid":42,"secret":"xyz"}
            // yields session_key=abc, uid=42 and secret=xyz, all as strings. This is why Login can
            // cast uid to String.
            foreach (string element in response.Split( ',' ))
            {
                string[] keyvalue = element.Split(':');

                if (keyvalue[0].StartsWith("\""))
                {
                    keyvalue[0] = keyvalue[0].Substring(1, keyvalue[0].Length - 2);
                }
                if (keyvalue[1].StartsWith("\""))
                {
                    keyvalue[1] = keyvalue[1].Substring(1, keyvalue[1].Length - 2);
                }
                perms[keyvalue[0]] = keyvalue[1];
            }
            // Missing keys leave these properties null.
            SessionSecret = (String) perms["secret"];
            SessionKey = (String) perms["session_key"];
            Expires = (String) perms["expires"];
            return perms;
        }



        /**
         * users as an array of user ids
         * fields as an array of field names like "first_name", "last_name", "uid"
         **/
        public string callGetUserInfo(string[] users, string[] fields)
        {
            Hashtable vars = new Hashtable();

            vars["session_key"] = SessionKey;
            vars["session_secret"] = SessionSecret;
            // Both lists are sent comma-joined, so fields {"first_name","last_name"} becomes
            // "first_name,last_name".
            vars["users"] = String.Join(",", users);
            vars["fields"] = String.Join(",", fields);

            string response = InternetConnection.CallFile(facebook_UserInfoScript, vars);

            if (response.Contains("error_code") == true)
            {
                throw new Exception("Facebook error while getting user info");
            }

            return response;

        }


        /**
         * Parses the XML passed in and returns a hash of userid's and names
         **/
        public Hashtable ParseUserXmlFirstNameLastName(string xml)
        {
            Hashtable users = new Hashtable();
            // DTDs are ignored and the resolver is null, so no DTD or external resource is loaded
            // while parsing.
            XmlTextReader reader = new XmlTextReader(new StringReader(xml));
            reader.DtdProcessing = DtdProcessing.Ignore;
            reader.XmlResolver = null;

            // Moves to the first user element inside users_getInfo_response. The do loop then
            // walks each sibling user element.
            reader.ReadToFollowing("users_getInfo_response");
            reader.ReadToDescendant("user");

            do
            {
                // The subtree reader is limited to the current user element. Closing it at the end
                // of the iteration leaves the main reader ready for ReadToNextSibling.
                XmlReader subtree = reader.ReadSubtree();
                subtree.Skip();

                int cnt = 0;
                String first_name = "";
                String last_name = "";
                String uid = "";
                String node = "";
                // Remembers the most recent element name, so each text node is assigned to the
                // field it sits in.
                while (subtree.Read() && ++cnt > 0)
                {

                    switch (subtree.NodeType)
                    {
                        case XmlNodeType.Element:
                            node = subtree.Name;
                            break;
                        case XmlNodeType.Text:
                            if (node == "first_name") first_name = subtree.Value;
                            if (node == "last_name") last_name = subtree.Value;
                            if (node == "uid") uid = subtree.Value;
                            break;
                        case XmlNodeType.Attribute:
                            break;
                        case XmlNodeType.EndElement:
                            break;
                    }
                }
                // A user element with no uid text is left out of the result.
                if (uid != "")
                {
                    // The first and last name are joined with one space. For example, uid 7, Ann
                    // and Lee gives users["7"] = "Ann Lee".
                    users[uid] = first_name + " " + last_name;
                }
                subtree.Close();

            } while (reader.ReadToNextSibling("user"));


            return users;

        }


        private string GetToken()
        {
            Hashtable vars = new Hashtable();
            string response = InternetConnection.CallFile(facebook_TokenScript, vars);
            // The response is split on newlines and tabs with empty parts removed, so "abc123\n"
            // gives the token "abc123". A first field of exactly "error" throws instead.
            string[] responseSplit = response.Split(new char[] { '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            if (responseSplit[0] == "error")
            {
                throw new Exception("Facebook error occurred while getting token");
            }
            else
            {
                return responseSplit[0];
            }
        }





    }



}
