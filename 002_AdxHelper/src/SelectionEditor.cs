/*
 * A single-line edit window laid over its owner form. It copies the owner's border, title and
 * icon, takes the owner's width and location, stays topmost, and shrinks its client height to fit
 * one docked TextBox, whose text RangeAddress reads and writes.
 */
namespace AdxHelper
{
	using System.Drawing;
	using System.Windows.Forms;

	class SelectionEditor : Form
	{
		private Form owner;
		private TextBox textBox;

		internal SelectionEditor(Form wizard)
		{
			this.owner = wizard;
			// With no owner nothing is built and textBox stays null, so RangeAddress then reads as
			// empty and ignores writes.
			if (this.owner != null)
			{
				this.SuspendLayout();
				this.FormBorderStyle = this.owner.FormBorderStyle;
				this.Text = this.owner.Text;
				this.ShowIcon = this.owner.ShowIcon;
				if (this.owner.Icon != null)
					this.Icon = this.owner.Icon.Clone() as Icon;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.MinimumSize = new Size(0, 0);
				this.Width = this.owner.Width;
				this.StartPosition = FormStartPosition.Manual;
				this.TopMost = true;

				this.textBox = new TextBox();
				this.textBox.Dock = DockStyle.Fill;
				this.ClientSize = new Size(this.ClientSize.Width, this.textBox.Height);

				this.Controls.Add(this.textBox);
				this.Location = this.owner.Location;
				this.ResumeLayout();
			}
		}

		internal string RangeAddress
		{
			get => this.textBox?.Text ?? string.Empty;
			set
			{
				if (this.textBox != null)
				{
					this.textBox.Text = value;
					this.textBox.Select(this.textBox.Text.Length, 0);
				}
			}
		}
	}
}
