/*
 * Builds a small three-row ledger table in memory and exports it through each AppTools output
 * path. It also stores a registry setting and reads it back, fills the placeholders of the
 * mikroSorgu query template, and prints a few extension-method conversions to the console.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace DbToEdefter
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("entryNumber"); dt.Columns.Add("enteredDate", typeof(DateTime)); dt.Columns.Add("entryComment"); dt.Columns.Add("amount", typeof(decimal));
            // The semicolon in this comment text is the CSV field separator, so this row exercises
            // field quoting.
            dt.Rows.Add("1", new DateTime(2015, 1, 2), "Kira; Ocak", 1250.50m);
            dt.Rows.Add("2", new DateTime(2015, 1, 15), "Maaş ödemesi", 3000m);
            dt.Rows.Add("3", new DateTime(2015, 1, 31), "Banka masrafı", 12.75m);

            AppTools.toCSV(dt, "defter_201501");
            AppTools.toExcel(dt, "defter_201501");
            AppTools.toExcel(dt, "defter_201501_excel", "csv");

            AppTools.RegYaz("decimalSayisi", "2");
            Console.WriteLine("RegOku(\"decimalSayisi\"): " + AppTools.RegOku("decimalSayisi") + ", decimalsayisi: " + AppTools.decimalsayisi);

            int yil = 2015, ay = 1;
            // For 2015 and month 1 the placeholders become 2015, 01 (month padded to two digits),
            // 31 (days in January) and the stored decimal count.
            Console.WriteLine(AppTools.mikroSorgu.Replace("##YY##", yil.ToString()).Replace("##AA##", ay.ToString("00"))
                .Replace("##GS##", DateTime.DaysInMonth(yil, ay).ToString()).Replace("##DECIMALSAYISI##", AppTools.decimalsayisi.ToString()));

            Console.WriteLine("\"evet\".IsBool(): " + "evet".IsBool());
            Console.WriteLine("txtToint(\"42\"): " + new TextBox { Text = "42" }.txtToint());
            Console.WriteLine("cDecimal(\"1250\"): " + "1250".cDecimal());
        }
    }
}
