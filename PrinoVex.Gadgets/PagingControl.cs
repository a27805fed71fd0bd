/*
 * Shows a DataTable in a grid that loads one page at a time and appends the next page as the user
 * scrolls down, with a text search over its string columns. A constructor copies the source
 * columns into an empty page table, counts pages by ceiling division and has initGrid append the
 * first page. A search builds a filtered copy, resets the counters and page table, and later
 * scrolling pages through that copy. m_CurrentPage, m_TotalPage and m_RecordCount must describe
 * whichever table initGrid is given.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PrinoVex.Gadgets.Properties;

namespace PrinoVex.Gadgets
{
	public class PagingControl : UserControl
	{
		/// <summary>
		/// Rows of every page loaded so far; the grid stays bound to it, and initGrid only appends,
		/// so only a search clears it.
		/// </summary>
		private DataTable m_PageTable = null;

		private DataTable m_RecordsTable = null;

		private DataTable m_objSearchTable = new DataTable();

		private int m_PagingSize = 0;

		private int m_CurrentPage = 0;

		private int m_TotalPage = 0;

		/// <summary>
		/// Row count of the table being paged, source or search result; initGrid uses it as the end
		/// of the last page.
		/// </summary>
		private int m_RecordCount = 0;

		private string m_strFolderName = string.Empty;

		/// <summary>
		/// Set by a search and never cleared in this class, so later scroll loads read
		/// m_objSearchTable.
		/// </summary>
		private bool m_bIsSearch = false;

		private bool m_SearchPanel = true;

		private bool m_HideAllControl = false;

		private IContainer components = null;

		private TableLayoutPanel mainTable;

		public DataGridView DataGrid;

		private TextBox txtSearch;

		private Button btnGo;

		public Panel TopBar;

		private Label lblCount;

		public bool SearchPanel
		{
			get
			{
				return this.m_SearchPanel;
			}
			set
			{
				this.m_SearchPanel = value;
				// Only hides; setting true again does not show the box and button.
				if (!this.m_SearchPanel)
				{
					this.txtSearch.Visible = false;
					this.btnGo.Visible = false;
				}
			}
		}

		public bool HideAllControls
		{
			get
			{
				return this.m_HideAllControl;
			}
			set
			{
				this.m_HideAllControl = value;
				// Going through the SearchPanel setter hides the search box and button; setting
				// false leaves them hidden.
				if (this.m_HideAllControl && this.m_SearchPanel)
				{
					this.SearchPanel = false;
					this.txtSearch.Visible = false;
					this.btnGo.Visible = false;
				}
			}
		}

		public int PagingSize
		{
			get
			{
				return this.m_PagingSize;
			}
			set
			{
				// Only stored: m_TotalPage keeps the old size's count until the next search.
				this.m_PagingSize = value;
			}
		}

		public PagingControl(DataTable p_objRecordTable, int p_intPagingSize, string p_strFolderName)
		{
			this.InitializeComponent();
			this.m_strFolderName = p_strFolderName;
			this.m_RecordsTable = p_objRecordTable;
			this.m_PagingSize = p_intPagingSize;
			this.m_RecordCount = p_objRecordTable.Rows.Count;
			// Ceiling division: 25 rows at 10 per page gives 25 % 10 = 5, so 25 / 10 + 1 = 3
			// pages; 20 rows give 2, 0 rows give 0. A page size of 0 throws DivideByZeroException
			// here.
			if (this.m_RecordCount % this.m_PagingSize == 0)
			{
				this.m_TotalPage = p_objRecordTable.Rows.Count / this.m_PagingSize;
			}
			else
			{
				this.m_TotalPage = p_objRecordTable.Rows.Count / this.m_PagingSize + 1;
			}
			this.m_PageTable = new DataTable();
			foreach (DataColumn dataColumn in this.m_RecordsTable.Columns)
			{
				this.m_PageTable.Columns.Add(dataColumn.ColumnName, dataColumn.DataType);
			}
			this.initGrid(this.m_RecordsTable);
			if (this.m_TotalPage > 1)
			{
				this.m_CurrentPage = 0;
			}
			// Search is enabled only when the first page added at least one row.
			if (this.m_PageTable.Rows.Count > 0)
			{
				this.txtSearch.ReadOnly = false;
				this.btnGo.Enabled = true;
			}
			this.DataGrid.SetBounds(this.mainTable.Left, this.mainTable.Top, this.mainTable.Right - this.mainTable.Left, this.mainTable.Bottom - this.mainTable.Top - 80);
			this.mainTable.Resize += new EventHandler(this.mainTable_Resize);
			if (string.IsNullOrEmpty(this.m_strFolderName))
			{
				this.lblCount.Text = "TOTAL COUNT(" + this.m_RecordCount + ")";
				return;
			}
			this.lblCount.Text = this.m_strFolderName.ToUpper() + "(" + this.m_RecordCount + ")";
		}

		/// <summary>
		/// Same setup without a folder name; any exception, a zero page size included, is swallowed
		/// and leaves the control partly set up.
		/// </summary>
		public PagingControl(DataTable p_objRecordTable, int p_intPagingSize)
		{
			try
			{
				this.InitializeComponent();
				this.m_RecordsTable = p_objRecordTable;
				this.m_PagingSize = p_intPagingSize;
				this.m_RecordCount = p_objRecordTable.Rows.Count;
				if (this.m_RecordCount % this.m_PagingSize == 0)
				{
					this.m_TotalPage = p_objRecordTable.Rows.Count / this.m_PagingSize;
				}
				else
				{
					this.m_TotalPage = p_objRecordTable.Rows.Count / this.m_PagingSize + 1;
				}
				this.m_PageTable = new DataTable();
				foreach (DataColumn dataColumn in this.m_RecordsTable.Columns)
				{
					this.m_PageTable.Columns.Add(dataColumn.ColumnName, dataColumn.DataType);
				}
				this.initGrid(this.m_RecordsTable);
				if (this.m_TotalPage > 1)
				{
					this.m_CurrentPage = 0;
				}
				if (this.m_PageTable.Rows.Count > 0)
				{
					this.txtSearch.ReadOnly = false;
					this.btnGo.Enabled = true;
				}
				this.DataGrid.SetBounds(this.mainTable.Left, this.mainTable.Top, this.mainTable.Right - this.mainTable.Left, this.mainTable.Bottom - this.mainTable.Top - 80);
				this.mainTable.Resize += new EventHandler(this.mainTable_Resize);
				this.lblCount.Text = "TOTAL COUNT(" + this.m_RecordCount + ")";
			}
			catch
			{
			}
		}

		/// <summary>
		/// Leaves the tables, page counters and search state unchanged.
		/// </summary>
		public void ResetControl()
		{
			try
			{
				this.DataGrid.DataSource = null;
				this.lblCount.Text = "TOTAL COUNT(0)";
			}
			catch
			{
			}
		}

		private void PagingControl_Load(object sender, EventArgs e)
		{
			this.DataGrid.MouseWheel += new MouseEventHandler(this.DataGrid_MouseWheel);
		}

		private void DataGrid_MouseWheel(object sender, MouseEventArgs e)
		{
			try
			{
				// A negative Delta is a turn toward the user. The index rises on every such turn;
				// at m_TotalPage initGrid adds no rows, and past it nothing is loaded.
				if (e.Delta < 0)
				{
					this.m_CurrentPage++;
					if (this.m_CurrentPage <= this.m_TotalPage)
					{
						if (this.m_bIsSearch)
						{
							this.initGrid(this.m_objSearchTable);
						}
						else
						{
							this.initGrid(this.m_RecordsTable);
						}
					}
				}
			}
			catch
			{
			}
		}

		private void DataGrid_Scroll(object sender, ScrollEventArgs e)
		{
			try
			{
				// Only a one-step scroll down loads the next page, by the wheel handler's rule.
				if (e.Type == ScrollEventType.SmallIncrement)
				{
					this.m_CurrentPage++;
					if (this.m_CurrentPage <= this.m_TotalPage)
					{
						if (this.m_bIsSearch)
						{
							this.initGrid(this.m_objSearchTable);
						}
						else
						{
							this.initGrid(this.m_RecordsTable);
						}
					}
				}
			}
			catch
			{
			}
		}

		private void mainTable_Resize(object sender, EventArgs e)
		{
			this.DataGrid.SetBounds(this.mainTable.Left, this.mainTable.Top, this.mainTable.Right - this.mainTable.Left, this.mainTable.Bottom - this.mainTable.Top - 40);
		}

		/// <summary>
		/// With 25 rows at 10 per page, page 1 imports rows 10 to 19 and page 2 rows 20 to 24.
		/// </summary>
		private void initGrid(DataTable p_RecordTable)
		{
			try
			{
				int intFirstRow = 0;
				int intEndRow = 0;
				if (this.m_RecordCount > 0)
				{
					intFirstRow = this.m_PagingSize * this.m_CurrentPage;
					// On the last page the end is m_RecordCount, so a short final page is not
					// over-read; past it the start exceeds the end and nothing is added.
					if (this.m_CurrentPage >= this.m_TotalPage - 1)
					{
						intEndRow = intFirstRow + (this.m_RecordCount - intFirstRow);
					}
					else
					{
						intEndRow = intFirstRow + this.m_PagingSize;
					}
					for (int i = intFirstRow; i < intEndRow; i++)
					{
						this.m_PageTable.ImportRow(p_RecordTable.Rows[i]);
					}
				}
				this.DataGrid.DataSource = this.m_PageTable;
			}
			catch
			{
			}
		}

		private void LinkFirst_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
		}

		private void LinkPrevious_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.m_CurrentPage--;
		}

		private void LinkNext_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.m_CurrentPage++;
		}

		private void LinkLast_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.m_CurrentPage = this.m_TotalPage - 1;
		}

		/// <summary>
		/// Makes text literal inside a quoted LIKE pattern of a DataTable filter: 50% becomes 50[%]
		/// and O'Neil becomes O''Neil.
		/// </summary>
		private static string EscapeLikeValue(string value)
		{
			StringBuilder builder = new StringBuilder();
			foreach (char ch in value)
			{
				switch (ch)
				{
					case '[':
					case ']':
					case '*':
					case '%':
						builder.Append('[').Append(ch).Append(']');
						break;
					case '\'':
						builder.Append("''");
						break;
					default:
						builder.Append(ch);
						break;
				}
			}
			return builder.ToString();
		}

		private void btnGo_Click(object sender, EventArgs e)
		{
			try
			{
				string strFilter = null;
				// Text of only spaces passes and trims to an empty term, giving '%%'.
				if (this.txtSearch.Text == null || this.txtSearch.Text == "")
				{
					return;
				}
				this.m_objSearchTable = new DataTable();
				this.m_bIsSearch = true;
				foreach (DataColumn column in this.m_RecordsTable.Columns)
				{
					if (column.DataType == typeof(string))
					{
						// With string columns Name and City and the term ab, the loop ends with '
						// ([Name] LIKE '%ab%') OR ([City] LIKE '%ab%') OR'.
						strFilter = string.Concat(new string[] { strFilter, " ([", column.ColumnName, "] LIKE '%", EscapeLikeValue(this.txtSearch.Text.Trim()), "%') OR" });
					}
					this.m_objSearchTable.Columns.Add(column.ColumnName, column.DataType);
				}
				if (!string.IsNullOrEmpty(strFilter))
				{
					// Drops the trailing OR. With no string column, strFilter stays null and
					// Select gets no filter.
					strFilter = strFilter.Substring(0, strFilter.Length - 2);
				}
				DataRow[] dataRowArray = this.m_RecordsTable.Select(strFilter);
				for (int i = 0; i < dataRowArray.Length; i++)
				{
					this.m_objSearchTable.ImportRow(dataRowArray[i]);
				}
				// initGrid reads these counters to slice m_objSearchTable, so they switch first;
				// clearing m_PageTable drops rows loaded before the search.
				this.m_RecordCount = this.m_objSearchTable.Rows.Count;
				if (this.m_RecordCount % this.m_PagingSize == 0)
				{
					this.m_TotalPage = this.m_objSearchTable.Rows.Count / this.m_PagingSize;
				}
				else
				{
					this.m_TotalPage = this.m_objSearchTable.Rows.Count / this.m_PagingSize + 1;
				}
				this.m_CurrentPage = 0;
				this.m_PageTable.Rows.Clear();
				this.initGrid(this.m_objSearchTable);
				if (string.IsNullOrEmpty(this.m_strFolderName))
				{
					this.lblCount.Text = "TOTAL COUNT(" + this.m_objSearchTable.Rows.Count + ")";
				}
				else
				{
					this.lblCount.Text = this.m_strFolderName.ToUpper() + "(" + this.m_objSearchTable.Rows.Count + ")";
				}
			}
			catch (Exception ex)
			{
				Util.ShowAlert("PagingControl->btnGo_Click", ex.Message);
			}
		}

		private void txtSearch_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				if (e.KeyChar == '\r')
				{
					this.btnGo_Click(sender, e);
				}
			}
			catch
			{
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A 29-pixel top bar holds the count label, search box and button, and a read-only grid
		/// fills the rest; the box starts read-only and the button disabled.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			this.mainTable = new TableLayoutPanel();
			this.TopBar = new Panel();
			this.lblCount = new Label();
			this.btnGo = new Button();
			this.txtSearch = new TextBox();
			this.DataGrid = new DataGridView();
			this.mainTable.SuspendLayout();
			this.TopBar.SuspendLayout();
			((ISupportInitialize)this.DataGrid).BeginInit();
			base.SuspendLayout();
			this.mainTable.ColumnCount = 1;
			this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.mainTable.Controls.Add(this.TopBar, 0, 0);
			this.mainTable.Controls.Add(this.DataGrid, 0, 1);
			this.mainTable.Dock = DockStyle.Fill;
			this.mainTable.Location = new Point(0, 0);
			this.mainTable.Margin = new System.Windows.Forms.Padding(0);
			this.mainTable.Name = "mainTable";
			this.mainTable.RowCount = 2;
			this.mainTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 29f));
			this.mainTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.mainTable.Size = new System.Drawing.Size(860, 396);
			this.mainTable.TabIndex = 0;
			this.TopBar.BackgroundImage = Resources.background_image2;
			this.TopBar.BackgroundImageLayout = ImageLayout.Stretch;
			this.TopBar.Controls.Add(this.lblCount);
			this.TopBar.Controls.Add(this.btnGo);
			this.TopBar.Controls.Add(this.txtSearch);
			this.TopBar.Dock = DockStyle.Fill;
			this.TopBar.Location = new Point(0, 0);
			this.TopBar.Margin = new System.Windows.Forms.Padding(0);
			this.TopBar.Name = "TopBar";
			this.TopBar.Size = new System.Drawing.Size(860, 29);
			this.TopBar.TabIndex = 0;
			this.lblCount.AutoSize = true;
			this.lblCount.BackColor = Color.Transparent;
			this.lblCount.Font = new Font("Verdana", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.lblCount.ForeColor = Color.MidnightBlue;
			this.lblCount.Location = new Point(3, 8);
			this.lblCount.Name = "lblCount";
			this.lblCount.Size = new System.Drawing.Size(16, 13);
			this.lblCount.TabIndex = 14;
			this.lblCount.Text = "#";
			this.lblCount.UseMnemonic = false;
			this.btnGo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnGo.BackColor = Color.Transparent;
			this.btnGo.Cursor = Cursors.Hand;
			this.btnGo.Enabled = false;
			this.btnGo.FlatAppearance.BorderSize = 0;
			this.btnGo.FlatAppearance.MouseOverBackColor = Color.Transparent;
			this.btnGo.FlatStyle = FlatStyle.Flat;
			this.btnGo.Font = new Font("Verdana", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.btnGo.ForeColor = Color.Transparent;
			this.btnGo.Image = Resources.search;
			this.btnGo.Location = new Point(828, 4);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(30, 23);
			this.btnGo.TabIndex = 12;
			this.btnGo.UseVisualStyleBackColor = false;
			this.btnGo.Click += new EventHandler(this.btnGo_Click);
			this.txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.txtSearch.Location = new Point(646, 4);
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.ReadOnly = true;
			this.txtSearch.Size = new System.Drawing.Size(180, 21);
			this.txtSearch.TabIndex = 11;
			this.txtSearch.KeyPress += new KeyPressEventHandler(this.txtSearch_KeyPress);
			this.DataGrid.AllowUserToAddRows = false;
			this.DataGrid.AllowUserToDeleteRows = false;
			this.DataGrid.AllowUserToOrderColumns = true;
			this.DataGrid.AllowUserToResizeRows = false;
			dataGridViewCellStyle.BackColor = Color.FromArgb(255, 255, 192);
			this.DataGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle;
			this.DataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			this.DataGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this.DataGrid.BackgroundColor = Color.White;
			this.DataGrid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
			this.DataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DataGrid.Dock = DockStyle.Fill;
			this.DataGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
			this.DataGrid.Location = new Point(0, 29);
			this.DataGrid.Margin = new System.Windows.Forms.Padding(0);
			this.DataGrid.MultiSelect = false;
			this.DataGrid.Name = "DataGrid";
			this.DataGrid.RowHeadersVisible = false;
			this.DataGrid.RowTemplate.Height = 24;
			this.DataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.DataGrid.Size = new System.Drawing.Size(860, 367);
			this.DataGrid.TabIndex = 1;
			this.DataGrid.Scroll += new ScrollEventHandler(this.DataGrid_Scroll);
			base.AutoScaleDimensions = new System.Drawing.SizeF(7f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.mainTable);
			base.Font = new Font("Verdana", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			base.Name = "PagingControl";
			base.Size = new System.Drawing.Size(860, 396);
			base.Load += new EventHandler(this.PagingControl_Load);
			this.mainTable.ResumeLayout(false);
			this.TopBar.ResumeLayout(false);
			this.TopBar.PerformLayout();
			((ISupportInitialize)this.DataGrid).EndInit();
			base.ResumeLayout(false);
		}
	}
}
