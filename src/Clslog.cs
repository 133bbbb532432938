using System;
using System.Diagnostics;

namespace FindSystem
{
    //イベントログ・ファイル・コンソールに出力する汎用ログ
    /// <summary>
    /// Clslogクラス
    /// </summary>
    public sealed class Clslog : IDisposable
    {
        /// <summary>
        /// ログのコンストラクタ
        /// </summary>
        public Clslog()
        {
            //出力先
            Trace.Listeners.Add(new EventLogTraceListener("ErrorEventLog"));
            Trace.Listeners.Add(new TextWriterTraceListener(@"C:\findlog\findlog.txt"));
            Trace.Listeners.Add(new ConsoleTraceListener(false));
        }

        /// <summary>
        /// ログ発生時のメソッド
        /// </summary>
        /// <param name="message"></param>
        public void WriteLog(object message)
        {
            // Lines look like "2009/03/01 09:50:00 : GetVehicleRecord Error...". Flush makes the
            // file listener write at once.
            Trace.WriteLine(string.Format("{0} : {1}", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), message));
            Trace.Flush();
        }
        public void Dispose()
        {
            // Closing the listeners frees the log file.
            Trace.Close();
            // This empties the process-wide listener list, so each later message needs a new
            // Clslog.
            Trace.Listeners.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
