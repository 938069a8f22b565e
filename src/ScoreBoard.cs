using System;
using System.IO;
using System.Xml;
using System.Collections;

namespace _52Pickup
{
	/// <summary>
	/// Holds one named board from the XML file as MaxRank hashtables, where row index equals the
	/// rank's position attribute minus one.
	/// </summary>
	public class ScoreBoard
	{
		#region Member variables

		// r2.1
		private int m_iMaxRanking = 100;
		private const bool KEEPALIVE = true;
		private const bool LETDIE = false;

		private string m_strFileName;		//posicion en que debe encontrar los highscores
		private string m_strCurrentBoard;		//Board que estoy usando ahora mismo
		private Hashtable[] m_htBoardList;	//almacena la lista que he leido del fichero
		private int m_iSelectionIndex;		//la posiciï¿½ en el ranking de este personaje
		private int m_iNumScores;		//el numero de usuario en la lista
		private bool m_bLive;				//variable que muestra si el fichero se encuentra relleno de scores, o no

		private FileStream m_fsXML;
		private XmlDocument m_xmlDoc;		// give scope to root xml node

		#endregion

		#region Accessor functions (AKA getters and setters)

		public bool live
		{
			get
			{
				return m_bLive;
			}
		}

		/*
		 * Now		if you have a board name variable but haven't loaded
		 *				the board, you couldn't just do myBoard.GetBoard();
		 *				because then it might load a different board than
		 *				you wanted
		 * With r2.0	You cannot set the board to check for new scores
		 *				on, only the one that was loaded into the existing
		 *				board
		 */
		public String board
		{
			get
			{
				return m_strCurrentBoard;
			}
			set
			{
				m_strCurrentBoard = value;  // changed 05.06 to make more sense code wise (previous value, 2.1 processing with new board)
				// Setting the board reloads at once, replacing the rows of the previous board.
				LoadBoard();
			}
		}

		public int MaxRank	// setter for that rank range variable
		{
			get
			{
				return m_iMaxRanking;
			}
			set
			{
				// The rows follow the new size; rows already read are kept.
				Array.Resize(ref m_htBoardList, value);
				for (int i = m_iMaxRanking; i < value; i++)
					m_htBoardList[i] = new Hashtable(ScoreBoardColumns.size);
				m_iMaxRanking = value;
			}
		}

		public int selectedIndex
		{
			get
			{
				return m_iSelectionIndex;
			}
		}

		public int numScores
		{
			get
			{
				return m_iNumScores;
			}
		}

		public Hashtable[] boardRows
		{
			get
			{
				return m_htBoardList;
			}
		}

		#endregion

		#region Public functions
		/**
		 * p_strFileName is the file to open
		 * The file will be created if it doesn't exist
		 *
		 * When opening a scoreboard object, only the
		 * file name is required, but the entire board is
		 * not loaded into the object.  You must explicitly
		 * call LoadBoard() and set the board name with
		 * m_strCurrentBoard = name;
		 */
		public ScoreBoard(string p_strFileName)
		{
			Init(p_strFileName);
		}

		public ScoreBoard(string p_strFileName, string p_strBoard)
		{
			Init(p_strFileName);
			m_strCurrentBoard = p_strBoard;
		}

		/*
		 * LoadBoard()
		 * loads the members with the scores from the file
		 * if the board doesn't exist, it is created
		 */
		public bool LoadBoard()
		{
			bool ret=true;
			if (LoadBoard(LETDIE)==null) ret=false;
			return ret;
		}

