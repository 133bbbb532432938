/*
 * Fetches live bus data from the Bus Tracker web API and turns each XML reply into arrays of typed
 * records. Each public Get…Featured method builds a request URL with string.Format from this
 * instance's current values (BusNum, RouteNum, PatternID, StopID and RelationStopID1 to 5) and
 * passes it to a matching Get…Record method. That method downloads the reply with a 30-second
 * timeout, lets DataSet.ReadXml infer tables from it, picks one table by element name and builds
 * one record per row through the record's DataRow constructor. Outcomes come back through shared
 * instance state rather than thrown exceptions: a per-method flag set to 1 or 0, the TimeOutCount
 * run of failures, ErrorFlag for vehicle replies, and a null return when nothing was read.
 * GetStopRelationRecord reads a local XML file into StopRelationRecord rows the same way, and
 * CreateDateTime converts the reply's timestamp text for the records.
 */
using System;
using System.Data;
using System.Net;
using System.Xml;
using System.Windows.Forms;


namespace FindSystem
{
    /// <summary>
    /// BusTrackerクラス
    /// </summary>
    public partial class BusTracker
    {
        #region 取得データクラス

        /// <summary>
        /// Vehicleクラス
        /// </summary>
        public class VehicleRecord : ILinkData
        {
            private int zVid;
            /// <summary>
            /// Filled through CreateDateTime, so it holds minutes but always 00 seconds, whatever
            /// seconds the reply text carried.
            /// </summary>
            private DateTime zTmstmp;
            private double zLat;
            private double zLon;

            private int zHdg;
            private int zPid;
            private string zRt;
            private string zDes;

            private int zPdist;
            private bool zDly;

            public int Vid
            {
                get { return this.zVid; }
                set { this.zVid = value; }
            }
            public DateTime Tmstmp
            {
                get { return this.zTmstmp; }
                set { this.zTmstmp = value; }
            }
            public double Lat
            {
                get { return this.zLat; }
                set { this.zLat = value; }
            }
            public double Lon
            {
                get { return this.zLon; }
                set { this.zLon = value; }
            }

            public int Hdg
            {
                get { return this.zHdg; }
                set { this.zHdg = value; }
            }
            public int Pid
            {
                get { return this.zPid; }
                set { this.zPid = value; }
            }
            public string Rt
            {
                get { return this.zRt; }
                set { this.zRt = value; }
            }

            public int Pdist
            {
                get { return this.zPdist; }
                set { this.zPdist = value; }
            }
            public bool Dly
            {
                get { return this.zDly; }
                set { this.zDly = value; }
            }

            public string Des
            {
                get{return zDes;}
                set{zDes = value;}
            }

            internal VehicleRecord(DataRow dr)
            {
                zVid = Convert.ToInt32(dr["vid"]);
                // A tmstmp that CreateDateTime cannot cut into parts ends in a FormatException
                // from Convert.ToDateTime, which fails this row.
                zTmstmp = CreateDateTime(Convert.ToString(dr["tmstmp"]));
                zLat = Convert.ToDouble(dr["lat"]);
                zLon = Convert.ToDouble(dr["lon"]);
                zHdg = Convert.ToInt32(dr["hdg"]);
                zPid = Convert.ToInt32(dr["pid"]);
                zRt = Convert.ToString(dr["rt"]);
                zDes = Convert.ToString(dr["des"]);
                // Cast.ToInt32 returns a nullable here. If it yields no value, .Value throws
                // InvalidOperationException, and GetVehicleRecord's bare catch treats the whole
                // fetch as failed.
                zPdist = Cast.ToInt32(dr["pdist"]).Value;
            }
        }

        /// <summary>
        /// Holds one direction name, taken from a row of the "ptr" table that GetRtdirRecord reads
        /// from a getpatterns reply.
        /// </summary>
        public class RtdirRecord : ILinkData
        {
            private string zRtdir;

            public string Rtdir
            {
                get { return this.zRtdir; }
                set { this.zRtdir = value; }
            }
            internal RtdirRecord(DataRow dr)
            {
                zRtdir = Convert.ToString(dr["rtdir"]);
            }
        }

        /// <summary>
        /// Patternクラス
        /// </summary>
        public class PatternRecord : ILinkData
        {
            #region プロパティ

            private int zSeq;
            private double zLat;
            private double zLon;
            private string zTyp;
            /// <summary>
            /// This is nullable because the constructor keeps the Cast.ToInt32 result as it is.
            /// StopRelationRecord instead calls .Value on its stpid and so requires one.
            /// </summary>
            private int? zStpid;

            private string zStpnm;
            private double? zPdist;

            public int Seq
            {
                get { return this.zSeq; }
                set { this.zSeq = value; }
            }
            public double Lat
            {
                get { return this.zLat; }
                set { this.zLat = value; }
            }
            public double Lon
            {
                get { return this.zLon; }
                set { this.zLon = value; }
            }
            public string Typ
            {
                get { return this.zTyp; }
                set { this.zTyp = value; }
            }
            public int? Stpid
            {
                get { return this.zStpid; }
                set { this.zStpid = value; }
            }

