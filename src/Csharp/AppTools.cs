/*
 * Exports a DataTable through a save dialog as semicolon-separated text or through a ClosedXML
 * workbook. It reads and writes string values under HKCU\Software\DbToeDefter and holds SQL text
 * for three sources plus a fixed test query. Files are written only when the user confirms the
 * dialog. The ##...## tokens in the queries are not SQL, so each must be replaced with text before
 * a query runs.
 */
using System;
using System.Data;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using ClosedXML.Excel;
using System.Linq;

namespace DbToEdefter
{
    static class AppTools
    {
        /// <summary>
        /// Header names are written unquoted while every cell passes through QuoteValue; a DBNull
        /// cell becomes an empty field because its ToString is empty, and an existing file is
        /// overwritten.
        /// </summary>
        public static void toCSV(DataTable sourceTable, string dosyaadi, bool includeHeaders = true)
        {
            SaveFileDialog sf = new SaveFileDialog(); sf.Filter = "Text Dosya | *.csv"; sf.DefaultExt = "csv"; sf.FileName = dosyaadi + ".csv";
            if (sf.ShowDialog() == DialogResult.OK)
            {
                using (var writer = new StreamWriter(sf.FileName))
                {
                    if (includeHeaders)
                    {
                        var headerValues = sourceTable.Columns.OfType<DataColumn>().Select(column => column.ColumnName);
                        writer.WriteLine(string.Join(";", headerValues));
                    }
                    foreach (DataRow row in sourceTable.Rows)
                    {
                        writer.WriteLine(string.Join(";", row.ItemArray.Select(o => QuoteValue(o.ToString()))));
                    }
                    writer.Flush();
                }
            }
        }
        private static string QuoteValue(string value)
        {
            // Only values containing ';' are wrapped in quotes, with inner quotes doubled so a;"b"
            // becomes "a;""b""". Both branches remove ' 00:00:00' wherever it appears, so midnight
            // timestamps lose their time part.
            return value.IndexOf(';') > -1 ? ("\"" + value.Replace("\"", "\"\"").Replace(" 00:00:00", "") + "\"") : value.Replace(" 00:00:00", "");
        }

        /// <summary>
        /// Any format other than "xlsx" or "csv" builds the workbook and disposes it without
        /// showing a dialog.
        /// </summary>
        public static void toExcel(DataTable dt, string dosyaadi, string format = "xlsx")
        {
            using (XLWorkbook wb = new XLWorkbook())
            {
                // Adding the table writes column names as the first row, so the csv branch also
                // starts with a header line.
                wb.Worksheets.Add(dt, "eDefter");
                if (format == "xlsx")
                {
                    SaveFileDialog sf = new SaveFileDialog(); sf.Filter = "Excel Dosya | *.xlsx"; sf.DefaultExt = "xlsx"; sf.FileName = dosyaadi;
                    if (sf.ShowDialog() == DialogResult.OK) wb.SaveAs(sf.FileName);
                }
                else if (format == "csv")
                {
                    SaveFileDialog sf = new SaveFileDialog(); sf.Filter = "Text Dosya | *.csv"; sf.DefaultExt = "csv"; sf.FileName = dosyaadi + ".csv";
                    // Each row is cut at its own last used cell, so a row with values in A to C
                    // and an empty D yields three fields. Unlike toCSV, no quoting is applied.
                    if (sf.ShowDialog() == DialogResult.OK)
                        File.WriteAllLines(sf.FileName, wb.Worksheet("eDefter").RowsUsed().Select(row => string.Join(";", row.Cells(1, row.LastCellUsed().Address.ColumnNumber).Select(cell => cell.GetValue<string>().Replace(" 00:00:00", "")))));
                }
            }
        }

        /// <summary>
        /// Set once when AppTools is first used: a missing value reads as "", which cInt32 turns
        /// into 0, and later RegYaz calls do not change it during the same run.
        /// </summary>
        public static int decimalsayisi = RegOku("decimalSayisi").cInt32();
        public static string RegOku(string degerAdi)
        {
            // An absent key or value yields null, and the resulting exception is caught, so
            // callers get "" and cannot tell a missing value from a stored empty string.
            try { return Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("DbToeDefter").GetValue(degerAdi).ToString(); }
            catch { return ""; }
        }
        public static string RegOku(string degerAdi, string altAnahtar)
        {
            try { return Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("DbToeDefter").OpenSubKey(altAnahtar).GetValue(degerAdi).ToString(); }
            catch { return ""; }
        }

        public static void RegYaz(string degerAdi, string deger)
        {
            // CreateSubKey opens or creates each level, so the first write builds the path; any
            // error is swallowed without notice.
            try { Registry.CurrentUser.CreateSubKey("Software").CreateSubKey("DbToeDefter").SetValue(degerAdi, deger); }
            catch { }
        }
        public static void RegYaz(string degerAdi, string deger, string altAnahtar)
        {
            try { Registry.CurrentUser.CreateSubKey("Software").CreateSubKey("DbToeDefter").CreateSubKey(altAnahtar).SetValue(degerAdi, deger); }
            catch { }
        }

