using BrateLor;
using System;
using System.Windows.Forms;

namespace ObveRia
{
    static class Program
    {
        public const string programName = "ObveRia";

        /// <summary>
        /// The connected analyzer.
        /// </summary>
        public static Vna vna;

        [STAThread]
        static void Main(string[] args)
        {
            vna = CreateVna(args);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }

        /// <summary>
        /// The first argument names the analyzer family, S2 or S4; with none, S2.
        /// </summary>
        internal static Vna CreateVna(string[] args)
        {
            var family = args.Length > 0 ? (VnaFamilyEnum)Enum.Parse(typeof(VnaFamilyEnum), args[0], true) : VnaFamilyEnum.S2;
            return family == VnaFamilyEnum.S4 ? (Vna)new VnaS4() : new VnaS2();
        }
    }
}
