/*
 * Copies one worksheet of an Excel workbook into a tab-separated text file. It reads the sheet
 * through the ACE OLE DB provider as a table named after the sheet. Errors are printed to the
 * console and not rethrown, so the caller sees no failure.
 */
using System;
using System.Data.OleDb;
using System.IO;


namespace TalvaTo
{
    public class Excel
    {
        public static void ExportWorksheetToTextFile(string ExcelFile, string TextFile, string WorksheetName, bool IncludeHeaders)
        {
            // The "Excel 12.0" extended property selects the .xlsx workbook format for the
            // provider.
            string connectionString = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + ExcelFile + @";Extended Properties=""Excel 12.0""";

            StreamWriter sw = null;

            try
            {
                using (OleDbConnection connection = new OleDbConnection(connectionString))
                {
                    connection.Open();

                    using (OleDbCommand command = new OleDbCommand())
                    {
                        command.Connection = connection;
                        // The sheet name loses any ']' so it cannot close the bracket early, and
                        // it gets the '$' suffix that addresses a whole sheet, so Sales becomes
                        // [Sales$]. A null name gives [$].
                        command.CommandText = "SELECT * FROM [" + (WorksheetName ?? "").Replace("]", "") + "$]";

                        // The output file is created, replacing any old one, before the query
                        // runs, so an empty sheet or a failing query still leaves an empty file.
                        sw = new StreamWriter(TextFile, false);

                        using (OleDbDataReader reader = command.ExecuteReader())
                        {
                            // Headers are written only when the sheet has data rows, and the
                            // column names come from the provider.
                            if (reader.HasRows)
                            {
                                // Write headers
                                if (IncludeHeaders)
                                {
                                    string headers = "";
                                    for (int i = 0; i < reader.FieldCount; i++)
                                    {
                                        if (i > 0)
                                        {
                                            headers += "\t";
                                        }
                                        headers += reader.GetName(i);
                                    }
                                    sw.WriteLine(headers);
                                }


                                // Write data
                                while (reader.Read())
                                {
                                    string line = "";
                                    for (int i = 0; i < reader.FieldCount; i++)
                                    {
                                        if (i > 0)
                                        {
                                            line += "\t";
                                        }
                                        // Each value is written with ToString and no quoting or
                                        // escaping; a DBNull becomes an empty field.
                                        line += reader[i].ToString();
                                    }
                                    sw.WriteLine(line);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Closing in finally flushes whatever rows were written, even after an error.
                if (sw != null)
                    sw.Close();
            }
        }
    }
}