            public string Stpnm
            {
                get { return this.zStpnm; }
                set { this.zStpnm = value; }
            }
            public double? Pdist
            {
                get { return this.zPdist; }
                set { this.zPdist = value; }
            }
            /// <summary>
            /// Builds one point from a row of the "pt" table. Stpid and pdist come through Cast and
            /// stay nullable, so a row may lack either one. Seq, lat and lon go through Convert and
            /// must parse. All seven columns must exist in the table.
            /// </summary>
            internal PatternRecord(DataRow dr)
            {
                zSeq = Convert.ToInt32(dr["seq"]);
                zLat = Convert.ToDouble(dr["lat"]);
                zLon = Convert.ToDouble(dr["lon"]);
                zTyp = Convert.ToString(dr["typ"]);
                zStpid = Cast.ToInt32(dr["stpid"]);
                zStpnm = Convert.ToString(dr["stpnm"]);
                zPdist = Cast.ToDouble(dr["pdist"]);
            }
            #endregion
        }

        /// <summary>
        /// Predictionsクラス
        /// </summary>
        public class PredictionsRecord : ILinkData
        {
            #region プロパティ
            private int zVid;
            private DateTime zTmstmp;
            private string zTyp;
            private string zStpnm;

            private int? zStpid;
            private int zDstp;
            private string zRt;
            private string zRtdir;

            private string zDes;
            private DateTime zPrdtm;
            private bool zDly;

            public int Vid
            {
                get { return this.zVid; }
                set { this.zVid = value; }
            }
            public DateTime Tmstmp
            {
                get { return this.zTmstmp; }
                set { this.zTmstmp = value; }
            }
            public string Typ
            {
                get { return this.zTyp; }
                set { this.zTyp = value; }
            }

            public string Stpnm
            {
                get { return this.zStpnm; }
                set { this.zStpnm = value; }
            }
            public int? Stpid
            {
                get { return this.zStpid; }
                set { this.zStpid = value; }
            }
            public string Rt
            {
                get { return this.zRt; }
                set { this.zRt = value; }
            }

            public string Des
            {
                get { return this.zDes; }
                set { this.zDes = value; }
            }
            public int Dstp
            {
                get { return this.zDstp; }
                set { this.zDstp = value; }
            }
            public string Rtdir
            {
                get { return this.zRtdir; }
                set { this.zRtdir = value; }
            }

            public DateTime Prdtm
            {
                get { return this.zPrdtm; }
                set { this.zPrdtm = value; }
            }
            public bool Dly
            {
                get { return this.zDly; }
                set { this.zDly = value; }
            }
            /// <summary>
            /// Builds one prediction from a "prd" row; both GetPredictionsRecord and
            /// GetTransferGuideRecord use it. Tmstmp and Prdtm both pass through CreateDateTime, so
            /// their difference is always whole minutes. For example, tmstmp 20090301 09:50 and
            /// prdtm 20090301 09:57 differ by 7 minutes.
            /// </summary>
            internal PredictionsRecord(DataRow dr)
            {
                zVid = Convert.ToInt32(dr["vid"]);
                zTmstmp = CreateDateTime(Convert.ToString(dr["tmstmp"]));
                zTyp = Convert.ToString(dr["typ"]);
                zStpnm = Convert.ToString(dr["stpnm"]);
                zStpid = Cast.ToInt32(dr["stpid"]);
                // Convert.ToInt32 throws InvalidCastException on DBNull, so a prediction without
                // dstp fails the fetch. Stpid goes through Cast instead and may stay null.
                zDstp = Convert.ToInt32(dr["dstp"]);
                zRt = Convert.ToString(dr["rt"]);
                zRtdir = Convert.ToString(dr["rtdir"]);
                zDes = Convert.ToString(dr["des"]);
                zPrdtm = CreateDateTime(Convert.ToString(dr["prdtm"]));
            }
            #endregion
        }


        /// <summary>
        /// StopRelationクラス
        /// </summary>
        public class StopRelationRecord : ILinkData
        {
            /// <summary>
            /// Holds one row of a local stop-relation file: a stop on a route and direction, plus
            /// fields for up to ten related stop and direction pairs.
            /// </summary>
            private string zRt;
            private int zStpid;
            private string zRtdir;
            private int zRelstpid1;
            private string zRelrtdir1;
            private int zRelstpid2;
            private string zRelrtdir2;
            private int zRelstpid3;
            private string zRelrtdir3;
            private int zRelstpid4;
            private string zRelrtdir4;
            private int zRelstpid5;
            private string zRelrtdir5;
            private int zRelstpid6;
            private string zRelrtdir6;
            private int zRelstpid7;
            private string zRelrtdir7;
            private int zRelstpid8;
            private string zRelrtdir8;
            private int zRelstpid9;
            private string zRelrtdir9;
            private int zRelstpid10;
            private string zRelrtdir10;
            #region プロパティ

