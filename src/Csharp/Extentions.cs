/*
 * Extension methods that turn strings, TextBox text and objects into bool, numeric or string
 * values, returning false, 0 or "" instead of throwing on null, empty or unconvertible input.
 */
using System;
using System.Windows.Forms;

namespace DbToEdefter
{
    public static class Extentions
    {
        /// <summary>
        /// Unrecognized text, and null via the caught exception, yields false. ToLower follows the
        /// current culture, so 'HAYIR' becomes 'hayır' under Turkish rules and 'hayir' elsewhere,
        /// and both spellings are matched.
        /// </summary>
        public static bool IsBool(this string value)
        {
            try
            {
                string _val = value.ToLower().Trim();
                if (_val == "false") return false; else if (_val == "f") return false; else if (_val == "true") return true; else if (_val == "t") return true;
                else if (_val == "yes") return true; else if (_val == "no") return false;
                else if (_val == "evet") return true; else if (_val == "hayır") return false; else if (_val == "hayir") return false;
                else if (_val == "y") return true; else if (_val == "n") return false; else if (_val == "1") return true; else if (_val == "0") return false;
                return false;
            }
            catch { return false; }
        }
        public static bool IsBool(this TextBox txtBox)
        {
            return IsBool(txtBox.Text);
        }

        public static double txtToDouble(this TextBox txtBox)
        {
            try
            {
                if (string.IsNullOrEmpty(txtBox.Text)) return 0;
                return Convert.ToDouble(txtBox.Text);
            }
            catch { return 0; }
        }
        /// <summary>
        /// Out-of-range text such as '40000' throws OverflowException and returns 0, the same
        /// result as empty input.
        /// </summary>
        public static short txtToint16(this TextBox txtBox)
        {
            try
            {
                if (string.IsNullOrEmpty(txtBox.Text)) return 0;
                return Convert.ToInt16(txtBox.Text);
            }
            catch { return 0; }
        }
        /// <summary>
        /// Text with a fraction such as '12.5' fails to parse and yields 0.
        /// </summary>
        public static int txtToint(this TextBox txtBox)
        {
            try
            {
                if (string.IsNullOrEmpty(txtBox.Text)) return 0;
                return Convert.ToInt32(txtBox.Text);
            }
            catch { return 0; }
        }
        public static bool cBool(this object deger)
        {
            try
            {
                if (deger != null) return Convert.ToBoolean(deger); else return false;
            }
            catch { return false; }
        }
        public static short cInt16(this object deger)
        {
            try
            {
                if (deger != null) return Convert.ToInt16(deger); else return 0;
            }
            catch { return 0; }
        }
        /// <summary>
        /// DBNull makes Convert throw InvalidCastException and "" fails to parse, and both end as
        /// 0.
        /// </summary>
        public static int cInt32(this object deger)
        {
            try
            {
                if (deger != null) return Convert.ToInt32(deger); else return 0;
            }
            catch { return 0; }
        }
        public static double cDouble(this object deger)
        {
            try
            {
                if (deger != null) return Convert.ToDouble(deger); else return 0;
            }
            catch { return 0; }
        }
        public static decimal cDecimal(this object deger)
        {
            try
            {
                if (deger != null) return Convert.ToDecimal(deger); else return 0;
            }
            catch { return 0; }
        }
        public static string cString(this object deger)
        {
            try
            {
                if (deger != null) return Convert.ToString(deger); else return "";
            }
            catch { return ""; }
        }
        public static string cStringTrim(this object deger)
        {
            try
            {
                // Removes every space, not only the outer ones, so ' 12 34 ' becomes '1234'.
                if (deger != null) return Convert.ToString(deger).Replace(" ", ""); else return "";
            }
            catch { return ""; }
        }
    }
}
