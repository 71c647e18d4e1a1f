// Example: opens the "##" engineering dialogs (PelsaTor.WwanDiagnostics) the way the main window does, through
// Utility.DoQualcommDiagnosticLaunch, after starting the business layer against the service named in App.config.
// Usage: WwanDiagnosticsExample.exe [/open:##DEBUG,##LIST] [/close:seconds]
//   /open   opens these commands at start (otherwise use the buttons), /close  ends the program after that time.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.Controls;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using PelsaTor.WwanDiagnostics;

namespace WwanDiagnosticsExample
{
    public static class Program
    {
        /// <summary>
        /// The order here is the order of the buttons, top to bottom.
        /// </summary>
        private static readonly string[] Commands = { "##DEBUG", "##DATA", "##PRL", "##RTN", "##LIST" };

        [STAThread]
        public static int Main(string[] args)
        {
            string open = null;
            int close = 0;
            // /open: keeps the text after its six characters, a comma list; /close: parses the
            // rest as whole seconds, and a non-number throws before the service is contacted.
            // Other arguments are ignored, and a repeated option keeps its last value.
            foreach (string arg in args)
            {
                if (arg.StartsWith("/open:", StringComparison.OrdinalIgnoreCase)) open = arg.Substring(6);
                else if (arg.StartsWith("/close:", StringComparison.OrdinalIgnoreCase)) close = int.Parse(arg.Substring(7));
            }

            // The business layer starts as in the main program; the dialogs reach the service through it.
            bool reached = false;
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler is subscribed before Start, so a completion raised during Start is not
            // missed; e.Message tells whether the service was reached.
            ApplicationManager.InitializationComplete += (s, e) => { reached = e.Message; done.Set(); };
            ApplicationManager.Instance.Start();
            // After 60 s without completion, or when the service was not reached, the program ends
            // with exit code 1 and shows no window.
            if (!done.WaitOne(60000) || !reached)
            {
                Console.Error.WriteLine("The service could not be reached (see App.config IPAddress/PortNumber).");
                return 1;
            }
            FormCustomAsyncOperationProgress.SubscribeToAsyncOperationsEvent();

            Application.EnableVisualStyles();
            // Buttons sit 30 pixels apart from y = 10, so five commands give a client height of 30
            // * 5 + 10 = 160.
            Form main = new Form { Text = "## diagnostics example", ClientSize = new Size(130, 30 * Commands.Length + 10) };
            // Every dialog that opened is kept here, so closing the main window also closes those
            // still open.
            Queue<HPForm> forms = new Queue<HPForm>();
            for (int i = 0; i < Commands.Length; i++)
            {
                string command = Commands[i];
                Button button = new Button { Text = command, Location = new Point(10, 10 + 30 * i), Size = new Size(110, 25) };
                // command is declared inside the loop, so each button's handler captures its own
                // command.
                button.Click += (s, e) => Launch(command, forms);
                main.Controls.Add(button);
            }
            main.FormClosed += (s, e) => { foreach (HPForm form in forms) if (form != null && !form.IsDisposed) form.Close(); };
            if (open != null)
                main.Shown += (s, e) => main.BeginInvoke(new MethodInvoker(() => { foreach (string c in open.Split(',')) Launch(c, forms); }));
            if (close > 0)
            {
                // Seconds become milliseconds: /close:5 gives 5000. The timer stops itself, so
                // Exit runs once.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = close * 1000 };
                timer.Tick += (s, e) => { timer.Stop(); Console.WriteLine("Closing after " + close + " s."); Application.Exit(); };
                timer.Start();
            }
            Application.Run(main);
            // The business layer is stopped once the message loop ends, by either window closing
            // or the timer.
            ApplicationManager.Instance.Stop();
            return 0;
        }

        private static void Launch(string command, Queue<HPForm> forms)
        {
            Console.WriteLine("Opening " + command);
            HPForm form = Utility.DoQualcommDiagnosticLaunch(command, true, CarrierEnum.Sprint);
            if (form != null)
                forms.Enqueue(form);
        }
    }
}