            public string Rt
            {
                get { return this.zRt; }
                set { this.zRt = value; }
            }
            public int Stpid
            {
                get { return this.zStpid; }
                set { this.zStpid = value; }
            }
            public string Rtdir
            {
                get { return this.zRtdir; }
                set { this.zRtdir = value; }
            }
            public int Relstpid1
            {
                get { return this.zRelstpid1; }
                set { this.zRelstpid1 = value; }
            }
            public string Relrtdir1
            {
                get { return this.zRelrtdir1; }
                set { this.zRelrtdir1 = value; }
            }
            public int Relstpid2
            {
                get { return this.zRelstpid2; }
                set { this.zRelstpid2 = value; }
            }
            public string Relrtdir2
            {
                get { return this.zRelrtdir2; }
                set { this.zRelrtdir2 = value; }
            }
            public int Relstpid3
            {
                get { return this.zRelstpid3; }
                set { this.zRelstpid3 = value; }
            }
            public string Relrtdir3
            {
                get { return this.zRelrtdir3; }
                set { this.zRelrtdir3 = value; }
            }
            public int Relstpid4
            {
                get { return this.zRelstpid4; }
                set { this.zRelstpid4 = value; }
            }
            public string Relrtdir4
            {
                get { return this.zRelrtdir4; }
                set { this.zRelrtdir4 = value; }
            }
            public int Relstpid5
            {
                get { return this.zRelstpid5; }
                set { this.zRelstpid5 = value; }
            }
            public string Relrtdir5
            {
                get { return this.zRelrtdir5; }
                set { this.zRelrtdir5 = value; }
            }
            public int Relstpid6
            {
                get { return this.zRelstpid6; }
                set { this.zRelstpid6 = value; }
            }
            public string Relrtdir6
            {
                get { return this.zRelrtdir6; }
                set { this.zRelrtdir6 = value; }
            }
            public int Relstpid7
            {
                get { return this.zRelstpid7; }
                set { this.zRelstpid7 = value; }
            }
            public string Relrtdir7
            {
                get { return this.zRelrtdir7; }
                set { this.zRelrtdir7 = value; }
            }
            public int Relstpid8
            {
                get { return this.zRelstpid8; }
                set { this.zRelstpid8 = value; }
            }
            public string Relrtdir8
            {
                get { return this.zRelrtdir8; }
                set { this.zRelrtdir8 = value; }
            }
            public int Relstpid9
            {
                get { return this.zRelstpid9; }
                set { this.zRelstpid9 = value; }
            }
            public string Relrtdir9
            {
                get { return this.zRelrtdir9; }
                set { this.zRelrtdir9 = value; }
            }
            public int Relstpid10
            {
                get { return this.zRelstpid10; }
                set { this.zRelstpid10 = value; }
            }
            public string Relrtdir10
            {
                get { return this.zRelrtdir10; }
                set { this.zRelrtdir10 = value; }
            }
            #endregion
            /// <summary>
            /// Rt, stpid and rtdir are required, because .Value on stpid throws when Cast yields
            /// nothing. Each relation pair is read only when its relstpid cell is not DBNull;
            /// otherwise the ID stays 0 and its direction stays null. For example, relstpid1 = 501
            /// with relstpid2 empty gives Relstpid1 501 and Relstpid2 0. Each relstpidN column must
            /// still exist somewhere in the file, or the indexer throws ArgumentException.
            /// </summary>
            internal StopRelationRecord(DataRow dr)
            {
                zRt = Convert.ToString(dr["rt"]);
                zStpid = Cast.ToInt32(dr["stpid"]).Value;
                zRtdir = Convert.ToString(dr["rtdir"]);
                if (!(dr["relstpid1"] == DBNull.Value))
                {
                    zRelstpid1 = Cast.ToInt32(dr["relstpid1"]).Value;
                    zRelrtdir1 = Convert.ToString(dr["relrtdir1"]);
                }
                if (!(dr["relstpid2"] == DBNull.Value))
                {
                    zRelstpid2 = Cast.ToInt32(dr["relstpid2"]).Value;
                    zRelrtdir2 = Convert.ToString(dr["relrtdir2"]);
                }
                if (!(dr["relstpid3"] == DBNull.Value))
                {
                    zRelstpid3 = Cast.ToInt32(dr["relstpid3"]).Value;
                    zRelrtdir3 = Convert.ToString(dr["relrtdir3"]);
                }
                if (!(dr["relstpid4"] == DBNull.Value))
                {
                    zRelstpid4 = Cast.ToInt32(dr["relstpid4"]).Value;
                    zRelrtdir4 = Convert.ToString(dr["relrtdir4"]);
                }
                if (!(dr["relstpid5"] == DBNull.Value))
                {
                    zRelstpid5 = Cast.ToInt32(dr["relstpid5"]).Value;
                    zRelrtdir5 = Convert.ToString(dr["relrtdir5"]);
                }
            }
        }
        #endregion

        #region パラメータ

        /// <summary>
        /// Each error path creates a new Clslog in a using block and stores it here. Its Dispose
        /// closes and clears the process-wide Trace listeners, so every Clslog starts with only the
        /// three listeners its own constructor adds.
        /// </summary>
        private Clslog log;
        /// <summary>
        /// This holds the run of failed fetches since the last success. GetVehicleRecord,
        /// GetPatternRecord, GetPredictionsRecord and GetRtdirRecord each add one per failure. A
        /// successful fetch in any of the five fetch methods sets it back to 0.
        /// </summary>
        public int TimeOutCount;

