/*
 * Runs the main form's polling of BusTracker and checks the rows it builds in disp_pre and
 * disp_tg. These cover predicted stops with whole minutes, the destination, transfers, thinning,
 * error cases and spoken stop names. Poll compares predictions read before and after
 * GetBusTrackerData, so live data changing between the two reads does not fail a test.
 * WithoutService sends requests through a proxy on a closed port, which makes polls fail.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using FindSystem;
using Xunit;

public class LiveTrackingTests
{
    private static BusTracker.PredictionsRecord[] Predictions(frmFindsystem form)
    {
        BusTracker bt = Find.Tracker(form);
        return bt.GetPredictionsFeatured();
    }

    private static string Text(BusTracker.PredictionsRecord[] prer)
    {
        // Each stop name is paired with the time left until its prediction. Two reads are equal
        // only when every stop and its arrival time match.
        return string.Join(";", prer.Select(p => p.Stpnm + (p.Prdtm - p.Tmstmp)));
    }

    /// <summary>
    /// Polls once and returns the bus's predictions, polling again if they changed meanwhile
    /// (the clock passed a minute, or the bus a stop).
    /// </summary>
    private static BusTracker.PredictionsRecord[] Poll(frmFindsystem form)
    {
        // The loop stops after the third poll even if the predictions keep changing, and returns
        // that last read.
        for (int i = 0; ; i++)
        {
            string before = Text(Predictions(form));
            form.GetBusTrackerData();
            BusTracker.PredictionsRecord[] after = Predictions(form);
            if (before == Text(after) || i == 2)
            {
                return after;
            }
        }
    }

    [Fact]
    public void PollBuildsSixRowsWithMinutesAndTheDestination()
    {
        // A slow bus, so that the later stops are more than an hour away.
        frmFindsystem form = Find.Form(bus: 1943);
        BusTracker.PredictionsRecord[] prer = Poll(form);

        for (int i = 0; i < 5; i++)
        {
            ClsBusstopAllInfo row = Find.Row(form, "disp_pre", i);
            Assert.Equal(prer[i].Stpnm, row.StopName);
            // TotalMinutes is truncated toward zero, so 74.9 minutes shows as 74.
            Assert.Equal((int)(prer[i].Prdtm - prer[i].Tmstmp).TotalMinutes, row.ForecastTime);
        }
        Assert.True(Find.Row(form, "disp_pre", 4).ForecastTime > 60);
        Assert.Equal("North Terminal", Find.Row(form, "disp_pre", 5).StopName);
        Assert.Null(Find.Row(form, "disp_pre", 5).ForecastTime);
        Assert.Equal("3", Find.Get<string>(form, "strRtNumber"));
        Assert.Equal("North Bound", Find.Get<string>(form, "strRtBound"));
        Assert.Equal("North Terminal", Find.Get<string>(form, "strRtName"));
    }

    [Fact]
    public void TransfersThroughStopRelationsTagTheCrossStreet()
    {
        frmFindsystem form = Find.Form();
        BusTracker bt = Find.Tracker(form);
        bt.BusNum = 1940;
        bt.RouteNum = "3";
        // Setting the bus and route first lets the predictions give the stop id that the relation
        // file is keyed on.
        int next = Predictions(form)[0].Stpid.Value;
        string file = Path.Combine(Path.GetTempPath(), "findsystem-stoprelation.xml");
        // The file ties that route 3 stop to stop 4003 East Bound and stop 4104 West Bound. Route
        // 4's stop 4003 lists three more relations.
        File.WriteAllText(file, "<FindSystem><stpr><rt>3</rt><stpid>" + next + "</stpid><rtdir>North Bound</rtdir>"
            + "<relstpid1>4003</relstpid1><relrtdir1>East Bound</relrtdir1><relstpid2>4104</relstpid2><relrtdir2>West Bound</relrtdir2>"
            + "</stpr><stpr><rt>4</rt><stpid>4003</stpid><rtdir>East Bound</rtdir><relstpid3>1</relstpid3><relrtdir3>x</relrtdir3>"
            + "<relstpid4>2</relstpid4><relrtdir4>x</relrtdir4><relstpid5>3</relstpid5><relrtdir5>x</relrtdir5></stpr></FindSystem>");
        Find.Set(form, "srr", bt.GetStopRelationRecord(file));

        form.GetBusTrackerData();

        // Row 0 is the header and rows 1–5 hold the transfers. At least one of them must be route
        // 4, tagged as a cross street, with minutes above zero.
        Assert.Equal("Transfer Information", Find.Row(form, "disp_tg", 0).TransfersGuide);
        var rows = Enumerable.Range(1, 5).Select(i => Find.Row(form, "disp_tg", i)).ToArray();
        Assert.Contains(rows, r => r.StopName == "Rt. 4" && r.Bound == " <Cross street>" && r.ForecastTime > 0);
        Assert.Contains(rows, r => r.TransfersGuide == "To Lake Shore" || r.TransfersGuide == "To Oak Av");
    }

    [Fact]
    public void PlainTransfersListOtherBusesAtTheSameStop()
    {
        frmFindsystem form = Find.Form();
        // An empty relation array leaves only buses that share the same stop, and these rows have
        // an empty Bound.
        Find.Set(form, "srr", new BusTracker.StopRelationRecord[0]);
        form.GetBusTrackerData();

        ClsBusstopAllInfo row = Find.Row(form, "disp_tg", 1);
        Assert.Equal("Rt. 3", row.StopName);
        Assert.Equal("To North Terminal", row.TransfersGuide);
        Assert.Equal("", row.Bound);
    }

    [Fact]
    public void UnknownBusAsksToConfirmTheVehicle()
    {
        frmFindsystem form = Find.Form(bus: 9999);
        form.GetBusTrackerData();
        Assert.Equal("Please Confirm Vehicles ID", Find.Get<string>(form, "strRtName"));
        // An unknown bus fills the route name and the first row with these markers instead of stop
        // data.
        Assert.Equal("NoDataFoundParameter", Find.Row(form, "disp_pre", 0).StopName);
    }

    [Fact]
    public void EightFailedPollsShowNotDynamicInfo()
    {
        frmFindsystem form = Find.Form();
        Find.WithoutService(() =>
        {
            // Seven failed polls keep the first row's name. The eighth failure switches both the
            // row and the route name to Not Dynamic Info.
            for (int i = 0; i < 7; i++)
            {
                form.GetBusTrackerData();
            }
        });
        Assert.NotEqual("Not Dynamic Info", Find.Row(form, "disp_pre", 0).StopName);
        Find.WithoutService(form.GetBusTrackerData);
        Assert.Equal("Not Dynamic Info", Find.Row(form, "disp_pre", 0).StopName);
        Assert.Equal("Not Dynamic Info", Find.Get<string>(form, "strRtName"));
    }

    [Fact]
    public void ThinningSkipsTheNearestStops()
    {
        // With thinning 1, rows 0, 1, 3 and 4 take predictions 1, 2, 4 and 6, so the nearest stop
        // is dropped and the gap widens further out.
        frmFindsystem form = Find.Form(thinning: 1);
        BusTracker.PredictionsRecord[] prer = Poll(form);

        Assert.Equal(prer[1].Stpnm, Find.Row(form, "disp_pre", 0).StopName);
        Assert.Equal(prer[2].Stpnm, Find.Row(form, "disp_pre", 1).StopName);
        Assert.Equal(prer[4].Stpnm, Find.Row(form, "disp_pre", 3).StopName);
        Assert.Equal(prer[6].Stpnm, Find.Row(form, "disp_pre", 4).StopName);
        Assert.Equal("North Terminal", Find.Row(form, "disp_pre", 5).StopName);
    }

    [Fact]
    public void ViewsAlternateEverySwitchTimeTicks()
    {
        // A getTime of 999 keeps the ticks from polling, so only the view switch changes.
        frmFindsystem form = Find.Form(switchTime: 2, getTime: 999);
        form.GetBusTrackerData();
        Find.Call(form, "SetLedData");
        // The deferred Select runs one tick per element. With switchTime 2, the main view holds
        // three ticks and the transfer view two, and the last tick leaves disp_bai on the transfer
        // rows.
        var shown = Enumerable.Range(0, 9).Select(i =>
        {
            Find.Call(form, "timer1_Tick", form, EventArgs.Empty);
            return form.TransfarSW;
        });
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 0, 0, 0, 1 }, shown.ToArray());
        Assert.Equal("Transfer Information", ((ClsBusstopAllInfo)Find.Get<System.Collections.ArrayList>(form, "disp_bai")[0]).TransfersGuide);
    }

    [Fact]
    public void StopChangeSpeaksNextAndTheStopName()
    {
        string bin = Path.Combine(Path.GetTempPath(), "findsystem-espeak");
        string said = Path.Combine(bin, "said.txt");
        Directory.CreateDirectory(bin);
        File.Delete(said);
        // This script appends its standard input and a newline to said.txt, so each spoken phrase
        // lands on its own line.
        File.WriteAllText(Path.Combine(bin, "espeak-ng"), "#!/bin/sh\ncat >> " + said + "\necho >> " + said + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "espeak-ng")).WaitForExit();
        string path = Environment.GetEnvironmentVariable("PATH");
        // Putting the script's directory first on PATH makes the form start this script, and the
        // finally block restores PATH.
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        try
        {
            frmFindsystem form = Find.Form(talk: "Enable");
            form.GetBusTrackerData();
            string name = Find.Row(form, "disp_pre", 0).StopName;
            // The loop waits up to five seconds (100 × 50 ms) for the stop name to appear.
            for (int i = 0; i < 100 && !(File.Exists(said) && File.ReadAllText(said).Contains(name + "\n")); i++)
            {
                Thread.Sleep(50);
            }
            Assert.Equal("Next\n" + name + "\n", File.ReadAllText(said));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
