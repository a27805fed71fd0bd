using System;
using System.Drawing;
using System.Windows.Forms;
using PrinoVex.Gadgets.Properties;

namespace PrinoVex.Gadgets
{
	/// <summary>
	/// A panel with a header (plus/minus image and title) over a content panel.
	/// A click on the plus/minus image collapses the panel to its header or expands it
	/// back to header + ContentPane_HEIGHT, a few pixels at a time (Animation_Rate).
	/// Hiding the image leaves the panel always open.
	/// </summary>
	public class CollapsablePanel : UserControl
	{
		#region Members

		private bool m_blExpanded = true;

		private int m_intAnimationRate = 0;

		private int m_intContentPaneHeight = 0;

		private Control m_objContentPane = null;

		private Timer m_objAnimationTimer;

		private Panel m_pnlHeader;

		public PictureBox pictureBox_plusMinusImage;

		public Label headerLabel;

		public Panel helpContentPanel;

		#endregion

		#region Properties

		/// <summary>
		/// Pixels the panel grows or shrinks at each animation step; 0 or less collapses/expands at once.
		/// </summary>
		public int Animation_Rate
		{
			get { return m_intAnimationRate; }
			set { m_intAnimationRate = value; }
		}

		/// <summary>
		/// Control shown in the content panel (null: the caller fills helpContentPanel itself).
		/// </summary>
		public Control ContentPane
		{
			get { return m_objContentPane; }
			set
			{
				m_objContentPane = value;
				if (m_objContentPane != null)
				{
					m_objContentPane.Dock = DockStyle.Fill;
					helpContentPanel.Controls.Add(m_objContentPane);
				}
			}
		}

		/// <summary>
		/// Title shown in the header.
		/// </summary>
		public string HeaderLabel
		{
			get { return headerLabel.Text; }
			set { headerLabel.Text = value; }
		}

		/// <summary>
		/// Height of the content panel when the panel is expanded.
		/// </summary>
		public int ContentPane_HEIGHT
		{
			get { return m_intContentPaneHeight; }
			set
			{
				m_intContentPaneHeight = value;
				// Setting the height resizes at once without animation, to header plus content
				// when expanded.
				this.Height = TargetHeight;
			}
		}

		private int TargetHeight
		{
			// When collapsed, only the header shows.
			get { return m_blExpanded ? m_pnlHeader.Height + m_intContentPaneHeight : m_pnlHeader.Height; }
		}

		#endregion

		public CollapsablePanel()
		{
			InitializeComponent();
		}

		#region Events

		private void pictureBox_plusMinusImage_Click(object sender, EventArgs e)
		{
			m_blExpanded = !m_blExpanded;
			// A click during an animation only flips the target, so the running timer turns back
			// toward the new height.
			pictureBox_plusMinusImage.Image = m_blExpanded ? Resources.minus : Resources.plus;
			if (m_intAnimationRate <= 0)
			{
				this.Height = TargetHeight;
				return;
			}
			m_objAnimationTimer.Start();
		}

		private void m_objAnimationTimer_Tick(object sender, EventArgs e)
		{
			int intOldHeight = this.Height;
			// Each step is capped at the distance left, so the height never overshoots. With rate
			// 7 and 10 px to go, the steps are 7 then 3.
			int intStep = Math.Min(m_intAnimationRate, Math.Abs(TargetHeight - intOldHeight));
			this.Height = (TargetHeight > intOldHeight) ? intOldHeight + intStep : intOldHeight - intStep;
			// stop when there, or when the parent's layout holds the height (e.g. DockStyle.Fill)
			if (this.Height == TargetHeight || this.Height == intOldHeight)
			{
				m_objAnimationTimer.Stop();
			}
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// The header height follows the font. Both children are re-centred, and the height is
			// re-applied because TargetHeight depends on the header.
			m_pnlHeader.Height = this.Font.Height + 10;
			pictureBox_plusMinusImage.Top = (m_pnlHeader.Height - pictureBox_plusMinusImage.Height) / 2;
			headerLabel.Top = (m_pnlHeader.Height - headerLabel.Height) / 2;
			this.Height = TargetHeight;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The timer is not in a components container, so it is disposed here.
				m_objAnimationTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.m_pnlHeader = new Panel();
			this.pictureBox_plusMinusImage = new PictureBox();
			this.headerLabel = new Label();
			this.helpContentPanel = new Panel();
			this.m_objAnimationTimer = new Timer();
			this.m_pnlHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlHeader
			// 
			this.m_pnlHeader.BackColor = Color.LightSteelBlue;
			this.m_pnlHeader.Controls.Add(this.pictureBox_plusMinusImage);
			this.m_pnlHeader.Controls.Add(this.headerLabel);
			this.m_pnlHeader.Dock = DockStyle.Top;
			this.m_pnlHeader.Name = "m_pnlHeader";
			this.m_pnlHeader.Size = new Size(200, 24);
			// 
			// pictureBox_plusMinusImage
			// 
			this.pictureBox_plusMinusImage.Cursor = Cursors.Hand;
			this.pictureBox_plusMinusImage.Image = Resources.minus;
			this.pictureBox_plusMinusImage.Location = new Point(4, 4);
			this.pictureBox_plusMinusImage.Name = "pictureBox_plusMinusImage";
			this.pictureBox_plusMinusImage.Size = new Size(16, 16);
			this.pictureBox_plusMinusImage.Click += new EventHandler(this.pictureBox_plusMinusImage_Click);
			// 
			// headerLabel
			// 
			this.headerLabel.AutoSize = true;
			this.headerLabel.BackColor = Color.Transparent;
			this.headerLabel.ForeColor = Color.MidnightBlue;
			this.headerLabel.Location = new Point(24, 4);
			this.headerLabel.Name = "headerLabel";
			this.headerLabel.UseMnemonic = false;
			// 
			// helpContentPanel
			// 
			this.helpContentPanel.AutoScroll = true;
			this.helpContentPanel.BackColor = Color.White;
			this.helpContentPanel.Dock = DockStyle.Fill;
			this.helpContentPanel.Name = "helpContentPanel";
			// 
			// m_objAnimationTimer
			// 
			this.m_objAnimationTimer.Interval = 10;
			this.m_objAnimationTimer.Tick += new EventHandler(this.m_objAnimationTimer_Tick);
			// 
			// CollapsablePanel
			// 
			this.Controls.Add(this.helpContentPanel);
			this.Controls.Add(this.m_pnlHeader);
			this.Margin = new Padding(0);
			this.Name = "CollapsablePanel";
			this.Size = new Size(200, 124);
			this.m_pnlHeader.ResumeLayout(false);
			this.m_pnlHeader.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