        /// <summary>
        /// Sent as the vid value in vehicle and route-prediction requests.
        /// </summary>
        private int zBusNum = 0;//バス番号
        /// <summary>
        /// Goes after &amp;rt= in pattern, direction and prediction requests. string.Format does no
        /// URL escaping, so the text must already be valid inside a query string.
        /// </summary>
        private string zRouteNum = "0";//路線番号
        /// <summary>
        /// Sent as the pid value; GetPatternFeatured and GetRtdirFeatured both read it.
        /// </summary>
        private int zPatternID = 0;//パターンID
        /// <summary>
        /// string.Format writes a null as nothing. A null StopID therefore sends "&amp;stpid=" with
        /// no number, while the default 0 sends "&amp;stpid=0".
        /// </summary>
        private int? zStopID = 0;//乗り換え予想用ストップID
        /// <summary>
        /// RelationStopID1 to 5 follow StopID in the comma list of
        /// GetRelationTransferGuideFeatured. Any still at its default goes out as ",0".
        /// </summary>
        private int? zRelationStopID1 = 0;//関連ストップID
        private int? zRelationStopID2 = 0;
        private int? zRelationStopID3 = 0;
        private int? zRelationStopID4 = 0;
        private int? zRelationStopID5 = 0;
        private int? zRelationStopID6 = 0;
        private int? zRelationStopID7 = 0;
        private int? zRelationStopID8 = 0;
        private int? zRelationStopID9 = 0;
        private int? zRelationStopID10 = 0;

        #region プロパティ
        public int BusNum
        {
            get { return zBusNum; }
            set { zBusNum = value; }
        }
        public string RouteNum
        {
            get { return zRouteNum; }
            set { zRouteNum = value; }
        }
        public int PatternID
        {
            get { return zPatternID; }
            set { zPatternID = value; }
        }
        public int? StopID
        {
            get { return zStopID; }
            set { zStopID = value; }
        }
        public int? RelationStopID1
        {
            get { return zRelationStopID1; }
            set { zRelationStopID1 = value; }
        }
        public int? RelationStopID2
        {
            get { return zRelationStopID2; }
            set { zRelationStopID2 = value; }
        }
        public int? RelationStopID3
        {
            get { return zRelationStopID3; }
            set { zRelationStopID3 = value; }
        }
        public int? RelationStopID4
        {
            get { return zRelationStopID4; }
            set { zRelationStopID4 = value; }
        }
        public int? RelationStopID5
        {
            get { return zRelationStopID5; }
            set { zRelationStopID5 = value; }
        }
        public int? RelationStopID6
        {
            get { return zRelationStopID6; }
            set { zRelationStopID6 = value; }
        }
        public int? RelationStopID7
        {
            get { return zRelationStopID7; }
            set { zRelationStopID7 = value; }
        }
        public int? RelationStopID8
        {
            get { return zRelationStopID8; }
            set { zRelationStopID8 = value; }
        }
        public int? RelationStopID9
        {
            get { return zRelationStopID9; }
            set { zRelationStopID9 = value; }
        }
        public int? RelationStopID10
        {
            get { return zRelationStopID10; }
            set { zRelationStopID10 = value; }
        }
        #endregion
        
        private string zLastStop;
        public string LastStop
        {
            get { return zLastStop; }
            set { zLastStop = value; }
        }

        /// <summary>
        /// Each of the five fetch flags starts at 0. It becomes 1 after its method finishes without
        /// an exception, and 0 when the method's bare catch runs; a NullReferenceException leaves
        /// it unchanged. VehicleGetFlag follows GetVehicleRecord, PatternGetFlag follows
        /// GetPatternRecord, PredictionsGetFlag follows GetPredictionsRecord, TransferGetFlag
        /// follows GetTransferGuideRecord and RouteGetFlag follows GetRtdirRecord.
        /// </summary>
        private int zVehicleGetFlag = 0;
        private int zPatternGetFlag = 0;
        private int zPredictionsGetFlag = 0;
        private int zTransferGetFlag = 0;
        private int zRouteGetFlag = 0;
        /// <summary>
        /// Only GetVehicleRecord writes ErrorFlag.
        /// </summary>
        private int zErrorFlag = 0;

        #region プロパティ
        public int VehicleGetFlag
        {
            get { return this.zVehicleGetFlag; }
            set { this.zVehicleGetFlag = value; }
        }
        public int PatternGetFlag
        {
            get { return this.zPatternGetFlag; }
            set { this.zPatternGetFlag = value; }
        }
        public int PredictionsGetFlag
        {
            get { return this.zPredictionsGetFlag; }
            set { this.zPredictionsGetFlag = value; }
        }
        public int TransferGetFlag
        {
            get { return this.zTransferGetFlag; }
            set { this.zTransferGetFlag = value; }
        }
        public int RouteGetFlag
        {
            get { return this.zRouteGetFlag; }
            set { this.zRouteGetFlag = value; }
        }
        /// <summary>
        /// 取得処理は成功したがデータ取得エラーあったかどうかのフラグ
        /// </summary>
        public int ErrorFlag
        {
            get { return this.zErrorFlag; }
            set { this.zErrorFlag = value; }
        }
        #endregion
        #endregion

