namespace TalvaTo.CustomForms
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	partial class Form_SpecialServices
	{
		private System.Windows.Forms.DataGridView dgvServices;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.DataGridViewTextBoxColumn ssg_id;
		private System.Windows.Forms.DataGridViewTextBoxColumn ss_id;
		private System.Windows.Forms.DataGridViewCheckBoxColumn enabled;
		private System.Windows.Forms.DataGridViewTextBoxColumn special_service;
		private System.Windows.Forms.DataGridViewTextBoxColumn option2;
		private System.Windows.Forms.DataGridViewTextBoxColumn option1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.button1 = new System.Windows.Forms.Button();
			this.dgvServices = new System.Windows.Forms.DataGridView();
			this.ssg_id = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ss_id = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.enabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.special_service = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.option2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.option1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.panelTextPrompt = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.dgvServices)).BeginInit();
			this.panelTextPrompt.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Location = new System.Drawing.Point(0, 466);
			this.button1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(1194, 42);
			this.button1.TabIndex = 0;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// dgvServices
			// 
			this.dgvServices.AllowUserToAddRows = false;
			this.dgvServices.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
			this.dgvServices.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
			this.dgvServices.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvServices.ColumnHeadersVisible = false;
			this.dgvServices.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ssg_id,
            this.ss_id,
            this.enabled,
            this.special_service,
            this.option2,
            this.option1});
			this.dgvServices.Location = new System.Drawing.Point(599, 321);
			this.dgvServices.Name = "dgvServices";
			this.dgvServices.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvServices.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvServices.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dgvServices.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dgvServices.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvServices.Size = new System.Drawing.Size(569, 248);
			this.dgvServices.TabIndex = 0;
			this.dgvServices.TabStop = false;
			this.dgvServices.RowHeadersWidthChanged += new System.EventHandler(this.dgvServices_RowHeadersWidthChanged);
			this.dgvServices.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvServices_CellBeginEdit);
			this.dgvServices.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
			this.dgvServices.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvServices_CellDoubleClick);
			this.dgvServices.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvServices_CellMouseUp);
			this.dgvServices.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvServices_CellPainting);
			this.dgvServices.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvServices_CellValidated);
			this.dgvServices.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvServices_CellValidating);
			this.dgvServices.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvServices_CellValueChanged);
			this.dgvServices.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgvServices_DataBindingComplete);
			this.dgvServices.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
			this.dgvServices.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgvServices_UserDeletingRow);
			// 
			// ssg_id
			// 
			this.ssg_id.HeaderText = "ID";
			this.ssg_id.Name = "ssg_id";
			this.ssg_id.ReadOnly = true;
			this.ssg_id.Visible = false;
			// 
			// ss_id
			// 
			this.ss_id.HeaderText = "ID";
			this.ss_id.Name = "ss_id";
			this.ss_id.ReadOnly = true;
			this.ss_id.Visible = false;
			// 
			// enabled
			// 
			this.enabled.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.enabled.HeaderText = "Enabled";
			this.enabled.MinimumWidth = 20;
			this.enabled.Name = "enabled";
			this.enabled.Visible = false;
			// 
			// special_service
			// 
			this.special_service.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
			this.special_service.DefaultCellStyle = dataGridViewCellStyle2;
			this.special_service.HeaderText = "Special Service";
			this.special_service.Name = "special_service";
			this.special_service.ReadOnly = true;
			// 
			// option2
			// 
			this.option2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			this.option2.HeaderText = "Option2";
			this.option2.Name = "option2";
			this.option2.ReadOnly = true;
			this.option2.Width = 5;
			// 
			// option1
			// 
			this.option1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.option1.DefaultCellStyle = dataGridViewCellStyle3;
			this.option1.HeaderText = "Option1";
			this.option1.Name = "option1";
			this.option1.ReadOnly = true;
			this.option1.Width = 5;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(258, 31);
			this.label1.TabIndex = 6;
			this.label1.Text = "label1";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(3, 47);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(258, 26);
			this.textBox1.TabIndex = 4;
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(70, 106);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 40);
			this.button2.TabIndex = 7;
			this.button2.Text = "&Cancel";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// button3
			// 
			this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button3.Location = new System.Drawing.Point(176, 106);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(96, 40);
			this.button3.TabIndex = 5;
			this.button3.Text = "&OK";
			this.button3.UseVisualStyleBackColor = true;
			// 
			// panelTextPrompt
			// 
			this.panelTextPrompt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelTextPrompt.Controls.Add(this.button3);
			this.panelTextPrompt.Controls.Add(this.button2);
			this.panelTextPrompt.Controls.Add(this.textBox1);
			this.panelTextPrompt.Controls.Add(this.label1);
			this.panelTextPrompt.Enabled = false;
			this.panelTextPrompt.Location = new System.Drawing.Point(316, 307);
			this.panelTextPrompt.Name = "panelTextPrompt";
			this.panelTextPrompt.Size = new System.Drawing.Size(277, 151);
			this.panelTextPrompt.TabIndex = 5;
			this.panelTextPrompt.Visible = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tabControl1);
			this.panel1.Controls.Add(this.treeView1);
			this.panel1.Location = new System.Drawing.Point(593, 6);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(558, 309);
			this.panel1.TabIndex = 6;
			// 
			// tabControl1
			// 
			this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.ItemSize = new System.Drawing.Size(0, 1);
			this.tabControl1.Location = new System.Drawing.Point(270, 6);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(285, 300);
			this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabControl1.TabIndex = 1;
			// 
			// tabPage1
			// 
			this.tabPage1.Location = new System.Drawing.Point(4, 5);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(277, 291);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Location = new System.Drawing.Point(4, 5);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(277, 291);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// treeView1
			// 
			this.treeView1.CheckBoxes = true;
			this.treeView1.FullRowSelect = true;
			this.treeView1.Location = new System.Drawing.Point(3, 6);
			this.treeView1.Name = "treeView1";
			this.treeView1.ShowRootLines = false;
			this.treeView1.Size = new System.Drawing.Size(261, 300);
			this.treeView1.TabIndex = 0;
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeColumns = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.ColumnHeadersVisible = false;
			this.dataGridView1.Location = new System.Drawing.Point(12, 6);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.Size = new System.Drawing.Size(566, 285);
			this.dataGridView1.TabIndex = 7;
			// 
			// Form_SpecialServices
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1193, 508);
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panelTextPrompt);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.dgvServices);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.MaximizeBox = false;
			this.Name = "Form_SpecialServices";
			this.Text = "Special Services";
			this.Load += new System.EventHandler(this.Form_CsSpecialServices_Load);
			this.Shown += new System.EventHandler(this.Form_CsSpecialServices_Shown);
			((System.ComponentModel.ISupportInitialize)(this.dgvServices)).EndInit();
			this.panelTextPrompt.ResumeLayout(false);
			this.panelTextPrompt.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Panel panelTextPrompt;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.DataGridView dataGridView1;
	}
}