		/*
		 * LoadBoard( bool p_bKeepAlive ) - for internal use
		 * only; b/c any makebetterboard function needs to
		 * use the board.
		 * Note that the file read stuff isn't protected,
		 * but it doesn't alter the file, so presumably it's OK
		 */
		public XmlDocument LoadBoard( bool p_bKeepAlive )
		{
			// Rows are cleared first, so a failed read leaves an empty table rather than the
			// previous board's rows.
			ClearHashBoard();

			try
			{
				m_fsXML = new FileStream(m_strFileName, FileMode.Open, FileAccess.Read);

				if (m_fsXML == null) return null;

				byte[] abyXML = new byte[ (int)m_fsXML.Length ];

				System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding( true );
				m_fsXML.Read( abyXML, 0, abyXML.Length );

				// An empty file is rewritten as an empty <scores/> document and the load counts as
				// failed.
				if (abyXML.Length==0)
				{
					m_fsXML.Close();
					MakeEmptyXMLScoreFile(m_strFileName);
					return null;
				}

				// see if we need an XmlDocument object
				if( m_xmlDoc == null )
					m_xmlDoc = new XmlDocument();
				m_xmlDoc.LoadXml(encoding.GetString(abyXML));

				// A board name with no match gives an empty list, so the table stays empty and
				// numScores becomes 0.
				XmlNodeList nl = m_xmlDoc.DocumentElement.SelectNodes("child::board[attribute::name='" + m_strCurrentBoard + "']/child::rank");
				System.Collections.IEnumerator en = nl.GetEnumerator();
				int currentIndex;
				int highest = 0;
				while(en.MoveNext())
				{
					XmlNode node;
					node = (XmlNode)en.Current;
					// Positions in the file are 1-based, so position="3" fills m_htBoardList[2].
					currentIndex = Convert.ToInt32(node.Attributes.GetNamedItem("position").Value) - 1;

					// don't overflow your hashtable buffer
					if (currentIndex >= MaxRank) break;

					m_htBoardList[currentIndex]["nickname"] = node["nickname"].InnerText;
					m_htBoardList[currentIndex]["location"] = node["location"].InnerText;
					m_htBoardList[currentIndex]["score"] = node["score"].InnerText;
					m_htBoardList[currentIndex]["seed"] = node["seed"].InnerText;
					m_htBoardList[currentIndex]["date"] = node["date"].InnerText;

					// The date holds DateTime ticks as text; an empty date gives an empty
					// datestring.
					if (node["date"].InnerText != "")
					{
						DateTime dt = new DateTime(Convert.ToInt64(node["date"].InnerText));
						m_htBoardList[currentIndex]["datestring"] = dt.ToString("MMM dd, yyyy");
					}
					else
					{
						m_htBoardList[currentIndex]["datestring"] = "";
					}

					// numScores is the highest position seen, not the node count; positions 1 and
					// 5 alone give 5.
					if( currentIndex + 1 > highest )
						highest = currentIndex + 1;
				}

				m_iNumScores = highest;
				m_fsXML.Close();
			}
			catch(Exception)
			{
				if (m_fsXML != null) m_fsXML.Close();
				return( null );
			}

			// KEEPALIVE keeps the parsed document for a following edit and save; LETDIE discards
			// it after the rows are filled.
			if( p_bKeepAlive )
			{
				m_bLive = true;
				return( m_xmlDoc );
			}
			else
			{
				m_bLive = false;
				m_xmlDoc = null;
				m_fsXML = null;
				return( null );
			}
		}

		public void Close()
		{
			m_bLive = false;
			m_fsXML = null;
		}

		private void ClearHashBoard()
		{
			foreach(Hashtable ht in m_htBoardList)
			{
				ht.Clear();
			}
		}
		#endregion

		#region Other functions
		//CheckScore
		//recive la puntuacion del jugador y le dice su ranking
		public virtual int CheckScore(int p_iScore)
		{
			int iRet = 0;
			int iNewScore = 0;

			// r2.1; changed to use the MaxRank field
			for( int i = 0; i < MaxRank; i++ )
			{
				try
				{
					if((string)m_htBoardList[i]["score"] == "")
					{
						iNewScore++;
					}
					else
						if(p_iScore > (Convert.ToInt32(m_htBoardList[i]["score"])) )
							iNewScore++;
				}
				catch (FormatException) { }
			}

			if( iNewScore > 0 )
				// r2.1 changed next for from MAX_RANKING + 1 - iNewScore
				iRet = MaxRank - iNewScore + 1;

			return( iRet );
		}

		//SaveNewScore
		//guarda la puntuacion del jugador en caso de estar en el top
		//p_astrScoreInfo tiene que tener: Nombre, Localizacion, puntos, seed, fecha
		//p_iRank from 1 to MaxRank