        #region パス
                /// <summary>
        /// http://www.ctabustracker.com/bustime/api/v1/
        /// </summary>
        private const string CTAWeb1 = "http://www.ctabustracker.com/bustime/api/v1/";
        /// <summary>
        /// ?key=APIキー
        /// </summary>
        private const string CTAWeb2 = "?key=YOUR_API_KEY";
        /// <summary>
        /// &rt=
        /// </summary>
        private const string CTAWeb3 = "&rt=";
        /// <summary>
        /// &dir=
        /// </summary>
        private const string CTAWeb4 = "&dir=";
        /// <summary>
        /// %20Bound
        /// </summary>
        private const string CTAWeb5 = "%20Bound";
        /// <summary>
        /// &vid=
        /// </summary>
        private const string CTAWeb6 = "&vid=";
        /// <summary>
        /// &pid=
        /// </summary>
        private const string CTAWeb7 = "&pid=";
        /// <summary>
        /// &stpid=
        /// </summary>
        private const string CTAWeb8 = "&stpid=";
        /// <summary>
        /// &top=10
        /// </summary>
        private const string CTAWeb9 = "&top=10";
        /// <summary>
        /// 路線一覧ファイル取得URL
        /// </summary>
        const string AllRoutesPath = @"http://www.ctabustracker.com/bustime/api/v1/getroutes?key=YOUR_API_KEY";
        /// <summary>
        /// バストラッカーフォルダ
        /// </summary>
        const string XmlBusTrackerPath = @"FindSystemDatabase/xml/getroutes/";
        /// <summary>
        /// {0}置換文字列
        /// </summary>
        private const string FormatURL0 = @"{0}";
        /// <summary>
        /// {1}置換文字列
        /// </summary>
        private const string FormatURL1 = @"{1}";
        /// <summary>
        /// {2}置換文字列
        /// </summary>
        private const string FormatURL2 = @"{2}";
        /// <summary>
        /// {3}置換文字列
        /// </summary>
        private const string FormatURL3 = @"{3}";
        /// <summary>
        /// {4}置換文字列
        /// </summary>
        private const string FormatURL4 = @"{4}";
        /// <summary>
        /// {5}置換文字列
        /// </summary>
        private const string FormatURL5 = @"{5}";
        /// <summary>
        /// {6}置換文字列
        /// </summary>
        private const string FormatURL6 = @"{6}";
        /// <summary>
        /// {7}置換文字列
        /// </summary>
        private const string FormatURL7 = @"{7}";
        /// <summary>
        /// {8}置換文字列
        /// </summary>
        private const string FormatURL8 = @"{8}";
        /// <summary>
        /// {9}置換文字列
        /// </summary>
        private const string FormatURL9 = @"{9}";
        /// <summary>
        /// {10}置換文字列
        /// </summary>
        private const string FormatURL10 = @"{10}";
        #endregion

        #region 公開メソッド
        #region データ取得可用メソッド
        /// <summary>
        /// Builds a getvehicles request for one bus and hands it to GetVehicleRecord. For example,
        /// BusNum 1234 gives the base path, "getvehicles", the key query and "&amp;vid=1234".
        /// GetVehicleRecord catches its own failures, so a null result can mean a failed request or
        /// a reply with no vehicle table; VehicleGetFlag shows which.
        /// </summary>
        public VehicleRecord[] GetVehicleFeatured()
        {
            string CTAWebVehicle;
            VehicleRecord[] MyVehicleRecord = null;
            CTAWebVehicle = string.Format(CTAWeb1 + "getvehicles" + CTAWeb2 + CTAWeb6 + FormatURL0, zBusNum);//URLの設定
            //バストラッカーの取得
            try
            {
                MyVehicleRecord = GetVehicleRecord(CTAWebVehicle);
            }
            catch (NullReferenceException e)
            {
                using (log = new Clslog())
                {
                    log.WriteLog("GetVehicleFeatured Error" + e);
                }
            }
            catch
            {

            }
            return MyVehicleRecord;
        }
        /// <summary>
        /// Puts both the route and the pattern into the URL. RouteNum "22" and PatternID 5 give
        /// "&amp;rt=22&amp;pid=5" after the key. GetRtdirFeatured sends the same URL; this method
        /// keeps the "pt" points from the reply.
        /// </summary>
        public PatternRecord[] GetPatternFeatured()
        {
            string CTAWebPattern;
            PatternRecord[] MyPatternRecord = null;
            CTAWebPattern = string.Format(CTAWeb1 + "getpatterns" + CTAWeb2 + CTAWeb3 + FormatURL0 + CTAWeb7 + FormatURL1, zRouteNum, zPatternID);//URL設定
            //バストラッカーの取得
            try
            {
                MyPatternRecord = GetPatternRecord(CTAWebPattern);
            }
            catch (NullReferenceException e)
            {
                using (log = new Clslog())
                {
                    log.WriteLog("GetPatternRecord Error" + e);
                }
            }
            catch
            {
            }
            return MyPatternRecord;
        }
        /// <summary>
        /// Asks for predictions for one bus on one route and appends "&amp;top=10". For example,
        /// RouteNum "22" and BusNum 1234 give "&amp;rt=22&amp;vid=1234&amp;top=10".
        /// </summary>
        public PredictionsRecord[] GetPredictionsFeatured()
        {
            string CTAWebPredictions;
            PredictionsRecord[] MyPredictionRecord = null;
            CTAWebPredictions = string.Format(CTAWeb1 + "getpredictions" + CTAWeb2 + CTAWeb3 + FormatURL0 + CTAWeb6 + FormatURL1 + CTAWeb9, zRouteNum, zBusNum);//URL設定
            //バストラッカーの取得
            try
            {
                MyPredictionRecord = GetPredictionsRecord(CTAWebPredictions);
            }
            catch (NullReferenceException e)
            {
                using (log = new Clslog())
                {
                    log.WriteLog("GetPredictionsRecord Error" + e);
                }
            }
            catch
            {
            }
            return MyPredictionRecord;
        }
        /// <summary>
        /// Asks for predictions at StopID alone, with no route in the URL, so StopID 1234 gives
        /// "&amp;stpid=1234&amp;top=10". The reply goes through GetTransferGuideRecord, so the
        /// outcome shows in TransferGetFlag.
        /// </summary>
        public PredictionsRecord[] GetTransferGuideFeatured()
        {
            string CTAWebPredictions;
            PredictionsRecord[] MyPredictionRecord = null;
            CTAWebPredictions = string.Format(CTAWeb1 + "getpredictions" + CTAWeb2 + CTAWeb8 + FormatURL0 + CTAWeb9, zStopID);//URL設定
            //バストラッカーの取得
            try
            {
                MyPredictionRecord = GetTransferGuideRecord(CTAWebPredictions);
            }
            catch (NullReferenceException e)
            {
                using (log = new Clslog())
                {
                    log.WriteLog("GetTransferGuideFeatured Error" + e);
                }
            }
            catch
            {

            }
            return MyPredictionRecord;
        }
        public RtdirRecord[] GetRtdirFeatured()
        {
            string CTAWebRtdir;
            RtdirRecord[] MyRtdirRecord = null;
            // This uses the same URL as GetPatternFeatured. GetRtdirRecord reads the "ptr" table
            // of that reply instead of the "pt" points.
            CTAWebRtdir = string.Format(CTAWeb1 + "getpatterns" + CTAWeb2 + CTAWeb3 + FormatURL0 + CTAWeb7 + FormatURL1, zRouteNum, zPatternID);

            // Failures are handled inside GetRtdirRecord, which also sets RouteGetFlag.
            try
            {
                MyRtdirRecord = GetRtdirRecord(CTAWebRtdir);
            }
            catch (NullReferenceException e)
            {
                using (log = new Clslog())
                {
                    log.WriteLog("GetRtdirFeatured Error" + e);
                }
            }
            catch
            {

            }
            return MyRtdirRecord;
        }
        #endregion

