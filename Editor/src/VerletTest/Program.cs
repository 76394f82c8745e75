/*
 * Entry point that enables visual styles, creates Form1 and runs the Windows Forms message loop on
 * it on the STA thread until the form closes.
 */
using System;


using Editor;
using PhysicsEditor;

namespace VerletTest
{
    static class Program
    {
        static Form1 form;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();

            form = new Form1();
            StartForm();
        }

        private static void StartForm()
        {
            System.Windows.Forms.Application.Run(form);
            
        }
    }
}