		public virtual bool SaveNewScore(string[] p_astrScoreInfo, int p_iRank)
		{
			bool bRet = true;

			// A rank outside 1..MaxRank is rejected before the file is touched.
			if( p_iRank < 1 || p_iRank > MaxRank )
				return false;

			// protected access because it will be changed
			if (LoadBoard(KEEPALIVE) == null)
				return false;

			XmlNode root = m_xmlDoc.DocumentElement;
			// The board element must exist before ranks can be renumbered or inserted under it.
			ConfirmOrCreateBoardNode(m_strCurrentBoard);

			XmlNode rank;
			/*
			 * load all the boxes from the last one to the one
			 * being replaced
			 * these are in descending order from the last one
			 * up (go up by reducing the value of rank)
			 */

			for ( int i = (MaxRank) ; i >= p_iRank ; i-- )
			{
				try
				{
					rank = root.SelectSingleNode("child::board[@name='" + m_strCurrentBoard + "']/rank[@position='" + i + "']");
					if (rank ==  null) continue;

					rank.Attributes.GetNamedItem("position").Value = Convert.ToString(i + 1);
				}
				catch (NullReferenceException)
				{
					// if we fall out of range, exit gracefully
					break;
				}
			}

			// delete the last child in the list, if it exists
			if (root.SelectSingleNode("child::board[@name='" + m_strCurrentBoard + "']/rank[@position='" + (MaxRank + 1) + "']") != null)
			{
				root.SelectSingleNode("child::board[@name='" + m_strCurrentBoard + "']").RemoveChild(root.SelectSingleNode("child::board[@name='" + m_strCurrentBoard + "']/rank[@position='" + (MaxRank + 1) + "']"));
			}

			XmlNode node;
			XmlAttribute attribute;

			// add a new element node ;nick;email;score n stuff
			// add a new element node
			node = m_xmlDoc.CreateNode(XmlNodeType.Element, "rank", "");
			attribute = m_xmlDoc.CreateAttribute("position");
			attribute.Value = Convert.ToString(p_iRank);
			node.Attributes.Append(attribute);

			XmlNode node1;

			node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "nickname", "");
			// p_astrScoreInfo needs at least five entries, in ScoreBoardColumns order.
			node1.InnerText = p_astrScoreInfo[ScoreBoardColumns.NAME];
			// InsertAfter with a null reference inserts at the start, so children are stored in
			// reverse order; reads look them up by name.
			node.InsertAfter(node1, null);

			node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "location", "");
			node1.InnerText = p_astrScoreInfo[ScoreBoardColumns.LOCATION];
			node.InsertAfter(node1, null);

