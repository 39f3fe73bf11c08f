/*
 * Checks TalvaTo's Dbf table class on real dBASE files written into a per-test temporary
 * directory, which Dispose deletes. Orders lays out ORDERS.dbf by hand, so reads can be compared
 * with known bytes, while the Create test builds a table through Dbf itself. The tests then walk
 * records, read and write fields by name or number, build an index and open the Windows Forms
 * editor. Dbf tables occupy work areas, and the Edit test checks that closing the editor frees the
 * area its table held.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TalvaTo;
using Xunit;

namespace Backend.Tests
{
    /// <summary>TalvaTo's Dbf on real .dbf files, through the sde61 stand-in.</summary>
    public class DbfTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named directory per test instance, so tables from different tests never
        /// share files.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>Writes ORDERS.dbf byte by byte (dBASE III): NAME C10, QTY N6.2, PAID L, SHIPPED D.</summary>
        string Orders(params string[] records)
        {
            string file = Path.Combine(dir, "ORDERS.dbf");
            using (var w = new BinaryWriter(File.Create(file)))
            {
                // Version byte 3 (dBASE III), followed by three last-update date bytes.
                w.Write(new byte[] { 3, 124, 1, 1 });
                // Record count as a 4-byte little-endian int, taken from the number of record
                // strings passed in.
                w.Write(records.Length);
                // Header length: a 32-byte file header, four 32-byte field descriptors and the
                // 0x0D terminator, 33 + 128 = 161.
                w.Write((short)(33 + 4 * 32));
                // Record length: one deletion-flag byte plus the field widths 10 + 6 + 1 + 8 = 26.
                w.Write((short)26);
                // Pads the file header to 32 bytes (4 + 4 + 2 + 2 + 20).
                w.Write(new byte[20]);
                foreach (var (name, type, width, decimals) in new[] { ("NAME", 'C', 10, 0), ("QTY", 'N', 6, 2), ("PAID", 'L', 1, 0), ("SHIPPED", 'D', 8, 0) })
                {
                    // Each descriptor is 32 bytes: 11 name bytes, the type, a 4-byte zero int,
                    // width, decimals and 14 reserved bytes.
                    w.Write(Encoding.ASCII.GetBytes(name.PadRight(11, '\0')));
                    w.Write((byte)type);
                    w.Write(0);
                    w.Write((byte)width);
                    w.Write((byte)decimals);
                    w.Write(new byte[14]);
                }
                w.Write((byte)0x0D);
                foreach (string r in records)
                    w.Write(Encoding.ASCII.GetBytes(" " + r));
                // 0x1A marks the end of the file after the last record.
                w.Write((byte)0x1A);
            }
            return file;
        }

        /// <summary>
        /// Reads every field of the current record in field order and joins them with "|".
        /// </summary>
        static string Row(Dbf dbf) => string.Join("|", Enumerable.Range(0, dbf.FieldCount).Select(dbf.GetField));

        [Fact]
        public void Create_MakesTheFourFieldTypesAndReadsTheStructureBack()
        {
            string file = Path.Combine(dir, "NEW.dbf");
            var record = new Dbf.Record();
            record.Fields.Add(new Dbf.Field("Name", Dbf.FieldType.Char, 20));
            record.Fields.Add(new Dbf.Field("Qty", Dbf.FieldType.Numeric, 8, 2));
            record.Fields.Add(new Dbf.Field("Paid", Dbf.FieldType.Logical));
            record.Fields.Add(new Dbf.Field("Shipped", Dbf.FieldType.Date));

            Assert.True(Dbf.Create(file, record));

            var dbf = new Dbf(file, Dbf.OpenMode.READONLY);
            // A table with no records is at Eof straight after opening.
            Assert.True(dbf.Eof);
            // Opening another table selects its work area; GetStructure still describes dbf's table.
            new Dbf(Orders(), Dbf.OpenMode.READONLY);
            // Names come back upper-cased, and Logical and Date get widths 1 and 8 although none
            // was passed.
            Assert.Equal(new[] { "NAME Char 20.0", "QTY Numeric 8.2", "PAID Logical 1.0", "SHIPPED Date 8.0" },
                dbf.GetStructure().Fields.Select(F => $"{F.Name} {F.Type} {F.Length}.{F.DecimalPlaces}"));
        }

        [Fact]
        public void OpenedTable_WalksReadsAndWritesFieldsByNameAndNumber()
        {
            string file = Orders("WIDGET     12.50T20240105", "BOLT        3.00F20240201", "ANVIL     150.25 20231130");
            var dbf = new Dbf(file);
            var rows = new System.Collections.Generic.List<string>();
            for (dbf.GoToTop(); !dbf.Eof; dbf.Skip())
                rows.Add(Row(dbf));
            // Values read back trimmed: the padded NAME and " 12.50" lose their spaces, and the
            // blank PAID reads "".
            Assert.Equal(new[] { "WIDGET|12.50|T|20240105", "BOLT|3.00|F|20240201", "ANVIL|150.25||20231130" }, rows);

            dbf.GoToTop();
            dbf.Skip();
            // Field names match regardless of case.
            Assert.Equal("BOLT", dbf.GetField("name"));
            dbf.SetField(0, "NUT");
            // "7.5" goes into the two-decimal QTY field, so it reads back as "7.50" below.
            dbf.SetField("QTY", "7.5");
            dbf.SetField("paid", "T");
            dbf.SetField(3, "20240301");
            // A field that the table lacks reads as "" and takes no value.
            Assert.Equal("", dbf.GetField("COLOUR"));
            dbf.SetField("COLOUR", "RED");

            // A second, read-only Dbf on the same file sees the writes.
            var reopened = new Dbf(file, Dbf.OpenMode.READONLY);
            reopened.Skip();
            Assert.Equal("NUT|7.50|T|20240301", Row(reopened));
            // Skipping past the last record leaves the table at Eof rather than failing.
            reopened.Skip(5);
            Assert.True(reopened.Eof);

            // ORDERS.IDX lists record numbers sorted by NAME: ANVIL (3), NUT (2), WIDGET (1).
            Assert.Equal(1, reopened.CreateIndex("NAME"));
            Assert.Equal(new[] { "3", "2", "1" }, File.ReadAllLines(Path.Combine(dir, "ORDERS.IDX")));
        }

        [Fact]
        public void Edit_ShowsOneGridRowPerRecord()
        {
            string file = Orders("WIDGET     12.50T20240105", "BOLT        3.00F20240201");
            string[] shown = null;
            int area = 0;
            // Runs whenever the message loop inside Edit goes idle. It waits until the editor's
            // grid is bound, records the work area and rows, then closes the form so Edit returns.
            EventHandler idle = (s, e) =>
            {
                var form = Application.OpenForms.OfType<Form_DbfEdit>().FirstOrDefault();
                if (form?.dataGridViewDbf.DataSource == null) return;
                area = form.DbfFile.WorkArea;
                // The grid's blank new-row placeholder is skipped, and each shown row starts with
                // its record number.
                shown = form.dataGridViewDbf.Rows.Cast<DataGridViewRow>().Where(R => !R.IsNewRow)
                    .Select(R => string.Join("|", R.Cells.Cast<DataGridViewCell>().Select(C => C.Value))).ToArray();
                form.Close();
            };
            Application.Idle += idle;
            // The finally removes the handler so it cannot close forms opened by later code.
            try { Dbf.Edit(file, "Orders"); }
            finally { Application.Idle -= idle; }

            Assert.Equal(new[] { "1|WIDGET|12.50|T|20240105", "2|BOLT|3.00|F|20240201" }, shown);
            // Closing the form closed the table, so the next open takes the work area it freed.
            Assert.Equal(area, new Dbf(file).WorkArea);

            // View with editing on a shared table closes it before the exclusive reopen, so the
            // form's close frees the table's first work area too.
            var shared = new Dbf(file);
            int first = shared.WorkArea;
            Application.Idle += idle;
            try { shared.View(AllowEdit: true); }
            finally { Application.Idle -= idle; }
            Assert.Equal(first, new Dbf(file).WorkArea);
        }
    }
}
