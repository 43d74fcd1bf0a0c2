/*
 * Checks the string, TextBox and object conversion extensions, including their fallbacks to false,
 * zero or an empty string on bad or missing input. The assembly attribute runs all tests serially
 * because AppToolsTests changes the process working directory, thread culture and registry.
 */
using System;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DbToEdefter.Tests
{
    public class ExtentionsTests
    {
        [Fact]
        public void IsBool_EvetHayirKelimeleri()
        {
            // Matching ignores case and surrounding spaces, as " EVET " shows; any word outside
            // the accepted set, and null, gives false.
            foreach (var s in new[] { "true", "t", "yes", "evet", "y", "1", " EVET " }) Assert.True(s.IsBool(), s);
            foreach (var s in new[] { "false", "f", "no", "hayır", "hayir", "n", "0", "belki", null }) Assert.False(s.IsBool(), s);
            Assert.True(new TextBox { Text = "Yes" }.IsBool());
        }

        [Fact]
        public void TextBoxSayilari()
        {
            // The text is built with the current culture's decimal separator rather than a fixed
            // "2.5".
            Assert.Equal(2.5, new TextBox { Text = 2.5.ToString() }.txtToDouble());
            Assert.Equal((short)-12, new TextBox { Text = "-12" }.txtToint16());
            Assert.Equal(70000, new TextBox { Text = "70000" }.txtToint());
        }

        [Fact]
        public void TextBoxSayilari_BosYaziVeTasma()
        {
            Assert.Equal(0, new TextBox { Text = "" }.txtToDouble());
            // 70000 is above short.MaxValue (32767), so the 16-bit read falls back to 0 instead of
            // throwing.
            Assert.Equal((short)0, new TextBox { Text = "70000" }.txtToint16());
            Assert.Equal(0, new TextBox { Text = "abc" }.txtToint());
        }

        [Fact]
        public void VeritabaniDegerleri()
        {
            Assert.True("True".cBool());
            Assert.Equal((short)7, 7L.cInt16());
            Assert.Equal(42, "42".cInt32());
            Assert.Equal(1.25, 1.25m.cDouble());
            Assert.Equal(1250.5m, 1250.5.cDecimal());
            Assert.Equal("12", 12.cString());
            // Inner spaces are removed too, not only those at the ends.
            Assert.Equal("120.01", " 120 .01 ".cStringTrim());
        }

        [Fact]
        public void VeritabaniDegerleri_NullVeDBNull()
        {
            foreach (var d in new object[] { null, DBNull.Value, "x" })
            {
                Assert.False(d.cBool());
                Assert.Equal((short)0, d.cInt16());
                Assert.Equal(0, d.cInt32());
                Assert.Equal(0, d.cDouble());
                Assert.Equal(0m, d.cDecimal());
            }
            Assert.Equal("", ((object)null).cString());
            Assert.Equal("", ((object)null).cStringTrim());
        }
    }
}
