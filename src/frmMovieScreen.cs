/*
 * Full-screen borderless form that plays the movie named by the main form through a DirectShow
 * filter graph and keeps playback in step with it. On load it starts playback and enables a timer;
 * each tick restarts playback if the main form's MovieFileName changed, or moves the main form's
 * list on when playback reaches its stop time. S opens the main form's settings; Escape writes the
 * settings XML, then exits.
 */
using System;
using System.Windows.Forms;

namespace FindSystem
{
    //ムービー表示画面フォーム
    public partial class frmMovieScreen : Form
    {
        private frmFindsystem frmMain;
        private QuartzTypeLib.FilgraphManager graph;               //フィルタグラフ
        private QuartzTypeLib.IMediaPosition MediaPosition;        //再生位置
        private QuartzTypeLib.IVideoWindow wnd;                    //動画用ウィンドウ
        private string moviefileCmp;
        private string SettingFilepath = @"FindSystemDatabase/xml/";
        private string SettingFilename = "FindSystemSetting.xml";

        public frmMovieScreen(frmFindsystem frm)
        {
            InitializeComponent();
            frmMain = frm;
            // Remembers the file being played so the timer can detect when the main form switches
            // files.
            moviefileCmp = frmMain.MovieFileName;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            // Lets the form's KeyDown handler receive keys before any child control.
            this.KeyPreview = true;
        }

        private void MyLoad(object sender, EventArgs e)
        {
            //動画用ウィンドウ構築
            DirectXMoviePlay();
            timer1.Enabled = true;
        }
        private void MyFormClosed(object sender, EventArgs e)
        {
            timer1.Enabled = false;
        }
        private void MyKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.S)
            {
                frmMain.SettingComm();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                frmMain.SettingXmlWrite(SettingFilepath, SettingFilename);
                Application.Exit();
            }
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (moviefileCmp != frmMain.MovieFileName)
            {
                //ファイル変更があったので再生切りかえ
                DirectXMoviePlay();
            }
            else if (MediaPosition != null && MediaPosition.CurrentPosition == MediaPosition.StopTime)
            {
                //再生時間が最大になっていた
                frmMain.NextMovieList();
                DirectXMoviePlay();
            }
        }
        private void DirectXMoviePlay()
        {
            try
            {
                moviefileCmp = frmMain.MovieFileName;
                string MovieFilename = frmMain.MovieFilePath + frmMain.MovieFileName;
                if (System.IO.File.Exists(MovieFilename))
                {
                    //前のムービーを停止
                    if (graph != null)
                    {
                        // The previous graph is stopped before a new one is built.
                        graph.Stop();
                    }
                    //ムービーフィルタグラフ構築
                    graph = new QuartzTypeLib.FilgraphManagerClass();
                    graph.RenderFile(MovieFilename);

                    //動画用ウィンドウ構築、親ウィンドウ設定
                    wnd = (QuartzTypeLib.IVideoWindow)graph;
                    wnd.WindowStyle = 0x40000000;   //WS_CHILD
                    // Makes the video window a child of this form, sized to the whole form.
                    wnd.Owner = (int)this.Handle;
                    wnd.SetWindowPosition(0, 0, this.Width, this.Height);

                    //ムービー再生
                    MediaPosition = (QuartzTypeLib.IMediaPosition)graph;
                    graph.Run();
                }
                else
                {
                    // A missing file ends the whole application.
                    System.Windows.Forms.MessageBox.Show(MovieFilename + "not found");
                    Application.Exit();
                }
            }
            catch (Exception exp)
            {
                // Graph errors are shown without closing the form; the timer keeps running.
                System.Windows.Forms.MessageBox.Show(exp.Message);
            }
        }
    }
}
