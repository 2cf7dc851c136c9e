using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal partial class LoadTemplateForm
{
	private IContainer components;

	private Button okButton;

	private Button cancelButton;

	private Label captionLabel;

	private Button resetButton;

	private Button pathButton;

	private ListBox listBox1;

	private Label label2;

	private Label pathLabel;

	private ComboBox groupComboBox;

	private Panel panel1;

	private Label hintLabel;

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		okButton = new Button();
		cancelButton = new Button();
		pathLabel = new Label();
		resetButton = new Button();
		pathButton = new Button();
		gaugePanel1 = new Panel();
		listBox1 = new ListBox();
		label2 = new Label();
		groupComboBox = new ComboBox();
		captionLabel = new Label();
		panel1 = new Panel();
		hintLabel = new Label();
		panel1.SuspendLayout();
		SuspendLayout();
		okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		okButton.Location = new Point(352, 297);
		okButton.Name = "okButton";
		okButton.Size = new Size(80, 23);
		okButton.TabIndex = 7;
		okButton.Text = "OK";
		okButton.UseVisualStyleBackColor = true;
		okButton.Click += new EventHandler(SelectResChange);
		cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		cancelButton.DialogResult = DialogResult.Cancel;
		cancelButton.Location = new Point(438, 297);
		cancelButton.Name = "cancelButton";
		cancelButton.Size = new Size(78, 23);
		cancelButton.TabIndex = 8;
		cancelButton.Text = "Cancel";
		cancelButton.UseVisualStyleBackColor = true;
		pathLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		pathLabel.AutoEllipsis = true;
		pathLabel.ForeColor = SystemColors.Window;
		pathLabel.Location = new Point(8, 279);
		pathLabel.Name = "pathLabel";
		pathLabel.Size = new Size(338, 15);
		pathLabel.TabIndex = 4;
		pathLabel.Text = "The Built-in Gallery";
		resetButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		resetButton.Location = new Point(232, 297);
		resetButton.Name = "resetButton";
		resetButton.Size = new Size(100, 23);
		resetButton.TabIndex = 6;
		resetButton.Text = "Built-in Gallery";
		resetButton.UseVisualStyleBackColor = true;
		resetButton.Click += new EventHandler(ResetPathClick);
		pathButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		pathButton.Location = new Point(8, 297);
		pathButton.Name = "pathButton";
		pathButton.Size = new Size(218, 23);
		pathButton.TabIndex = 5;
		pathButton.Text = "Change path to the templates folder...";
		pathButton.UseVisualStyleBackColor = true;
		pathButton.Click += new EventHandler(ShowFolderBrowser);
		gaugePanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		gaugePanel1.BackColor = SystemColors.Window;
		gaugePanel1.BorderStyle = BorderStyle.FixedSingle;
		gaugePanel1.Location = new Point(266, 37);
		gaugePanel1.MinimumSize = new Size(160, 2);
		gaugePanel1.Name = "gaugePanel1";
		gaugePanel1.Size = new Size(250, 234);
		gaugePanel1.TabIndex = 3;
		listBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		listBox1.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
		listBox1.FormattingEnabled = true;
		listBox1.IntegralHeight = false;
		listBox1.ItemHeight = 16;
		listBox1.Location = new Point(5, 25);
		listBox1.Name = "listBox1";
		listBox1.ScrollAlwaysVisible = true;
		listBox1.Size = new Size(238, 228);
		listBox1.Sorted = true;
		listBox1.TabIndex = 1;
		listBox1.MouseDoubleClick += new MouseEventHandler(listBox1_MouseDoubleClick);
		listBox1.SelectedIndexChanged += new EventHandler(UpdateGaugeFromItem);
		label2.AutoSize = true;
		label2.ForeColor = SystemColors.ControlText;
		label2.Location = new Point(5, 6);
		label2.Name = "label2";
		label2.Size = new Size(138, 13);
		label2.TabIndex = 0;
		label2.Text = "Select an item from the list:";
		groupComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		groupComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		groupComboBox.FormattingEnabled = true;
		groupComboBox.Location = new Point(328, 8);
		groupComboBox.MaxDropDownItems = 12;
		groupComboBox.Name = "groupComboBox";
		groupComboBox.Size = new Size(188, 21);
		groupComboBox.TabIndex = 1;
		groupComboBox.SelectionChangeCommitted += new EventHandler(OnGroupCommitted);
		groupComboBox.SelectedIndexChanged += new EventHandler(UpdateItemsList);
		captionLabel.ForeColor = SystemColors.Window;
		captionLabel.Location = new Point(263, 12);
		captionLabel.Name = "captionLabel";
		captionLabel.Size = new Size(62, 15);
		captionLabel.TabIndex = 0;
		captionLabel.Text = "Item Group";
		captionLabel.TextAlign = ContentAlignment.TopCenter;
		panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		panel1.BackColor = Color.FromArgb(188, 199, 216);
		panel1.BorderStyle = BorderStyle.FixedSingle;
		panel1.Controls.Add(listBox1);
		panel1.Controls.Add(label2);
		panel1.Location = new Point(8, 11);
		panel1.Name = "panel1";
		panel1.Size = new Size(250, 260);
		panel1.TabIndex = 2;
		hintLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		hintLabel.ForeColor = SystemColors.Window;
		hintLabel.Location = new Point(346, 279);
		hintLabel.Name = "hintLabel";
		hintLabel.Size = new Size(176, 15);
		hintLabel.TabIndex = 9;
		hintLabel.Text = "*groups are subfolders";
		hintLabel.TextAlign = ContentAlignment.TopCenter;
		AcceptButton = okButton;
		AutoScaleDimensions = new SizeF(96f, 96f);
		AutoScaleMode = AutoScaleMode.Dpi;
		BackColor = Color.FromArgb(53, 72, 105);
		CancelButton = cancelButton;
		ClientSize = new Size(524, 329);
		Controls.Add(panel1);
		Controls.Add(pathLabel);
		Controls.Add(groupComboBox);
		Controls.Add(captionLabel);
		Controls.Add(resetButton);
		Controls.Add(gaugePanel1);
		Controls.Add(pathButton);
		Controls.Add(okButton);
		Controls.Add(cancelButton);
		Controls.Add(hintLabel);
		Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		MinimizeBox = false;
		MinimumSize = new Size(528, 360);
		Name = "LoadTemplateForm";
		ShowIcon = false;
		ShowInTaskbar = false;
		SizeGripStyle = SizeGripStyle.Show;
		StartPosition = FormStartPosition.CenterParent;
		Text = "Load Template";
		Shown += new EventHandler(HandleLoad);
		FormClosed += new FormClosedEventHandler(HandleClose);
		panel1.ResumeLayout(false);
		panel1.PerformLayout();
		ResumeLayout(false);
	}

	internal class Item
	{
		internal string resName;

		internal string text;

		internal string group;

		internal Item(string resName, string text, string group)
		{
			this.resName = resName;
			this.text = text;
			this.group = group;
		}

		public override string ToString()
		{
			return text;
		}

		public override int GetHashCode()
		{
			return text.GetHashCode();
		}
	}
}
