using System.Windows.Forms;

namespace PrinoVex.Gadgets
{
	/// <summary>
	/// Message boxes of the gadgets and of the programs that use them.
	/// </summary>
	public static class Util
	{
		public static DialogResult ShowAlert(string p_strTitle, string p_strText)
		{
			return ShowAlert(p_strTitle, p_strText, Choice.OK);
		}

		public static DialogResult ShowAlert(string p_strTitle, string p_strText, Choice p_objChoice)
		{
			// Only Choice.YESNO shows Yes and No buttons; any other Choice value shows a single OK
			// button.
			MessageBoxButtons objButtons = (p_objChoice == Choice.YESNO) ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
			return MessageBox.Show(p_strText, p_strTitle, objButtons);
		}
	}
}