        #region データ取得メソッド
        /// <summary>
        /// 外部実体を解決しないXML読込設定を返す
        /// </summary>
        /// <returns></returns>
        private static XmlReaderSettings CreateSafeXmlSettings()
        {
            // Creates a new settings object on each call. DtdProcessing.Ignore makes the reader
            // skip any DOCTYPE, where Prohibit would throw. A null XmlResolver stops the reader
            // from fetching anything a document refers to. Each of the five web fetch methods
            // passes these settings to XmlReader.Create.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return settings;
        }

        /// <summary>
        /// インターネットからファイルを取得する
        /// </summary>
        /// <param name="inRequestUrl"></param>
        /// <returns></returns>
        public VehicleRecord[] GetVehicleRecord(string inRequestUrl)
        {
            // The steps are: request with a timeout, read the whole reply into a new DataSet, pick
            // one table, convert its rows, then mark success. Any exception other than
            // NullReferenceException, such as a WebException or a bad row, reaches the bare catch.
            // That catch sets VehicleGetFlag to 0 and adds one to TimeOutCount. A
            // NullReferenceException is only logged and changes neither.
            VehicleRecord[] MyVehicleRecord = null;
            DataSet MyDataSet = new DataSet();

            WebResponse MyWebResponse;
            try
            {
                System.Net.WebRequest MyRequest = System.Net.WebRequest.Create(inRequestUrl);
                // Timeout is in milliseconds, so 30000 is 30 seconds; GetResponse throws
                // WebException when it runs out.
                MyRequest.Timeout = 30000;//タイムアウト時間
                MyWebResponse = MyRequest.GetResponse();

                // ReadXml infers one table per repeated or structured element name. A reply with
                // no vehicle element has no "Vehicle" table, and the method then returns null
                // while still marking the fetch as successful.
                // Closing the reply frees its connection for the next request, also when reading
                // it fails.
                using (MyWebResponse)
                using (XmlReader MyXmlReader = XmlReader.Create(MyWebResponse.GetResponseStream(), CreateSafeXmlSettings()))
                {
                    // ReadXml fills the DataSet created for this call, so no table carries rows
                    // from an earlier reply.
                    MyDataSet.ReadXml(MyXmlReader);
                }
                DataTable dt = MyDataSet.Tables["Vehicle"];
                // ErrorFlag is reset before the check, so a clean reply clears a 1 left by an
                // earlier one. It becomes 1 whenever ReadXml inferred an "error" table, even if
                // vehicles came back too. It keeps its old value when the fetch fails before this
                // point.
                ErrorFlag = 0;
                if (MyDataSet.Tables["error"] != null)
                {
                    ErrorFlag = 1;
                }
                if (dt != null)
                {
                    // The array is stored before the loop. If a row's constructor throws, the
                    // catch runs and the method still returns this array, with null entries from
                    // the failing row onward. The same holds in the other fetch methods.
                    MyVehicleRecord = new VehicleRecord[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        MyVehicleRecord[i] = new VehicleRecord(dt.Rows[i]);
                    }
                }
                // This point is reached only when every row converted. A reply with no "Vehicle"
                // table also gets here, and still counts as a success.
                VehicleGetFlag = 1;//取得成功なら1
                TimeOutCount = 0;//0で初期化、成功次第カウンターを0
            }
            catch (System.NullReferenceException e)
            {
                //エラーログを吐く
                using (log = new Clslog())
                {
                    log.WriteLog("GetVehicleRecord Error" + e);
                }
            }
            catch
            {
                VehicleGetFlag =0;
                //失敗のたびにカウンターを増やす
                TimeOutCount++;
            }
            return MyVehicleRecord;
        }
        /// <summary>
        /// Takes the same steps as GetVehicleRecord, but reads the "pt" table, sets PatternGetFlag
        /// and leaves ErrorFlag alone.
        /// </summary>
        public PatternRecord[] GetPatternRecord(string inRequestUrl)
        {
            PatternRecord[] MyPatternRecord = null;
            DataSet MyDataSet = new DataSet();

            WebResponse MyWebResponse;
            try
            {
                System.Net.WebRequest MyRequest = System.Net.WebRequest.Create(inRequestUrl);
                MyRequest.Timeout = 30000;//タイムアウト時間
                MyWebResponse = MyRequest.GetResponse();

                using (MyWebResponse)
                using (XmlReader MyXmlReader = XmlReader.Create(MyWebResponse.GetResponseStream(), CreateSafeXmlSettings()))
                {
                    MyDataSet.ReadXml(MyXmlReader);
                }
                DataTable dt = MyDataSet.Tables["pt"];
                if (dt != null)
                {
                    MyPatternRecord = new PatternRecord[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        MyPatternRecord[i] = new PatternRecord(dt.Rows[i]);
                    }
                }
                PatternGetFlag = 1;//取得成功なら1
                TimeOutCount = 0;//0で初期化、成功次第カウンターを0
            }
            catch (System.NullReferenceException e)
            {
                //エラーログを吐く
                using (log = new Clslog())
                {
                    log.WriteLog("GetPatternRecord Error" + e);
                }
            }
            catch
            {
                PatternGetFlag = 0;
                TimeOutCount++;
            }
            return MyPatternRecord;
        }
        /// <summary>
        /// Takes the same steps, turning the "prd" table into PredictionsRecord rows and setting
        /// PredictionsGetFlag.
        /// </summary>
        public PredictionsRecord[] GetPredictionsRecord(string inRequestUrl)
        {
            PredictionsRecord[] MyPredictionsRecord = null;
            DataSet MyDataSet = new DataSet();

            WebResponse MyWebResponse;
            try
            {
                System.Net.WebRequest MyRequest = System.Net.WebRequest.Create(inRequestUrl);
                MyRequest.Timeout = 30000;//タイムアウト時間
                MyWebResponse = MyRequest.GetResponse();

                using (MyWebResponse)
                using (XmlReader MyXmlReader = XmlReader.Create(MyWebResponse.GetResponseStream(), CreateSafeXmlSettings()))
                {
                    MyDataSet.ReadXml(MyXmlReader);
                }
                DataTable dt = MyDataSet.Tables["prd"];
                if (dt != null)
                {
                    MyPredictionsRecord = new PredictionsRecord[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        MyPredictionsRecord[i] = new PredictionsRecord(dt.Rows[i]);
                    }
                }
                PredictionsGetFlag = 1;//取得成功なら1
                TimeOutCount = 0;//0で初期化、成功次第カウンターを0
            }
            catch (System.NullReferenceException e)
            {
                //エラーログを吐く
                using (log = new Clslog())
                {
                    log.WriteLog("GetPredictionsRecord Error" + e);
                }
            }
            catch
            {
                PredictionsGetFlag = 0;
                TimeOutCount++;
            }
            return MyPredictionsRecord;
        }

