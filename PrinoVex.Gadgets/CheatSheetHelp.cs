/*
 * Builds the same XML-driven help layout in a narrow two-row table. Help panels fill the top row,
 * about 65%, and the support panel fills the bottom row, about 35%. Only the ContentsXMLPath
 * setter loads content: it rebuilds the layout, adds the support panel, then makes one collapsible
 * browser panel per XML entry. UpdateHelpPanel changes the page inside the most recently added
 * help panel, so a load must come first.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Xml;
using System.Drawing.Design;


namespace PrinoVex.Gadgets
{
	public class CheatSheetHelp : UserControl
	{
		/// <summary>
		/// Set by each addNewPanel call to the newest panel; UpdateHelpPanel depends on it being
		/// non-null.
		/// </summary>
		CollapsablePanel helpPanel;
		CollapsablePanel supportPanel;
		private System.ComponentModel.IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel pnl_Help;
		private Panel pnl_support;

		public CheatSheetHelp()
		{
			InitializeComponent();

		}

		public string ContentsXMLPath
		{
			set
			{
				// Clearing and re-running InitializeComponent gives an empty table, so a second
				// assignment replaces the panels instead of adding more. This part is outside the
				// try, so its errors propagate to the caller.
				this.tableLayoutPanel1.Dispose();
				this.Controls.Clear();
				InitializeComponent();
				this.Dock = DockStyle.Fill;
				try
				{
					addSupportPanel();

					XmlDocument xmlDoc = new XmlDocument();
					// External DTDs and entities are not resolved. Load treats value as a file
					// path or URI.
					xmlDoc.XmlResolver = null;
					xmlDoc.Load(value);

					buildCollapsablePanel(xmlDoc);
				}
				catch (Exception ex)
				{
					Util.ShowAlert("CheetSheetControl->ContentsXMLPath", ex.Message);
				}
			}
		}
			

		private void buildCollapsablePanel(XmlDocument xmlDoc)
		{
			try
			{
				// mylist contains all the child nodes of the main node
				XmlElement root = xmlDoc.DocumentElement;
				System.Collections.Generic.List<XmlNode> myList = new System.Collections.Generic.List<XmlNode>();

				// Reverses the root's children in place. Top-docked panels show the last one added
				// uppermost, so the reversal puts the first XML entry at the top.
				while (root.HasChildNodes)
				{
					myList.Add(root.RemoveChild(root.FirstChild));
				}
				// reverse order in mylist
				for (int i=myList.Count-1; i >= 0; i--)
				{
					root.AppendChild(myList[i]);			
				}
				//end reversing

				string title,body,isCollapse,heightStr;
				int height;

				// Positional children: title, body path (InnerXml), collapse flag, height percent.
				// Missing children make Item return null and throw, and the catch below then stops
				// the remaining entries.
				foreach (XmlNode node in root.ChildNodes)
				{
					title="";
					body="";
					heightStr="100";
					isCollapse="True";
					height= 0;

					if (node.ChildNodes.Item(0).ChildNodes.Item(0)!=null)
					   title = node.ChildNodes.Item(0).ChildNodes.Item(0).Value;

					if (node.ChildNodes.Item(1).ChildNodes.Item(0)!= null)
						body = node.ChildNodes.Item(1).InnerXml;
					
					if (node.ChildNodes.Item(2).ChildNodes.Item(0)!= null)
					   isCollapse = node.ChildNodes.Item(2).ChildNodes.Item(0).Value;

					if (node.ChildNodes.Item(3).ChildNodes.Item(0)!= null)
					{
						heightStr = node.ChildNodes.Item(3).ChildNodes.Item(0).Value;
						height = Int32.Parse(heightStr);
						// With Height 513 and text 50, 513 × 0.5 = 256.5, which truncates to 256.
						// An empty height element leaves 0, and invalid digits throw from
						// Int32.Parse.
						height = (int)((float)this.Height*(float)((float)height/100f));
					}
					addNewPanel(title, body, isCollapse, height);
				} 				
			}
			catch(Exception ex)
			{
				Util.ShowAlert("CheetSheetControl->buildCollapsablePanel",ex.Message+ex.StackTrace);
			}
		}

		/// <summary>
		/// body is appended straight to Application.StartupPath after trimming, so it needs a
		/// leading separator.
		/// </summary>
		private void addNewPanel(string title,string body,string isCollapsable, int height)
		{						
			helpPanel = new CollapsablePanel();
			helpPanel.Animation_Rate = 7;
			helpPanel.ContentPane = null;
			helpPanel.Dock = System.Windows.Forms.DockStyle.Top;
			helpPanel.Font = new System.Drawing.Font("Verdana", 12, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			helpPanel.Location = new System.Drawing.Point(0, 0);
			helpPanel.Name = "helpPanel";
			helpPanel.Size = new System.Drawing.Size(10, 10);
			helpPanel.HeaderLabel = title;;
			helpPanel.ContentPane_HEIGHT = height;
			
			// Case-insensitive: only FALSE hides the plus/minus image and moves the header label
			// into its place.
			if(isCollapsable.ToUpper()=="FALSE")
			{
				helpPanel.pictureBox_plusMinusImage.Hide();
			    helpPanel.headerLabel.Location = helpPanel.pictureBox_plusMinusImage.Location; ;
			}
			
			WebBrowser webBrowser1 = new WebBrowser();
			body = body.Trim();
			{
				try
				{
					webBrowser1.Navigate(Application.StartupPath + body);
				}
				catch (Exception helpHTMLEx)
				{
					MessageBox.Show(helpHTMLEx.Message + helpHTMLEx.StackTrace);
				}
			}

			webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;

			helpPanel.helpContentPanel.Controls.Add(webBrowser1);
			helpPanel.helpContentPanel.Dock = DockStyle.Fill;
			pnl_Help.Controls.Add(helpPanel);
			this.Refresh();
		}

		private void addSupportPanel()
		{
			// Fixed support section: never collapsible, content height 200, and a browser with no
			// scroll bars showing HtmlPages\supportHtml.html from the startup folder.
			supportPanel = new CollapsablePanel();
			supportPanel.Animation_Rate = 7;
			supportPanel.ContentPane = null;
			supportPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			supportPanel.Font = new System.Drawing.Font("Verdana", 12, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			supportPanel.Location = new System.Drawing.Point(0, 0);
			supportPanel.Name = "supportPanel";
			supportPanel.Size = new System.Drawing.Size(10, 10);
			supportPanel.HeaderLabel = "24X7 Online Support";
			supportPanel.ContentPane_HEIGHT = 200;

			//Hide control
			supportPanel.pictureBox_plusMinusImage.Hide();
			supportPanel.headerLabel.Location = supportPanel.pictureBox_plusMinusImage.Location;

			System.Windows.Forms.WebBrowser webBrowser2 = new WebBrowser();
			webBrowser2.Location = new System.Drawing.Point(0, 0);
			webBrowser2.Margin = new Padding(0, 0, 0, 0);
			
			try
			{
				webBrowser2.Navigate(Application.StartupPath + @"\HtmlPages\supportHtml.html");
			}
			catch (Exception supportHTMLEx)
			{
				MessageBox.Show(supportHTMLEx.Message + supportHTMLEx.StackTrace);
			}

			webBrowser2.Dock = System.Windows.Forms.DockStyle.Fill;
			webBrowser2.ScrollBarsEnabled = false;

			supportPanel.helpContentPanel.AutoScroll = false;
			supportPanel.AutoScroll = false;

			supportPanel.helpContentPanel.Dock = DockStyle.Fill;
			supportPanel.helpContentPanel.Controls.Add(webBrowser2);

			pnl_support.Controls.Add(supportPanel);
			this.Refresh();
		}

		/// <summary>
		/// For each entry, replaces helpPanel's browser with one for that entry's body, so only the
		/// last entry's page stays. Title, flag and height values carry over between entries when
		/// an element is empty.
		/// </summary>
		public void UpdateHelpPanel(string contentsXml)
		{
			try
			{
				string title, body, isCollapse, heightStr;
				int height;
				XmlDocument xmlDoc;
				Exception ex;
				title = "";
				body = "body";
				heightStr = "100";
				isCollapse = "TRUE";
				height = 0;

				xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				try
				{
					// Tries contentsXml as XML text first, then as a path or URI. If both fail,
					// the outer catch shows the alert.
					xmlDoc.LoadXml(contentsXml);
				}
				catch(Exception e)
				{
					ex= e;
					xmlDoc.Load(contentsXml);
				}
				XmlElement root = xmlDoc.DocumentElement;
				foreach (XmlNode node in root.ChildNodes)
				{
					if (node.ChildNodes.Item(0).ChildNodes.Item(0) != null)
						title = node.ChildNodes.Item(0).ChildNodes.Item(0).Value;

					if (node.ChildNodes.Item(1).ChildNodes.Item(0) != null)
						body = node.ChildNodes.Item(1).InnerXml;

					if (node.ChildNodes.Item(2).ChildNodes.Item(0) != null)
						isCollapse = node.ChildNodes.Item(2).ChildNodes.Item(0).Value;

					if (node.ChildNodes.Item(3).ChildNodes.Item(0) != null)
					{
						heightStr = node.ChildNodes.Item(3).ChildNodes.Item(0).Value;
						height = Int32.Parse(heightStr);
						height = (int)((float)this.Height * (float)((float)height / 100f));
					}
					WebBrowser webBrowser1 = new WebBrowser();
					body = body.Trim();

					{
						try
						{
							webBrowser1.Navigate(Application.StartupPath + body);
						}
						catch (Exception helpHTMLEx)
						{
							MessageBox.Show(helpHTMLEx.Message + helpHTMLEx.StackTrace);
						}
					}

					webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;

					webBrowser1.ScrollBarsEnabled = false;
					// Each Dispose removes the child from the collection, which is what lets this
					// loop end.
					while (helpPanel.helpContentPanel.Controls.Count > 0)
						helpPanel.helpContentPanel.Controls[0].Dispose();
					helpPanel.helpContentPanel.Controls.Clear();
					helpPanel.helpContentPanel.Controls.Add(webBrowser1);
				}
			}
			catch (Exception exe)
			{
				Util.ShowAlert("CheetSheetControl->UpdateHelpPanel", exe.Message + exe.StackTrace);
			}
		}



		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.pnl_Help = new System.Windows.Forms.Panel();
			this.pnl_support = new System.Windows.Forms.Panel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.pnl_Help, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.pnl_support, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 65.30215F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34.69786F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(278, 513);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// pnl_Help
			// 
			this.pnl_Help.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnl_Help.Location = new System.Drawing.Point(0, 0);
			this.pnl_Help.Margin = new System.Windows.Forms.Padding(0);
			this.pnl_Help.Name = "pnl_Help";
			this.pnl_Help.Size = new System.Drawing.Size(278, 334);
			this.pnl_Help.TabIndex = 0;
			// 
			// pnl_support
			// 
			this.pnl_support.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnl_support.Location = new System.Drawing.Point(0, 334);
			this.pnl_support.Margin = new System.Windows.Forms.Padding(0);
			this.pnl_support.Name = "pnl_support";
			this.pnl_support.Size = new System.Drawing.Size(278, 179);
			this.pnl_support.TabIndex = 1;
			// 
			// CheatSheetHelp
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "CheatSheetHelp";
			this.Size = new System.Drawing.Size(278, 513);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}

}
