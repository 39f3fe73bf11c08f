using System;
using System.Runtime.InteropServices;

namespace TalvaTo
{
    /// <summary>
    /// P/Invoke declarations for the sde61 engine. The DLL is loaded from the SysWOW64 folder, so
    /// the calling process must run as 32-bit.
    /// </summary>
    internal class SDE
    {
        /// <summary>
        /// 61.sx_Index
        /// Dim ret as long
        /// ret = sx_Index(IndexName as string,
        ///                IndexExpression as string,
        ///                Option as IdxOption,
        ///                Descend as long,
        ///                Condition as long)
        ///
        /// NOTES:
        /// sx_Index creates dbf index (ndx_ file) with given Option from given IndexExpression
        /// The index is saved with the dbf name if given index name ends with a backslash.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_Index", CharSet = CharSet.Ansi)]
        internal static extern int sx_Index(string IndexName,
                                   string IndexExpression,
                                   Dbf.IdxOption Option = Dbf.IdxOption.IDX_NONE,
                                   int Descend = 0,
                                   int Condition = 0);

        /// <summary>
        /// 120.sx_Use
        /// Dim ret as long
        /// ret = sx_Use(DbfName as string,
        ///              Alias as string,
        ///              OpenMode as OpenMode,
        ///              RdeType as RdeType)
        /// NOTES:
        /// sx_Use opens Dfx data file and table memo (dbt) file with OpenMode access and given Alias table name for Windows DLLs.
        /// It mimics dBASE Use command. For OpenMode FXO_APPEND, IsAppendDone is set to false only for newly created table.
        /// To append records into table, use sx_Append (FXO_APPEND) or use sx_Use recurvisely with FXO_APPEND OpenMode after
        /// appending is done. RdeType is used for opening linked table. RdeType specifies pure DBF if using CTRLType_PURE.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_Use", CharSet = CharSet.Ansi)]
        internal static extern int sx_Use(string DbfName,
                                 string Alias,
                                 int OpenMode,
                                 int RdeType);

        /// <summary>
        /// 103.sx_Eof
        /// Dim ret as long
        /// ret = sx_Eof()
        /// NOTES:
        /// sx_Eof returns current file position in selected work area until it hits end of file in the Dfx file.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_Eof", CharSet=CharSet.Ansi)]
        internal static extern int sx_Eof();


        /// <summary>
        /// 133.sx_Close
        /// Dim ret as long
        /// ret = sx_Close()
        /// NOTES:
        /// sx_Close closes currently selected work area with the open Dfx and dbt file(s) even if file handles are left open.
        /// sx_Close releaes file handle(s) of the file(s) in the process list table, the entry for that file emptied for other use.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_Close", CharSet = CharSet.Ansi)]
        internal static extern int sx_Close();


        /// <summary>
        /// 118.sx_Skip
        /// Sub sx_Skip(ByVal NumRecords As Integer)
        /// sx_Skip moves file position number of records from current file position of the work area.
        /// If skipping is initiated from first record position, skipping is not increasing by any nunber other than 1.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_Skip", CharSet = CharSet.Ansi)]
        internal static extern void sx_Skip(int NumRecords);


        /// <summary>
        /// 81.sx_GoTop
        /// Sub sx_GoTop()
        /// NOTES:
        /// sx_GoTop sets current work area file position to first record of the file.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_GoTop", CharSet = CharSet.Ansi)]
        internal static extern void sx_GoTop();


        /// <summary>
        /// 42.sx_FieldCount
        /// ret as long
        /// ret = sx_FieldCount()
        /// NOTES:
        /// sx_FieldCount returns field count of the file in the work area.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_FieldCount", CharSet = CharSet.Ansi)]
        internal static extern int sx_FieldCount();


        /// <summary>
        /// 6.sx_RecSize
        /// Dim ret as long
        /// ret = sx_RecSize()
        /// NOTES:
        /// sx_RecSize returns record size in bytes of the file in the process table.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_RecSize", CharSet = CharSet.Ansi)]
        internal static extern int sx_RecSize();


        /// <summary>
        /// 44.sx_FieldName
        /// Dim ret as string
        /// ret = sx_FieldName(FieldNum as long)
        /// NOTES:
        /// sx_FieldName returns given field number with index in the Dfx file in upper case. Field index starts 1 to FieldCount.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_FieldName", CharSet = CharSet.Ansi)]
        private static extern IntPtr sx_FieldNamePtr(int FieldNum);

        internal static string sx_FieldName(int FieldNum)
        {
            return Marshal.PtrToStringAnsi(sx_FieldNamePtr(FieldNum));
        }


        /// <summary>
        /// 47.sx_FieldType
        /// Dim ret as string
        /// ret = sx_FieldType(FieldName as string)
        /// NOTES:
        /// sx_FieldType resturns field data type (C,F,L,D,M,N) of a field name.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_FieldType", CharSet = CharSet.Ansi)]
        private static extern IntPtr sx_FieldTypePtr(string FieldName);

        internal static string sx_FieldType(string FieldName)
        {
            return Marshal.PtrToStringAnsi(sx_FieldTypePtr(FieldName));
        }


