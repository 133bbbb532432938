// Stand-in for QuartzTypeLib, the DirectShow COM interop, which is Windows only.
// It plays nothing: a movie "runs" for MovieLength seconds of the clock and the window stays
// black; a still picture (jpg, png) is shown scaled into the owner window and never ends.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace QuartzTypeLib
{
    public interface FilgraphManager
    {
        void RenderFile(string strFilename);
        void Run();
        void Stop();
    }

    public interface IMediaPosition
    {
        double CurrentPosition { get; }
        double StopTime { get; }
    }

    public interface IVideoWindow
    {
        int WindowStyle { set; }
        int Owner { set; }
        void SetWindowPosition(int Left, int Top, int Width, int Height);
    }

    public class FilgraphManagerClass : FilgraphManager, IMediaPosition, IVideoWindow
    {
        /// <summary>
        /// Length of every movie, in seconds.
        /// </summary>
        public const double MovieLength = 10;

        private Image picture;
        private Control owner;
        private Rectangle bounds;
        private Stopwatch clock = new Stopwatch();

        public void RenderFile(string strFilename)
        {
            string ext = Path.GetExtension(strFilename).ToLowerInvariant();
            if (ext == ".jpg" || ext == ".jpeg" || ext == ".png")
            {
                // Copied out of a memory stream so the file is not kept open and can be rewritten.
                using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(strFilename)))
                using (Image img = Image.FromStream(ms))
                {
                    picture = new Bitmap(img);
                }
            }
        }

        public void Run()
        {
            clock.Restart();
            Show();
        }

        public void Stop()
        {
            clock.Stop();
        }

        public double CurrentPosition
        {
            get { return Math.Min(clock.Elapsed.TotalSeconds, StopTime); }
        }

        public double StopTime
        {
            get { return picture == null ? MovieLength : double.MaxValue; }
        }

        public int WindowStyle
        {
            set { }
        }

        public int Owner
        {
            set { owner = Control.FromHandle(new IntPtr(value)); }
        }

        public void SetWindowPosition(int Left, int Top, int Width, int Height)
        {
            bounds = new Rectangle(Left, Top, Width, Height);
        }

        private void Show()
        {
            if (owner == null)
            {
                return;
            }
            Bitmap frame = new Bitmap(Math.Max(owner.ClientSize.Width, 1), Math.Max(owner.ClientSize.Height, 1));
            using (Graphics g = Graphics.FromImage(frame))
            {
                g.Clear(Color.Black);
                if (picture != null)
                {
                    g.DrawImage(picture, bounds);
                }
            }
            Image old = owner.BackgroundImage;
            owner.BackgroundImage = frame;
            if (old != null)
            {
                old.Dispose();
            }
        }
    }
}
