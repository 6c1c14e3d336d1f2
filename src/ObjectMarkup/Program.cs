using System;
using System.Windows.Forms;
using System.IO;


namespace ObjectMarkup
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Created outside the try so the catch can still reach it to save the markup after Run
            // throws.
            var f = new MarkedMarkup.MainForm();

            // Fatal error catcher

            try
            {
                Application.Run(f);
            }
            catch (Exception er)
            {
                MessageBox.Show("Fatal Error, Please Save markup", "Fatal Error");
                // A relative path, so the log goes to the current working directory and replaces
                // any earlier one. The backup is saved even when the log can't be written.
                try
                {
                    StreamWriter last_error = new StreamWriter("Last_error.txt");
                    last_error.WriteLine(er.Message);
                    last_error.WriteLine(er.StackTrace);
                    last_error.Close();
                }
                finally
                {
                    f.FatalSaveInSingleFile();
                }
            }

        }

    }
}
