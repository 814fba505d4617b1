// Stand-in for the 2.x API of the Excel reader that the game calls (namespace Excel): it hands the
// reading on to the NuGet package ExcelDataReader 3.6.0 and builds AsDataSet from its reader, one
// table a sheet, named by the sheet.
using System;
using System.Data;
using System.IO;

namespace Excel
{
    public interface IExcelDataReader : IDisposable
    {
        DataSet AsDataSet();
    }

    public static class ExcelReaderFactory
    {
        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
        {
            // ExcelDataReader needs the code page encodings on .NET.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            return new SheetReader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
        }

        class SheetReader : IExcelDataReader
        {
            readonly ExcelDataReader.IExcelDataReader reader;

            public SheetReader(ExcelDataReader.IExcelDataReader reader) => this.reader = reader;

            public DataSet AsDataSet()
            {
                DataSet result = new DataSet();
                do
                {
                    DataTable table = new DataTable(reader.Name);
                    while (reader.Read())
                    {
                        while (table.Columns.Count < reader.FieldCount)
                        {
                            table.Columns.Add("Column" + table.Columns.Count, typeof(object));
                        }
                        DataRow row = table.NewRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[i] = reader.GetValue(i) ?? DBNull.Value;
                        }
                        table.Rows.Add(row);
                    }
                    result.Tables.Add(table);
                } while (reader.NextResult());
                return result;
            }

            public void Dispose() => reader.Dispose();
        }
    }
}
