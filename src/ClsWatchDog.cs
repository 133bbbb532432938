/*
 * Schedules periodic status checks on the main form through a thread-pool timer, and offers a
 * timer handler that passes ticks on to the form's LED sending.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace FindSystem
{
    public class ClsWatchDog
    {
        private frmFindsystem frmMain;
        private static System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
        private static int alarmCounter = 1;
        private static bool exitFlag = false;
        /// <summary>
        /// Kept in a field so the timer stays referenced and keeps firing.
        /// </summary>
        private System.Threading.Timer stateTimer;

        private void TimerEventProcessor(Object myObject,
                                            EventArgs myEventArgs)
        {
            frmMain.SendLedData();
        }

        public ClsWatchDog(frmFindsystem frm)
        {
            frmMain = frm;
        }

        public void ThreadLedSend()
        {
            AutoResetEvent autoEvent = new AutoResetEvent(false);

            TimerCallback timerDelegate = new TimerCallback(frmMain.CheckStatus);
            stateTimer = new System.Threading.Timer(timerDelegate, autoEvent, 1000, 1000);
            // Replaces the 1000 ms first delay, so CheckStatus first runs at 500 ms and then every
            // 1000 ms, on a pool thread rather than the UI thread.
            stateTimer.Change(500, 1000);
        }

        public void ThreadWatchAndLedSend()
        {
        }
    }
}
