/*
 * Runs a full-screen bus information display: a background fetch turns bus-tracker predictions and
 * transfer data into six-row lists, which are drawn as bitmap LED frames and sent over a serial
 * port, while a companion window shows a route image or a movie list. The 800 ms timer1 sends the
 * frame built on the previous tick, starts GetBusTrackerData once iTimeCount passes the configured
 * fetch interval, and switches disp_bai between prediction rows (disp_pre) and transfer rows
 * (disp_tg). Settings come from an XML file read at load and rewritten by the serial configuration
 * dialog. NotChangeLedFlag and ThreadFlag are plain int fields shared by the UI thread and the
 * fetch thread. The fetch waits while NotChangeLedFlag is 1, and the timer starts a new fetch only
 * while ThreadFlag is 0. Text reaches the LEDs by reading one font file per character and OR-ing
 * its bits into 112-byte pixel buffers.
 */
namespace FindSystem
{
	using System;
	using System.Threading;
	using System.Windows.Forms;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using System.Xml;
	using System.Text;
	using System.Linq;
	using System.Xml.Linq;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Net;
	using System.IO.Ports;
	using System.Diagnostics;

	/// <summary>
	/// Main Form for FindSystem
	/// </summary>
	public class frmFindsystem : Form
	{
		#region Const
		/// <summary>
		/// FindSystemMode takes one of these values, and frmFindsystem_KeyDown reacts only in the
		/// two configuration modes. RamInitialize sets FSM_OPERATION and EnterConfigMode sets
		/// FSM_CONFIG_ALL_ROUTE, so keys do nothing during normal operation.
		/// </summary>
		private const int FSM_OPERATION = 0;
		private const int FSM_CONFIG_ALL_ROUTE = 1;
		private const int FSM_CONFIG_BOUND = 2;
		/// <summary>
		/// DownloadTest joins these pieces into request URLs: base, method name, key query, then
		/// "&amp;rt=" plus the route. Stop requests add "&amp;dir=" plus the bound word and
		/// "%20Bound", which is a URL-encoded space followed by Bound.
		/// </summary>
		private const string BRANELORWeb1 = "http://www.ctabustracker.com/bustime/api/v1/";
		private const string BRANELORWeb2 = "?key=YOUR_API_KEY";
		private const string BRANELORWeb3 = "&rt=";
		private const string BRANELORWeb4 = "&dir=";
		private const string BRANELORWeb5 = "%20Bound";
		private const string BRANELORWeb6 = "&vid=";
		private const string BRANELORWeb7 = "&pid=";
		private const string AllRoutesPath = @"http://www.ctabustracker.com/bustime/api/v1/getroutes?key=YOUR_API_KEY";
		private const string FormatURL0 = "{0}";
		private const string FormatURL1 = "{1}";

		/// <summary>
		/// Folder of per-character font files. Text2Led and StationNumberExchange build each file
		/// name from the character code written in hex.
		/// </summary>
		private const string FontPath = @"FindSystemDatabase/Tamika/";

		/// <summary>
		/// Stop detail XML that GetSeachInfo loads again from disk on every lookup.
		/// </summary>
		private const string SubFilename = @"FindSystemDatabase/xml/FindSystemBusStopInfo.xml";

		private const string MovieListXmlFile = @"FindSystemDatabase/xml/FindSystemMovieList.xml";

		/// <summary>
		/// Folder of the settings file, and also the base of the getroutes, getdirections and
		/// getstops folders that RamInitialize builds.
		/// </summary>
		private const string SettingFilepath = @"FindSystemDatabase/xml/";
		private const string SettingFilename = "FindSystemSetting.xml";

		/// <summary>
		/// Loaded once into srr at the end of RamInitialize. GetBusTrackerData then searches it by
		/// stop id.
		/// </summary>
		private const string StopRelationFilename = @"FindSystemDatabase/xml/FindSystemStopRelation.xml";
		/// <summary>
		/// DispMode values. Under DM_STOP, UpperExchange writes "Will not stop" for a nonstop
		/// station in rows 1 to 4. The timer sets DM_STOP when NextPageCntr is 2, 3, 6 or 7.
		/// </summary>
		private const int DM_NORMAL = 0;
		private const int DM_STOP = 1;

		/// <summary>
		/// Number of timer ticks that NextImageDisplayCntr counts down before GetLcdDisplayfile
		/// switches from the route image to the movie list. With the 800 ms interval, ten ticks are
		/// about 8 s.
		/// </summary>
		private const int TIME_IMAGEDISP = 10;
		/// <summary>
		/// These values are used as tick counts, not seconds: InputSwitchTime and InputDetaGetTime
		/// default to them, and the timer compares them with counters that go up by one per 800 ms
		/// tick.
		/// </summary>
		private const int TIMER_5SECOND = 5;
		private const int TIMER_10SECOND = 10;
		private const int TIMER_15SECOND = 15;
		private const int TIMER_30SECOND = 30;
		private const int TIMER_60SECOND = 60;
		private const int TIMER_300SECOND = 300;
		private const int NON_TARGET = 20;
		#endregion

		#region Win Controls
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Opened by SerialOpen with the Selected* settings. SendLedData and SendLedDataClr write
		/// whole frames to it.
		/// </summary>
		private System.IO.Ports.SerialPort serialPort;
		private System.Windows.Forms.Timer timer1;
		private Label labelMessage;
		#endregion

		#region Public members
		/// <summary>
		/// Movie files' path
		/// </summary> 
		public string MovieFilePath;

		/// <summary>
		/// Movie file name to be played
		/// </summary> 
		public string MovieFileName;

		/// <summary>
		/// Class instance for movie list management
		/// </summary> 
		public ClsMovieList ml;

		/// <summary>
		/// Connect COM Port
		/// </summary> 
		public string SelectedPortname;

		/// <summary>
		/// Transmission rate of signal
		/// </summary> 
		public int SelectedBitrate;

		/// <summary>
		/// One word length
		/// </summary> 
		public int SelectedBitlength;

		/// <summary>
		/// Parity
		/// </summary> 
		public System.IO.Ports.Parity SelectedParity;

		/// <summary>
		/// Stop bits
		/// </summary> 
		public System.IO.Ports.StopBits SelectedStopbit;

		/// <summary>
		/// Whether to use the handshake
		/// </summary> 
		public System.IO.Ports.Handshake SelectedFlowcontrol;

		/// <summary>
		/// Led Brightness Adjustment
		/// </summary> 
		public int SelectedLedBrightness;

		/// <summary>
		/// Bus Number for dynamic information use
		/// </summary> 
		public int InputBusNumber;

		/// <summary>
		/// Route Switching Time
		/// </summary> 
		public int InputSwitchTime;

		/// <summary>
		/// Indicators to get movement information
		/// </summary> 
		public int InputDetaGetTime;

		/// <summary>
		/// Thinning Out Number
		/// </summary> 
		public int InputNumberOfThinningOut;
		#endregion

		#region Private members
		/// <summary>
		/// Number counter
		/// </summary> 
		private int iTimeCount = 0;

		/// <summary>
		/// Class instance for BusTracker API
		/// </summary> 
		private BusTracker bt = new BusTracker();

		/// <summary>
		/// vr holds the newest GetVehicleFeatured result. vr2 is set to vr only when its first
		/// record is non-null, so vr2 keeps the last non-empty result, and vr2[0] stays null until
		/// the first success.
		/// </summary>
		private BusTracker.VehicleRecord[] vr = new BusTracker.VehicleRecord[30];
		private BusTracker.VehicleRecord[] vr2 = new BusTracker.VehicleRecord[30];

		private BusTracker.PatternRecord[] patr = new BusTracker.PatternRecord[30];
		private BusTracker.PatternRecord[] patr2 = new BusTracker.PatternRecord[30];

		/// <summary>
		/// prer holds predictions for the current vehicle and tgr holds transfer-guide records;
		/// both are replaced on every fetch.
		/// </summary>
		private BusTracker.PredictionsRecord[] prer = new BusTracker.PredictionsRecord[30];
		private BusTracker.PredictionsRecord[] tgr = new BusTracker.PredictionsRecord[30];

		private BusTracker.RtdirRecord[] br = new BusTracker.RtdirRecord[30];

		/// <summary>
		/// Replaced by the GetStopRelationRecord result. A match on Stpid fills bt.RelationStopID1
		/// to 10 and switches the fetch to the relation transfer-guide call.
		/// </summary>
		private BusTracker.StopRelationRecord[] srr = new BusTracker.StopRelationRecord[500];

		private int FindSystemMode;

		/// <summary>
		/// Set in RamInitialize. SelectRoute, BusStopListRead, EnterConfigMode and DownloadTest
		/// build file names under these folders.
		/// </summary>
		private string XmlRoutesPath;
		private string XmlDirectionsPath;
		private string XmlStopsPath;

		/// <summary>
		/// NextBusStopNum is the index of the next stop in cbai_al, NextBusDispPage is the page of
		/// four middle rows, BusStopNum is the stop count of the loaded list, and NextPageCntr is
		/// the tick counter that steps pages.
		/// </summary>
		private int NextBusStopNum;
		private int NextBusDispPage;
		private int BusStopNum;
		private int NextPageCntr;

		/// <summary>
		/// Stop id of the front row at the last change. A different id sets SW, which triggers the
		/// voice guide and the route image rebuild. Timeout branches set it to "0000" so that the
		/// next real id counts as a change.
		/// </summary>
		private string Comp_Predata = null;

		private int DispMode;
		private ClsBusStopList bsl;
		private ClsLedFrame lf;
		/// <summary>
		/// Horizontal pixel cursor shared by Text2Led, FontDataRead and SetLedBit. Each pixel row
		/// is 128 pixels wide, and the callers reset the cursor before drawing each buffer.
		/// </summary>
		private int xpntr;
		/// <summary>
		/// Filled by BusStopListAllData with one row per stop; GetLedDataArray indexes it.
		/// </summary>
		private ArrayList cbai_al;
		/// <summary>
		/// Ten row objects created once and reused. Each fetch adds the same instances to a new
		/// disp_pre, so an older list still sees later edits to them. Rows 0 to 4 are stops and row
		/// 5 is the destination. disp_Predata2 is a parallel copy whose forecasts are not clamped;
		/// the thinning-out branch with an offset above 1 reads it.
		/// </summary>
		private ClsBusstopAllInfo[] disp_Predata = new ClsBusstopAllInfo[10];
		private ClsBusstopAllInfo[] disp_Predata2 = new ClsBusstopAllInfo[10];
		/// <summary>
		/// The six-row list currently drawn. SetLedData, CreateRouteImage and GetLcdDisplayfile
		/// read it, and callers check Count &gt;= 6 before indexing rows 0 to 5.
		/// </summary>
		private ArrayList disp_bai;
		/// <summary>
		/// disp_pre and disp_tg are rebuilt by each fetch. The timer copies them into disp_pre2 and
		/// disp_tg2 only when both hold at least six rows, so a list still being built is never
		/// shown.
		/// </summary>
		private ArrayList disp_pre;
		private ArrayList disp_tg;
		private ArrayList disp_pre2;
		private ArrayList disp_tg2;

		/// <summary>
		/// Transfer rows. TransfarSW is 1 while the transfer list is shown, which changes the
		/// header byte in SetLedData. DispCount counts ticks within the current half of the
		/// prediction/transfer alternation.
		/// </summary>
		private ClsBusstopAllInfo[] disp_Transfar = new ClsBusstopAllInfo[10];
		public int TransfarSW = 0;
		public int TransfarLCD = 0;
		private int DispCount = 0;

		/// <summary>
		/// History used by GetMeanTimeVelocity; only the first two slots are used. The speed
		/// defaults of 15 and 900 are restored whenever the history is being seeded.
		/// </summary>
		private int[] Distance = new int[5];
		private DateTime[] BusTime = new DateTime[5];
		private double BusSpeed = 15;
		private double BusSpeedFeet = 900;
		/// <summary>
		/// Rows shown when thinning out is set. intNumberOfThinningOut is the index of the
		/// prediction placed in the front row, and ThinningOutSW is 1 when it is above zero.
		/// </summary>
		private ClsBusstopAllInfo[] disp_ThinningOutPre = new ClsBusstopAllInfo[10];
		private int ThinningOutSW = 0;
		private int intNumberOfThinningOut = 0;
		private int ThinningOutDispNow = 0;
		/// <summary>
		/// The voice guide runs only when this text is exactly "Enable".
		/// </summary>
		public string strGuideTalkEnable = null;
		/// <summary>
		/// Header text of the transfer list when more than one transfer record arrives; it can be
		/// overridden by the settings file.
		/// </summary>
		public string strTransferText = "Transfer Information";
		private int iGuideArrFlag = 0;
		/// <summary>
		/// GetBusTrackerData sets GuideText and then runs GuideTalk on a background thread.
		/// </summary>
		private AquesTalk at = new AquesTalk();
		/// <summary>
		/// Buffers of 112 bytes: 7 pixel rows of 16 bytes, 128 pixels wide. UpperExchange and
		/// LowerExchange allocate new ones for each row, so every lf.sim entry keeps its own
		/// arrays.
		/// </summary>
		private byte[] RedLedTemp;
		private byte[] UmberLedTemp;
		private byte[] GreenLedTemp;
		private byte[] StationNumLedTemp;
		/// <summary>
		/// Left pixel of the next forecast number in the shared row-8 buffer. SetLedData starts it
		/// at 73 for rows 1 to 4 and moves it to 117 for row 5.
		/// </summary>
		private int StationNumXpntr;
		private int NextImageDisplayCntr;
		/// <summary>
		/// Passed to CreateRouteInfoImage and written to the settings file. strRtNumber and
		/// strRtBound also build the getdirections and getstops file names.
		/// </summary>
		private string strRtName;
		private string strRtNumber;
		private string strRtBound;
		/// <summary>
		/// Working copies read from settings. intSwitchTime is the number of ticks each list stays
		/// on screen and intDetaGetTime is the number of ticks between fetches.
		/// </summary>
		private int intBusNumber;
		private int intSwitchTime;
		private int intDetaGetTime;
		#endregion

		public int ErrorFlag = 0;
		/// <summary>
		/// LedSetFlag is 1 while SendLedData assembles and writes a frame.
		/// </summary>
		public int LedSetFlag = 0;
		/// <summary>
		/// The fetch thread sets ThreadFlag to 1 and clears it when it ends; the timer does not
		/// start a new fetch while it is 1.
		/// </summary>
		public int ThreadFlag = 0;
		public Thread threadGetBusTrackerData = null;
		/// <summary>
		/// Set to 1 while the UI thread builds LED data or images. The fetch thread polls it every
		/// 10 ms and waits for 0. It is an ordinary field, not a lock.
		/// </summary>
		public int NotChangeLedFlag = 0;

