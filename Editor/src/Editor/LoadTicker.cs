/*
 * Shows a small marquee dialog only for loads that last longer than a second. StartLoading labels
 * the dialog and queues TimeOut on the thread pool. After a one-second sleep, TimeOut runs the
 * form with its own message loop on that pool thread if the load is still flagged. EndLoad clears
 * the flag and, once the Shown handler has marked the form open, closes it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace Editor.Editor
{
    public partial class LoadTicker : Form
    {
        private bool stillLoading;
        public bool StillLoading { get { return stillLoading; } set { stillLoading = value; } }

        private bool open;

        public string Asset { get { return label1.Text; } set { label1.Text = value; } }

        public LoadTicker()
        {
            InitializeComponent();
            Shown += new EventHandler(LoadTicker_Shown);
            FormClosed += new FormClosedEventHandler(LoadTicker_FormClosed);
        }

        void LoadTicker_FormClosed(object sender, FormClosedEventArgs e)
        {
            open = false;
        }

        void LoadTicker_Shown(object sender, EventArgs e)
        {
            open = true;
            // A load that ended while the dialog was on its way has nobody left to close it.
            if (!stillLoading)
                Close();
        }

        public void StartLoading(string asset)
        {
            Asset = asset;
            stillLoading = true;
            ThreadPool.QueueUserWorkItem(new WaitCallback(TimeOut), this);
        }

        public void TimeOut(object o)
        {
            LoadTicker ticker = o as LoadTicker;

            Thread.Sleep(1000);
            if (stillLoading == false) return;
            Application.EnableVisualStyles();
            Application.Run(ticker);
        }

        public void EndLoad()
        {
            stillLoading = false;
            // Close must run on the thread that owns the form's message loop, so it is marshalled
            // there with Invoke.
            if (open == true)
                this.Invoke(new MethodInvoker(Close));
        }

    }
}
