/*
 * Enables visual styles, then runs frmFindsystem as the main form on an STA thread until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace FindSystem {
    static class Program{
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(){
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form frm = new frmFindsystem();
            Application.Run(frm);
        }
    }
}
