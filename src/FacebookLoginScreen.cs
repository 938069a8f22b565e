using System;
using System.Drawing;
using System.Windows.Forms;

namespace _52Pickup
{
	/// <summary>
	/// Shows the social network's login address as a link that opens it in the browser, and a
	/// button to go on once the player has logged in there.
	/// </summary>
	public class FacebookLoginScreen : Form
	{
		private LinkLabel m_link;
		private Button m_continue;

		public FacebookLoginScreen(string p_url)
		{
			Text = "Log In";
			ClientSize = new Size(420, 130);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;

			Label label = new Label();
			label.Text = "Log in on this page, then press Continue:";
			label.SetBounds(10, 10, 400, 20);

			m_link = new LinkLabel();
			m_link.Text = p_url;
			m_link.SetBounds(10, 35, 400, 40);
			m_link.LinkClicked += delegate(object p_sender, LinkLabelLinkClickedEventArgs p_e)
			{
				MainScreen.OpenBrowser(p_url);
			};

			m_continue = new Button();
			m_continue.Text = "Continue";
			m_continue.SetBounds(320, 90, 90, 28);
			m_continue.DialogResult = DialogResult.OK;
			AcceptButton = m_continue;

			Controls.Add(label);
			Controls.Add(m_link);
			Controls.Add(m_continue);
		}
	}
}
