/*
 * Exercises BusTracker and Clslog with xUnit against the service and files they use. One test
 * chains the featured fetches the way a caller must: the vehicle reply supplies the route and
 * pattern, the first prediction supplies the stop, and relation stop IDs set on the tracker drive
 * the transfer lookup. Others check the failure side, an unknown bus, replies cut off midway and
 * an unreachable service, through the ErrorFlag, VehicleGetFlag and TimeOutCount values.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FindSystem;
using Xunit;

public class BusTrackerTests
{
    [Fact]
    public void CreateDateTimeCutsTheFixedPositionsAndDropsSeconds()
    {
        // Both inputs give 09:50:00; the second shows that a seconds field after the minutes is
        // ignored.
        Assert.Equal(new DateTime(2009, 3, 1, 9, 50, 0), BusTracker.CreateDateTime("20090301 09:50"));
        Assert.Equal(new DateTime(2009, 3, 1, 9, 50, 0), BusTracker.CreateDateTime("20090301 09:50:30"));
    }

    [Fact]
    public void StopRelationRowWithoutRelationsKeepsEmptySlots()
    {
        string file = Path.Combine(Path.GetTempPath(), "findsystem-relation.xml");
        File.WriteAllText(file, "<FindSystem>"
            + "<stpr><rt>3</rt><stpid>3003</stpid><rtdir>North Bound</rtdir>"
            + "<relstpid1>4003</relstpid1><relrtdir1>East Bound</relrtdir1><relstpid2>4104</relstpid2><relrtdir2>West Bound</relrtdir2>"
            + "<relstpid3>1</relstpid3><relrtdir3>x</relrtdir3><relstpid4>2</relstpid4><relrtdir4>x</relrtdir4><relstpid5>3</relstpid5><relrtdir5>x</relrtdir5></stpr>"
            + "<stpr><rt>4</rt><stpid>4003</stpid><rtdir>East Bound</rtdir></stpr></FindSystem>");

        // Rows come back in document order, one per stpr element.
        BusTracker.StopRelationRecord[] rows = new BusTracker().GetStopRelationRecord(file);

        Assert.Equal(2, rows.Length);
        Assert.Equal(4104, rows[0].Relstpid2);
        Assert.Equal("West Bound", rows[0].Relrtdir2);
        Assert.Equal(4003, rows[1].Stpid);
        // The second stpr has no relation elements, so its slots keep the field defaults: 0 for
        // the ID and null for the direction.
        Assert.Equal(0, rows[1].Relstpid1);
        Assert.Null(rows[1].Relrtdir1);
    }

    [Fact]
    public void FeaturedCallsReadTheServiceReplies()
    {
        var bt = new BusTracker();
        bt.BusNum = 1940;
        BusTracker.VehicleRecord vehicle = bt.GetVehicleFeatured().Single();
        Assert.Equal("3", vehicle.Rt);
        Assert.Equal(301, vehicle.Pid);
        Assert.Equal("North Terminal", vehicle.Des);

        bt.RouteNum = vehicle.Rt;
        BusTracker.PredictionsRecord[] predictions = bt.GetPredictionsFeatured();
        Assert.Equal(8, predictions.Length);
        Assert.All(predictions, p => Assert.Equal(1940, p.Vid));
        Assert.All(predictions, p => Assert.Equal("North Bound", p.Rtdir));
        // Pairs each prediction with the next one; with 8 records that is 7 pairs, and every pair
        // must be in ascending Prdtm order.
        Assert.True(predictions.Zip(predictions.Skip(1), (a, b) => a.Prdtm <= b.Prdtm).All(ordered => ordered));

        bt.StopID = predictions[0].Stpid;
        Assert.Contains(bt.GetTransferGuideFeatured(), p => p.Vid == 1940 && p.Stpid == bt.StopID);
        bt.RelationStopID1 = 4003;
        bt.RelationStopID2 = 4104;
        BusTracker.PredictionsRecord[] transfers = bt.GetRelationTransferGuideFeatured();
        Assert.Contains(transfers, p => p.Rt == "4" && p.Stpid == 4003);
        Assert.Contains(transfers, p => p.Rt == "4" && p.Stpid == 4104);
        // The transfer fetch with both relation stops set is expected to leave TransferGetFlag at
        // 1.
        Assert.Equal(1, bt.TransferGetFlag);

        bt.PatternID = vehicle.Pid;
        BusTracker.PatternRecord[] pattern = bt.GetPatternFeatured();
        Assert.Equal(8, pattern.Length);
        Assert.Equal(3003, pattern[2].Stpid);
        Assert.Equal(7200, pattern[2].Pdist);
        Assert.Equal("North Bound", bt.GetRtdirFeatured().Single().Rtdir);
    }

    [Fact]
    public void UnknownVehicleSetsErrorFlagAndGivesNoRecords()
    {
        var bt = new BusTracker();
        bt.BusNum = 9999;
        Assert.Null(bt.GetVehicleFeatured());
        Assert.Equal(1, bt.ErrorFlag);
        Assert.Equal(1, bt.VehicleGetFlag);
    }

    [Fact]
    public void RepliesCutOffMidwayLeaveNoConnectionHeld()
    {
        var bt = new BusTracker();
        var fetches = new Func<object>[] { bt.GetVehicleFeatured, bt.GetPatternFeatured, bt.GetPredictionsFeatured, bt.GetTransferGuideFeatured, bt.GetRtdirFeatured };
        // A reply left open holds one of the two connections to the service, so the fetch after
        // two of them waits for the 30 s timeout.
        Find.WithReply("<bustime-response><vehicle><vid>", () =>
        {
            // Five fetches twice plus one more make 11 calls, enough that one leaked connection
            // per call would use up both.
            foreach (Func<object> fetch in fetches.Concat(fetches).Concat(fetches.Take(1)))
            {
                var watch = Stopwatch.StartNew();
                Assert.Null(fetch());
                // The 10 s bound sits well below the 30 s wait, so a held connection fails the
                // test instead of only slowing it.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), fetch.Method.Name + " waited for a connection");
            }
        });
    }

    [Fact]
    public void LogKeepsBracesAndFreesItsFile()
    {
        using (var log = new Clslog())
        {
            log.WriteLog("GetVehicleRecord Error {vid}");
        }
        string file = @"C:\findlog\findlog.txt";
        Assert.EndsWith(" : GetVehicleRecord Error {vid}", File.ReadLines(file).Last());
        // Opening with FileShare.None throws if any other handle is still open, so this passes
        // only once disposing the log has released the file.
        using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
        }
    }

    [Fact]
    public void FailedFetchesCountUpUntilOneSucceeds()
    {
        var bt = new BusTracker();
        bt.BusNum = 1940;
        Find.WithoutService(() =>
        {
            bt.GetVehicleFeatured();
            bt.GetPredictionsFeatured();
        });
        // Each of the two fetches made while the service is down adds one; failing to reach it
        // does not set VehicleGetFlag, and the next successful fetch resets the count to 0.
        Assert.Equal(2, bt.TimeOutCount);
        Assert.Equal(0, bt.VehicleGetFlag);
        bt.GetVehicleFeatured();
        Assert.Equal(0, bt.TimeOutCount);
    }
}
