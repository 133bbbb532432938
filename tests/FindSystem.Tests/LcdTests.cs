/*
 * Checks the LCD side of the main form: the route picture it renders, the movie names it picks,
 * the movie screen that plays them, image saving, text cutting and the download of route files.
 * Most tests build a form through Find.Form and drive private members by reflection. Expected
 * movie names come from Period because they depend on the hour.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FindSystem;
using Xunit;

public class LcdTests
{
    private const string MovieList = "FindSystemDatabase/xml/FindSystemMovieList.xml";

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so hours 7–9 and 17–19 give Peak. For example, 8 gives
    /// Peak and 10 gives Offpeak.
    /// </summary>
    private static string Period()
    {
        int hour = DateTime.Now.Hour;
        return hour > 6 && hour < 10 || hour > 16 && hour < 20 ? "Peak" : "Offpeak";
    }

    [Fact]
    public void StopChangeRedrawsTheRoutePicture()
    {
        string file = "FindSystemDatabase/CM/RouteInfomation.jpg";
        // Deleting the file first means the later load proves that the poll wrote a new picture.
        File.Delete(file);
        Find.Form().GetBusTrackerData();
        using (var picture = new Bitmap(file))
        {
            Assert.Equal(new Size(1024, 768), picture.Size);
            Color band = picture.GetPixel(1000, 10);
            Assert.True(band.B > 150 && band.R < 60, "the blue band of the route picture");
        }
    }

    [Fact]
    public void NextStopPlaysItsOwnMovieListAndCyclesIt()
    {
        frmFindsystem form = Find.Form();
        // Giving the next stop its own MovieId and resetting the counter makes GetLcdDisplayfile
        // take that stop's first movie.
        Find.Row(form, "disp_bai", 0).MovieId = "MainStreet";
        Find.Set(form, "NextImageDisplayCntr", 0);
        Find.Call(form, "GetLcdDisplayfile");
        Assert.Equal("MainStreet" + Period() + "1.mpg", form.MovieFileName);

        // The shipped Default entry holds two movies. Two NextMovieList calls therefore step to
        // the second movie, then wrap to the first with MovieListCntr back at 0.
        form.ml = new ClsMovieList(MovieList, "Default");
        form.NextMovieList();
        Assert.Equal("Default" + Period() + "2.mpg", form.MovieFileName);
        form.NextMovieList();
        Assert.Equal("Default" + Period() + "1.mpg", form.MovieFileName);
        Assert.Equal(0, form.ml.MovieListCntr);
    }

    [Fact]
    public void MovieScreenWaitsWhileNothingPlaysAndStopsTheMovieItLeaves()
    {
        frmFindsystem form = Find.Form();
        using (var screen = new frmMovieScreen(form))
        {
            // Nothing plays yet, as when the first movie could not be played.
            Find.Call(screen, "timer1_Tick", screen, EventArgs.Empty);

            // The earlier tick with no name must pass without throwing. This tick starts playback
            // and exposes its IMediaPosition.
            form.MovieFileName = "DefaultPeak1.mpg";
            Find.Call(screen, "timer1_Tick", screen, EventArgs.Empty);
            var left = Find.Get<QuartzTypeLib.IMediaPosition>(screen, "MediaPosition");
            form.MovieFileName = "DefaultPeak2.mpg";
            Find.Call(screen, "timer1_Tick", screen, EventArgs.Empty);
            // The old position must not move over 100 ms, so the movie that was left is stopped.
            // The screen must also hold a new IMediaPosition.
            double stoppedAt = left.CurrentPosition;
            Thread.Sleep(100);
            Assert.Equal(stoppedAt, left.CurrentPosition);
            Assert.NotSame(left, Find.Get<QuartzTypeLib.IMediaPosition>(screen, "MediaPosition"));
        }
    }

    [Fact]
    public void MovieListFallsBackToDefaultAndElseToNothing()
    {
        string file = Path.Combine(Path.GetTempPath(), "findsystem-movielist.xml");
        // Museum has a movie only for the current period, and this file has no Default entry. So
        // an unknown id here yields nothing, while the shipped list falls back to Default.
        File.WriteAllText(file, "<FindSystem><movielist><MovieId>Museum</MovieId><" + Period() + "Movie>m.mpg</" + Period() + "Movie></movielist>"
            + "<movielist><MovieId>Other</MovieId><PeakMovie>-</PeakMovie><OffpeakMovie>-</OffpeakMovie></movielist></FindSystem>");
        Assert.Equal(new object[] { "m.mpg" }, new ClsMovieList(file, "Museum").MovieNameList.ToArray());
        Assert.Equal(0, new ClsMovieList(file, "Zoo").MovieListNum);
        Assert.Equal(new object[] { "Default" + Period() + "1.mpg", "Default" + Period() + "2.mpg" }, new ClsMovieList(MovieList, "Zoo").MovieNameList.ToArray());
    }

    [Fact]
    public void SaveRouteInfoImageAddsTheSeparatorAndRefusesEmptyNames()
    {
        var image = new ClsInformationImage(null);
        Bitmap bmp = image.CreateRouteInfoImage("Route", "3", "North Bound", "Park Av", "");
        string dir = Path.Combine(Path.GetTempPath(), "findsystem-image");
        string saved = image.SaveRouteInfoImage(bmp, dir, "r.jpg", ImageFormat.Jpeg);
        // The directory, the platform separator and the name are joined. An empty directory or an
        // empty name returns an empty string instead.
        Assert.Equal(dir + Path.DirectorySeparatorChar + "r.jpg", saved);
        using (var picture = new Bitmap(saved))
        {
            Assert.Equal(ImageFormat.Jpeg.Guid, picture.RawFormat.Guid);
        }
        Assert.Equal("", image.SaveRouteInfoImage(bmp, "", "r.jpg", ImageFormat.Jpeg));
        Assert.Equal("", image.SaveRouteInfoImage(bmp, dir, "", ImageFormat.Jpeg));
    }

    [Fact]
    public void LongTextIsCutToTheWidth()
    {
        var image = new ClsInformationImage(null);
        string text = string.Concat(Enumerable.Repeat("Park Avenue ", 30));
        using (var bmp = new Bitmap(10, 10))
        using (Graphics g = Graphics.FromImage(bmp))
        using (var font = new Font("Arial", 60f, FontStyle.Regular, GraphicsUnit.Pixel))
        {
            // Thirty repeats give 360 characters at 60 px, far wider than 984 px, so a cut must
            // happen.
            string cut = (string)Find.Call(image, "AdjustStringText", text, g, font, 984);
            // Together these asserts prove the result is the longest fitting prefix. The text
            // starts with it, it fits in 984 px, and one more character would not fit.
            Assert.StartsWith(cut, text);
            Assert.True(g.MeasureString(cut, font).Width <= 984);
            Assert.True(g.MeasureString(text.Substring(0, cut.Length + 1), font).Width > 984);
        }
    }

    [Fact]
    public void DownloadWritesRouteFilesThatTheListsReadBack()
    {
        var bar = new ToolStripProgressBar();
        // The files DownloadTest writes are parsed back by the list classes to show their content
        // is readable.
        Assert.True(Find.Form().DownloadTest(bar));
        Assert.Equal(6, bar.Value);

        var routes = new ClsRouteList();
        routes.GetClsRouteList("FindSystemDatabase/xml/getroutes/getroutes.xml");
        Assert.Equal(new[] { "3:Park Avenue", "4:Main Street" }, Enumerable.Range(0, routes.GetRouteCount()).Select(routes.GetRouteInfo));
        var bounds = new ClsRouteBound();
        bounds.GetBoundInfo("FindSystemDatabase/xml/getdirections/getdirections_4.xml");
        Assert.Equal(new[] { "East Bound", "West Bound" }, Enumerable.Range(0, bounds.GetBoundCount()).Select(bounds.GetBoundInfo));

        // Each bound's list starts at the first stop its bus comes to.
        Assert.Equal("3001", FirstStop(l => l.GetSortNorth("FindSystemDatabase/xml/getstops/getstops_3_North.xml")));
        Assert.Equal("3108", FirstStop(l => l.GetSortSouth("FindSystemDatabase/xml/getstops/getstops_3_South.xml")));
        Assert.Equal("4105", FirstStop(l => l.GetSortWest("FindSystemDatabase/xml/getstops/getstops_4_West.xml")));
        Assert.Equal("4001", FirstStop(l => l.GetSortEast("FindSystemDatabase/xml/getstops/getstops_4_East.xml")));
    }

    private static string FirstStop(Action<ClsBusStopList> read)
    {
        var list = new ClsBusStopList();
        read(list);
        return list.GetBusStopId(0);
    }

    [Fact]
    public void PublicCallsOfThisVersionWork()
    {
        frmFindsystem form = Find.Form();
        Assert.True(form.DownloadTest(new ToolStripProgressBar()));
        Find.OpenSign(form);
        // EnterConfigMode sends 3037 zero bytes, the same size as a data frame in LedTests.
        Assert.Equal(new byte[3037], Find.Sent(3037, form.EnterConfigMode));
        Assert.Equal("Select a bus route.", Find.Get<Label>(form, "labelMessage").Text);

        // With three stops the index runs 0–2. Two NextBusStop calls reach 2 and a third wraps to
        // 0, while PreviousBusStop at 0 stays at 0.
        Find.Set(form, "BusStopNum", 3);
        form.NextBusStop();
        form.NextBusStop();
        Assert.Equal(2, Find.Get<int>(form, "NextBusStopNum"));
        form.NextBusStop();
        Assert.Equal(0, Find.Get<int>(form, "NextBusStopNum"));
        form.PreviousBusStop();
        Assert.Equal(0, Find.Get<int>(form, "NextBusStopNum"));
        Assert.Equal("RouteInfomation.jpg", form.MovieFileName);
    }
}
