using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Answers the modal dialogs that the program opens while a test drives it, and records their titles and texts.
    /// </summary>
    internal sealed class DialogWatcher : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread only while messages are pumped, so the
        /// handlers and m_lstBusy share that thread and need no lock.
        /// </summary>
        private readonly Timer m_objTimer = new Timer { Interval = 100 };
        private readonly DialogResult m_objAnswer;
        private readonly Action<Form> m_objAction;
        /// <summary>
        /// Dialogs whose answer is queued but not yet run; a later tick must neither record nor
        /// answer them a second time.
        /// </summary>
        private readonly HashSet<Form> m_lstBusy = new HashSet<Form>();
        public readonly List<string> Titles = new List<string>();
        public readonly List<string> Texts = new List<string>();

        /// <param name="p_objAnswer">the button pressed in each dialog</param>
        /// <param name="p_objAction">what to do in a dialog instead; it must close the dialog</param>
        public DialogWatcher(DialogResult p_objAnswer = DialogResult.OK, Action<Form> p_objAction = null)
        {
            m_objAnswer = p_objAnswer;
            m_objAction = p_objAction;
            m_objTimer.Tick += delegate
            {
                // the dialog on top (the last one opened), answered after the tick so that a dialog it opens is answered too
                foreach (Form objForm in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).Reverse().Take(1).Where(f => !m_lstBusy.Contains(f)).ToList())
                {
                    Titles.Add(objForm.Text);
                    Texts.Add(TextOf(objForm));
                    m_lstBusy.Add(objForm);
                    objForm.BeginInvoke((MethodInvoker)delegate
                    {
                        try
                        {
                            if (m_objAction != null)
                                m_objAction(objForm);
                            else
                                objForm.DialogResult = m_objAnswer;
                        }
                        finally
                        {
                            // Removed even when the action throws, so a dialog still open is taken
                            // up again on a later tick.
                            m_lstBusy.Remove(objForm);
                        }
                    });
                }
            };
            m_objTimer.Start();
        }

        private static string TextOf(Control p_objControl)
        {
            // Mono's message box draws its text itself and keeps it in a field
            string strOwn = Convert.ToString(p_objControl.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(p_objControl));
            // Walks the whole control tree, so text on labels inside panels is recorded too. Each
            // control adds its own text, then its children's.
            return strOwn + string.Join("\n", p_objControl.Controls.Cast<Control>().Select(c => c.Text + "\n" + TextOf(c)));
        }

        /// <summary>Whether a dialog showed the text.</summary>
        public bool Saw(string p_strText)
        {
            // A substring match against any recorded dialog, so a message that goes on past the
            // given words still counts.
            return Texts.Any(t => t.Contains(p_strText));
        }

        public void Dispose()
        {
            m_objTimer.Dispose();
        }
    }
}
