using System;
using System.Windows.Forms;

namespace Galdanor.Irrgarten.Solver
{
    /// <summary>
    /// Startet den Irrgarten-Lösungsassistenten mit seinem Hauptfenster.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
