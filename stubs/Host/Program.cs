// Stand-in for the instrument platform's application: it does the host's part and no more. It
// creates the platform stand-in with its settings, loads the plug-in's model, asks it for the main
// control and shows that control in a window.
using System;
using System.IO;
using System.Windows.Forms;
using Agilent.N2X.ManagedInterop;
using Agilent.N2X.MeasurementAnalysis.Hsw;
using Agilent.N2X.MeasurementAnalysis.UI;

namespace Host
{
    static class Program
    {
        /// <summary>
        /// Arguments: --results FILE (the end-of-test results that Retrieve Data reads; default:
        /// results.set beside the exe) and --simulated (demo mode).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string exeDirectory = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            string resultsFile = Path.Combine(exeDirectory, "results.set");
            bool simulated = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--results" && i + 1 < args.Length)
                    resultsFile = Path.GetFullPath(args[++i]);
                else if (args[i] == "--simulated")
                    simulated = true;
            }

            Application.EnableVisualStyles();
            AgtHsw hsw = new AgtHsw(resultsFile, Environment.CurrentDirectory, exeDirectory);
            MeasurementAnalysisModel model = new MeasurementAnalysisModel();
            model.UseSimulatedData = simulated;
            model.Initialize(new TestSession(hsw));

            Form form = new Form();
            form.Text = "Measurement Analysis";
            form.Size = new System.Drawing.Size(1000, 700);
            Control pane = model.CreateControl("MainControl");
            pane.Dock = DockStyle.Fill;
            form.Controls.Add(pane);
            form.FormClosed += delegate { model.Close(); };
            Application.Run(form);
        }
    }
}
