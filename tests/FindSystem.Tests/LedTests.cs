/*
 * Checks how the main form turns stop rows into the LED sign's byte frame. SetLedData fills the
 * ClsLedFrame sections from disp_bai, and SendLedData writes them to the serial port. Glyph files
 * from FindSystemDatabase/Tamika are drawn into 112-byte strips of 7 rows by 16 bytes (128
 * columns), with each byte bit-mirrored before sending.
 */
using System.Collections;
using System.IO;
using System.Linq;
using FindSystem;
using Xunit;

public class LedTests
{
    private static ClsBusstopAllInfo Row(string name, string guide, int? minutes)
    {
        var row = new ClsBusstopAllInfo();
        row.StopName = name;
        row.TransfersGuide = guide;
        row.ForecastTime = minutes;
        row.Bound = "";
        return row;
    }

    private static ArrayList Rows()
    {
        // The six rows mix named stops, a transfer guide, two-digit and three-digit minutes, and
        // null minutes on the first and last rows.
        return new ArrayList { Row("AB", "Go", null), Row("C", "", 12), Row("", "", 5), Row("", "", 123), Row("", "", 7), Row("End", "", null) };
    }

    /// <summary>
    /// The pixel at column x of row y of a strip as the sign gets it (bytes mirrored: bit 0 is leftmost).
    /// </summary>
    private static int Pixel(byte[] strip, int x, int y)
    {
        // Row y starts at byte y*16, and column x is bit x%8 of byte x/8 counted from bit 0. For
        // example, x=9 reads bit 1 of byte 1.
        return (strip[y * 16 + x / 8] >> (x % 8)) & 1;
    }

    private static void AssertGlyph(byte[] strip, int x, string glyphFile)
    {
        // A glyph file holds its width in byte 0 and one row per byte from byte 4. Its leftmost
        // pixel is the top bit, the reverse of the sent strip's order.
        byte[] glyph = File.ReadAllBytes("FindSystemDatabase/Tamika/" + glyphFile);
        for (int y = 0; y < 7; y++)
        {
            for (int dx = 0; dx < glyph[0]; dx++)
            {
                Assert.True(((glyph[4 + y] >> (7 - dx)) & 1) == Pixel(strip, x + dx, y), glyphFile + " at column " + (x + dx) + ", row " + y);
            }
        }
    }

    [Fact]
    public void SentFrameCarriesTheRowsTextAndMinutes()
    {
        frmFindsystem form = Find.Form();
        Find.OpenSign(form);
        Find.Set(form, "disp_bai", Rows());

        byte[] frame = Find.Sent(3037, () =>
        {
            Find.Call(form, "SetLedData");
            form.SendLedData();
        });

        Assert.Equal(3037, frame.Length);
        // The frame is 4 header bytes, then nine sections of 337 bytes (one head byte and three
        // 112-byte strips): 4 + 9 × 337 = 3037. Rows 0 and 1 fill sections 0 and 1, and the
        // minutes fill the last section.
        Assert.Equal(new byte[] { 0, 128, 0, 0 }, frame.Take(4));
        byte[] amber0 = frame.Skip(4 + 1 + 112).Take(112).ToArray();
        AssertGlyph(amber0, 0, "led_41.dat");
        AssertGlyph(amber0, 6, "led_42.dat");
        AssertGlyph(frame.Skip(4 + 1 + 224).Take(112).ToArray(), 0, "led_47.dat");
        AssertGlyph(frame.Skip(4 + 337 + 1 + 112).Take(112).ToArray(), 0, "led_43.dat");
        byte[] minutes = frame.Skip(4 + 8 * 337 + 1).Take(112).ToArray();
        AssertGlyph(minutes, 76, "led_sn3_81.dat");
        AssertGlyph(minutes, 80, "led_sn3_82.dat");
        AssertGlyph(minutes, 91, "led_sn3_85.dat");
        AssertGlyph(minutes, 95, "led_sn2_81.dat");
        AssertGlyph(minutes, 98, "led_sn3_82.dat");
        AssertGlyph(minutes, 102, "led_sn3_83.dat");
        AssertGlyph(minutes, 113, "led_sn3_87.dat");
        // Columns 117–127, the last 11 of 128, must stay dark.
        Assert.All(Enumerable.Range(117, 11), x => Assert.Equal(0, Enumerable.Range(0, 7).Sum(y => Pixel(minutes, x, y))));
    }

