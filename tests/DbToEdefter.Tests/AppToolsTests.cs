/*
 * Exercises the AppTools exports and registry helpers end to end. Each export call runs inside
 * Cevapla, which clicks Save or Cancel on the save window, and the test then reads the written
 * file from the shared temp folder. The constructor and Dispose set and restore the working
 * directory and thread culture around every test. Dispose also empties the folder, so later tests,
 * the cancel test in particular, start with no files.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ClosedXML.Excel;
using Microsoft.Win32;
using Xunit;

namespace DbToEdefter.Tests
{
    public class AppToolsTests : IDisposable
    {
        // Kayıt penceresi süreç içinde son klasörü hatırlar: bütün testler aynı klasöre yazar.
        static readonly string klasor = Path.Combine(Path.GetTempPath(), "DbToEdefterTest" + Guid.NewGuid().ToString("N"));
        readonly string eskiKlasor = Directory.GetCurrentDirectory();
        readonly CultureInfo eskiKultur = Thread.CurrentThread.CurrentCulture;

        public AppToolsTests()
        {
            Directory.CreateDirectory(klasor);
            Directory.SetCurrentDirectory(klasor);
            // Invariant culture is what the expected strings below are written for: dates as
            // 01/31/2015 and decimals as 1250.5.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = eskiKultur;
            Directory.SetCurrentDirectory(eskiKlasor);
            // Only the files are removed; the folder stays because every test in the run shares
            // it.
            foreach (var f in Directory.GetFiles(klasor)) File.Delete(f);
        }

        static DataTable Defter()
        {
            var dt = new DataTable();
            dt.Columns.Add("entryNumber", typeof(int));
            dt.Columns.Add("enteredDate", typeof(DateTime));
            dt.Columns.Add("entryComment");
            dt.Columns.Add("amount", typeof(decimal));
            dt.Rows.Add(1, new DateTime(2015, 1, 2), "Kira; \"Ocak\"", 1250.5m);
            dt.Rows.Add(2, new DateTime(2015, 1, 31), "Maaş", 300m);
            return dt;
        }

        // Kayıt penceresini bir kişi gibi cevaplar: Kaydet ya da İptal.
        static void Cevapla(bool kaydet, Action islem)
        {
            // A WinForms timer ticks only while a message loop runs, so the ticks arrive while the
            // modal save window is open; if islem never shows a window, the timer is simply
            // stopped in finally.
            var zaman = new System.Windows.Forms.Timer { Interval = 200 };
            zaman.Tick += (s, e) =>
            {
                // A form with an AcceptButton is taken as the save window; stopping the timer
                // before the click keeps later ticks from answering again.
                foreach (var f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.AcceptButton != null) { zaman.Stop(); (kaydet ? f.AcceptButton : f.CancelButton).PerformClick(); }
            };
            zaman.Start();
            try { islem(); } finally { zaman.Stop(); zaman.Dispose(); }
        }

        string[] Satirlar(string dosya) => File.ReadAllLines(Path.Combine(klasor, dosya));

        [Fact]
        public void toCSV_BaslikVeSatirlar()
        {
            Cevapla(true, () => AppTools.toCSV(Defter(), "defter"));
            // The comment field holds a semicolon and quotes, so it is wrapped in quotes with each
            // inner quote doubled: Kira; "Ocak" becomes "Kira; ""Ocak""".
            Assert.Equal(new[] {
                "entryNumber;enteredDate;entryComment;amount",
                "1;01/02/2015;\"Kira; \"\"Ocak\"\"\";1250.5",
                "2;01/31/2015;Maaş;300" }, Satirlar("defter.csv"));
        }

        [Fact]
        public void toCSV_BasliksizSadeceSatirlar()
        {
            // Passing false drops the header line, leaving one line per data row.
            Cevapla(true, () => AppTools.toCSV(Defter(), "defter", false));
            var satirlar = Satirlar("defter.csv");
            Assert.Equal(2, satirlar.Length);
            Assert.Equal("1;01/02/2015;\"Kira; \"\"Ocak\"\"\";1250.5", satirlar[0]);
        }

        [Fact]
        public void toExcel_Xlsx()
        {
            Cevapla(true, () => AppTools.toExcel(Defter(), "defter"));
            using (var wb = new XLWorkbook(Path.Combine(klasor, "defter.xlsx")))
            {
                var ws = wb.Worksheet("eDefter");
                // One header row plus two data rows; the date and amount cells are read back as
                // typed values, not text.
                Assert.Equal(3, ws.RowsUsed().Count());
                Assert.Equal("entryComment", ws.Cell(1, 3).GetString());
                Assert.Equal("Kira; \"Ocak\"", ws.Cell(2, 3).GetString());
                Assert.Equal(new DateTime(2015, 1, 31), ws.Cell(3, 2).GetDateTime());
                Assert.Equal(300m, ws.Cell(3, 4).GetValue<decimal>());
            }
        }

        [Fact]
        public void toExcel_Csv()
        {
            // With the "csv" format, toExcel is expected to write the same semicolon text as
            // toCSV, header included.
            Cevapla(true, () => AppTools.toExcel(Defter(), "defter", "csv"));
            var satirlar = Satirlar("defter.csv");
            Assert.Equal(3, satirlar.Length);
            Assert.Equal("entryNumber;enteredDate;entryComment;amount", satirlar[0]);
            Assert.Equal("2;01/31/2015;Maaş;300", satirlar[2]);
        }

        [Fact]
        public void Iptal_DosyaYazmaz()
        {
            Cevapla(false, () => AppTools.toCSV(Defter(), "defter"));
            Cevapla(false, () => AppTools.toExcel(Defter(), "defter"));
            Cevapla(false, () => AppTools.toExcel(Defter(), "defter", "csv"));
            // This check relies on Dispose having emptied the shared folder after earlier tests.
            Assert.Empty(Directory.GetFiles(klasor));
        }

        [Fact]
        public void Registry_YazOku()
        {
            try
            {
                AppTools.RegYaz("testDegeri", "7");
                AppTools.RegYaz("testDegeri", "8", "TestAltAnahtar");
                Assert.Equal("7", AppTools.RegOku("testDegeri"));
                Assert.Equal("8", AppTools.RegOku("testDegeri", "TestAltAnahtar"));
                // A missing value and a missing subkey both read back as an empty string, not
                // null.
                Assert.Equal("", AppTools.RegOku("testDegeriYok"));
                Assert.Equal("", AppTools.RegOku("testDegeri", "TestAltAnahtarYok"));
            }
            finally
            {
                // Cleanup opens the key under HKEY_CURRENT_USER as writable; passing false to both
                // delete calls keeps them from throwing when the value or subkey is already gone.
                using (var k = Registry.CurrentUser.OpenSubKey(@"Software\DbToeDefter", true))
                {
                    k.DeleteValue("testDegeri", false);
                    k.DeleteSubKeyTree("TestAltAnahtar", false);
                }
            }
        }
    }
}
