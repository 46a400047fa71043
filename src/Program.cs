using System;
using System.Windows.Forms;

namespace WastewaterCalc
{
    /// <summary>
    /// 프로그램 시작점: 메인 폼(MainForm)을 실행합니다.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for clipboard, drag-and-drop and common
        /// dialogs.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