    [Theory]
    [InlineData(0, 0, 128, 0)]
    [InlineData(1, 0, 160, 0x20)]
    [InlineData(0, 1, 0, 0)]
    [InlineData(1, 1, 32, 0x20)]
    public void BrightnessAndViewSetTheHeaderBytes(int brightness, int transferView, int next, int head)
    {
        frmFindsystem form = Find.Form();
        Find.Set(form, "disp_bai", Rows());
        form.SelectedLedBrightness = brightness;
        form.TransfarSW = transferView;
        Find.Call(form, "SetLedData");
        ClsLedFrame lf = Find.Get<ClsLedFrame>(form, "lf");
        Assert.Equal(next, lf.si.Next);
        Assert.Equal(head, lf.sim[0].Head);
        Assert.Equal(head, lf.sim[8].Head);
    }

    [Fact]
    public void WideGlyphDrawsItsSecondByteBesideTheFirst()
    {
        string file = Path.Combine(Path.GetTempPath(), "findsystem-wide.dat");
        // Byte 0 gives a width of 12, which is wider than one byte, so each row takes two bytes at
        // 4 + 2y and 5 + 2y.
        byte[] glyph = { 12, 0, 0, 0, 0xFF, 0xF0, 0x80, 0x10, 0x80, 0x10, 0x80, 0x10, 0x80, 0x10, 0x80, 0x10, 0xFF, 0xF0 };
        File.WriteAllBytes(file, glyph);
        frmFindsystem form = Find.Form();
        byte[] strip = new byte[112];
        // FontDataRead places both row bytes side by side in the strip, unmirrored, and moves
        // xpntr on by the width.
        Assert.False((bool)Find.Call(form, "FontDataRead", file, strip));
        for (int y = 0; y < 7; y++)
        {
            Assert.Equal(glyph[4 + y * 2], strip[y * 16]);
            Assert.Equal(glyph[5 + y * 2], strip[y * 16 + 1]);
        }
        Assert.Equal(12, Find.Get<int>(form, "xpntr"));
    }

    [Fact]
    public void LedDataReplaceMirrorsEachByte()
    {
        byte[] data = { 0x01, 0x03, 0xF0, 0x5A };
        Find.Call(Find.Form(), "LedDataReplace", data);
        // The bit order is reversed inside each byte: 0x01 becomes 0x80 and 0xF0 becomes 0x0F,
        // while 0x5A reads the same both ways.
        Assert.Equal(new byte[] { 0x80, 0xC0, 0x0F, 0x5A }, data);
    }

    [Fact]
    public void StopPagesShowWillNotStopAndPagesCycle()
    {
        frmFindsystem form = Find.Form();
        ArrayList rows = Rows();
        ((ClsBusstopAllInfo)rows[1]).NonstopStation = "True";
        Find.Set(form, "disp_bai", rows);
        Find.Set(form, "DispMode", 1);
        Find.Call(form, "SetLedData");
        ClsLedFrame lf = Find.Get<ClsLedFrame>(form, "lf");
        AssertGlyph(lf.sim[1].UpperRed, 0, "led_57.dat");
        Assert.All(lf.sim[1].UpperAmber, b => Assert.Equal(0, b));

        Find.Set(form, "BusStopNum", 20);
        Find.Set(form, "NextBusStopNum", 3);
        // Select is deferred, so NextPage runs once per element while ToArray enumerates. With 20
        // stops and the next one at index 3, the page goes 1, 2, 3, then wraps to 0.
        var pages = Enumerable.Range(0, 4).Select(i =>
        {
            Find.Call(form, "NextPage");
            return Find.Get<int>(form, "NextBusDispPage");
        });
        Assert.Equal(new[] { 1, 2, 3, 0 }, pages.ToArray());
    }
}
