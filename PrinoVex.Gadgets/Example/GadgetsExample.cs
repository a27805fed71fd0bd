using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace PrinoVex.Gadgets.Example
{
	/// <summary>
	/// Example of the PrinoVex.Gadgets controls: a PagingControl on a mail list made here (left)
	/// and a CheatSheetHelp built from GadgetsHelp.xml beside the program (right).
	/// </summary>
	public class GadgetsExampleForm : Form
	{
		#region Members

		private static readonly string[] m_strSubjects = { "Invoice", "Meeting notes", "Travel plan", "Quarterly report", "Lunch" };

		private static readonly string[] m_strSenders = { "anna@example.com", "bob@example.com", "carla@example.com" };

		private CheatSheetHelp m_objHelp;

		#endregion

		public GadgetsExampleForm()
		{
			this.Text = "PrinoVex.Gadgets example";
			this.Size = new System.Drawing.Size(1100, 700);
			// 500 rows in pages of 50 gives 10 pages.
			PagingControl objPaging = new PagingControl(MakeMails(500), 50, "Inbox");
			objPaging.Dock = DockStyle.Fill;
			this.Controls.Add(objPaging);

			// the help control docks itself Fill: it gets a panel of its own on the right
			Panel pnlHelp = new Panel();
			pnlHelp.Dock = DockStyle.Right;
			pnlHelp.Width = 300;
			// Added after the Fill control, this panel is docked first and keeps its 300 px. The
			// grid takes the rest.
			this.Controls.Add(pnlHelp);
			m_objHelp = new CheatSheetHelp();
			m_objHelp.Dock = DockStyle.Fill;
			pnlHelp.Controls.Add(m_objHelp);
			this.Load += new EventHandler(this.GadgetsExampleForm_Load);
		}

		private void GadgetsExampleForm_Load(object sender, EventArgs e)
		{
			// the entries' heights are percentages of the control's height: load once it is laid out
			m_objHelp.ContentsXMLPath = Path.Combine(Application.StartupPath, "GadgetsHelp.xml");
		}

		/// <summary>
		/// Makes p_intCount rows of a mail folder: Subject, From, Received, Size.
		/// </summary>
		public static DataTable MakeMails(int p_intCount)
		{
			DataTable objTable = new DataTable("Mails");
			objTable.Columns.Add("Subject", typeof(string));
			objTable.Columns.Add("From", typeof(string));
			objTable.Columns.Add("Received", typeof(DateTime));
			objTable.Columns.Add("Size", typeof(int));
			for (int i = 0; i < p_intCount; i++)
			{
				// Subjects and senders cycle. Row i = 6 is "Meeting notes #7" from the first
				// sender, received six hours before row 0, with size 1024 + 37 * 6 = 1246.
				objTable.Rows.Add(m_strSubjects[i % m_strSubjects.Length] + " #" + (i + 1), m_strSenders[i % m_strSenders.Length], new DateTime(2018, 1, 31).AddHours(-i), 1024 + 37 * i);
			}
			return objTable;
		}

		/// <summary>
		/// WinForms and the WebBrowser control need a single-threaded apartment.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new GadgetsExampleForm());
		}
	}
}
