using System.Data;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace Peekaboo
{
    /// <summary>
    /// Reads comma separated text (quoted fields, commas and line breaks inside quotes) into a
    /// DataTable of strings. The header line stays in Rows[0], where Library looks up its columns,
    /// and short rows are padded with "" so every cell is a string.
    /// </summary>
    public static class CsvParser
    {
        public static DataTable Parse(string text)
        {
            DataTable table = new DataTable();
            using (TextFieldParser parser = new TextFieldParser(new StringReader(text)))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;
                parser.TrimWhiteSpace = false;
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    while (table.Columns.Count < fields.Length)
                        table.Columns.Add("Column" + table.Columns.Count, typeof(string));
                    DataRow row = table.NewRow();
                    for (int i = 0; i < table.Columns.Count; i++)
                        row[i] = i < fields.Length ? fields[i] : "";
                    table.Rows.Add(row);
                }
            }
            // Rows read before a wider row was seen get "" in the added columns too.
            foreach (DataRow row in table.Rows)
                for (int i = 0; i < table.Columns.Count; i++)
                    if (row.IsNull(i))
                        row[i] = "";
            return table;
        }
    }
}