        /// <summary>
        /// Handles the "prd" table the same way as GetPredictionsRecord but sets TransferGetFlag.
        /// GetTransferGuideFeatured and GetRelationTransferGuideFeatured both call it, so the flag
        /// reflects whichever ran last.
        /// </summary>
        public PredictionsRecord[] GetTransferGuideRecord(string inRequestUrl)
        {
            PredictionsRecord[] MyPredictionsRecord = null;
            DataSet MyDataSet = new DataSet();

            WebResponse MyWebResponse;
            try
            {
                System.Net.WebRequest MyRequest = System.Net.WebRequest.Create(inRequestUrl);
                MyRequest.Timeout = 30000;//タイムアウト時間
                MyWebResponse = MyRequest.GetResponse();

                using (MyWebResponse)
                using (XmlReader MyXmlReader = XmlReader.Create(MyWebResponse.GetResponseStream(), CreateSafeXmlSettings()))
                {
                    MyDataSet.ReadXml(MyXmlReader);
                }
                DataTable dt = MyDataSet.Tables["prd"];
                if (dt != null)
                {
                    MyPredictionsRecord = new PredictionsRecord[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        MyPredictionsRecord[i] = new PredictionsRecord(dt.Rows[i]);
                    }
                }
                TransferGetFlag = 1;//取得成功なら1
                TimeOutCount = 0;//0で初期化、成功次第カウンターを0
            }
            catch (System.NullReferenceException e)
            {
                //エラーログを吐く
                using (log = new Clslog())
                {
                    log.WriteLog("GetTransferGuideRecord Error" + e);
                }
            }
            catch
            {
                TransferGetFlag = 0;
            }
            return MyPredictionsRecord;
        }                
        /// <summary>
        /// Reads the "ptr" table of a getpatterns reply into one RtdirRecord per row and sets
        /// RouteGetFlag.
        /// </summary>
        public RtdirRecord[] GetRtdirRecord(string inRequestUrl)
        {
            RtdirRecord[] MyRtdirRecord = null;
            DataSet MyDataSet = new DataSet();

            WebResponse MyWebResponse;
            try
            {
                System.Net.WebRequest MyRequest = System.Net.WebRequest.Create(inRequestUrl);
                MyRequest.Timeout = 30000;//タイムアウト時間
                MyWebResponse = MyRequest.GetResponse();

                using (MyWebResponse)
                using (XmlReader MyXmlReader = XmlReader.Create(MyWebResponse.GetResponseStream(), CreateSafeXmlSettings()))
                {
                    MyDataSet.ReadXml(MyXmlReader);
                }
                DataTable dt = MyDataSet.Tables["ptr"];
                if (dt != null)
                {
                    MyRtdirRecord = new RtdirRecord[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        MyRtdirRecord[i] = new RtdirRecord(dt.Rows[i]);
                    }
                }
                RouteGetFlag = 1;//取得成功なら1
                TimeOutCount = 0;//0で初期化、成功次第カウンターを0
            }
            catch (System.NullReferenceException e)
            {
                //エラーログを吐く
                using (log = new Clslog())
                {
                    log.WriteLog("GetRtdirRecord Error" + e);
                }
            }
            catch
            {
                RouteGetFlag = 0;
                TimeOutCount++;
            }
            return MyRtdirRecord;
                
        }