        /// <summary>
        /// Joins each EMFICHE header to its EMFLINE lines for one ##YY## and ##AA##. amount adds
        /// DEBIT and CREDIT, so the side shows only in debitCreditCode. For MODULENR 2 or 3,
        /// documentNumber falls back to the first word of GENEXP1. Appending a space guarantees
        /// CHARINDEX a match, so 'X12 note' and 'X12' both give 'X12'.
        /// </summary>
        public static string logoSorgu =
                @"SELECT 
                            (SELECT TOP(1) UT.NAME FROM L_CAPIUSER UT WHERE UT.NR = HT.CAPIBLOCK_CREATEDBY )  enteredBy,
                            HT.DATE_ enteredDate,HT.FICHENO entryNumber,HT.GENEXP1 entryComment,HT.JOURNALNO entryNumberCounter,
                            HD.KEBIRCODE accountMainID,
                            (SELECT TOP(1) DEFINITION_ FROM LG_##LFN##_EMUHACC MHK WHERE MHK.CODE=HD.KEBIRCODE ) accountMainDescription,
                            ROUND((HD.DEBIT+HD.CREDIT),##DECIMALSAYISI##) amount,HD.ACCOUNTCODE accountSubID,(CASE WHEN DEBIT>0 THEN 'D' ELSE 'C' END) debitCreditCode,
                            (CASE WHEN HT.MODULENR IN (2,3) THEN 'invoice' WHEN HT.MODULENR =5 THEN 'check' 
                                                                           WHEN HT.MODULENR IN (160,170) THEN 'other' ELSE '' END ) documentType,
                            HT.DOCDATE documentDate, 
                            (CASE WHEN HT.MODULENR IN (2,3) THEN isnull((SELECT TOP(1) DOCODE FROM LG_##LFN##_##LFD##_INVOICE INV WHERE INV.ACCFICHEREF=HT.LOGICALREF),SUBSTRING(HT.GENEXP1,1, CHARINDEX(' ', HT.GENEXP1 + ' ') - 1)) 
	                        WHEN HT.MODULENR =5 THEN (SELECT TOP(1) ROLLNO FROM LG_##LFN##_##LFD##_CSROLL CHK WHERE CHK.ACCFICHEREF=HT.LOGICALREF)
                            WHEN HT.MODULENR IN (160,170) THEN HT.FICHENO 
                            ELSE '' END ) documentNumber,
                            FICHENO documentReference,
                            (CASE WHEN HT.MODULENR IN (5,6) THEN 'Banka' WHEN HT.MODULENR =7 THEN 'Kasa' ELSE '' END ) paymentMethod,
                            (SELECT TOP(1) DEFINITION_ FROM LG_##LFN##_EMUHACC MHK WHERE MHK.CODE=HD.ACCOUNTCODE ) accountSubDescription,
                            HD.LINEEXP detailComment,(CASE hd.TRCODE WHEN 1 THEN 'Açılış Fişi' 
                            WHEN 2 THEN 'Tahsil Fişi' 
                            WHEN 3 THEN 'Tediye Fişi' 
                            WHEN 4 THEN 'Mahsup Fişi' 
                            WHEN 5 THEN 'Özel Fiş' 
                            WHEN 6 THEN 'Kur Farkı Fişi' 
                            WHEN 7 THEN 'Kapanış Fişi' 
                            WHEN 8 THEN 'Enflasyon Muhasebe Fişi' 
                            ELSE '' END) documentTypeDescription
                            FROM [LG_##LFN##_##LFD##_EMFICHE] HT
                            JOIN [LG_##LFN##_##LFD##_EMFLINE] HD ON HD.ACCFICHEREF=HT.LOGICALREF
                            WHERE   HD.YEAR_=##YY## and HD.MONTH_=##AA##
                            ORDER BY HT.JOURNALNO , HD.DATE_";

        /// <summary>
        /// Keeps rows with fis_iptal = 0 from day 01 to day ##GS## of month ##AA##. CONVERT style
        /// 103 reads these as dd/mm/yyyy. accountMainID takes the first three characters, so
        /// '120.01.005' gives '120'. An empty fis_tic_belgeno makes documentNumber join series and
        /// sequence, so 'A' and 15 give 'A15'. There is no documentReference column.
        /// </summary>
        public static string mikroSorgu = @"SELECT 
                    'User '+CAST(fis_create_user as varchar) as enteredBy,
                    fis_tarih enteredDate,
                    fis_sira_no entryNumber,
                    fis_aciklama1 entryComment,
                    fis_yevmiye_no entryNumberCounter,
                    SUBSTRING(fis_hesap_kod,1,3) accountMainID,
                    dbo.fn_MuhasebeHesapIsminiBul(SUBSTRING(fis_hesap_kod,1,3)) accountMainDescription,
                    ROUND((dbo.fn_ALACAK(fis_meblag0)+dbo.fn_BORC(fis_meblag0)),##DECIMALSAYISI##) amount,
                    CASE WHEN fis_meblag0>0 THEN 'D' ELSE 'C' END debitCreditCode,
                    (CASE WHEN fis_ticari_tip=2 THEN (CASE  
	                     WHEN fis_ticari_evraktip IN(0, 63) THEN 'invoice' 
	                     WHEN fis_ticari_evraktip IN(4,11,12,13,14,19,20,21,22,27,38,40,41,43,46,47,67,70,72,74,76,80,81,86,87,123) THEN 'check'
	                     WHEN fis_ticari_evraktip IN(3,15,16,17,18,23,24,25,26,36,39,42,44,45,48,66,71,73,75,124,133) THEN 'voucher' 
	                     WHEN fis_ticari_evraktip IN(1,2,5,6,7,8,55,56,64,88,98,99) THEN 'receipt' 
	                     WHEN fis_ticari_evraktip IN(37,51,54,61,77,82,83,89,90,95,96,103,104,108,109,118,119,120,125,126) THEN 'other'
	                     ELSE '' END)ELSE '' END) documentType,
	                     (CASE WHEN(LEN(fis_tic_belgeno)=0) THEN fis_tic_evrak_seri + CAST(fis_tic_evrak_sira as varchar) ELSE fis_tic_belgeno END) documentNumber,
	                     fis_tic_belgetarihi documentDate,
	                     fis_aciklama1 detailComment,
	                     (CASE WHEN fis_ticari_tip=2 THEN (CASE  
	                     WHEN fis_ticari_evraktip IN(1,2,5,6,8,27,28,37,64,65) THEN 'KASA' 
	                     WHEN fis_ticari_evraktip IN(7,34,35,36,38,51,54,67) THEN 'BANKA'
	                     ELSE '' END)ELSE '' END) paymentMethod,
	                     fis_hesap_kod accountSubID,
	                     dbo.fn_MuhasebeHesapIsminiBul(fis_hesap_kod) accountSubDescription,
	                     dbo.fn_FisTur(fis_tur) documentTypeDescription
                      FROM [MUHASEBE_FISLERI] WHERE fis_iptal =0 AND fis_maliyil=##YY## AND fis_tarih BETWEEN CONVERT(DATETIME, '01/##AA##/##YY##', 103) AND  CONVERT(DATETIME, '##GS##/##AA##/##YY##', 103) 
                      ORDER BY fis_maliyil,fis_yevmiye_no, fis_tarih";

        /// <summary>
        /// Uses the same day range as mikroSorgu but has no year or cancellation filter. isnull
        /// turns missing Borclu or Alacakli into 0 before summing. Belge_Turu_Aciklamasi fills both
        /// detailComment and documentTypeDescription. The payment column is aliased in lower case.
        /// </summary>
        public static string zirveSorgu = @"SELECT (SELECT TOP(1) UT.Ozkod FROM fisbil UT WHERE UT.Refno= yevmiye.Refno) enteredBy,
                         Fistar enteredDate, 
                         Fisno entryNumber,
                         Aciklama entryComment,
                         Yevno entryNumberCounter,
                         SUBSTRING(Gmkod,1,3) accountMainID,
                         (SELECT TOP(1) HP.Aciklama FROM hesplan HP WHERE HP.Kod= SUBSTRING(Gmkod,1,3))  accountMainDescription,
                          ROUND((isnull(Borclu,0)+isnull(Alacakli,0)),##DECIMALSAYISI##) amount,
                         (CASE WHEN Tip='B' THEN 'D' ELSE 'C' END) debitCreditCode,
                         (CASE Belge_Turu 
	                         WHEN 1 THEN 'invoice' 
	                         WHEN 2 THEN 'check' 
	                         WHEN 3 THEN 'receipt' 
	                         WHEN 4 THEN 'order-customer' 
	                         WHEN 5 THEN 'order-vendor' 
	                         WHEN 6 THEN 'voucher' 
	                         WHEN 7 THEN 'shipment' 
	                         WHEN 8 THEN 'other' 
	                         ELSE '' END) documentType,
                         Evrakno documentNumber, 
                         Evraktarihi documentDate, 
                         Belge_Turu_Aciklamasi detailComment,
                         (CASE Odeme_Sekli 
	                         WHEN 1 THEN 'Nakit' 
	                         WHEN 2 THEN 'Banka' 
	                         WHEN 3 THEN 'Çek' 
	                         WHEN 4 THEN 'Senet' 
	                         WHEN 5 THEN 'Kredi Kartı' 
	                         ELSE '' END) paymentmethod,
                         Gmkod accountSubID,
                         (SELECT TOP(1) HP.Aciklama FROM hesplan HP WHERE HP.Kod=Gmkod)accountSubDescription,
                         Belge_Turu_Aciklamasi documentTypeDescription
                         FROM [yevmiye] WHERE Fistar BETWEEN CONVERT(DATETIME, '01/##AA##/##YY##', 103) AND  CONVERT(DATETIME, '##GS##/##AA##/##YY##', 103) 
                         ORDER BY Yevno, Fistar";

        /// <summary>
        /// Has no ## tokens, so it runs as written.
        /// </summary>
        public static string testSorgu = @"SELECT * FROM [9999999999-201501]";


    }
}
