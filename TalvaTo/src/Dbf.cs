using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace TalvaTo
{
    /// <summary>
    /// Wraps one table opened through SDE. Every accessor selects WorkArea first, so each instance
    /// acts on its own table even when several are open.
    /// </summary>
    public class Dbf
    {
        #region Properties

        public string DbfFile { get; set; }
        public string IndexFile { get; set; }
        public int WorkArea { get; set; }
        public string Alias { get; private set; }
        public int FieldCount { get; private set; }
        public OpenMode OpenedMode { get; private set; }

        #endregion

        #region Constructors

        public Dbf() { }
        /// <summary>
        /// Opens the file at once, so FieldCount, Alias and OpenedMode are set when the constructor
        /// returns.
        /// </summary>
        public Dbf(string Filename, OpenMode OpenMode = OpenMode.READWRITE, bool UseIndex = false) 
        {
            DbfFile = Filename;
            WorkArea = Open(DbfFile, OpenMode, UseIndex);
        }

        #endregion

        #region Static functions

        /// <summary>
        /// Declares the fields in Record order, then builds the file. Logical fields are forced to
        /// width 1 and Date fields to width 8. Only Numeric fields keep DecimalPlaces. Returns true
        /// whenever no call throws.
        /// </summary>
        public static bool Create(string DbfName, Record Record)
        {
            // A fresh GUID alias avoids reusing the alias of a table that is already open.
            SDE.sx_CreateNew(DbfName, System.Guid.NewGuid().ToString(), (int)RdeType.SDENTX, Record.Fields.Count);
            foreach (Field Field in Record.Fields)
            {
                string _Type = "";
                int _Length = 0, _DecPlaces = 0;
                switch (Field.Type)
                {
                    case FieldType.Char:
                        _Type = "C";
                        _Length = Field.Length;
                        break;
                    case FieldType.Numeric:
                        _Type = "N";
                        _Length = Field.Length;
                        _DecPlaces = Field.DecimalPlaces;
                        break;
                    case FieldType.Logical:
                        _Type = "L";
                        _Length = 1;
                        break;
                    case FieldType.Date:
                        _Type = "D";
                        _Length = 8;
                        break;
                }
                SDE.sx_CreateField(Field.Name, _Type, _Length, _DecPlaces);
            }
            // Runs only after every field has been declared.
            SDE.sx_CreateExec();
            return true;
        }

        #endregion

        #region Structure Records

        public class Record
        {
            public List<Field> Fields;
            public Record() { this.Fields = new List<Field>(); }
        }

        public class Field
        {
            public string Name { get; }
            public FieldType Type { get; }
            public int Length { get; }
            public int DecimalPlaces { get; }

            public Field(string FieldName, FieldType FieldType, int FieldLength = 0, int FieldDecimals = 0)
            {
                Name = FieldName;
                Type = FieldType;
                Length = FieldLength;
                DecimalPlaces = FieldDecimals;
            }
            /// <summary>
            /// Maps the letter codes used by Create. An unrecognised letter leaves Type at its
            /// default, which is Char (enum value 0).
            /// </summary>
            public Field(string FieldName, string FieldType, int FieldLength = 0, int FieldDecimals = 0) 
            {
                Name = FieldName;
                Length = FieldLength;
                DecimalPlaces = FieldDecimals;

                switch (FieldType)
                {
                    case "C":
                        Type = Dbf.FieldType.Char;
                        DecimalPlaces = 0;
                        break;
                    case "N":
                        Type = Dbf.FieldType.Numeric;
                        break;
                    case "L":
                        Type = Dbf.FieldType.Logical;
                        Length = 1;
                        DecimalPlaces = 0;
                        break;
                    case "D":
                        Type = Dbf.FieldType.Date;
                        Length = 8;
                        DecimalPlaces = 0;
                        break;
                }
            }

        }

        public class Index
        {
            public string Filename { get; set; }
        }

        #endregion

        #region Enums

        public enum IdxOption { IDX_NONE=0, IDX_UNIQUE=1, IDX_EMPTY=2 }
        public enum OpenMode { READWRITE = 0, READONLY = 1, EXCLUSIVE = 2 }
        public enum FieldType { Char = 0, Numeric = 1, Date = 2, Logical = 3 }
        public enum RdeType { SDENTX = 1, SDEFOX = 2, SDENSX = 3 }

        #endregion

        #region Functions

        public Record GetStructure()
        {
            Record tRecord = new Record();
            SDE.sx_Select(WorkArea);
            int tFieldCount = SDE.sx_FieldCount();
            // SDE field numbers start at 1, so the loop runs from 1 to the count inclusive.
            for (int i = 1; i <= tFieldCount; i++)
            {
                string tFieldName = SDE.sx_FieldName(i);
                tRecord.Fields.Add(new Field(tFieldName, SDE.sx_FieldType(tFieldName), SDE.sx_FieldWidth(tFieldName), SDE.sx_FieldDecimals(tFieldName)));
            }
            return tRecord;
        }
        /// <summary>
        /// Each call takes a new GUID alias. FieldCount is read right after sx_Use, so it describes
        /// the table just opened.
        /// </summary>
        public int Open(string DbfName, OpenMode OpenMode, bool UseIndex)
        {
            Alias = System.Guid.NewGuid().ToString();

            WorkArea = SDE.sx_Use(DbfName, Alias, (int)OpenMode, (int)RdeType.SDENTX);

            FieldCount = SDE.sx_FieldCount();

            OpenedMode = OpenMode;

            return WorkArea;
        }
        public int CreateIndex(string IndexExpression, string IndexName = null)
        {
            var tWorkArea = SDE.sx_Use(DbfFile, DbfFile, (int)OpenMode.READWRITE, (int)RdeType.SDENTX);

            // The default index name swaps the extension, so "C:\data\ORDERS.DBF" gives
            // "C:\data\ORDERS.IDX". The path must contain a dot, or Substring gets -1 and throws.
            if (IndexName == null)
                IndexFile = DbfFile.Substring(0, DbfFile.LastIndexOf(".")) + ".IDX";
            else
                IndexFile = IndexName;

            return SDE.sx_Index(IndexFile, IndexExpression, IdxOption.IDX_NONE, 0, 0);
        }
        public string GetField(string FieldName)
        {
            SDE.sx_Select(WorkArea);
            return SDE.sx_GetVariant(FieldName);
        }
        /// <summary>
        /// FieldNum is zero-based here. The +1 converts it to SDE's one-based numbering, as in
        /// GetFieldName and SetField(int).
        /// </summary>
        public string GetField(int FieldNum)
        {
            SDE.sx_Select(WorkArea);
            return SDE.sx_GetVariant(SDE.sx_FieldName(FieldNum + 1));
        }
        public string GetFieldName(int FieldNum)
        {
            SDE.sx_Select(WorkArea);
            return SDE.sx_FieldName(FieldNum + 1);
        }
        public void SetField(string FieldName, string Value)
        {
            SDE.sx_Select(WorkArea);
            SDE.sx_PutVariant(FieldName, Value);
        }
        public void SetField(int FieldNum, string Value)
        {
            SDE.sx_Select(WorkArea);
            SDE.sx_PutVariant(SDE.sx_FieldName(FieldNum + 1), Value);
        }
        public bool Eof
        {
            // A non-zero sx_Eof means the record pointer has moved past the last record.
            get { SDE.sx_Select(WorkArea);  return SDE.sx_Eof() != 0; }
        }
        public void GoToTop()
        {
            SDE.sx_Select(WorkArea);
            SDE.sx_GoTop();
        }
        public void Skip(int NumRecords = 1)
        {
            SDE.sx_Select(WorkArea);
            SDE.sx_Skip(NumRecords);
        }
        public void View(bool AllowEdit = false, bool AllowDelete = false)
        {
            // Editing or deleting needs exclusive use. A table not opened EXCLUSIVE is closed and
            // reopened that way, with its file name as alias, and WorkArea is replaced.
            if (AllowEdit | AllowDelete)
                if (!OpenedMode.Equals(OpenMode.EXCLUSIVE))
                {
                    SDE.sx_Select(WorkArea);
                    SDE.sx_Close();
                    WorkArea = SDE.sx_Use(DbfFile, DbfFile, (int)OpenMode.EXCLUSIVE, (int)RdeType.SDENTX);
                }

            Form_DbfEdit frmDbf = new Form_DbfEdit();
            frmDbf.Text = DbfFile;
            frmDbf.DbfFile = this;
            frmDbf.ShowDialog();

            // ShowDialog is modal, so the close happens only after the user dismisses the form.
            SDE.sx_Close();
        }
        /// <summary>
        /// Opens exclusively for editing, and closes the table when the form is closed. The title
        /// defaults to the file path.
        /// </summary>
        public static void Edit(string DbfFile, string Title = null)
        {
            if (Title == null) Title = DbfFile;
            Form_DbfEdit frmDbf = new Form_DbfEdit();
            frmDbf.Text = Title;
            frmDbf.DbfFile = new Dbf(DbfFile, OpenMode.EXCLUSIVE);
            frmDbf.ShowDialog();
            SDE.sx_Select(frmDbf.DbfFile.WorkArea);
            SDE.sx_Close();
        }



        #endregion
    }
}