		/// <summary>
		/// A new logger is created in each catch block and disposed by its using statement.
		/// </summary>
		private Clslog log = null;

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public frmFindsystem()
		{
			// Only NullReferenceException is caught here, so any other exception from
			// initialization leaves the constructor.
			try
			{
				InitializeComponent();
				// KeyPreview lets frmFindsystem_KeyDown receive keys even when a child control has
				// focus.
				KeyPreview = true;
				FormBorderStyle = FormBorderStyle.None;
				WindowState = FormWindowState.Maximized;
				// Sets defaults before the Load event, so values from the settings file replace
				// them.
				RamInitialize();
				Process proc = Process.GetCurrentProcess();
				// The whole process runs at High priority, while the fetch thread is started at
				// Lowest.
				proc.PriorityClass = ProcessPriorityClass.High;
			}
			catch (NullReferenceException ex)
			{
				using (log = new Clslog())
				{
					log.WriteLog("frmfrmfrm" + ex);
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout of the form
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.serialPort = new System.IO.Ports.SerialPort(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.labelMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// timer1
			this.timer1.Interval = 800;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// labelMessage
			this.labelMessage.AutoSize = true;
			this.labelMessage.Font = new System.Drawing.Font("Arial", 48F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelMessage.ForeColor = System.Drawing.Color.White;
			this.labelMessage.Location = new System.Drawing.Point(12, 9);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(464, 75);
			this.labelMessage.TabIndex = 2;
			this.labelMessage.Text = "FIND SYSTEM";
			this.labelMessage.Click += new System.EventHandler(this.labelMessage_Click);
			// frmFindsystem
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlText;
			this.ClientSize = new System.Drawing.Size(782, 332);
			this.Controls.Add(this.labelMessage);
			this.Name = "frmFindsystem";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Find System";
			this.Load += new System.EventHandler(this.frmFindsystem_Load);
			this.Shown += new System.EventHandler(this.frmFindsystem_Shown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmFindsystem_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Initialize member variables
		/// <summary>
		/// Initialize member variables
		/// </summary>
		private void RamInitialize()
		{
			// Every field is given a value here so that the first Shown and timer ticks find
			// six-row lists and a "Now loading..." message before any fetch has run.
			try
			{
				//Movie File Path
				MovieFilePath = @"FindSystemDatabase/CM/";

				//XML File Path
				XmlRoutesPath = SettingFilepath + @"getroutes/";
				// For example the directions file for route 3 ends up at the settings folder plus
				// getdirections/getdirections_3.xml.
				XmlDirectionsPath = SettingFilepath + @"getdirections/";
				XmlStopsPath = SettingFilepath + @"getstops/";

				DispMode = DM_NORMAL;

				NextImageDisplayCntr = TIME_IMAGEDISP;

				StationNumXpntr = 0;

				xpntr = 0;

				NextPageCntr = 0;

				NextBusStopNum = 0;
				NextBusDispPage = 0;
				BusStopNum = 0;

				FindSystemMode = FSM_OPERATION;

				//Serial Port Setting
				SelectedPortname = "COM2";
				// Port defaults: 115200 baud, 8 data bits, no parity, one stop bit, RTS handshake.
				// The settings file stores only the port name and brightness, so the other values
				// come from here or from the dialog.
				SelectedBitrate = 115200;
				SelectedBitlength = 8;
				SelectedParity = System.IO.Ports.Parity.None;
				SelectedStopbit = System.IO.Ports.StopBits.One;
				SelectedFlowcontrol = System.IO.Ports.Handshake.RequestToSend;
				SelectedLedBrightness = 0;

				// SettingXmlWrite uses these Input* defaults when SettingXmlCheck finds no
				// settings file.
				InputBusNumber = 1940;
				InputSwitchTime = TIMER_5SECOND;
				InputDetaGetTime = TIMER_10SECOND;
				InputNumberOfThinningOut = 0;

				// The row objects are created once. Later code only changes their fields, because
				// lists built earlier hold these same instances.
				for (int j = 0; j < 10; j++)
				{
					disp_Predata[j] = new ClsBusstopAllInfo();
					disp_Predata2[j] = new ClsBusstopAllInfo();
				}
				for (int j = 0; j < 10; j++)
				{
					disp_Transfar[j] = new ClsBusstopAllInfo();
				}
				for (int j = 0; j < 10; j++)
				{
					disp_ThinningOutPre[j] = new ClsBusstopAllInfo();
				}

				disp_bai = new ArrayList();
				disp_tg = new ArrayList();
				disp_pre = new ArrayList();

				disp_tg2 = new ArrayList();
				disp_pre2 = new ArrayList();

				bt.RouteNum = "3";
				bt.PatternID = 0;
				bt.LastStop = "";
				strRtBound = "North Bound";
				strRtNumber = "0";
				strRtName = "Now loading...";

				// "0" differs from every stop id string, so the first fetch that returns a front
				// stop sets SW.
				Comp_Predata = "0";
				disp_Predata[0].StopId = null;
				disp_Predata[0].StationNumber = null;
				disp_Predata[0].StopName = "Now loading...";
				disp_Predata[0].ForecastTime = 0;
				disp_Predata[0].divisions = "";
				disp_Predata[0].MovieId = "";
				disp_Predata[0].TransfersGuide = "";

				disp_Transfar[0].StopId = null;
				disp_Transfar[0].StationNumber = null;
				disp_Transfar[0].StopName = "";
				disp_Transfar[0].TransfersGuide = "Now loading...";
				disp_Transfar[0].ForecastTime = 0;
				disp_Transfar[0].MovieId = "";
				disp_Transfar[0].divisions = "";

				// Rows 0 to 5 go into each list, giving exactly six entries so the Count >= 6
				// guards pass from the first tick.
				disp_pre.Add(disp_Predata[0]);
				disp_tg.Add(disp_Transfar[0]);

				disp_bai.Add(disp_Predata[0]);

				for (int j = 1; j < 6; j++)
				{
					disp_Predata[j].StopId = null;
					disp_Predata[j].StationNumber = null;
					disp_Predata[j].StopName = "";
					disp_Predata[j].ForecastTime = 0;
					disp_Predata[j].divisions = "";
					disp_Predata[j].MovieId = "";
					disp_Predata[j].TransfersGuide = "";

					disp_Transfar[j].StopId = null;
					disp_Transfar[j].StationNumber = null;
					disp_Transfar[j].StopName = "";
					disp_Transfar[j].TransfersGuide = "";
					disp_Transfar[j].ForecastTime = 0;
					disp_Transfar[j].MovieId = "";
					disp_Transfar[j].divisions = "";

					disp_pre.Add(disp_Predata[j]);
					disp_tg.Add(disp_Transfar[j]);

					disp_bai.Add(disp_Predata[j]);
				}
			}
			catch (NullReferenceException ex)
			{

				using (log = new Clslog())
				{
					log.WriteLog("RamInitialize" + ex);
				}
			}
			// Runs outside the try block, so srr is loaded even when part of the initialization
			// threw.
			srr = bt.GetStopRelationRecord(StopRelationFilename);
		}
		#endregion

		#region Event handling
		/// <summary>
		/// Load event
		/// </summary>
		private void frmFindsystem_Load(object sender, EventArgs e)
		{
			try
			{
				// Reads the settings file or creates it with defaults and opens the dialog. This
				// must come before SerialOpen, which uses SelectedPortname.
				SettingXmlCheck();
				SerialOpen();

				// The screen is a kiosk display, so the mouse cursor is hidden.
				Cursor.Hide();

				//Setting File Read
				SettingXmlRead(SettingFilepath, SettingFilename);
			}
			catch (NullReferenceException ex)
			{

				using (log = new Clslog())
				{
					log.WriteLog("Load" + ex);
				}
			}
		}

		/// <summary>
		/// Shown event
		/// </summary>
		private void frmFindsystem_Shown(object sender, EventArgs e)
		{
			try
			{
				// NotChangeLedFlag is raised around the first frame build so that a fetch thread
				// starting early waits.
				if (disp_bai.Count >= 6)
				{
					NotChangeLedFlag = 1;
					SetLedData();
					NotChangeLedFlag = 0;
				}
				// The route image must exist before GetLcdDisplayfile selects it and the movie
				// window opens. NextImageDisplayCntr is then nonzero, so the selected file is
				// RouteInfomation.jpg.
				CreateRouteImage();
				GetLcdDisplayfile();
				DirectShowMoviePlay();
				// The timer starts last, after the first frame, the image and the movie window are
				// ready.
				timer1.Enabled = true;
			}
			catch (NullReferenceException ex)
			{

				using (log = new Clslog())
				{
					log.WriteLog("Shown1" + ex);
				}
			}
		}

		/// <summary>
		/// KeyDown event
		/// </summary>
		private void frmFindsystem_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// S opens the serial dialog in either configuration mode. Escape in route
				// selection saves the settings and exits, while Escape in bound selection exits
				// without saving.
				if (FindSystemMode == FSM_CONFIG_ALL_ROUTE)
				{
					if (e.KeyCode == Keys.S)
					{
						SettingComm();
					}
					else if (e.KeyCode == Keys.Escape)
					{
						SettingXmlWrite(SettingFilepath, SettingFilename);
						Application.Exit();
					}
				}
				else if (FindSystemMode == FSM_CONFIG_BOUND)
				{
					if (e.KeyCode == Keys.S)
					{
						SettingComm();
					}
					else if (e.KeyCode == Keys.Escape)
					{
						Application.Exit();
					}
				}
			}
			catch (NullReferenceException ex)
			{

				using (log = new Clslog())
				{
					log.WriteLog("KeyDown1" + ex);
				}
			}
		}

		/// <summary>
		/// Tick event of Main Timer
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			// Sends the frame that SetLedData built at the end of the previous tick, so a change
			// reaches the serial port one tick later.
			if (disp_bai != null)
			{
				if (disp_bai.Count >= 6)
				{
					try
					{
						NotChangeLedFlag = 1;
						SendLedData();
						NotChangeLedFlag = 0;

					}
					catch (NullReferenceException ex)
					{

						using (log = new Clslog())
						{
							log.WriteLog("timer11" + ex);
						}
					}
				}
			}

			// Fetch schedule: iTimeCount goes up by one per tick and a fetch starts when it
			// exceeds intDetaGetTime. With 10, it reaches 11 after eleven ticks and the twelfth
			// tick starts the fetch, about every 9.6 s.
			if (iTimeCount > intDetaGetTime)
			{

				try
				{
					// While a fetch still runs, iTimeCount is neither reset nor incremented, so
					// every following tick retries until ThreadFlag returns to 0.
					if (ThreadFlag == 0)
					{

						threadGetBusTrackerData = new Thread(new ThreadStart(GetBusTrackerData));
						if (threadGetBusTrackerData != null)
						{
							threadGetBusTrackerData.IsBackground = true;
							// As a background thread it does not keep the application alive after
							// the form closes.
							threadGetBusTrackerData.Priority = ThreadPriority.Lowest;
							threadGetBusTrackerData.Start();
							iTimeCount = 0;
						}

					}
				}
				catch (NullReferenceException ex)
				{

					using (log = new Clslog())
					{
						log.WriteLog("timer1_Tick" + ex);
					}

				}
			}
			else
			{
				iTimeCount++;
			}

			try
			{
				// Turning the timer off and on restarts its interval, so the next tick comes a
				// full 800 ms after this point rather than after the work done above.
				timer1.Enabled = false;
				timer1.Enabled = true;

				// Counts down the route image time. The step from 1 to 0 calls GetLcdDisplayfile
				// once, which then picks the movie list.
				if (NextImageDisplayCntr == 1)
				{
					NextImageDisplayCntr--;
					GetLcdDisplayfile();
				}
				else if (NextImageDisplayCntr > 0)
				{
					NextImageDisplayCntr--;
				}

				// Nine-tick page cycle. Counter values 0, 1, 4 and 5 use normal mode, 2, 3, 6 and
				// 7 use stop mode, and 8 resets the counter and advances NextPage.
				if (NextPageCntr >= 8)
				{
					NextPageCntr = 0;
					DispMode = DM_NORMAL;
					NextPage();
				}
				else if (NextPageCntr == 0 || NextPageCntr == 1 || NextPageCntr == 4 || NextPageCntr == 5)
				{
					NextPageCntr++;
					DispMode = DM_NORMAL;
				}
				else
				{
					NextPageCntr++;
					DispMode = DM_STOP;
				}
			}
			catch (NullReferenceException ex)
			{

				using (log = new Clslog())
				{
					log.WriteLog("timer21" + ex);
				}
			}


			try
			{
				// Takes the newest lists only when both are complete. Otherwise the previous pair
				// keeps being shown.
				if ((disp_pre != null) && (disp_tg != null))
				{
					if (disp_pre.Count >= 6 && disp_tg.Count >= 6)
					{
						disp_tg2 = disp_tg;
						disp_pre2 = disp_pre;
					}
				}

				if (disp_pre2 != null && disp_tg2 != null)
				{
					if (disp_pre2.Count >= 6 && disp_tg2.Count >= 6)
					{
						// Alternation with intSwitchTime 5: after the reset tick, DispCount 1 to 5
						// shows predictions (six ticks including the reset tick), 6 to 10 shows
						// transfers (five ticks), and 11 resets to 1.
						if (DispCount <= intSwitchTime)
						{
							TransfarSW = 0;
							if (disp_pre2.Count >= 6)
							{
								disp_bai = disp_pre2;
							}
							DispCount++;
						}
						else if (DispCount <= (intSwitchTime + intSwitchTime))
						{
							TransfarLCD = 1;
							TransfarSW = 1;
							if (disp_tg2.Count >= 6)
							{
								disp_bai = disp_tg2;
							}
							DispCount++;
						}
						else
						{
							DispCount = 1;
							TransfarSW = 0;
							if (disp_pre2.Count >= 6)
							{
								disp_bai = disp_pre2;
							}
						}
						// Builds the frame that the next tick's SendLedData writes.
						NotChangeLedFlag = 1;
						SetLedData();
						NotChangeLedFlag = 0;
					}
				}
			}
			catch (NullReferenceException ex)
			{

				using (log = new Clslog())
				{
					log.WriteLog("timer31" + ex);
				}
			}
		}
		#endregion

		#region Bus tracker data
		/// <summary>
		/// Process of getting BusTracker data
		/// </summary>
		public void GetBusTrackerData()
		{
			// Waits for the UI thread to finish building LED data or images before replacing the
			// lists.
			while (NotChangeLedFlag == 1)
			{
				Thread.Sleep(10);
			}
			if (NotChangeLedFlag == 0)
			{
				// Becomes 1 when the front stop changes; the end of this method then rebuilds the
				// route image.
				int SW = 0;

				ThreadFlag = 1;

				// New lists are built so that disp_pre2 and disp_tg2 keep pointing at the old,
				// complete lists until the timer takes the new ones.
				disp_tg = new ArrayList();
				disp_pre = new ArrayList();

				// Three outcomes are handled differently: a null array, an array whose first entry
				// is null (no vehicle data), or a usable first record.
				vr = bt.GetVehicleFeatured();
				if (vr != null)
				{
					if (vr[0] != null)
					{
						try
						{
							vr2 = vr;

							// Route and pattern from the first vehicle are set on bt before
							// GetPredictionsFeatured is called on the same instance.
							bt.RouteNum = vr[0].Rt;
							strRtNumber = bt.RouteNum;
							bt.PatternID = vr[0].Pid;


						}
						catch (NullReferenceException ex)
						{

							using (log = new Clslog())
							{
								log.WriteLog("BT1" + ex);
							}

						}

						prer = bt.GetPredictionsFeatured();

						if (prer != null)
						{
							if (prer[0] != null)
							{
								int SW2 = 0;
								try
								{
									// The first prediction's stop is the current stop. It keys the
									// relation lookup and marks transfers at other stops as
									// cross-street ones.
									bt.StopID = prer[0].Stpid;
									bt.LastStop = vr[0].Des;
									strRtName = vr[0].Des;
									strRtBound = prer[0].Rtdir;

									if (srr != null)
									{
										// Every matching entry overwrites the relation ids, so the
										// last match in srr wins. SW2 records that at least one
										// entry matched.
										for (int i = 0; i < srr.Length; i++)
										{
											if (bt.StopID == srr[i].Stpid)
											{
												bt.RelationStopID1 = srr[i].Relstpid1;
												bt.RelationStopID2 = srr[i].Relstpid2;
												bt.RelationStopID3 = srr[i].Relstpid3;
												bt.RelationStopID4 = srr[i].Relstpid4;
												bt.RelationStopID5 = srr[i].Relstpid5;
												bt.RelationStopID6 = srr[i].Relstpid6;
												bt.RelationStopID7 = srr[i].Relstpid7;
												bt.RelationStopID8 = srr[i].Relstpid8;
												bt.RelationStopID9 = srr[i].Relstpid9;
												bt.RelationStopID10 = srr[i].Relstpid10;
												SW2 = 1;
											}
										}
									}
								}
								catch (NullReferenceException ex)
								{

									using (log = new Clslog())
									{
										log.WriteLog("BT2" + ex);
									}

								}

								// With no relation entry the normal transfer guide is requested;
								// otherwise the relation-based one is.
								if (SW2 == 0)
								{
									tgr = bt.GetTransferGuideFeatured();
								}
								else
								{
									tgr = bt.GetRelationTransferGuideFeatured();
								}
								try
								{
									for (int i = 0; i < prer.Length; i++)
									{
										if (prer.Length < i + 1)
										{
											break;
										}

										// Only predictions in the same direction as the first one
										// fill rows. Others are blanked but still take up their
										// index.
										if (prer[0].Rtdir == prer[i].Rtdir)
										{
											disp_Predata[i].StopId = Convert.ToString(prer[i].Stpid);
											disp_Predata[i].StopName = prer[i].Stpnm;
											// Minutes until arrival equal the predicted time minus
											// the record timestamp; for example 10:17 minus 10:05
											// gives 12. Results above 199 or below zero become
											// null, which StationNumberExchange shows as blank.
											disp_Predata[i].ForecastTime = Convert.ToInt32((prer[i].Prdtm - prer[i].Tmstmp).TotalMinutes);

											if (disp_Predata[i].ForecastTime > 199)
											{
												disp_Predata[i].ForecastTime = null;
											}
											else if (disp_Predata[i].ForecastTime < 0)
											{
												disp_Predata[i].ForecastTime = null;
											}
											else if (disp_Predata[i].ForecastTime == null)
											{
												disp_Predata[i].ForecastTime = null;
											}

											disp_Predata[i].divisions = "";
											// Each row looks up its movie id in the stop detail
											// XML, which reloads the file for every row. A missing
											// value becomes "" so GetLcdDisplayfile falls back to
											// the default list.
											disp_Predata[i].MovieId = GetSeachInfo("MovieId", disp_Predata[i].StopId);
											if (disp_Predata[i].MovieId == null)
											{
												disp_Predata[i].MovieId = "";
											}
											disp_Predata[i].TransfersGuide = "";

											// Keeps the unclamped forecast, so the thinning-out
											// branches reapply the 0 to 199 check after copying
											// from it.
											disp_Predata2[i].StopId = Convert.ToString(prer[i].Stpid);
											disp_Predata2[i].StopName = prer[i].Stpnm;
											disp_Predata2[i].ForecastTime = Convert.ToInt32((prer[i].Prdtm - prer[i].Tmstmp).TotalMinutes);
											disp_Predata2[i].divisions = "";
											disp_Predata2[i].MovieId = GetSeachInfo("MovieId", disp_Predata[i].StopId);
											if (disp_Predata2[i].MovieId == null)
											{
												disp_Predata2[i].MovieId = "";
											}
											disp_Predata2[i].TransfersGuide = "";
										}
										else
										{
											disp_Predata[i].StopId = "";
											disp_Predata[i].StopName = "";
											disp_Predata[i].ForecastTime = null;
											disp_Predata[i].divisions = "";
											disp_Predata[i].MovieId = "";
											disp_Predata[i].TransfersGuide = "";
										}
									}
									// Row 5 is overwritten with the vehicle's destination after
									// the loop, even if the loop had placed a prediction there.
									disp_Predata[5].StopId = "";
									disp_Predata[5].StopName = vr[0].Des;
									if (disp_Predata[5].StopName == null)
									{
										disp_Predata[5].StopName = "";
									}
									disp_Predata[5].ForecastTime = null;
									disp_Predata[5].divisions = "";
									disp_Predata[5].MovieId = "";
									disp_Predata[5].TransfersGuide = "";
								}
								catch (NullReferenceException ex)
								{

									using (log = new Clslog())
									{
										log.WriteLog("BT3" + ex);
									}

								}
								try
								{
									if (Comp_Predata != null)
									{

										// With thinning out, the comparison uses the thinning-out
										// front row left from the previous fetch, because this
										// fetch fills it further below.
										if (intNumberOfThinningOut == 0)
										{
											if (Comp_Predata != disp_Predata[0].StopId)
											{

												SW = 1;
												Comp_Predata = disp_Predata[0].StopId;
												if (strGuideTalkEnable == "Enable")
												{
													at.GuideText = disp_Predata[0].StopName;
													// Speech runs on its own background thread so that
													// the fetch is not held up while the guide text is
													// spoken.
													Thread thr = new Thread(at.GuideTalk);
													thr.IsBackground = true;
													thr.Start();
												}
												// A new front stop resets the thinning-out state so
												// the thinning-out branch below marks it active
												// again.
												ThinningOutDispNow = 0;
												iGuideArrFlag = 0;
											}
										}
										else
										{
											if (Comp_Predata != disp_ThinningOutPre[0].StopId)
											{

												SW = 1;
												Comp_Predata = disp_ThinningOutPre[0].StopId;
												if (strGuideTalkEnable == "Enable")
												{
													at.GuideText = disp_Predata[0].StopName;
													Thread thr = new Thread(at.GuideTalk);
													thr.IsBackground = true;
													thr.Start();
												}
												ThinningOutDispNow = 0;
												iGuideArrFlag = 0;
											}
										}
									}

									// The same six row objects are added again. Later edits to
									// disp_Predata therefore also show through this list.
									disp_pre.Add(disp_Predata[0]);
									disp_pre.Add(disp_Predata[1]);
									disp_pre.Add(disp_Predata[2]);
									disp_pre.Add(disp_Predata[3]);
									disp_pre.Add(disp_Predata[4]);
									disp_pre.Add(disp_Predata[5]);

									if (disp_bai.Count == 0)
									{
										if (disp_pre.Count >= 6)
										{
											disp_bai = disp_pre;
										}
									}

								}
								catch (NullReferenceException ex)
								{

									using (log = new Clslog())
									{
										log.WriteLog("BT4" + ex);
									}

								}
							}
						}
						try
						{
							if (tgr != null)
							{
								if (tgr[0] != null)
								{
									// All six transfer rows are reset first, so rows not filled
									// below stay blank instead of keeping older transfers.
									disp_Transfar[0].StopName = disp_Predata[0].StopName;
									disp_Transfar[0].TransfersGuide = "NoTransferInformation";
									disp_Transfar[0].ForecastTime = 0;
									disp_Transfar[0].MovieId = "";
									disp_Transfar[0].divisions = "";
									disp_Transfar[0].StopId = "";
									disp_Transfar[0].StationNumber = "";
									disp_Transfar[0].Bound = "";

									for (int i = 1; i < 6; i++)
									{
										disp_Transfar[i].StopId = "";
										disp_Transfar[i].StationNumber = "";
										disp_Transfar[i].StopName = "";
										disp_Transfar[i].TransfersGuide = "";
										disp_Transfar[i].ForecastTime = 0;
										disp_Transfar[i].MovieId = "";
										disp_Transfar[i].divisions = "";
										disp_Transfar[i].Bound = "";
									}

									// A result with at most one entry yields no transfer rows.
									// Otherwise entries from index 1 fill rows 1 onward, and row 0
									// becomes a header with strTransferText.
									if (tgr.Length <= 1)
									{
										disp_Transfar[0].StopName = disp_Predata[0].StopName;
										disp_Transfar[0].TransfersGuide = "NoTransferInformation";
										disp_Transfar[0].ForecastTime = 0;
										disp_Transfar[0].MovieId = "";
										disp_Transfar[0].divisions = "";
										disp_Transfar[0].StopId = "";
										disp_Transfar[0].StationNumber = "";
										disp_Transfar[0].Bound = "";

										for (int i = 1; i < 6; i++)
										{
											disp_Transfar[i].StopId = "";
											disp_Transfar[i].StationNumber = "";
											disp_Transfar[i].StopName = "";
											disp_Transfar[i].TransfersGuide = "";
											disp_Transfar[i].ForecastTime = 0;
											disp_Transfar[i].MovieId = "";
											disp_Transfar[i].divisions = "";
											disp_Transfar[i].Bound = "";
										}
									}
									else
									{
										disp_Transfar[0].StopName = disp_Predata[0].StopName;
										if (strTransferText != null)
										{
											disp_Transfar[0].TransfersGuide = strTransferText;
										}
										else
										{
											disp_Transfar[0].TransfersGuide = "";
										}
										disp_Transfar[0].ForecastTime = 0;
										disp_Transfar[0].MovieId = "";
										disp_Transfar[0].divisions = "";
										disp_Transfar[0].StopId = "";
										disp_Transfar[0].StationNumber = "";
										disp_Transfar[0].Bound = "";


										for (int i = 1; i < tgr.Length; i++)
										{
											if (tgr[i] != null)
											{
												disp_Transfar[i].StopId = "";
												disp_Transfar[i].StationNumber = "";
												disp_Transfar[i].StopName = "Rt. " + tgr[i].Rt;
												disp_Transfar[i].TransfersGuide = "To " + tgr[i].Des;
												// Minutes are the predicted time minus the
												// timestamp, as for stop rows, but without the 0 to
												// 199 clamp.
												disp_Transfar[i].ForecastTime = Convert.ToInt32((tgr[i].Prdtm - tgr[i].Tmstmp).TotalMinutes);
												disp_Transfar[i].MovieId = "";
												disp_Transfar[i].divisions = "";
												// A transfer at a different stop id gets " <Cross
												// street>" in Bound, which UpperExchange draws in
												// red after the name.
												if (tgr[i].Stpid == bt.StopID)
												{
													disp_Transfar[i].Bound = "";
												}
												else
												{
													disp_Transfar[i].Bound = " <Cross street>";
												}
											}
										}
									}
									disp_tg.Add(disp_Transfar[0]);
									disp_tg.Add(disp_Transfar[1]);
									disp_tg.Add(disp_Transfar[2]);
									disp_tg.Add(disp_Transfar[3]);
									disp_tg.Add(disp_Transfar[4]);
									disp_tg.Add(disp_Transfar[5]);
								}
							}
							else if (disp_Transfar[0] != null & disp_tg.Count < 6)
							{
								if (disp_Transfar[0].TransfersGuide != "")
								{
									disp_tg.Add(disp_Transfar[0]);
									disp_tg.Add(disp_Transfar[1]);
									disp_tg.Add(disp_Transfar[2]);
									disp_tg.Add(disp_Transfar[3]);
									disp_tg.Add(disp_Transfar[4]);
									disp_tg.Add(disp_Transfar[5]);
								}
								else
								{
									disp_Transfar[0].StopId = disp_Predata[0].StopName;
									disp_Transfar[0].StationNumber = "";
									disp_Transfar[0].StopName = "";
									disp_Transfar[0].TransfersGuide = "NoTransferInformation";
									disp_Transfar[0].ForecastTime = 0;
									disp_Transfar[0].MovieId = "";
									disp_Transfar[0].divisions = "";
									disp_Transfar[0].Bound = "";
									disp_tg.Add(disp_Transfar[0]);
									for (int i = 1; i < 6; i++)
									{
										disp_Transfar[i].StopId = "";
										disp_Transfar[i].StationNumber = "";
										disp_Transfar[i].StopName = "";
										disp_Transfar[i].TransfersGuide = "";
										disp_Transfar[i].ForecastTime = 0;
										disp_Transfar[i].MovieId = "";
										disp_Transfar[i].divisions = "";
										disp_Transfar[i].Bound = "";
										disp_tg.Add(disp_Transfar[i]);
									}
								}

							}
							else if (disp_Transfar[0] == null & disp_tg.Count < 6)
							{
								disp_Transfar[0].StopId = disp_Predata[0].StopName;
								disp_Transfar[0].StationNumber = "";
								disp_Transfar[0].StopName = "";
								disp_Transfar[0].TransfersGuide = "NoTransferInformation";
								disp_Transfar[0].ForecastTime = 0;
								disp_Transfar[0].MovieId = "";
								disp_Transfar[0].divisions = "";
								disp_Transfar[0].Bound = "";
								disp_tg.Add(disp_Transfar[0]);
								for (int i = 1; i < 6; i++)
								{
									disp_Transfar[i].StopId = "";
									disp_Transfar[i].StationNumber = "";
									disp_Transfar[i].StopName = "";
									disp_Transfar[i].TransfersGuide = "";
									disp_Transfar[i].ForecastTime = 0;
									disp_Transfar[i].MovieId = "";
									disp_Transfar[i].divisions = "";
									disp_Transfar[i].Bound = "";
									disp_tg.Add(disp_Transfar[i]);
								}
							}
						}
						catch (NullReferenceException ex)
						{

							using (log = new Clslog())
							{
								log.WriteLog("BT5" + ex);
							}

						}

					}
					else
					{
						// A vehicle reply without a first record gives the "Please Confirm
						// Vehicles ID" screen. Ten rows go into each list here, and SetLedData
						// draws only the first six.
						bt.RouteNum = "0";
						bt.PatternID = 0;
						bt.LastStop = "";
						strRtBound = "";
						strRtNumber = "0";
						strRtName = "Please Confirm Vehicles ID";
						disp_Predata[0].StopId = "";
						disp_Predata[0].StationNumber = "";
						disp_Predata[0].StopName = "NoDataFoundParameter";
						disp_Predata[0].ForecastTime = 0;
						disp_Predata[0].divisions = "";
						disp_Predata[0].MovieId = "";
						disp_Predata[0].TransfersGuide = "";

						disp_Transfar[0].StopId = "";
						disp_Transfar[0].StationNumber = "";
						disp_Transfar[0].StopName = "";
						disp_Transfar[0].TransfersGuide = "NoTransferInformation";
						disp_Transfar[0].ForecastTime = 0;
						disp_Transfar[0].MovieId = "";
						disp_Transfar[0].divisions = "";
						disp_Transfar[0].Bound = "";

						disp_pre.Add(disp_Predata[0]);
						disp_tg.Add(disp_Transfar[0]);

						for (int i = 1; i < 10; i++)
						{
							disp_Predata[i].StopId = "";
							disp_Predata[i].StationNumber = "";
							disp_Predata[i].StopName = "";
							disp_Predata[i].ForecastTime = 0;
							disp_Predata[i].divisions = "";
							disp_Predata[i].MovieId = "";
							disp_Predata[i].TransfersGuide = "";
							disp_Predata2[i].StopId = "";
							disp_Predata2[i].StationNumber = "";
							disp_Predata2[i].StopName = "";
							disp_Predata2[i].ForecastTime = 0;
							disp_Predata2[i].divisions = "";
							disp_Predata2[i].MovieId = "";
							disp_Predata2[i].TransfersGuide = "";
							disp_Transfar[i].StopId = "";
							disp_Transfar[i].StationNumber = "";
							disp_Transfar[i].StopName = "";
							disp_Transfar[i].TransfersGuide = "";
							disp_Transfar[i].ForecastTime = 0;
							disp_Transfar[i].MovieId = "";
							disp_Transfar[i].divisions = "";
							disp_Transfar[i].Bound = "";

							disp_pre.Add(disp_Predata[i]);
							disp_tg.Add(disp_Transfar[i]);
						}
					}
				}
				else if (vr2 != null)
				{
					if (vr2[0] == null)
					{
						bt.RouteNum = "0";
						bt.PatternID = 0;
						bt.LastStop = "";
						strRtBound = "";
						strRtNumber = "0";
						strRtName = "Please Confirm Vehicles ID";
						disp_Predata[0].StopId = "";
						disp_Predata[0].StationNumber = "";
						disp_Predata[0].StopName = "NoDataFoundParameter";
						disp_Predata[0].ForecastTime = 0;
						disp_Predata[0].divisions = "";
						disp_Predata[0].MovieId = "";
						disp_Predata[0].TransfersGuide = "";

						disp_Transfar[0].StopId = "";
						disp_Transfar[0].StationNumber = "";
						disp_Transfar[0].StopName = "";
						disp_Transfar[0].TransfersGuide = "NoDataFoundParameter";
						disp_Transfar[0].ForecastTime = 0;
						disp_Transfar[0].MovieId = "";
						disp_Transfar[0].divisions = "";
						disp_Transfar[0].Bound = "";

						disp_pre.Add(disp_Predata[0]);
						disp_tg.Add(disp_Transfar[0]);

						for (int i = 1; i < 10; i++)
						{
							disp_Predata[i].StopId = "";
							disp_Predata[i].StationNumber = "";
							disp_Predata[i].StopName = "";
							disp_Predata[i].ForecastTime = 0;
							disp_Predata[i].divisions = "";
							disp_Predata[i].MovieId = "";
							disp_Predata[i].TransfersGuide = "";
							disp_Predata2[i].StopId = "";
							disp_Predata2[i].StationNumber = "";
							disp_Predata2[i].StopName = "";
							disp_Predata2[i].ForecastTime = 0;
							disp_Predata2[i].divisions = "";
							disp_Predata2[i].MovieId = "";
							disp_Predata2[i].TransfersGuide = "";
							disp_Transfar[i].StopId = "";
							disp_Transfar[i].StationNumber = "";
							disp_Transfar[i].StopName = "";
							disp_Transfar[i].TransfersGuide = "";
							disp_Transfar[i].ForecastTime = 0;
							disp_Transfar[i].MovieId = "";
							disp_Transfar[i].divisions = "";
							disp_Transfar[i].Bound = "";

							disp_pre.Add(disp_Predata[i]);
							disp_tg.Add(disp_Transfar[i]);
						}
					}
				}
				else if (bt.ErrorFlag == 1)
				{
					bt.RouteNum = "0";
					bt.PatternID = 0;
					bt.LastStop = "";
					strRtBound = "";
					strRtNumber = "0";
					strRtName = "Please Confirm Vehicles ID";
					disp_Predata[0].StopId = "";
					disp_Predata[0].StationNumber = "";
					disp_Predata[0].StopName = "NoDataFoundParameter";
					disp_Predata[0].ForecastTime = 0;
					disp_Predata[0].divisions = "";
					disp_Predata[0].MovieId = "";
					disp_Predata[0].TransfersGuide = "";

					disp_Transfar[0].StopId = "";
					disp_Transfar[0].StationNumber = "";
					disp_Transfar[0].StopName = "";
					disp_Transfar[0].TransfersGuide = "NoDataFoundParameter";
					disp_Transfar[0].ForecastTime = 0;
					disp_Transfar[0].MovieId = "";
					disp_Transfar[0].divisions = "";
					disp_Transfar[0].Bound = "";

					disp_pre.Add(disp_Predata[0]);
					disp_tg.Add(disp_Transfar[0]);

					for (int i = 1; i < 10; i++)
					{
						disp_Predata[i].StopId = "";
						disp_Predata[i].StationNumber = "";
						disp_Predata[i].StopName = "";
						disp_Predata[i].ForecastTime = 0;
						disp_Predata[i].divisions = "";
						disp_Predata[i].MovieId = "";
						disp_Predata[i].TransfersGuide = "";
						disp_Predata2[i].StopId = "";
						disp_Predata2[i].StationNumber = "";
						disp_Predata2[i].StopName = "";
						disp_Predata2[i].ForecastTime = 0;
						disp_Predata2[i].divisions = "";
						disp_Predata2[i].MovieId = "";
						disp_Predata2[i].TransfersGuide = "";
						disp_Transfar[i].StopId = "";
						disp_Transfar[i].StationNumber = "";
						disp_Transfar[i].StopName = "";
						disp_Transfar[i].TransfersGuide = "";
						disp_Transfar[i].ForecastTime = 0;
						disp_Transfar[i].MovieId = "";
						disp_Transfar[i].divisions = "";
						disp_Transfar[i].Bound = "";

						disp_pre.Add(disp_Predata[i]);
						disp_tg.Add(disp_Transfar[i]);
					}
				}
				try
				{
					// Thinning-out path when the tracker reports no timeouts. The single &
					// operators evaluate every operand, so vr2[0] is read even when the first test
					// fails.
					if (bt.TimeOutCount == 0 & intNumberOfThinningOut >= 1 & vr2[0] != null)
					{
						if (vr != null)
						{
							if (vr[0] != null)
							{
								disp_tg = new ArrayList();
								disp_pre = new ArrayList();
								if (ThinningOutDispNow == 0)
								{
									ThinningOutDispNow = 1;
								}

								if (prer != null)
								{
									if (prer[0] != null)
									{
										// With an offset of 2, the front row shows prediction
										// index 2 instead of 0, and Comp_Predata is kept equal to
										// its stop id.
										disp_ThinningOutPre[0].StopId = Convert.ToString(prer[intNumberOfThinningOut].Stpid);
										Comp_Predata = disp_ThinningOutPre[0].StopId;
										disp_ThinningOutPre[0].StopName = prer[intNumberOfThinningOut].Stpnm;
										disp_ThinningOutPre[0].ForecastTime = Convert.ToInt32((prer[intNumberOfThinningOut].Prdtm - prer[intNumberOfThinningOut].Tmstmp).TotalMinutes);
										if (disp_ThinningOutPre[0].ForecastTime > 199)
										{
											disp_ThinningOutPre[0].ForecastTime = null;
										}
										else if (disp_ThinningOutPre[0].ForecastTime < 0)
										{
											disp_ThinningOutPre[0].ForecastTime = null;
										}
										else if (disp_ThinningOutPre[0].ForecastTime == null)
										{
											disp_ThinningOutPre[0].ForecastTime = null;
										}
										disp_ThinningOutPre[0].divisions = "";
										disp_ThinningOutPre[0].MovieId = GetSeachInfo("MovieId", disp_Predata[intNumberOfThinningOut].StopId);
										if (disp_ThinningOutPre[0].MovieId == null)
										{
											disp_ThinningOutPre[0].MovieId = "";
										}
										disp_ThinningOutPre[0].TransfersGuide = "";
									}
									else
									{
										disp_ThinningOutPre[0].StopId = disp_Predata[intNumberOfThinningOut].StopId;
										disp_ThinningOutPre[0].StationNumber = disp_Predata[intNumberOfThinningOut].StationNumber;
										disp_ThinningOutPre[0].StopName = disp_Predata[intNumberOfThinningOut].StopName;
										disp_ThinningOutPre[0].ForecastTime = disp_Predata[intNumberOfThinningOut].ForecastTime;
										disp_ThinningOutPre[0].divisions = disp_Predata[intNumberOfThinningOut].divisions;
										disp_ThinningOutPre[0].MovieId = disp_Predata[intNumberOfThinningOut].MovieId;
										disp_ThinningOutPre[0].TransfersGuide = disp_Predata[intNumberOfThinningOut].TransfersGuide;
									}
								}
								else
								{
									disp_ThinningOutPre[0].StopId = disp_Predata[intNumberOfThinningOut].StopId;
									disp_ThinningOutPre[0].StationNumber = disp_Predata[intNumberOfThinningOut].StationNumber;
									disp_ThinningOutPre[0].StopName = disp_Predata[intNumberOfThinningOut].StopName;
									disp_ThinningOutPre[0].ForecastTime = disp_Predata[intNumberOfThinningOut].ForecastTime;
									disp_ThinningOutPre[0].divisions = disp_Predata[intNumberOfThinningOut].divisions;
									disp_ThinningOutPre[0].MovieId = disp_Predata[intNumberOfThinningOut].MovieId;
									disp_ThinningOutPre[0].TransfersGuide = disp_Predata[intNumberOfThinningOut].TransfersGuide;
								}
								// Row 5 takes the last known destination from vr2 so it stays
								// filled while vr changes.
								disp_ThinningOutPre[5].StopId = "";
								disp_ThinningOutPre[5].StationNumber = "";
								if (vr2[0].Des != null)
								{
									disp_ThinningOutPre[5].StopName = vr2[0].Des;
								}
								else
								{
									disp_ThinningOutPre[5].StopName = "";
								}
								disp_ThinningOutPre[5].ForecastTime = null;
								disp_ThinningOutPre[5].divisions = "";
								disp_ThinningOutPre[5].MovieId = "";
								disp_ThinningOutPre[5].TransfersGuide = "";

								disp_Transfar[0].StopId = "";
								disp_Transfar[0].StationNumber = "";
								disp_Transfar[0].StopName = "";
								// In thinning-out mode the transfer list shows "Not Dynamic Info"
								// instead of transfers.
								disp_Transfar[0].TransfersGuide = "Not Dynamic Info";
								disp_Transfar[0].ForecastTime = 0;
								disp_Transfar[0].MovieId = "";
								disp_Transfar[0].divisions = "";

								disp_pre.Add(disp_ThinningOutPre[0]);
								disp_tg.Add(disp_Transfar[0]);

								// Rows 1 to 4 come from index i plus the offset, skipping index 5,
								// which holds the destination. With offset 2: i=1 gives 3, i=2
								// gives 4, i=3 gives 5 so SW3 moves it to 6, and i=4 gives 7.
								for (int i = 1; i < 5; i++)
								{
									int SW3 = 0;
									if (disp_Predata[i + intNumberOfThinningOut] != null)
									{
										if (i + intNumberOfThinningOut >= 5)
										{
											SW3 = 1;
										}
										else
										{
											SW3 = 0;
										}
										disp_ThinningOutPre[i].StopId = disp_Predata[i + intNumberOfThinningOut + SW3].StopId;
										disp_ThinningOutPre[i].StationNumber = disp_Predata[i + intNumberOfThinningOut + SW3].StationNumber;
										disp_ThinningOutPre[i].StopName = disp_Predata[i + intNumberOfThinningOut + SW3].StopName;
										disp_ThinningOutPre[i].ForecastTime = disp_Predata[i + intNumberOfThinningOut + SW3].ForecastTime;
										disp_ThinningOutPre[i].divisions = disp_Predata[i + intNumberOfThinningOut + SW3].divisions;
										disp_ThinningOutPre[i].MovieId = disp_Predata[i + intNumberOfThinningOut + SW3].MovieId;
										disp_ThinningOutPre[i].TransfersGuide = "";
										// The | operators evaluate all three tests. A null
										// forecast makes both comparisons false, so the first test
										// covers it.
										if (disp_ThinningOutPre[i].ForecastTime == null
											| disp_ThinningOutPre[i].ForecastTime < 0
											| disp_ThinningOutPre[i].ForecastTime > 199)
										{
											disp_ThinningOutPre[i].ForecastTime = null;
										}

										disp_Transfar[i].StopId = "";
										disp_Transfar[i].StationNumber = "";
										disp_Transfar[i].StopName = "";
										disp_Transfar[i].TransfersGuide = "";
										disp_Transfar[i].ForecastTime = 0;
										disp_Transfar[i].MovieId = "";
										disp_Transfar[i].divisions = "";
										disp_Transfar[i].Bound = "";

										disp_pre.Add(disp_ThinningOutPre[i]);
										disp_tg.Add(disp_Transfar[i]);
									}
								}

								disp_Transfar[5].StopId = "";
								disp_Transfar[5].StationNumber = "";
								disp_Transfar[5].StopName = "";
								disp_Transfar[5].TransfersGuide = "";
								disp_Transfar[5].ForecastTime = 0;
								disp_Transfar[5].MovieId = "";
								disp_Transfar[5].divisions = "";
								disp_Transfar[5].Bound = "";
								disp_pre.Add(disp_ThinningOutPre[5]);
								disp_tg.Add(disp_Transfar[5]);
							}
							else
							{
								bt.RouteNum = "0";
								bt.PatternID = 0;
								bt.LastStop = "";
								strRtBound = "";
								strRtNumber = "0";
								strRtName = "Please Confirm Vehicles ID";
								disp_Predata[0].StopId = "";
								disp_Predata[0].StationNumber = "";
								disp_Predata[0].StopName = "NoDataFoundParameter";
								disp_Predata[0].ForecastTime = 0;
								disp_Predata[0].divisions = "";
								disp_Predata[0].MovieId = "";
								disp_Predata[0].TransfersGuide = "";

								disp_Transfar[0].StopId = "";
								disp_Transfar[0].StationNumber = "";
								disp_Transfar[0].StopName = "";
								disp_Transfar[0].TransfersGuide = "Not Dynamic Info";
								disp_Transfar[0].ForecastTime = 0;
								disp_Transfar[0].MovieId = "";
								disp_Transfar[0].divisions = "";
								disp_Transfar[0].Bound = "";

								disp_pre.Add(disp_Predata[0]);
								disp_tg.Add(disp_Transfar[0]);

								for (int i = 1; i < 10; i++)
								{
									disp_Predata[i].StopId = "";
									disp_Predata[i].StationNumber = "";
									disp_Predata[i].StopName = "";
									disp_Predata[i].ForecastTime = 0;
									disp_Predata[i].divisions = "";
									disp_Predata[i].MovieId = "";
									disp_Predata[i].TransfersGuide = "";
									disp_Predata2[i].StopId = "";
									disp_Predata2[i].StationNumber = "";
									disp_Predata2[i].StopName = "";
									disp_Predata2[i].ForecastTime = 0;
									disp_Predata2[i].divisions = "";
									disp_Predata2[i].MovieId = "";
									disp_Predata2[i].TransfersGuide = "";
									disp_Transfar[i].StopId = "";
									disp_Transfar[i].StationNumber = "";
									disp_Transfar[i].StopName = "";
									disp_Transfar[i].TransfersGuide = "";
									disp_Transfar[i].ForecastTime = 0;
									disp_Transfar[i].MovieId = "";
									disp_Transfar[i].divisions = "";
									disp_Transfar[i].Bound = "";

									disp_pre.Add(disp_Predata[i]);
									disp_tg.Add(disp_Transfar[i]);
								}
							}
						}
					}
					else if (bt.TimeOutCount >= 8)
					{
						bt.RouteNum = "0";
						bt.PatternID = 0;
						bt.LastStop = "";
						strRtBound = "";
						strRtNumber = "0";
						strRtName = "Not Dynamic Info";
						Comp_Predata = "0000";
						disp_Predata[0].StationNumber = "";
						disp_Predata[0].StopName = "Not Dynamic Info";
						disp_Predata[0].ForecastTime = 0;
						disp_Predata[0].divisions = "";
						disp_Predata[0].MovieId = "";
						disp_Predata[0].TransfersGuide = "";

						disp_Transfar[0].StopId = "";
						disp_Transfar[0].StationNumber = "";
						disp_Transfar[0].StopName = "";
						disp_Transfar[0].TransfersGuide = "Not Dynamic Info";
						disp_Transfar[0].ForecastTime = 0;
						disp_Transfar[0].MovieId = "";
						disp_Transfar[0].divisions = "";
						disp_Transfar[0].Bound = "";

						disp_pre.Add(disp_Predata[0]);
						disp_tg.Add(disp_Transfar[0]);

						for (int i = 1; i < 6; i++)
						{
							disp_Predata[i].StopId = "";
							disp_Predata[i].StationNumber = "";
							disp_Predata[i].StopName = "";
							disp_Predata[i].ForecastTime = 0;
							disp_Predata[i].divisions = "";
							disp_Predata[i].MovieId = "";
							disp_Predata[i].TransfersGuide = "";

							disp_Transfar[i].StopId = "";
							disp_Transfar[i].StationNumber = "";
							disp_Transfar[i].StopName = "";
							disp_Transfar[i].TransfersGuide = "";
							disp_Transfar[i].ForecastTime = 0;
							disp_Transfar[i].MovieId = "";
							disp_Transfar[i].divisions = "";
							disp_Transfar[i].Bound = "";

							disp_pre.Add(disp_Predata[i]);
							disp_tg.Add(disp_Transfar[i]);
						}
					}
					else if (bt.TimeOutCount >= 1 & intNumberOfThinningOut == 1 & vr2[0] != null)
					{
						disp_tg = new ArrayList();
						disp_pre = new ArrayList();
						if (ThinningOutDispNow == 0)
						{
							ThinningOutDispNow = 1;
						}
						Comp_Predata = "0000";
						disp_ThinningOutPre[0].StopId = "";
						disp_ThinningOutPre[0].StationNumber = "";
						disp_ThinningOutPre[0].StopName = "Not Dynamic Info";
						disp_ThinningOutPre[0].ForecastTime = 0;
						disp_ThinningOutPre[0].divisions = "";
						disp_ThinningOutPre[0].MovieId = "";
						disp_ThinningOutPre[0].TransfersGuide = "";
						disp_ThinningOutPre[5].StopId = "";
						if (vr2[0].Des != null)
						{
							disp_ThinningOutPre[5].StopName = vr2[0].Des;
						}
						else
						{
							disp_ThinningOutPre[5].StopName = "";
						}
						disp_ThinningOutPre[5].ForecastTime = null;
						disp_ThinningOutPre[5].divisions = "";
						disp_ThinningOutPre[5].MovieId = "";
						disp_Transfar[0].StopId = "";
						disp_Transfar[0].StationNumber = "";
						disp_Transfar[0].StopName = "";
						disp_Transfar[0].TransfersGuide = "Not Dynamic Info";
						disp_Transfar[0].ForecastTime = 0;
						disp_Transfar[0].MovieId = "";
						disp_Transfar[0].divisions = "";
						disp_Transfar[0].Bound = "";

						disp_pre.Add(disp_ThinningOutPre[0]);
						disp_tg.Add(disp_Transfar[0]);

						for (int i = 1; i < 5; i++)
						{
							if (disp_Predata[i] != null)
							{
								disp_ThinningOutPre[i].StopId = disp_Predata[i].StopId;
								disp_ThinningOutPre[i].StationNumber = disp_Predata[i].StationNumber;
								disp_ThinningOutPre[i].StopName = disp_Predata[i].StopName;
								disp_ThinningOutPre[i].ForecastTime = disp_Predata[i].ForecastTime;
								disp_ThinningOutPre[i].divisions = disp_Predata[i].divisions;
								disp_ThinningOutPre[i].MovieId = disp_Predata[i].MovieId;
								disp_ThinningOutPre[i].TransfersGuide = "";
								if (disp_ThinningOutPre[i].ForecastTime == null
									| disp_ThinningOutPre[i].ForecastTime < 0
									| disp_ThinningOutPre[i].ForecastTime > 199)
								{
									disp_ThinningOutPre[i].ForecastTime = null;
								}

								disp_pre.Add(disp_ThinningOutPre[i]);
							}
							else
							{
								disp_Predata[i].StopId = "";
								disp_Predata[i].StationNumber = "";
								disp_Predata[i].StopName = "";
								disp_Predata[i].ForecastTime = 0;
								disp_Predata[i].divisions = "";
								disp_Predata[i].MovieId = "";
								disp_Predata[i].TransfersGuide = "";
							}

							if (disp_pre.Count >= 6)
							{
								disp_bai = disp_pre;
							}
						}

						disp_pre.Add(disp_Predata[5]);

						for (int i = 1; i < 6; i++)
						{
							disp_Transfar[i].StopId = "";
							disp_Transfar[i].StationNumber = "";
							disp_Transfar[i].StopName = "";
							disp_Transfar[i].TransfersGuide = "";
							disp_Transfar[i].ForecastTime = 0;
							disp_Transfar[i].MovieId = "";
							disp_Transfar[i].divisions = "";
							disp_Transfar[i].Bound = "";
							disp_tg.Add(disp_Transfar[i]);
						}
					}
					else if (bt.TimeOutCount >= 1 & intNumberOfThinningOut > 1 & vr2[0] != null)
					{
						disp_tg = new ArrayList();
						disp_pre = new ArrayList();
						if (ThinningOutDispNow == 0)
						{
							ThinningOutDispNow = 1;
						}
						Comp_Predata = "0000";
						disp_ThinningOutPre[0].StopId = "";
						disp_ThinningOutPre[0].StationNumber = "";
						disp_ThinningOutPre[0].StopName = "Not Dynamic Info";
						disp_ThinningOutPre[0].ForecastTime = 0;
						disp_ThinningOutPre[0].divisions = "";
						disp_ThinningOutPre[0].MovieId = "";
						disp_ThinningOutPre[0].TransfersGuide = "";
						disp_ThinningOutPre[5].StopId = "";
						disp_ThinningOutPre[5].StationNumber = "";
						if (vr2[0].Des != null)
						{
							disp_ThinningOutPre[5].StopName = vr2[0].Des;
						}
						else
						{
							disp_ThinningOutPre[5].StopName = "";
						}
						disp_ThinningOutPre[5].ForecastTime = null;
						disp_ThinningOutPre[5].divisions = "";
						disp_ThinningOutPre[5].MovieId = "";
						disp_ThinningOutPre[5].TransfersGuide = "";
						disp_Transfar[0].StopId = "";
						disp_Transfar[0].StationNumber = "";
						disp_Transfar[0].StopName = "";
						disp_Transfar[0].TransfersGuide = "Not Dynamic Info";
						disp_Transfar[0].ForecastTime = 0;
						disp_Transfar[0].MovieId = "";
						disp_Transfar[0].divisions = "";
						disp_Transfar[0].Bound = "";

						disp_pre.Add(disp_ThinningOutPre[0]);
						disp_tg.Add(disp_Transfar[0]);

						for (int i = 1; i < 5; i++)
						{
							if (disp_Predata[i + intNumberOfThinningOut] != null)
							{
								disp_ThinningOutPre[i].StopId = disp_Predata2[i + intNumberOfThinningOut].StopId;
								disp_ThinningOutPre[i].StationNumber = disp_Predata2[i + intNumberOfThinningOut].StationNumber;
								disp_ThinningOutPre[i].StopName = disp_Predata2[i + intNumberOfThinningOut].StopName;
								disp_ThinningOutPre[i].ForecastTime = disp_Predata2[i + intNumberOfThinningOut].ForecastTime;
								disp_ThinningOutPre[i].divisions = disp_Predata2[i + intNumberOfThinningOut].divisions;
								disp_ThinningOutPre[i].MovieId = disp_Predata2[i + intNumberOfThinningOut].MovieId;
								disp_ThinningOutPre[i].TransfersGuide = "";
								if (disp_ThinningOutPre[i].ForecastTime == null
									| disp_ThinningOutPre[i].ForecastTime < 0
									| disp_ThinningOutPre[i].ForecastTime > 199)
								{
									disp_ThinningOutPre[i].ForecastTime = null;
								}
								disp_pre.Add(disp_ThinningOutPre[i]);
							}
							else
							{
								disp_Predata[i].StopId = "";
								disp_Predata[i].StationNumber = "";
								disp_Predata[i].StopName = "";
								disp_Predata[i].ForecastTime = 0;
								disp_Predata[i].divisions = "";
								disp_Predata[i].MovieId = "";
								disp_Predata[i].TransfersGuide = "";
							}

							if (disp_pre.Count >= 6)
							{
								disp_bai = disp_pre;
							}
						}

						disp_pre.Add(disp_Predata[5]);
						for (int i = 1; i < 6; i++)
						{
							disp_Transfar[i].StopId = "";
							disp_Transfar[i].StationNumber = "";
							disp_Transfar[i].StopName = "";
							disp_Transfar[i].TransfersGuide = "";
							disp_Transfar[i].ForecastTime = 0;
							disp_Transfar[i].MovieId = "";
							disp_Transfar[i].divisions = "";
							disp_Transfar[i].Bound = "";
							disp_tg.Add(disp_Transfar[i]);
						}
					}
					else if (bt.TimeOutCount >= 1 & intNumberOfThinningOut == 0 & vr2[0] != null)
					{

						if (ThinningOutDispNow == 0)
						{
							ThinningOutDispNow = 1;
						}
						Comp_Predata = "0000";
						disp_Transfar[0].StopId = "";
						disp_Transfar[0].StationNumber = "";
						disp_Transfar[0].StopName = "";
						disp_Transfar[0].TransfersGuide = "Not Dynamic Info";
						disp_Transfar[0].ForecastTime = 0;
						disp_Transfar[0].MovieId = "";
						disp_Transfar[0].divisions = "";
						disp_Transfar[0].Bound = "";

						disp_tg.Add(disp_Transfar[0]);

						if (disp_Predata[0] != null)
						{
							disp_pre.Add(disp_Predata[0]);
						}

						for (int i = 1; i < 6; i++)
						{
							disp_Transfar[i].StopId = "";
							disp_Transfar[i].StationNumber = "";
							disp_Transfar[i].StopName = "";
							disp_Transfar[i].TransfersGuide = "";
							disp_Transfar[i].ForecastTime = 0;
							disp_Transfar[i].MovieId = "";
							disp_Transfar[i].divisions = "";
							disp_Transfar[i].Bound = "";
							disp_tg.Add(disp_Transfar[i]);
							if (disp_Predata[i] != null)
							{
								disp_pre.Add(disp_Predata[i]);
							}
						}

						if (disp_bai.Count >= 7)
						{
							ErrorFlag = 7;
						}
					}
					// A tracker error with fewer than six prediction rows gives the vehicle-id
					// message screen.
					if (bt.ErrorFlag > 0 & disp_pre.Count < 6)
					{
						bt.RouteNum = "0";
						bt.PatternID = 0;
						bt.LastStop = "";
						strRtBound = "";
						strRtNumber = "0";
						strRtName = "Please Confirm Vehicles ID";
						disp_Predata[0].StopId = "";
						disp_Predata[0].StationNumber = "";
						disp_Predata[0].StopName = "NoDataFoundParameter";
						disp_Predata[0].ForecastTime = 0;
						disp_Predata[0].divisions = "";
						disp_Predata[0].MovieId = "";
						disp_Predata[0].TransfersGuide = "";

						disp_Transfar[0].StopId = "";
						disp_Transfar[0].StationNumber = "";
						disp_Transfar[0].StopName = "";
						disp_Transfar[0].TransfersGuide = "NoTransferInformation";
						disp_Transfar[0].ForecastTime = 0;
						disp_Transfar[0].MovieId = "";
						disp_Transfar[0].divisions = "";
						disp_Transfar[0].Bound = "";

						disp_pre.Add(disp_Predata[0]);
						disp_tg.Add(disp_Transfar[0]);

						for (int i = 1; i < 10; i++)
						{
							disp_Predata[i].StopId = "";
							disp_Predata[i].StationNumber = "";
							disp_Predata[i].StopName = "";
							disp_Predata[i].ForecastTime = 0;
							disp_Predata[i].divisions = "";
							disp_Predata[i].MovieId = "";
							disp_Predata[i].TransfersGuide = "";
							disp_Predata2[i].StopId = "";
							disp_Predata2[i].StationNumber = "";
							disp_Predata2[i].StopName = "";
							disp_Predata2[i].ForecastTime = 0;
							disp_Predata2[i].divisions = "";
							disp_Predata2[i].MovieId = "";
							disp_Predata2[i].TransfersGuide = "";
							disp_Transfar[i].StopId = "";
							disp_Transfar[i].StationNumber = "";
							disp_Transfar[i].StopName = "";
							disp_Transfar[i].TransfersGuide = "";
							disp_Transfar[i].ForecastTime = 0;
							disp_Transfar[i].MovieId = "";
							disp_Transfar[i].divisions = "";
							disp_Transfar[i].Bound = "";

							disp_pre.Add(disp_Predata[i]);
							disp_tg.Add(disp_Transfar[i]);
						}
					}

					// Last guard: if any path left fewer than six rows, the current row objects
					// are re-added, so the timer's Count >= 6 checks can take the lists.
					if (disp_pre.Count < 6)
					{
						if (disp_Predata[0] != null & disp_Predata[5] != null
							& disp_Transfar[0] != null & disp_Transfar[5] != null)
						{
							disp_pre.Add(disp_Predata[0]);
							disp_pre.Add(disp_Predata[1]);
							disp_pre.Add(disp_Predata[2]);
							disp_pre.Add(disp_Predata[3]);
							disp_pre.Add(disp_Predata[4]);
							disp_pre.Add(disp_Predata[5]);

							disp_tg.Add(disp_Transfar[0]);
							disp_tg.Add(disp_Transfar[1]);
							disp_tg.Add(disp_Transfar[2]);
							disp_tg.Add(disp_Transfar[3]);
							disp_tg.Add(disp_Transfar[4]);
							disp_tg.Add(disp_Transfar[5]);

							if (disp_pre.Count >= 6)
							{
								disp_bai = disp_pre;
							}
						}
						else
						{
							bt.RouteNum = "0";
							bt.PatternID = 0;
							bt.LastStop = "";
							strRtBound = "";
							strRtNumber = "0";
							strRtName = "Please Confirm Vehicles ID";
							disp_Predata[0].StopId = "";
							disp_Predata[0].StationNumber = "";
							disp_Predata[0].StopName = "NoDataFoundParameter";
							disp_Predata[0].ForecastTime = 0;
							disp_Predata[0].divisions = "";
							disp_Predata[0].MovieId = "";
							disp_Predata[0].TransfersGuide = "";

							disp_Transfar[0].StopId = "";
							disp_Transfar[0].StationNumber = "";
							disp_Transfar[0].StopName = "";
							disp_Transfar[0].TransfersGuide = "NoTransferInformation";
							disp_Transfar[0].ForecastTime = 0;
							disp_Transfar[0].MovieId = "";
							disp_Transfar[0].divisions = "";
							disp_Transfar[0].Bound = "";

							disp_pre.Add(disp_Predata[0]);
							disp_tg.Add(disp_Transfar[0]);

							for (int i = 1; i < 10; i++)
							{
								disp_Predata[i].StopId = "";
								disp_Predata[i].StationNumber = "";
								disp_Predata[i].StopName = "";
								disp_Predata[i].ForecastTime = 0;
								disp_Predata[i].divisions = "";
								disp_Predata[i].MovieId = "";
								disp_Predata[i].TransfersGuide = "";
								disp_Predata2[i].StopId = "";
								disp_Predata2[i].StationNumber = "";
								disp_Predata2[i].StopName = "";
								disp_Predata2[i].ForecastTime = 0;
								disp_Predata2[i].divisions = "";
								disp_Predata2[i].MovieId = "";
								disp_Predata2[i].TransfersGuide = "";
								disp_Transfar[i].StopId = "";
								disp_Transfar[i].StationNumber = "";
								disp_Transfar[i].StopName = "";
								disp_Transfar[i].TransfersGuide = "";
								disp_Transfar[i].ForecastTime = 0;
								disp_Transfar[i].MovieId = "";
								disp_Transfar[i].divisions = "";
								disp_Transfar[i].Bound = "";

								disp_pre.Add(disp_Predata[i]);
								disp_tg.Add(disp_Transfar[i]);
							}
						}
					}

					if (disp_bai.Count == 0)
					{
						if (disp_pre.Count >= 6)
						{
							disp_bai = disp_pre;
						}
					}

					// On a front-stop change the UI is left to finish its LED work, then the route
					// image is rebuilt and the display returns to the route image with the
					// prediction list.
					if (SW == 1)
					{
						if (disp_Predata[0].StopName != null && disp_Predata[0].StopName != "")
						{
							while (NotChangeLedFlag == 1)
							{
								Thread.Sleep(10);
							}

							if (disp_pre.Count >= 6)
							{
								TransfarLCD = 0;
								NotChangeLedFlag = 1;
								disp_bai = disp_pre;
								CreateRouteImage();
								GetLcdDisplayfile();
								NotChangeLedFlag = 0;
							}
						}
					}
				}
				catch (NullReferenceException ex)
				{

					using (log = new Clslog())
					{
						log.WriteLog("BusTracker" + ex);
					}

					// ThreadFlag is cleared on every exit path, including after an exception, so
					// the timer can start the next fetch.
					ThreadFlag = 0;
				}
				catch
				{
					ThreadFlag = 0;
				}
			}
			ThreadFlag = 0;
		}
		/// <summary>
		/// Calculate and seek speed based Mean time used
		/// </summary>
		private void GetMeanTimeVelocity()
		{
			// Builds a two-slot history of timestamp and path distance from the first vehicle. The
			// first two calls only seed the slots and keep the default speeds.
			if (vr != null)
			{
				//Get the first vehicle timestamps
				if (BusTime[0] == BusTracker.CreateDateTime("00010101 00:00"))
				{
					BusTime[0] = vr[0].Tmstmp;
				}
				else if (BusTime[1] == BusTracker.CreateDateTime("00010101 00:00"))
				{
					BusTime[1] = vr[0].Tmstmp;
				}

				//Get the distance traveled
				if (Distance[0] == 0)
				{
					Distance[0] = vr[0].Pdist;
					BusSpeed = 15;
					BusSpeedFeet = 900;
				}
				else if (Distance[1] == 0)
				{
					Distance[1] = vr[0].Pdist;
					BusSpeed = 15;
					BusSpeedFeet = 900;
				}
				else
				{
					// The slots shift only when a new value arrives, so a repeated reading does
					// not collapse the interval to zero.
					if (Distance[1] != vr[0].Pdist)
					{
						Distance[0] = Distance[1];
						Distance[1] = vr[0].Pdist;
					}

					//Update the vehicle timestamps
					if (BusTime[1] != vr[0].Tmstmp)
					{
						BusTime[0] = BusTime[1];
						BusTime[1] = vr[0].Tmstmp;
					}

					//Calculated Mean Time Velocity
					double d = Distance[1] - Distance[0];

					//Elapsed time (hours)
					double bth = (BusTime[1] - BusTime[0]).Hours;
					//Elapsed time (minutes)
					double btm = (BusTime[1] - BusTime[0]).Minutes + bth * 60;

					// No forward movement, or no whole minute elapsed, keeps the default of 15;
					// BusSpeedFeet keeps its previous value.
					if (d <= 0 | btm <= 0)
					{
						BusSpeed = 15;
					}
					else
					{
						// 30.48 converts feet to centimetres and 100000 converts centimetres to
						// kilometres, giving km/h. For example 4400 over 5 minutes gives about
						// 16.1 km/h and 880 per minute. Only the Hours and Minutes parts of the
						// interval count, so 90 seconds gives 1 minute and whole days are ignored.
						BusSpeed = d * 30.48 / btm / 100000 * 60;
						BusSpeedFeet = d / btm;
					}
				}
			}
		}
		#endregion

		#region Configuration mode
		/// <summary>
		/// Enter configuration mode
		/// </summary>
		public void EnterConfigMode()
		{
			// Entering configuration stops the timer and clears the LED panel before the route
			// list is loaded. A missing list file ends the application.
			labelMessage.Visible = true;
			labelMessage.Text = "Select a bus route.";
			timer1.Enabled = false;
			FindSystemMode = FSM_CONFIG_ALL_ROUTE;
			SendLedDataClr();

			string filename = XmlRoutesPath + "getroutes.xml";
			if (File.Exists(filename))
			{
				ClsRouteList rtl = new ClsRouteList();
				rtl.GetClsRouteList(filename);
			}
			else
			{
				MessageBox.Show("file not found.Application is closed.");
				Application.Exit();
			}
		}
		/// <summary>
		/// Select bus route
		/// </summary>
		private void SelectRoute()
		{
			// For example route 3 reads getdirections_3.xml from the directions folder; a missing
			// file ends the application.
			string filename = XmlDirectionsPath + "getdirections_" + strRtNumber + ".xml";
			if (File.Exists(filename))
			{
				ClsRouteBound rb = new ClsRouteBound();
				rb.GetBoundInfo(filename);
				labelMessage.Text = "Select the direction of the bus route.";
			}
			else
			{
				MessageBox.Show("file not found.Application is closed.");
				Application.Exit();
			}
		}
		/// <summary>
		/// Select rute bound
		/// </summary>
		private void SelectBound()
		{
			labelMessage.Text = "Now loading...";
			// Refresh paints the label immediately, because the stop list load below blocks the UI
			// thread.
			labelMessage.Refresh();
			BusStopListRead();
			NextBusStopNum = 0;
			NextBusDispPage = 0;
			SetLedData();
		}
		/// <summary>
		/// Bus stop list read
		/// </summary>
		private void BusStopListRead()
		{
			// For example route 3 and bound North read getstops_3_North.xml, the name DownloadTest
			// saves. A bound value other than the four words calls none of the sort methods, and
			// the stop count is still taken from bsl.
			string filename = XmlStopsPath + "getstops_" + strRtNumber + "_" + strRtBound + ".xml";
			if (File.Exists(filename))
			{
				bsl = new ClsBusStopList();
				switch (strRtBound)
				{
					case "North":
						bsl.GetSortNorth(filename);
						break;
					case "South":
						bsl.GetSortSouth(filename);
						break;
					case "West":
						bsl.GetSortWest(filename);
						break;
					case "East":
						bsl.GetSortEast(filename);
						break;
					default:
						break;
				}
				BusStopNum = bsl.GetBusStopCount();
			}
			else
			{
				MessageBox.Show("file not found.Application is closed.");
				Application.Exit();
			}
		}
		/// <summary>
		/// Check SettingXml
		/// </summary>
		private void SettingXmlCheck()
		{
			// A missing file is created from the defaults, and the dialog then lets the user
			// change them.
			if (File.Exists(SettingFilepath + SettingFilename))
			{
				SettingXmlRead(SettingFilepath, SettingFilename);
			}
			else
			{
				SettingXmlWrite(SettingFilepath, SettingFilename);
				SettingComm();
			}
		}
		/// <summary>
		/// Read information(route,bound) from xml
		/// </summary>
		private void SettingXmlRead(string filepath, string filename)
		{
			//Read to XML File
			try
			{
				XmlDataDocument XmlDoc = new XmlDataDocument();
				// With no resolver, loading does not fetch any external resource the file refers
				// to.
				XmlDoc.XmlResolver = null;
				XmlDoc.Load(filepath + filename);

				XmlElement XmlDocEle = XmlDoc.DocumentElement;

				// Children are matched by element name, so order does not matter and unknown
				// elements are ignored. A number that fails to convert lands in the catch below,
				// and the elements after it are not read.
				foreach (XmlElement childNode in XmlDocEle.ChildNodes)
				{
					if (childNode.Name == "route")
					{
						strRtNumber = childNode.InnerText;
					}
					else if (childNode.Name == "routename")
					{
						strRtName = childNode.InnerText;
					}
					else if (childNode.Name == "bound")
					{
						strRtBound = childNode.InnerText;
					}
					else if (childNode.Name == "Portname")
					{
						SelectedPortname = childNode.InnerText;
					}
					else if (childNode.Name == "LedBrightness")
					{
						SelectedLedBrightness = Convert.ToInt32(childNode.InnerText);
					}
					else if (childNode.Name == "Busnumber")
					{
						intBusNumber = Convert.ToInt32(childNode.InnerText);
						// The Input* copies feed SettingXmlWrite and the int* copies feed the
						// runtime logic, so both are set from the same text.
						InputBusNumber = intBusNumber;
						bt.BusNum = Convert.ToInt32(childNode.InnerText);
					}
					else if (childNode.Name == "SwitchTime")
					{
						intSwitchTime = Convert.ToInt32(childNode.InnerText);
						InputSwitchTime = intSwitchTime;
					}
					else if (childNode.Name == "DetaGetTime")
					{
						intDetaGetTime = Convert.ToInt32(childNode.InnerText);
						InputDetaGetTime = intDetaGetTime;
					}
					else if (childNode.Name == "NumberOfThinningOut")
					{
						intNumberOfThinningOut = Convert.ToInt32(childNode.InnerText);
						InputNumberOfThinningOut = intNumberOfThinningOut;
					}
					else if (childNode.Name == "TransferText")
					{
						strTransferText = childNode.InnerText;
					}
					else if (childNode.Name == "GuideTalkEnable")
					{
						strGuideTalkEnable = childNode.InnerText;
					}

				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

			// If any of the three values is zero, for example from a file without them, the dialog
			// opens. Its confirm path writes and reads the file again, which can come back here.
			if (intBusNumber == 0 | intSwitchTime == 0 | intDetaGetTime == 0)
			{
				SettingComm();
			}
			if(intNumberOfThinningOut > 0)
			{
				ThinningOutSW = 1;
			}
			else
			{
				ThinningOutSW = 0;
			}
		}
		public void SettingXmlWrite(string filepath, string filename)
		{
			//Write to XML File
			try
			{
				if (!Directory.Exists(filepath))
				{
					Directory.CreateDirectory(filepath);
				}

				// The file is written in Shift_JIS with the same element names SettingXmlRead
				// looks for, and FileMode semantics of XmlTextWriter replace any existing file.
				Encoding enc = Encoding.GetEncoding("shift_jis");
				XmlTextWriter XmlDoc = new XmlTextWriter(filepath + filename, enc);
				XmlDoc.Formatting = Formatting.Indented;

				XmlDoc.WriteStartDocument();
				XmlDoc.WriteStartElement("FindSystem");

				XmlDoc.WriteStartElement("route");
				XmlDoc.WriteString(strRtNumber);
				XmlDoc.WriteEndElement();

				XmlDoc.WriteStartElement("routename");
				XmlDoc.WriteString(strRtName);
				XmlDoc.WriteEndElement();

				XmlDoc.WriteStartElement("bound");
				XmlDoc.WriteString(strRtBound);
				XmlDoc.WriteEndElement();

				XmlDoc.WriteStartElement("Portname");
				XmlDoc.WriteString(SelectedPortname);
				XmlDoc.WriteEndElement();

				XmlDoc.WriteStartElement("LedBrightness");
				XmlDoc.WriteString(SelectedLedBrightness.ToString());
				XmlDoc.WriteEndElement();
				XmlDoc.WriteStartElement("Busnumber");
				XmlDoc.WriteString(Convert.ToString(InputBusNumber));
				XmlDoc.WriteEndElement();

				XmlDoc.WriteStartElement("SwitchTime");
				XmlDoc.WriteString(Convert.ToString(InputSwitchTime));
				XmlDoc.WriteEndElement();

				XmlDoc.WriteStartElement("DetaGetTime");
				XmlDoc.WriteString(Convert.ToString(InputDetaGetTime));
				XmlDoc.WriteEndElement();

				XmlDoc.WriteStartElement("NumberOfThinningOut");
				XmlDoc.WriteString(Convert.ToString(InputNumberOfThinningOut));
				XmlDoc.WriteEndElement();

				XmlDoc.WriteStartElement("TransferText");
				XmlDoc.WriteString(strTransferText);
				XmlDoc.WriteEndElement();

				XmlDoc.WriteStartElement("GuideTalkEnable");
				XmlDoc.WriteString(strGuideTalkEnable);
				XmlDoc.WriteEndElement();

				XmlDoc.WriteEndElement();
				XmlDoc.WriteEndDocument();
				XmlDoc.Flush();
				XmlDoc.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		#endregion

		#region Dispaly Editing
		/// <summary>
		/// Create all data of bus stop information
		/// </summary>
		private void BusStopListAllData()
		{
			// Builds one row per stop in list order. StationNumber is 1-based and the details come
			// from the stop XML, which is reloaded five times per stop.
			cbai_al = new ArrayList();
			for (int i = 0; i < bsl.GetBusStopCount(); i++)
			{
				ClsBusstopAllInfo temp = new ClsBusstopAllInfo();
				temp.StationNumber = (i + 1).ToString();
				temp.StopId = bsl.GetBusStopId(i);
				temp.StopName = bsl.GetBusStopName(i);
				temp.lat = bsl.GetBusStopLat(i);
				temp.lon = bsl.GetBusStopLon(i);
				temp.TransfersGuide = GetSeachInfo("TransferGuide", bsl.GetBusStopId(i));
				temp.divisions = GetSeachInfo("divisions", bsl.GetBusStopId(i));
				temp.NonstopStation = GetSeachInfo("NonstopStation", bsl.GetBusStopId(i));
				temp.MovieId = GetSeachInfo("MovieId", bsl.GetBusStopId(i));
				cbai_al.Add(temp);
			}

		}

		/// <summary>
		/// Get transfer information
		/// </summary>
		private string GetSeachInfo(string Tag, string stpid)
		{
			// Returns "" when no stop matches. When a stop matches but lacks the element, the
			// explicit string conversion of a null XElement gives null. If several entries share a
			// stop id, the last one wins.
			string ret = "";

			IEnumerable<XElement> allBusstop = XElement.Load(SubFilename).Elements("busstoplist");
			var somebusstop = from busstop in allBusstop
							  where (string)busstop.Element("stpid") == stpid
							  select busstop;
			if (somebusstop != null)
			{
				foreach (XElement busstop in somebusstop)
				{
					ret = (string)busstop.Element(Tag);
				}
			}

			return ret;
		}
		/// <summary>
		/// Appends six rows to disp_bai: row 0 is the next stop, rows 1 to 4 follow it offset by
		/// four per page, and row 5 is the last stop. For example next stop 2 on page 1 reads
		/// indices 7 to 10, and indices at or past BusStopNum stay as empty new rows.
		/// </summary>
		private void GetLedDataArray()
		{
			try
			{
				for (int j = 0; j < 6; j++)
				{
					ClsBusstopAllInfo cbai = new ClsBusstopAllInfo();
					int k;
					if (j == 0)
					{
						k = NextBusStopNum;
						cbai = (ClsBusstopAllInfo)cbai_al[k];
					}
					else if (j == 5)
					{
						k = BusStopNum - 1;
						cbai = (ClsBusstopAllInfo)cbai_al[k];
					}
					else
					{
						k = NextBusStopNum + j + NextBusDispPage * 4;
						if (k < BusStopNum)
						{
							cbai = (ClsBusstopAllInfo)cbai_al[k];
						}
					}
					disp_bai.Add(cbai);
				}
			}
			catch (NullReferenceException ex)
			{

				using (log = new Clslog())
				{
					log.WriteLog("GetLedDataArray" + ex);
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// Next page information on the route
		/// </summary>
		private void NextPage()
		{
			// Stops left after the current page. With 20 stops and the next stop at 2: page 0
			// gives 13 and advances, page 3 gives 1 and advances to 4, and page 4 gives -3 and
			// returns to 0.
			int RemainFromLast = BusStopNum - (NextBusStopNum + 1) - (NextBusDispPage + 1) * 4;
			if (RemainFromLast > 0)
			{
				NextBusDispPage++;
			}
			else
			{
				NextBusDispPage = 0;
			}
		}
		/// <summary>
		/// Deal Up button
		/// </summary>
		public void NextBusStop()
		{
			NextPageCntr = 0;
			DispMode = DM_NORMAL;
			// Past the last stop the index wraps to 0. PreviousBusStop instead stays at 0.
			if (NextBusStopNum < BusStopNum - 1)
			{
				NextBusStopNum++;
			}
			else
			{
				NextBusStopNum = 0;
			}

			// A new stop restarts paging, and the LED frame and route image are rebuilt at once
			// instead of waiting for the timer.
			NextBusDispPage = 0;
			SetLedData();

			//Organized Route Information displayed
			CreateRouteImage();
			GetLcdDisplayfile();
		}
		/// <summary>
		/// Deal Down button
		/// </summary>
		public void PreviousBusStop()
		{
			NextPageCntr = 0;
			DispMode = DM_NORMAL;
			if (NextBusStopNum > 0)
			{
				NextBusStopNum--;
			}
			else
			{
				NextBusStopNum = 0;
			}

			NextBusDispPage = 0;
			SetLedData();

			//Organized Route Information displayed
			CreateRouteImage();
			GetLcdDisplayfile();
		}

		/// <summary>
		/// Serial port output Clear LED
		/// </summary>
		private void SendLedDataClr()
		{
			try
			{
				if (serialPort.IsOpen)
				{
					// 3037 zero bytes equals 4 + 9 × (1 + 3 × 112), the length SendLedData
					// produces when every buffer is 112 bytes.
					byte[] d = new byte[3037];
					// A 400 ms write timeout stays below the 800 ms tick. A timeout lands in the
					// bare catch and is dropped silently.
					serialPort.WriteTimeout = 400;
					serialPort.Write(d, 0, d.Count());
				}
			}
			catch (NullReferenceException ex)
			{

				using (log = new Clslog())
				{
					log.WriteLog("SendLedDataClr" + ex);
				}
			}
			catch
			{

			}
		}
		/// <summary>
		/// Serial port output LED
		/// </summary>
		public void SendLedData()
		{
			try
			{
				LedSetFlag = 1;

				// Frame order: four header bytes, then nine records of head byte, red, amber and
				// green buffers. The frame is built even when the port is closed, but it is
				// written only when the port is open.
				byte[] d = new byte[] { lf.si.Thisis };
				d = d.Concat(new byte[] { lf.si.Next }).ToArray();
				d = d.Concat(new byte[] { lf.si.RedFrame }).ToArray();
				d = d.Concat(new byte[] { lf.si.FurtherStop }).ToArray();
				for (int i = 0; i < 9; i++)
				{
					d = d.Concat(new byte[] { lf.sim[i].Head }).ToArray();
					d = d.Concat(lf.sim[i].UpperRed).ToArray();
					d = d.Concat(lf.sim[i].UpperAmber).ToArray();
					d = d.Concat(lf.sim[i].LowerGreen).ToArray();
				}
				if (serialPort.IsOpen)
				{
					serialPort.WriteTimeout = 400;
					serialPort.Write(d, 0, d.Count());
				}
				LedSetFlag = 0;
			}
			catch (NullReferenceException ex)
			{

				using (log = new Clslog())
				{
					log.WriteLog("SendLedData" + ex);
				}
			}
			catch
			{

			}
		}
		/// <summary>
		/// Prepare LED data
		/// </summary>
		private void SetLedData()
		{
			try
			{
				// A new ClsLedFrame is built on every call, and the timer's next SendLedData sends
				// it.
				if (disp_bai.Count >= 6)
				{
					NotChangeLedFlag = 1;
					ClsBusstopAllInfo cbai = null;
					lf = new ClsLedFrame();

					// The header byte is chosen in two passes, and the second pass overrides the
					// first. With brightness 0, 128 is used normally and 0 on the transfer list,
					// during thinning-out timeouts or from eight timeouts on. Nonzero brightness
					// uses 160 and 32, which have bit 0x20 added. If no test matches, the value
					// from ClsLedFrame stays.
					if (SelectedLedBrightness == 0)
					{
						//Normal Operation
						if (bt.TimeOutCount == 0 & TransfarSW == 0)
						{
							lf.si.Next = 128;
						}
						else if (ThinningOutSW == 0 & bt.TimeOutCount > 0 & TransfarSW == 0)
						{
							lf.si.Next = 128;
						}

						//Thinning Out Operation
						if (ThinningOutSW == 1 & bt.TimeOutCount > 0)
						{
							lf.si.Next = 0;
						}
						else if (TransfarSW == 1)
						{
							lf.si.Next = 0;
						}
						else if (bt.TimeOutCount >= 8)
						{
							lf.si.Next = 0;
						}
					}
					else
					{
						//Normal Operation
						if (TransfarSW == 0 & bt.TimeOutCount == 0)
						{
							lf.si.Next = 160;
						}
						else if (TransfarSW == 0 & ThinningOutSW == 0)
						{
							lf.si.Next = 160;
						}

						//Thinning Out Operation
						if (ThinningOutSW == 1 & bt.TimeOutCount > 0)
						{
							lf.si.Next = 32;
						}
						else if (TransfarSW == 1 & ThinningOutSW == 0)
						{
							lf.si.Next = 32;
						}
						else if (TransfarSW == 1 & ThinningOutSW != 0)
						{
							lf.si.Next = 32;
						}
						else if (bt.TimeOutCount >= 8)
						{
							lf.si.Next = 32;
						}
					}

					lf.si.RedFrame = 0x00;
					// Rows 0 to 5 get new buffers each call. Bits are reversed exactly once, after
					// drawing, because reversing again would undo it.
					for (int i = 0; i < 6; i++)
					{
						if (disp_bai != null)
						{
							if (SelectedLedBrightness == 0)
							{
								lf.sim[i].Head = 0;
							}
							else
							{
								lf.sim[i].Head = 0x20;
							}

							if (disp_bai[i] != null)
							{
								cbai = (ClsBusstopAllInfo)disp_bai[i];
								UpperExchange(cbai, i);
								LedDataReplace(RedLedTemp);
								lf.sim[i].UpperRed = RedLedTemp;
								LedDataReplace(UmberLedTemp);
								lf.sim[i].UpperAmber = UmberLedTemp;
								LowerExchange(cbai, i);
								LedDataReplace(GreenLedTemp);
								lf.sim[i].LowerGreen = GreenLedTemp;
							}
						}
					}
					if (SelectedLedBrightness == 0)
					{
						lf.sim[8].Head = 0;
					}
					else
					{
						lf.sim[8].Head = 0x20;
					}
					// Record 8 holds the forecast minutes of rows 1 to 4, placed one after another
					// from pixel 73, and of row 5 from pixel 117. Row 0's forecast is not drawn.
					StationNumLedTemp = new byte[112];
					StationNumXpntr = 73;
					for (int i = 1; i < 5; i++)
					{
						cbai = (ClsBusstopAllInfo)disp_bai[i];
						StationNumberExchange(cbai);
					}
					StationNumXpntr = 117;
					cbai = (ClsBusstopAllInfo)disp_bai[5];
					StationNumberExchange(cbai);
					LedDataReplace(StationNumLedTemp);
					lf.sim[8].UpperRed = StationNumLedTemp;

					NotChangeLedFlag = 0;
				}
			}
			catch (NullReferenceException ex)
			{
				using (log = new Clslog())
				{
					log.WriteLog("SetLedData" + ex);
				}
			}
		}

		/// <summary>
		/// LED data replacement
		/// </summary>
		private void LedDataReplace(byte[] LedData)
		{
			try
			{
				// Reverses the bit order of each byte; for example 6 (00000110) becomes 96
				// (01100000). Drawing puts the leftmost pixel in bit 7, and after this step it is
				// in bit 0.
				for (int i = 0; i < LedData.Length; i++)
				{
					byte byNew = 0;
					for (int j = 0; j < 8; j++)
					{
						byte bit = (byte)Math.Pow(2, j);
						if ((LedData[i] & bit) != 0)
						{
							bit = (byte)Math.Pow(2, 7 - j);
							byNew |= bit;
						}
					}
					LedData[i] = byNew;
				}
			}
			catch (Exception ex)
			{
				using (log = new Clslog())
				{
					log.WriteLog("LedDataReplace" + ex);
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// The first exchange LED data
		/// </summary>
		private void UpperExchange(ClsBusstopAllInfo cbai, int i)
		{
			try
			{
				// Red and amber buffers share one cursor, so red text such as Bound begins where
				// the amber stop name ended.
				RedLedTemp = new byte[112];
				UmberLedTemp = new byte[112];
				xpntr = 0;
				if (DispMode == DM_STOP && cbai.NonstopStation == "True" && i != 0 && i != 5)
				{
					Text2Led("Will not stop", RedLedTemp);
				}
				else
				{
					if (cbai.StopName != null)
					{
						Text2Led(cbai.StopName, UmberLedTemp);
						if(cbai.Bound != "")
						{
							Text2Led(cbai.Bound, RedLedTemp);
						}
					}

					if(cbai.Wheelchair == "true")
					{
						// Character 127 maps to font file led_7f.dat through the hex naming in
						// Text2Led.
						char ch = (char)127;
						Text2Led(ch.ToString(), RedLedTemp);
					}

					// When the cursor has passed pixel 96, it moves back to 96. That is a byte
					// boundary, so SetLedBit assigns whole bytes and the spaces overwrite the end
					// of the name before "<Loop" is drawn in red from pixel 98.
					if (cbai.divisions == "Loop")
					{
						if (xpntr >= 96)
						{
							xpntr = 96;
							Text2Led("         ", UmberLedTemp);
							xpntr = 98;
							Text2Led("<" + cbai.divisions, RedLedTemp);
						}
						else
						{
							Text2Led("<" + cbai.divisions, RedLedTemp);
						}
					}
				}
			}
			catch (NullReferenceException ex)
			{
				using (log = new Clslog())
				{
					log.WriteLog("UpperExchange" + ex);
				}
			}
			catch
			{

			}
		}
		/// <summary>
		/// The second exchange LED data
		/// </summary>
		private void LowerExchange(ClsBusstopAllInfo cbai, int i)
		{
			try
			{
				GreenLedTemp = new byte[112];
				xpntr = 0;
				// The lower green line shows the transfer guide text; a null guide leaves the row
				// blank.
				if (cbai.TransfersGuide != null)
				{
					Text2Led(cbai.TransfersGuide, GreenLedTemp);
				}
			}
			catch (NullReferenceException ex)
			{
				using (log = new Clslog())
				{
					log.WriteLog("LowerExchange" + ex);
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// Forecast time to LED data
		/// </summary>
		private void StationNumberExchange(ClsBusstopAllInfo cbai)
		{
			string filename = "";
			// A null forecast becomes "", and "0" becomes null, so both draw nothing. One digit
			// moves right by 7 pixels and two digits by 3, which right-aligns them. More than
			// three characters keep only the last three.
			string tempInt = Convert.ToString(cbai.ForecastTime);
			xpntr = StationNumXpntr;
			if (tempInt != null)
			{
				int? ct;
				ct = null;
				if (tempInt != "" && tempInt != "0")
				{
					ct = Convert.ToInt32(tempInt);
				}
				else if (tempInt == "0")
				{
					ct = null;
				}
				tempInt = ct.ToString();

				if (tempInt.Length == 1)
				{
					xpntr = xpntr + 7;
				}
				else if (tempInt.Length == 2)
				{
					xpntr = xpntr + 3;
				}
				else if (tempInt.Length >= 3)
				{
					tempInt = tempInt.Substring(tempInt.Length - 3, 3);
				}

				for (int i = 0; i < tempInt.Length; i++)
				{
					if (i != 0)
					{
						xpntr++;
					}
					string fnstr = tempInt.Substring(i, 1);
					char fnc = Convert.ToChar(fnstr);
					int ich = Convert.ToInt32(fnc);
					// Digit files are named after the character code plus 80 in hex: '0' (48)
					// gives led_sn3_80.dat and '9' gives led_sn3_89.dat. In a three-character
					// number the first character uses the sn2 font, and '-' (45 + 80 = 125, hex
					// 7d) is drawn with the sn2 file for 80.
					ich += 80;
					fnstr = Convert.ToString(ich, 16);
					if (tempInt.Length == 3 && i == 0)
					{
						filename = FontPath + "led_sn2_" + fnstr + ".dat";
						if (fnstr == "7d")
						{
							filename = FontPath + "led_sn2_80.dat";
						}
					}
					else
					{
						filename = FontPath + "led_sn3_" + fnstr + ".dat";
					}
					if (FontDataRead(filename, StationNumLedTemp))
					{
						break;
					}
					// Shifts the base 3 pixels after each drawn character, but the end of this
					// method overwrites it with the cursor position, so only the cursor matters
					// after the call.
					StationNumXpntr = StationNumXpntr + 3;
				}
			}
			// The next number starts one pixel past the cursor; a blank forecast therefore moves
			// it by just one pixel.
			xpntr++;
			StationNumXpntr = xpntr;
		}

		/// <summary>
		/// Character code data LED
		/// </summary>
		private void Text2Led(string strText, byte[] LedData)
		{
			try
			{
				if (strText != null)
				{
					// Each character selects its font file by its code in hex; for example 'A'
					// (65) gives led_41.dat. Drawing stops at the first character that does not
					// fit or whose file cannot be read.
					for (int i = 0; i < strText.Length; i++)
					{
						//ascii
						string fnstr = strText.Substring(i, 1);
						char fnc = Convert.ToChar(fnstr);
						int ich = Convert.ToInt32(fnc);
						fnstr = Convert.ToString(ich, 16);

						string filename = FontPath + "led_" + fnstr + ".dat";
						if (FontDataRead(filename, LedData))
						{
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "DALNOVIO000", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Font data read
		/// </summary>
		private bool FontDataRead(string filename, byte[] LedData)
		{
			try
			{
				FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				BinaryReader br = new BinaryReader(fs);

				// Font file layout: byte 0 is the glyph width in pixels, and the pixel rows start
				// at byte 4. A file under 12 bytes has one byte per row, and a larger one has two.
				int intSize = (int)br.BaseStream.Length;
				byte[] b = br.ReadBytes(intSize);
				fs.Close();

				int bitnum = b[0];

				// The glyph must end by pixel 128. For example a cursor at 120 fits a width of 6
				// (126) but not 9 (129). A true return tells the caller to stop drawing this text.
				if (xpntr + bitnum <= 128)
				{
					if (intSize - 4 < 8)
					{
						for (int y = 0; y < 7; y++)
						{
							Byte bydata = b[4 + y];
							SetLedBit(bydata, bitnum, y, LedData);
						}
					}
					else
					{
						for (int y = 0; y < 7; y++)
						{
							Byte bydata = b[4 + y * 2];
							SetLedBit(bydata, 8, y, LedData);

							// The second byte lies 8 pixels right of the first.
							xpntr += 8;
							bydata = b[4 + y * 2 + 1];
							SetLedBit(bydata, bitnum - 8, y, LedData);
							xpntr -= 8;
						}
					}
					// The cursor advances by the glyph width, so the next character starts right
					// after this one.
					xpntr += bitnum;
				}
				else
				{
					//Return in order to create a new data
					return true;
				}
				//Creating a new data out has been completed
				return false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "DALNOVIO001", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// A missing or unreadable file also returns true, so the caller stops after the
				// message.
				return true;
			}
		}
		/// <summary>
		/// LED data set per pixel
		/// </summary>
		private void SetLedBit(byte bydata, int bitnum, int y, byte[] LedData)
		{
			try
			{
				//Start bit position to be set
				int intDataPx = xpntr / 8;
				//Pixel of ave data
				int intBitOffce = xpntr % 8;

				// Byte index equals xpntr / 8 plus 16 per pixel row. For example cursor 13 on row
				// 2 gives byte 33 at bit offset 5: the glyph byte shifted right by 5 is ORed into
				// byte 33, and if the width plus 5 exceeds 8, the byte shifted left by 3 is
				// assigned to byte 34.
				intDataPx += (y * 128 / 8);

				if (intBitOffce == 0)
				{
					//Pixel of intDataPx set the data
					LedData[intDataPx] = bydata;
				}
				else
				{
					//Pixel of intDataPx set the data
					LedData[intDataPx] = (byte)(LedData[intDataPx] | (bydata >> intBitOffce));
					// The spill byte is assigned rather than ORed, so it replaces whatever that
					// byte held.
					if (bitnum + intBitOffce > 8)
					{
						//The rest of the data that was shifted into blank pixel set
						LedData[intDataPx + 1] = (byte)(bydata << (8 - intBitOffce));
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "DALNOVIO002", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Open Serial Port
		/// </summary>
		private void SerialOpen()
		{
			try
			{
				// The port is closed before reconfiguring, since its settings are applied here and
				// then opened. After a failure the port stays closed and SendLedData skips
				// writing.
				if (serialPort.IsOpen)
				{
					serialPort.Close();
				}
				serialPort.WriteBufferSize = 3078;
				serialPort.PortName = SelectedPortname;
				serialPort.BaudRate = SelectedBitrate;
				serialPort.DataBits = SelectedBitlength;
				serialPort.Parity = SelectedParity;
				serialPort.StopBits = SelectedStopbit;
				serialPort.Handshake = SelectedFlowcontrol;
				serialPort.Open();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		#endregion

		#region Lcd Display
		/// <summary>
		/// Create route information image
		/// </summary>
		private void CreateRouteImage()
		{
			// Draws the route name, number, bound and front stop onto the background picture and
			// saves RouteInfomation.jpg in the movie folder. NextImageDisplayCntr is reset, so the
			// route image stays on screen for TIME_IMAGEDISP ticks.
			if (disp_bai.Count >= 6)
			{
				NotChangeLedFlag = 1;
				Bitmap orig = new Bitmap(@"FindSystemDatabase/CM/BRANELOR_logo_back.png");
				ClsInformationImage iimg = new ClsInformationImage(orig);
				ClsBusstopAllInfo cbai = (ClsBusstopAllInfo)disp_bai[0];
				ClsBusstopAllInfo cbai2 = (ClsBusstopAllInfo)disp_bai[5];
				// An empty front-row name is filled from disp_Predata[0]; this writes into the row
				// object shared with the lists.
				if (cbai.StopName == "" & disp_Predata[0] != null)
				{
					cbai.StopName = disp_Predata[0].StopName;
				}
				Bitmap mdfImg = iimg.CreateRouteInfoImage(strRtName, strRtNumber, strRtBound, cbai.StopName, "");
				iimg.SaveRouteInfoImage(mdfImg, MovieFilePath, "RouteInfomation.jpg", ImageFormat.Jpeg);
				mdfImg.Dispose();
				orig.Dispose();
				NextImageDisplayCntr = TIME_IMAGEDISP;
				NotChangeLedFlag = 0;
			}
		}

		/// <summary>
		/// Prepare the image file on the LCD
		/// </summary>
		private void GetLcdDisplayfile()
		{
			NotChangeLedFlag = 1;
			// While the countdown runs, the route image is chosen. At zero, the movie list for the
			// front stop's MovieId is chosen, or the "Default" list, and an empty list falls back
			// to the route image. With fewer than six rows MovieFileName is left unchanged.
			if (NextImageDisplayCntr == 0)
			{
				if (File.Exists(MovieListXmlFile))
				{
					if (disp_bai.Count >= 6)
					{
						ClsBusstopAllInfo cbai = (ClsBusstopAllInfo)disp_bai[0];
						if (cbai.MovieId != "" & cbai.MovieId != null)
						{
							ml = new ClsMovieList(MovieListXmlFile, cbai.MovieId);
							if (ml.MovieListNum > 0)
							{
								MovieFileName = ml.MovieNameList[ml.MovieListCntr].ToString();
							}
							else
							{
								MovieFileName = "RouteInfomation.jpg";
							}
						}
						else
						{
							ml = new ClsMovieList(MovieListXmlFile, "Default");
							if (ml.MovieListNum > 0)
							{
								MovieFileName = ml.MovieNameList[ml.MovieListCntr].ToString();
							}
							else
							{
								MovieFileName = "RouteInfomation.jpg";
							}
						}
					}
				}
				else
				{
					MessageBox.Show("file not found.Application is closed.");
					Application.Exit();
				}

			}
			else
			{
				MovieFileName = "RouteInfomation.jpg";
			}
			NotChangeLedFlag = 0;
		}

		/// <summary>
		/// Get the next file to be played preparations
		/// </summary>
		public void NextMovieList()
		{
			// Steps round-robin through the current list; for example with three entries, counter
			// 2 wraps to 0. An empty list leaves MovieFileName unchanged.
			if (ml.MovieListNum == 0)
			{

			}
			else if (ml.MovieListCntr < ml.MovieListNum - 1)
			{
				ml.MovieListCntr++;
				MovieFileName = ml.MovieNameList[ml.MovieListCntr].ToString();
			}
			else
			{
				ml.MovieListCntr = 0;
				MovieFileName = ml.MovieNameList[ml.MovieListCntr].ToString();
			}
		}

		/// <summary>
		/// Open the movie play form
		/// </summary>
		private void DirectShowMoviePlay()
		{
			// The movie window is modeless and gets this form instance.
			frmMovieScreen frm = new frmMovieScreen(this);
			frm.Show();
		}
		#endregion

		#region Button Event Handling
		/// <summary>
		/// Setting of signal and serial comms
		/// </summary>
		public void SettingComm()
		{
			frmSerialConfiguration frm = new frmSerialConfiguration(this);

			//Start a modal dialog
			frm.ShowDialog();

			// The dialog fills the public Input* and Selected* fields. Writing and then re-reading
			// the file copies them into the int* fields the timer and fetch use.
			if (frm.IsConfigEnabled == true)
			{
				//Serial port reset
				SerialOpen();
				//Write to Setting xml
				SettingXmlWrite(SettingFilepath, SettingFilename);
				SettingXmlRead(SettingFilepath, SettingFilename);
			}
		}

		/// <summary>
		/// Get information for all route and keep as XML files
		/// </summary>
		public bool DownloadTest(ToolStripProgressBar toolStripProgressBarDownload)
		{
			// Counts finished downloads for the progress bar. The post-increment sets the bar to
			// the count before this file, and the guard keeps the value below Maximum.
			int intProcessed = 0;

			////default url
			string url = AllRoutesPath;
			string fileName = XmlRoutesPath + "getroutes.xml";

			////directories check and create
			if (!Directory.Exists(XmlRoutesPath))
			{
				Directory.CreateDirectory(XmlRoutesPath);
			}
			if (!Directory.Exists(XmlDirectionsPath))
			{
				Directory.CreateDirectory(XmlDirectionsPath);
			}
			if (!Directory.Exists(XmlStopsPath))
			{
				Directory.CreateDirectory(XmlStopsPath);
			}

			////get file form each urls async.
			if (FileDownload(AllRoutesPath, fileName) == false)
			{
				return false;
			}
			else
			{
				if (toolStripProgressBarDownload.Value <= toolStripProgressBarDownload.Maximum - 1)
				{
					toolStripProgressBarDownload.Value = intProcessed++;
				}

				string tempRt = "";
				string tempBd = "";

				ClsRouteList rtl = new ClsRouteList();
				rtl.GetClsRouteList(fileName);

				////get initial Schedule. for example ... 60A,60B
				for (int i = 0; i <= rtl.GetRouteCount() - 1; i++)
				{
					tempRt = rtl.GetRouteNumber(i);
					url = BRANELORWeb1 + "getdirections" + BRANELORWeb2 + BRANELORWeb3 + tempRt;
					fileName = XmlDirectionsPath + "getdirections_" + tempRt + ".xml";
					if (FileDownload(url, fileName) == false)
					{
						return false;
					}
					if (toolStripProgressBarDownload.Value <= toolStripProgressBarDownload.Maximum - 1)
					{
						toolStripProgressBarDownload.Value = intProcessed++;
					}
				}

				////get more concret schedule
				for (int i = 0; i <= rtl.GetRouteCount() - 1; i++)
				{
					tempRt = rtl.GetRouteNumber(i);
					tempBd = XmlDirectionsPath + "getdirections_" + tempRt + ".xml";

					ClsRouteBound rb = new ClsRouteBound();
					rb.GetBoundInfo(tempBd);
					for (int j = 0; j <= rb.GetBoundCount() - 1; j++)
					{
						tempBd = rb.GetBoundInfo(j);
						// Only the bound word before the first space is kept; for example "North
						// Bound" becomes "North", matching the name BusStopListRead builds.
						tempBd = tempBd.Substring(0, tempBd.IndexOf(" "));

						url = BRANELORWeb1 + "getstops" + BRANELORWeb2 + BRANELORWeb3 + tempRt + BRANELORWeb4 + tempBd + BRANELORWeb5;
						fileName = XmlStopsPath + "getstops_" + tempRt + "_" + tempBd + ".xml";
						if (FileDownload(url, fileName) == false)
						{
							return false;
						}
						if (toolStripProgressBarDownload.Value <= toolStripProgressBarDownload.Maximum - 1)
						{
							toolStripProgressBarDownload.Value = intProcessed++;
						}
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Get a file from the Web
		/// </summary>
		private bool FileDownload(string url, string fileName)
		{
			// Up to four attempts with no pause between them. r reaches 4 on the fourth failure
			// and the method returns false.
			int r = 0;
			while (true)
			{
				if (FileDownloadWebReq(url, fileName) == true)
				{
					break;
				}
				else
				{
					r++;
					if (r > 3)
					{
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Get a file from the Web
		/// </summary>
		private bool FileDownloadWebReq(string url, string fileName)
		{
			try
			{
				HttpWebRequest wreq = (HttpWebRequest)WebRequest.Create(url);
				// The timeout covers getting the response; a failure here or while copying returns
				// false.
				wreq.Timeout = 2 * 60 * 1000; // 2 minutes

				// The reply and the file are closed also when a read fails midway, so that a retry
				// can recreate the file.
				using (HttpWebResponse wres = (HttpWebResponse)wreq.GetResponse())
				using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				{
					Stream ws = wres.GetResponseStream();

					// Copies the reply in 1 KB blocks until Read returns 0. FileMode.Create
					// replaces a partial file from an earlier attempt.
					byte[] buffer = new byte[1024];
					int bytesRead = 0;

					while (true)
					{
						bytesRead = ws.Read(buffer, 0, buffer.Length);
						if (bytesRead == 0)
							break;
						fs.Write(buffer, 0, bytesRead);
					}

					fs.Close();
					ws.Close();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		private void labelMessage_Click(object sender, EventArgs e)
		{

		}
	}
}
