using System;
using System.Windows.Forms;

namespace FlashForms
{
	/// <summary>
	/// Base of the views: a read-only multiline text box fills the view, and Disp appends each
	/// operation's log to it.
	/// </summary>
	public class ViewBase : UserControl
	{
		private TextBox textBoxDisp;

		public ViewBase()
		{
			this.textBoxDisp = new TextBox();
			this.textBoxDisp.Multiline = true;
			this.textBoxDisp.ReadOnly = true;
			this.textBoxDisp.ScrollBars = ScrollBars.Vertical;
			this.textBoxDisp.Dock = DockStyle.Fill;
			this.textBoxDisp.Name = "textBoxDisp";
			this.Controls.Add(this.textBoxDisp);
		}

		// 显示操作信息
		public void Disp(string str)
		{
			this.textBoxDisp.AppendText(str);
		}
	}
}