        /// <summary>
        /// Reads the XML that XmlFilePass names into a new DataSet and builds one
        /// StopRelationRecord per "stpr" row. Every failure is swallowed and no flag or counter
        /// changes. A null result therefore means either a read error or no "stpr" table, and a
        /// failing row leaves trailing null entries as in GetVehicleRecord.
        /// </summary>
        public StopRelationRecord[] GetStopRelationRecord(string XmlFilePass)
        {
            StopRelationRecord[] MyStopRelationRecord = null;
            DataSet MyDataSet = new DataSet();

            try
            {
                // ReadXml(string) treats the argument as a file path or URL and infers tables the
                // same way the web fetches do.
                MyDataSet.ReadXml(XmlFilePass);
                DataTable dt = MyDataSet.Tables["stpr"];
                if (dt != null)
                {
                    MyStopRelationRecord = new StopRelationRecord[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        MyStopRelationRecord[i] = new StopRelationRecord(dt.Rows[i]);
                    }
                }
            }
            catch
            {

            }
            return MyStopRelationRecord;
        }
        /// <summary>
        /// Joins StopID and RelationStopID1 to 5 into one comma list for &amp;stpid=. For example,
        /// StopID 100, RelationStopID1 200 and the rest at 0 give
        /// "&amp;stpid=100,200,0,0,0,0&amp;top=10". A null ID leaves an empty slot, as in
        /// "100,,0,0,0,0". The reply goes through GetTransferGuideRecord.
        /// </summary>
        public PredictionsRecord[] GetRelationTransferGuideFeatured()
        {
            string CTAWebPredictions;
            PredictionsRecord[] MyPredictionRecord = null;
            CTAWebPredictions = string.Format(CTAWeb1 + "getpredictions" + CTAWeb2 + CTAWeb8 + FormatURL0 + "," + FormatURL1 + "," + FormatURL2 + "," + FormatURL3 + "," + FormatURL4 + "," + FormatURL5 + CTAWeb9, zStopID, zRelationStopID1, zRelationStopID2, zRelationStopID3, zRelationStopID4, zRelationStopID5);//URL設定
            //バストラッカーの取得
            try
            {
                MyPredictionRecord = GetTransferGuideRecord(CTAWebPredictions);
            }
            catch (NullReferenceException e)
            {
                using (log = new Clslog())
                {
                    log.WriteLog("GetTransferGuideFeatured Error" + e);
                }
            }
            catch
            {

            }
            return MyPredictionRecord;
        }
        #endregion

        #region データ整形メソッド
        /// <summary>
        /// String型をDateTime型に変換する
        /// </summary>
        /// <param name="strTarget"> 20090301 09:50</param>
        /// <returns>2009/03/01 09:50:00</returns>
        public static DateTime CreateDateTime(string strTarget)
        {
            // Cuts fixed positions out of text shaped like yyyyMMdd HH:mm: year 0–3, month 4–5,
            // day 6–7, hour 9–10 and minute 12–13. The characters at 8 and 11 are skipped
            // unchecked. Anything after index 13 is dropped, so "20090301 09:50:30" also yields
            // 09:50:00.
            string strYear = "";
            string strMonth = "";
            string strDay = "";
            string strHour = "";
            string strMinute = "";
            string ChangeTarget = "";
            // Text shorter than 14 characters makes Substring throw ArgumentOutOfRangeException,
            // which the bare catch swallows. A null string raises NullReferenceException instead
            // and shows a message box. Either way ChangeTarget holds no date, and the final
            // conversion throws FormatException to the caller.
            try
            {
                strYear = strTarget.Substring(0, 4);
                strMonth = strTarget.Substring(4, 2);
                strDay = strTarget.Substring(6, 2);

                strHour = strTarget.Substring(9, 2);
                strMinute = strTarget.Substring(12, 2);

                // The digits are not range-checked here. A month such as 13 is rejected only when
                // Convert.ToDateTime parses the rebuilt string.
                ChangeTarget = strYear + "/" + strMonth + "/" + strDay + " " + strHour + ":" + strMinute + ":00";
            }
            catch (System.NullReferenceException e)
            {
                MessageBox.Show("CreateDateTime" + e.Message);
            }
            catch
            {
            }
            // Convert.ToDateTime parses with the current culture, so that culture must accept the
            // year/month/day order built above. A parse failure propagates to the record
            // constructor and fails the fetch that called it.
            return Convert.ToDateTime(ChangeTarget);
        }
        #endregion

        #endregion
    }
}
