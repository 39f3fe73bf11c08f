/*
 * Shows a DataTable in a grid that stretches with the window, above three blank buttons pinned to
 * the bottom-right corner. Callers label and wire the grid and buttons through the public
 * properties.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace TalvaTo.CustomForms
{
    /// <summary>
    /// Shows DataGridTable in a grid, with three buttons the caller labels and wires.
    /// </summary>
    public class Form_DataGrid : Form, Forms.IFormDataGridView
    {
        public string WindowTitle { get { return this.Text; } set { this.Text = value; } }
        public DataTable DataGridTable
        {
            // This is null until a table is assigned, because the grid starts with no data source.
            get { return (DataTable)DataGridView.DataSource; }
            set { DataGridView.DataSource = value; }
        }
        public DataGridView DataGridView { get; set; }
        public Button Button1 { get; set; }
        public Button Button2 { get; set; }
        public Button Button3 { get; set; }

        public Form_DataGrid()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.DataGridView = new DataGridView();
            this.Button1 = new Button();
            this.Button2 = new Button();
            this.Button3 = new Button();
            this.SuspendLayout();
            this.DataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.DataGridView.Location = new System.Drawing.Point(12, 12);
            this.DataGridView.Size = new System.Drawing.Size(560, 300);
            this.DataGridView.Name = "dataGridView";
            Button[] buttons = { this.Button1, this.Button2, this.Button3 };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                buttons[i].Location = new System.Drawing.Point(272 + i * 100, 322);
                buttons[i].Size = new System.Drawing.Size(96, 32);
                buttons[i].Name = "button" + (i + 1);
                this.Controls.Add(buttons[i]);
            }
            this.ClientSize = new System.Drawing.Size(584, 366);
            this.Controls.Add(this.DataGridView);
            this.Name = "Form_DataGrid";
            this.ResumeLayout(false);
        }
    }
}