			node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "score", "");
			node1.InnerText = p_astrScoreInfo[ScoreBoardColumns.SCORE];
			node.InsertAfter(node1, null);

			node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "seed", "");
			node1.InnerText = p_astrScoreInfo[ScoreBoardColumns.SEED];
			node.InsertAfter(node1, null);

			node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "date", "");
			node1.InnerText = p_astrScoreInfo[ScoreBoardColumns.DATENUMBER];
			node.InsertAfter(node1, null);

			//add the new node to the xmlDocument
			root.SelectSingleNode("child::board[@name='" + m_strCurrentBoard + "']").InsertAfter(node, null);

			//save the document
			m_xmlDoc.Save(m_strFileName);

			Close();

			// A full board lost its last rank, so it holds no more scores than before.
			if (m_iNumScores < MaxRank)
				m_iNumScores++;

			return bRet;
		}

		// 2005.06.04
		// private helper function
		private void ConfirmOrCreateBoardNode( string p_strBoard )
		{
			/*
			 * create a new board node if it doesn't exist yet
			 */
			XmlNode root = m_xmlDoc.DocumentElement;
			if (root.SelectSingleNode("child::board[@name='" + p_strBoard + "']") != null)
				return; // no need to create

			// otherwise, happily create a brand new board node in the correct
			// position for attributes

			XmlNode node = m_xmlDoc.CreateNode(XmlNodeType.Element, "board", "");
			XmlAttribute attribute = m_xmlDoc.CreateAttribute("name");
			attribute.Value = p_strBoard;
			node.Attributes.Append(attribute);

			// add it as the last node
			root.InsertBefore(node, null);
		}

		/// <summary>
		/// Blanks the five fields of every rank but keeps the rank nodes, so positions survive and
		/// CheckScore treats the rows as empty. The reload afterwards reads m_strCurrentBoard, not
		/// p_strBoard.
		/// </summary>
		public virtual bool ResetBoardScores( string p_strBoard )
		{
			bool bRet = true;

			// protected access because it will be changed
			if (LoadBoard(KEEPALIVE) == null)
				return false;

			XmlNode root = m_xmlDoc.DocumentElement;
			XmlNode node = root;

			for(int i = 1; i <= MaxRank; i++)
			{
				try
				{
					node = m_xmlDoc.SelectSingleNode("descendant::board[@name='" + p_strBoard + "']/rank[@position='" + i + "']");

					XmlNode node1;

					node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "nickname", "");
					node1.InnerText = "";
					if( node != null )
						node.ReplaceChild(node1, node.SelectSingleNode("nickname"));

					node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "location", "");
					node1.InnerText = "";
					if( node != null )
						node.ReplaceChild(node1, node.SelectSingleNode("location"));

					node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "score", "");
					node1.InnerText = "";
					if( node != null )
						node.ReplaceChild(node1, node.SelectSingleNode("score"));

					node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "seed", "");
					node1.InnerText = "";
					if( node != null )
						node.ReplaceChild(node1, node.SelectSingleNode("seed"));

					node1 = m_xmlDoc.CreateNode(XmlNodeType.Element, "date", "");
					node1.InnerText = "";
					if( node != null )
						node.ReplaceChild(node1, node.SelectSingleNode("date"));
				}
				catch (NullReferenceException)
				{
					// if we fall out of range, exit gracefully
					break;
				}
			}

			//save the document
			m_xmlDoc.Save(m_strFileName);
			Close();

			LoadBoard();

			return bRet;
		}

		private void Init(string p_strFileName)
		{
			// The row array is sized from m_iMaxRanking; each row is a hashtable with room for
			// five fields.
			m_htBoardList = new Hashtable[ m_iMaxRanking ];

			// A missing file is created as an empty document so later loads find a root element.
			if (!File.Exists(p_strFileName))
				MakeEmptyXMLScoreFile(p_strFileName);

			m_strFileName = p_strFileName;
			m_iSelectionIndex = 0;
			m_bLive = false;

			for(int i = 0; i < m_iMaxRanking; i++)
				m_htBoardList[i] = new Hashtable(ScoreBoardColumns.size);
		}

		private void MakeEmptyXMLScoreFile(string p_fname)
		{
			try
			{
				TextWriter twFileContents = new StreamWriter(p_fname);
				// Only the root is written; boards are added by ConfirmOrCreateBoardNode. Write
				// errors are swallowed, so a failure appears later as a failed load.
				twFileContents.WriteLine("<scores />\n");
				twFileContents.Close();
			}
			catch(Exception)
			{
				;
			}
		}

		/// <summary>
		/// Returns one "nickname&lt;TAB&gt;score" string per row; an empty row yields just the tab.
		/// </summary>
		public virtual string[] GetScoreList()
		{
			string[] strList = new string[m_iMaxRanking];
			System.Collections.IEnumerator en = m_htBoardList.GetEnumerator();

			int i = 0;
			while (en.MoveNext())
			{

				strList[i++] = (string)((Hashtable)(en.Current))["nickname"] + "\t" +
					Convert.ToString((((Hashtable)(en.Current))["score"]));
			}

			return strList;
		}

		public int GetHighScore()
		{
			int iRet = 0;

			try
			{
				// A missing score converts to 0; an empty string throws and also gives 0.
				iRet = Convert.ToInt32(m_htBoardList[0]["score"]);
			}
			catch (SystemException)
			{
				iRet = 0;
			}

			return iRet;
		}

		public string GetHighScorePlayer()
		{
			try
			{
				if (m_htBoardList.Length > 0)
				{
					return (string)(m_htBoardList[0]["nickname"]);
				}
				else
				{
					return null;
				}
			}
			catch (SystemException)
			{
				return null;
			}
		}

		public int GetLowScore()
		{
			int iRet = 0;

			try
			{
				// Reads the bottom row at index MaxRank - 1 and gives 0 when that row is empty.
				iRet = Convert.ToInt32(m_htBoardList[MaxRank - 1]["score"]);
			}
			catch (SystemException)
			{
				iRet = 0;
			}

			return iRet;
		}
		#endregion
	}
}
