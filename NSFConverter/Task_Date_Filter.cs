/*
 * A dialog that lets the user pick a date range for tasks; the result is left in its public
 * fields. The Include Date checkbox turns the two date pickers on and off. Apply passes the input
 * to InitialiseTodoFilters and closes the form only if it returns true. Reset unchecks the box and
 * closes at once. Both buttons set IsApplyClick before closing, so it, IsExcludDt, TaskFrom and
 * TaskTo can be read once the form is closed.
 */
using System;

using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;
using SysFramework;

using SysFramework.Tools;

using System.Collections;
using log4net;
using System.Diagnostics;

namespace NSFConverter
{
    public partial class Task_Date_Filter : Form
    {
        #region Variables Declaration
        public static ILog m_objLogFile = LogManager.GetLogger("Task_Date_Filter class");
        /// <summary>
        /// Set to true only when Apply finds the checkbox checked; with TaskFrom and TaskTo it
        /// describes the chosen range.
        /// </summary>
        public bool IsExcludDt = false;

        /// <summary>
        /// True when the form was closed through Apply (after validation passed) or Reset, and
        /// false if it was closed any other way.
        /// </summary>
        public bool IsApplyClick = false;
        public DateTime TaskFrom;
        public DateTime TaskTo;
        #endregion Variables Declaration

        #region Constructor
        public Task_Date_Filter()
        {
            InitializeComponent();
        } 
        #endregion Constructor

        /// <summary>
        /// Method btnReset_Click.
        /// To Reset the calender.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                // Unchecking raises chkExcludeDt_CheckedChanged, which disables both pickers again
                // before the form closes.
                chkExcludeDt.Checked = false;
                IsApplyClick = true;
                this.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Task_Date_Filter class : ConvertNSF() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method btnApply_Click.
        /// To validate Task Date Filter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                // A false result means an alert has already been shown, so the form stays open and
                // the user can correct the dates.
                bool isApply = InitialiseTodoFilters();
                if (isApply==false)
                {
                    return;
                }
                IsApplyClick = true;
                this.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Task_Date_Filter class : btnApply_Click() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method InitialiseTodoFilters
        /// To Apply the Task Date Filter.
        /// </summary>
        /// <returns>bool</returns>
        private bool InitialiseTodoFilters()
        {
            try
            {
                // An unchecked box is rejected as well: the alert is shown and false is returned,
                // so Apply never closes the form without a range.
                if (chkExcludeDt.Checked)
                {
                    IsExcludDt = true;
                    TaskFrom = dtTodoFrom.Value;
                    TaskTo = dtTodoTo.Value;
                    // Only the date parts are compared, so times of day are ignored. For example,
                    // with today as 10 Jan, the range 5 Jan to 8 Jan passes. The range 8 Jan to 5
                    // Jan fails the order check. Any range ending 12 Jan fails here because it
                    // lies in the future.
                    if ((TaskFrom.Date <= DateTime.Now.Date && TaskTo.Date <= DateTime.Now.Date))
                    {
                        if (TaskFrom.Date > TaskTo.Date)
                        {
                            SysUtil.ShowAlert(global::NSFConverter.MessageClass.ProductName, "Task Filter is not applied. Please check the Filter Dates.", SysFramework.Tools.Choice.Ok, SysFramework.Tools.IconType.Information);
                            return false;
                        }
                    }
                    else
                    {
                        SysUtil.ShowAlert(global::NSFConverter.MessageClass.ProductName, "Task Filter is not applied. Please check the Filter Dates.", SysFramework.Tools.Choice.Ok, SysFramework.Tools.IconType.Information);
                        return false;
                    }
                }
                else
                {
                    IsExcludDt = false;
                    SysUtil.ShowAlert(global::NSFConverter.MessageClass.ProductName, "Task Filter is not applied. Please check the Filter Dates.", SysFramework.Tools.Choice.Ok, SysFramework.Tools.IconType.Information);
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Task_Date_Filter class : InitialiseTodoFilters() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// Method chkExcludeDt_CheckedChanged.
        /// To CHecked Exclude Dates.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkExcludeDt_CheckedChanged(object sender, EventArgs e)
        {

            try
            {
                // The designer creates both pickers disabled; this keeps their enabled state in
                // step with the checkbox.
                if (chkExcludeDt.Checked)
                {
                    dtTodoFrom.Enabled = true;
                    dtTodoTo.Enabled = true;
                }
                else
                {
                    dtTodoFrom.Enabled = false;
                    dtTodoTo.Enabled = false;

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Task_Date_Filter class : chkExcludeDt_CheckedChanged() : " + ex.Message);
                m_objLogFile.Error("Stack Strace :: " + ex.StackTrace);
            }

        }
    }
}
