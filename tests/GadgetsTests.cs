/*
 * Drives the paging grid and the help-panel sheet inside real, shown forms. Protected event
 * methods are raised through reflection, and the message loop is pumped while animated resizes
 * finish. Row counts, label text, visibility and panel heights are then asserted.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrinoVex.Gadgets;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The PrinoVex.Gadgets controls: the paging grid and the help panels built from a help XML file.
    /// </summary>
    public class GadgetsTests
    {
        /// <summary>
        /// Looks up the protected OnX method on Control. Invoke dispatches virtually, so any
        /// override in the derived control still runs.
        /// </summary>
        private static void Raise(Control p_objControl, string p_strMethod, EventArgs p_objArgs)
        {
            typeof(Control).GetMethod(p_strMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p_objControl, new object[] { p_objArgs });
        }

        private static void WaitFor(Func<bool> p_objDone)
        {
            // Up to 300 rounds of 10 ms, about three seconds, pumping messages in each. On timeout
            // it returns silently and the following assertion reports the failure.
            for (int i = 0; i < 300 && !p_objDone(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void PagingControlLoadsTheNextPageOnScrollAndSearchNarrowsTheRows()
        {
            DataTable objMails = new DataTable();
            objMails.Columns.Add("Subject", typeof(string));
            // Every tenth row starts with "Invoice", so 25 of the 250 rows match the search later
            // on.
            for (int i = 0; i < 250; i++)
                objMails.Rows.Add((i % 10 == 0 ? "Invoice " : "Lunch ") + i);
            using (Form objForm = new Form())
            {
                // Pages of 100 rows under the title Inbox; only the first page is loaded when the
                // form is shown.
                PagingControl objPaging = new PagingControl(objMails, 100, "Inbox");
                objForm.Controls.Add(objPaging);
                objForm.Show();
                Assert.Equal(100, objPaging.DataGrid.Rows.Count);

                // A delta of -120 is one wheel notch down, which loads the next page: 100 + 100 =
                // 200 rows.
                Raise(objPaging.DataGrid, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
                Assert.Equal(200, objPaging.DataGrid.Rows.Count);

                objPaging.TopBar.Controls.OfType<TextBox>().Single().Text = "invoice";
                objPaging.TopBar.Controls.OfType<Button>().Single().PerformClick();
                // The lowercase "invoice" matches the "Invoice" rows, giving 25. The label shows
                // the title in upper case with the match count.
                Assert.Equal(25, objPaging.DataGrid.Rows.Count);
                Assert.Equal("INBOX(25)", objPaging.TopBar.Controls.OfType<Label>().Single().Text);
            }
        }

        [Fact]
        public void PagingControlGoWithAnEmptyBoxKeepsPagingAndHideAllControlsFalseKeepsTheSearchShown()
        {
            DataTable objMails = new DataTable();
            objMails.Columns.Add("Subject", typeof(string));
            for (int i = 0; i < 150; i++)
                objMails.Rows.Add("Mail " + i);
            using (Form objForm = new Form())
            {
                PagingControl objPaging = new PagingControl(objMails, 100);
                objForm.Controls.Add(objPaging);
                objForm.Show();
                Button btnGo = objPaging.TopBar.Controls.OfType<Button>().Single();
                btnGo.PerformClick();
                Raise(objPaging.DataGrid, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
                // After Go with an empty box, paging still works: one wheel notch loads the
                // remaining 50 rows, 100 + 50 = 150.
                Assert.Equal(150, objPaging.DataGrid.Rows.Count);

                objPaging.HideAllControls = false;
                Assert.True(btnGo.Visible);
                Assert.True(objPaging.TopBar.Controls.OfType<TextBox>().Single().Visible);
            }
        }

        [Fact]
        public void CheatSheetBuildsOnePanelPerHelpEntryThatCollapsesAndExpands()
        {
            string strXmlPath = Path.Combine(Path.GetTempPath(), "GadgetsTestsHelp.xml");
            // Each Height value becomes a fraction of the sheet's height: 20 becomes 0.2 and 10
            // becomes 0.1. A Collapsable of False hides the expand and collapse picture.
            File.WriteAllText(strXmlPath, "<CheatSheet>"
                + "<Item><Title>First</Title><Body>\\HtmlPages\\a.html</Body><Collapsable>True</Collapsable><Height>20</Height></Item>"
                + "<Item><Title>Second</Title><Body>\\HtmlPages\\b.html</Body><Collapsable>False</Collapsable><Height>10</Height></Item>"
                + "</CheatSheet>");
            using (Form objForm = new Form { ClientSize = new System.Drawing.Size(400, 600) })
            {
                CheatSheetControl objSheet = new CheatSheetControl();
                objForm.Controls.Add(objSheet);
                objForm.Show();
                // The path is set after Show, and DoEvents lets the panels be built and laid out
                // before they are measured.
                objSheet.ContentsXMLPath = strXmlPath;
                Application.DoEvents();

                // The help panels sit in cell (0, 0) of the sheet's first control. Sorting by Top
                // puts them in file order.
                Control pnlHelp = ((TableLayoutPanel)objSheet.Controls[0]).GetControlFromPosition(0, 0);
                CollapsablePanel[] objPanels = pnlHelp.Controls.OfType<CollapsablePanel>().OrderBy(p => p.Top).ToArray();
                Assert.Equal(new[] { "First", "Second" }, objPanels.Select(p => p.HeaderLabel));
                Assert.Equal((int)(objSheet.Height * 0.2f), objPanels[0].helpContentPanel.Height);
                Assert.Equal((int)(objSheet.Height * 0.1f), objPanels[1].helpContentPanel.Height);
                Assert.True(objPanels[0].pictureBox_plusMinusImage.Visible);
                Assert.False(objPanels[1].pictureBox_plusMinusImage.Visible);

                int intExpandedHeight = objPanels[0].Height;
                // Clicking the picture collapses the panel down to its header height, animated, so
                // WaitFor pumps messages until it gets there.
                Raise(objPanels[0].pictureBox_plusMinusImage, "OnClick", EventArgs.Empty);
                int intHeaderHeight = objPanels[0].headerLabel.Parent.Height;
                WaitFor(() => objPanels[0].Height == intHeaderHeight);
                Assert.Equal(intHeaderHeight, objPanels[0].Height);
                // The second panel moves up to stay directly below the collapsed one.
                Assert.Equal(objPanels[0].Bottom, objPanels[1].Top);

                // A second click expands the panel back to the height it had before.
                Raise(objPanels[0].pictureBox_plusMinusImage, "OnClick", EventArgs.Empty);
                WaitFor(() => objPanels[0].Height == intExpandedHeight);
                Assert.Equal(intExpandedHeight, objPanels[0].Height);
            }
        }
    }
}