        /// <summary>
        /// 45.sx_FieldWidth
        /// Dim ret as long
        /// ret = sx_FieldWidth(FieldName as string)
        /// NOTES:
        /// sx_FieldWidth resturns field width of a field name.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_FieldWidth", CharSet = CharSet.Ansi)]
        internal static extern int sx_FieldWidth(string FieldName);


        /// <summary>
        /// 46.sx_FieldDecimals
        /// Dim ret as long
        /// ret = sx_FieldDecimals(FieldName as string)
        /// NOTES:
        /// sx_FieldDecimals resturns field decimal size for N and F type fields.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_FieldDecimals", CharSet = CharSet.Ansi)]
        internal static extern int sx_FieldDecimals(string FieldName);


        /// <summary>
        /// 57.sx_GetVariant
        /// Dim ret as string
        /// ret = sx_GetVariant(FieldName as string)
        /// NOTES:
        /// sx_GetVariant outputs field content of the field in the table. Accepts C,N,D,M,F and L type fields. For L typed field
        /// it retutns C for true and F for false. For D typed field it returns dBASE date in delimited by the user in the Toolkit
        /// initialization parameter function language dialog box. Field is trimmed on the right side.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_GetVariant", CharSet = CharSet.Ansi)]
        private static extern IntPtr sx_GetVariantPtr(string FieldName);

        internal static string sx_GetVariant(string FieldName)
        {
            return Marshal.PtrToStringAnsi(sx_GetVariantPtr(FieldName));
        }


        /// <summary>
        /// 56.sx_PutVariant
        /// Sub sx_PutVariant(ByVal FieldName As String, ByVal Value As String)
        /// NOTES:
        /// sx_PutVariant writes data into field in the table mimics dBASE FieldPut function. Works non case sensitive field
        /// name input. For C type fields, if value is empty string ("") spaces are written for the field width.
        /// For N and F type fields, input is must be numeric (isvalid). Otherwise value is written as spaces. For dBASE dates
        /// expected input should be blank string to keep the field empty (for C type fields) or date should be in user delimited
        /// format that is set in the Toolkit function parameter language dialog box. For M type fields, contents should be in
        /// 10 byte formatted fields containing memo file record number. This function is not used for writing memo. The contents are
        /// DBT file record number.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_PutVariant", CharSet = CharSet.Ansi)]
        internal static extern void sx_PutVariant(string FieldName, string Value);


        /// <summary>
        /// 92.sx_Select
        /// Dim ret as long
        /// ret = sx_Select(BaseArea as long)
        /// NOTES:
        /// sx_Select selects workarea to operate further file operation on that workarea.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_Select", CharSet = CharSet.Ansi)]
        internal static extern int sx_Select(int BaseArea);


        /// <summary>
        /// 119.sx_WorkArea
        /// Dim ret as long
        /// ret = sx_WorkArea(BaseArea as string)
        /// NOTES:
        /// sx_WorkArea returns workarea with a given alias name.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_WorkArea", CharSet = CharSet.Ansi)]
        internal static extern int sx_WorkArea(string BaseArea);


        /// <summary>
        /// sx_CreateNew
        /// Dim ret as long
        /// ret = sx_CreateNew(DbfName as string, Alias as string, RdeType as RdeType, NumFields as long)
        ///
        /// NOTES:
        /// sx_CreateNew creates and opens Dfx/dbt (Dfx/fpt) file with selected internal structure accepting CTRLType_PURE and
        /// CTRLType_DBASE for some other database interoperability in back-end.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_CreateNew", CharSet = CharSet.Ansi)]
        internal static extern int sx_CreateNew(string DbfName, string Alias, int RdeType, int NumFields);


        /// <summary>
        /// 19.sx_CreateField
        /// Sub sx_CreateField(ByVal FieldName As String, ByVal FieldType As String, _
        ///     ByVal FieldLength As Integer, ByVal DecimalPlaces As Integer)
        /// NOTES:
        /// Creates blank queue for a field to be inserted into the created file by the sx_CreateExec function
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_CreateField", CharSet = CharSet.Ansi)]
        internal static extern void sx_CreateField(string FieldName, string FieldType, int FieldLength, int DecimalPlaces);


        /// <summary>
        /// 20.sx_CreateExec
        /// Dim ret as long
        /// ret = sx_CreateExec()
        /// NOTES:
        /// sx_CreateExec executes createexec function to generate Dfx file with field queues that are initiated calling sx_Create_Field
        /// function. It creates dbt file merging for field indication.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_CreateExec", CharSet = CharSet.Ansi)]
        internal static extern int sx_CreateExec();


        /// <summary>
        /// 4.sx_GetRecord
        /// Sub sx_GetRecord(RecordBuffer() As Byte)
        /// NOTES:
        /// sx_GetRecord returns record buffer of a table in selected work area redim preserved to RecordBuffer.
        /// </summary>
        [DllImport("C:\\Windows\\SysWOW64\\sde61.dll", EntryPoint = "sx_GetRecord", CharSet=CharSet.Ansi)]
        internal static extern void sx_GetRecord(ref byte[] RecordBuffer);
    }
}
