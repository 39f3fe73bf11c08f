/*
 * A modal one-line text prompt: Enter and Esc act as OK and Cancel, each button's DialogResult
 * closes the dialog, and the caller reads Value afterwards.
 */
using System;
using System.Windows.Forms;

namespace TalvaTo.CustomForms
{
    /// <summary>
    /// Asks for one line of text. OK keeps the typed Value; Cancel leaves it to the caller.
    /// </summary>
    public class Form_TextPrompt : Form, Forms.IFormSpecialServiceTextPrompt
    {
        private Label lblPrompt;
        private TextBox txtValue;
        private Button btnOK;
        private Button btnCancel;

        public string Title { get { return this.Text; } set { this.Text = value; } }
        public string Prompt { get { return lblPrompt.Text; } set { lblPrompt.Text = value; } }
        /// <summary>
        /// Reads the text box directly, so it still holds the typed text after Cancel.
        /// </summary>
        public string Value { get { return txtValue.Text; } set { txtValue.Text = value; } }

        public Form_TextPrompt()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new Label();
            this.txtValue = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblPrompt.Location = new System.Drawing.Point(12, 12);
            this.lblPrompt.Size = new System.Drawing.Size(360, 40);
            this.lblPrompt.Name = "lblPrompt";
            this.txtValue.Location = new System.Drawing.Point(12, 56);
            this.txtValue.Size = new System.Drawing.Size(360, 26);
            this.txtValue.Name = "txtValue";
            this.btnOK.Location = new System.Drawing.Point(176, 92);
            this.btnOK.Size = new System.Drawing.Size(96, 32);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "&OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.Location = new System.Drawing.Point(276, 92);
            this.btnCancel.Size = new System.Drawing.Size(96, 32);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 136);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_TextPrompt";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
