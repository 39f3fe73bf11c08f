namespace CalvoVel
{
    partial class FormEndiciaCustoms
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelContents = new System.Windows.Forms.Label();
            this.CustomsItems = new System.Windows.Forms.DataGridView();
            this.labelContentsType = new System.Windows.Forms.Label();
            this.comboBoxContentsType = new System.Windows.Forms.ComboBox();
            this.labelItn = new System.Windows.Forms.Label();
            this.textBoxItn = new System.Windows.Forms.TextBox();
            this.labelSigner = new System.Windows.Forms.Label();
            this.textBoxSigner = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.CustomsItems)).BeginInit();
            this.SuspendLayout();
            // 
            // labelContents
            // 
            this.labelContents.AutoSize = true;
            this.labelContents.Location = new System.Drawing.Point(12, 9);
            this.labelContents.Name = "labelContents";
            this.labelContents.Size = new System.Drawing.Size(52, 13);
            this.labelContents.TabIndex = 0;
            this.labelContents.Text = "Contents:";
            // 
            // CustomsItems
            // 
            this.CustomsItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CustomsItems.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.CustomsItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.CustomsItems.Location = new System.Drawing.Point(12, 25);
            this.CustomsItems.Name = "CustomsItems";
            this.CustomsItems.Size = new System.Drawing.Size(536, 200);
            this.CustomsItems.TabIndex = 1;
            // 
            // labelContentsType
            // 
            this.labelContentsType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelContentsType.AutoSize = true;
            this.labelContentsType.Location = new System.Drawing.Point(12, 237);
            this.labelContentsType.Name = "labelContentsType";
            this.labelContentsType.Size = new System.Drawing.Size(76, 13);
            this.labelContentsType.TabIndex = 2;
            this.labelContentsType.Text = "Contents type:";
            // 
            // comboBoxContentsType
            // 
            this.comboBoxContentsType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxContentsType.FormattingEnabled = true;
            this.comboBoxContentsType.Location = new System.Drawing.Point(110, 234);
            this.comboBoxContentsType.Name = "comboBoxContentsType";
            this.comboBoxContentsType.Size = new System.Drawing.Size(438, 21);
            this.comboBoxContentsType.TabIndex = 3;
            // 
            // labelItn
            // 
            this.labelItn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelItn.AutoSize = true;
            this.labelItn.Location = new System.Drawing.Point(12, 264);
            this.labelItn.Name = "labelItn";
            this.labelItn.Size = new System.Drawing.Size(92, 13);
            this.labelItn.TabIndex = 4;
            this.labelItn.Text = "ITN or exemption:";
            // 
            // textBoxItn
            // 
            this.textBoxItn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxItn.Location = new System.Drawing.Point(110, 261);
            this.textBoxItn.Name = "textBoxItn";
            this.textBoxItn.Size = new System.Drawing.Size(438, 20);
            this.textBoxItn.TabIndex = 5;
            // 
            // labelSigner
            // 
            this.labelSigner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelSigner.AutoSize = true;
            this.labelSigner.Location = new System.Drawing.Point(12, 290);
            this.labelSigner.Name = "labelSigner";
            this.labelSigner.Size = new System.Drawing.Size(39, 13);
            this.labelSigner.TabIndex = 6;
            this.labelSigner.Text = "Signer:";
            // 
            // textBoxSigner
            // 
            this.textBoxSigner.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSigner.Location = new System.Drawing.Point(110, 287);
            this.textBoxSigner.Name = "textBoxSigner";
            this.textBoxSigner.Size = new System.Drawing.Size(438, 20);
            this.textBoxSigner.TabIndex = 7;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(392, 322);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 8;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(473, 322);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FormEndiciaCustoms
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(560, 357);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxSigner);
            this.Controls.Add(this.labelSigner);
            this.Controls.Add(this.textBoxItn);
            this.Controls.Add(this.labelItn);
            this.Controls.Add(this.comboBoxContentsType);
            this.Controls.Add(this.labelContentsType);
            this.Controls.Add(this.CustomsItems);
            this.Controls.Add(this.labelContents);
            this.MinimizeBox = false;
            this.Name = "FormEndiciaCustoms";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Customs Info";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.CustomsItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelContents;
        private System.Windows.Forms.DataGridView CustomsItems;
        private System.Windows.Forms.Label labelContentsType;
        private System.Windows.Forms.ComboBox comboBoxContentsType;
        private System.Windows.Forms.Label labelItn;
        private System.Windows.Forms.TextBox textBoxItn;
        private System.Windows.Forms.Label labelSigner;
        private System.Windows.Forms.TextBox textBoxSigner;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
