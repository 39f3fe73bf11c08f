/*
 * Shows a Dbf table in a grid. When the form is shown, every record is copied into a DataTable
 * with a leading '#' record-number column, and the table is bound to the grid. The caller must set
 * DbfFile before showing the form, as Dbf.View and Dbf.Edit do. A row delete is cancelled, and
 * only the row header turns red.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TalvaTo
{
    public partial class Form_DbfEdit : Form
    {
        public Dbf DbfFile;
        /// <summary>
        /// The flags set the grid's add and delete permissions right after InitializeComponent; a
        /// READONLY table also makes the grid read-only on Load.
        /// </summary>
        public Form_DbfEdit(bool AllowDelete=true, bool AllowAdd=true)
        {
            InitializeComponent();

            dataGridViewDbf.AllowUserToAddRows = AllowAdd;
            dataGridViewDbf.AllowUserToDeleteRows = AllowDelete;
        }
        private void dataGridViewDbf_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            DataGridView DGV = (DataGridView)sender;
            // Copies the '#' number into each row header. The loop stops one row short of the
            // count, which skips the last row (the new-record row when adding is allowed).
            for (int i = 0; i < DGV.Rows.Count -1; i++)
                DGV.Rows[i].HeaderCell.Value = DGV.Rows[i].Cells[0].Value.ToString();
        }

        private bool allowDelete;
        private bool allowAdd;
        public DataGridView dataGridViewDbf;

        private void dataGridViewDbf_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            e.Row.HeaderCell.Style.BackColor = Color.Red;
            e.Cancel = true;
        }

        private void Form_DbfEdit_Load(object sender, EventArgs e)
        {
            if (DbfFile.OpenedMode.Equals(Dbf.OpenMode.READONLY))
            {
                dataGridViewDbf.ReadOnly = true;
            }
        }

        private void Form_DbfEdit_Shown(object sender, EventArgs e)
        {
            DataTable DataTableDbfFile = new DataTable();
            DataTableDbfFile.Columns.Add("#", typeof(int));
            // Column names come from the zero-based GetFieldName, and the columns hold the field
            // text as strings.
            for (int i=0; i < DbfFile.FieldCount; i++)
            {
                DataTableDbfFile.Columns.Add(DbfFile.GetFieldName(i));
            }

            DbfFile.GoToTop();
            int rec = 0;
            // Reads from the first record until Eof, and rec numbers the rows from 1 in that
            // order.
            while (!DbfFile.Eof)
            {
                rec++;
                DataRow row = DataTableDbfFile.NewRow();
                row[0] = rec;
                for (int i = 0; i < DbfFile.FieldCount; i++)
                    row[i+1] = DbfFile.GetField(i);

                DataTableDbfFile.Rows.Add(row);
                DbfFile.Skip(1);
            }

            dataGridViewDbf.DataSource = DataTableDbfFile;
            dataGridViewDbf.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        }


    }
}
