/*
 * Runs an external program, hidden or with a window, waits for it to exit and returns whether it
 * succeeded. When an expected output file is named, that file is deleted first, and if it is
 * missing afterwards the run counts as failed. Failures appear in an error message box and make
 * the method return false.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

/// <summary>
///     if file doesn't equal to null than validity check of exe's completion is made
/// </summary>
/// 
public class CallExe
{
    public static bool run(string exeName, string args, bool CreateWindowFlag, String outExeFile = null)
    {
        if (outExeFile != null)
        {
            // Deleting the file first means a file left by an earlier run cannot pass the
            // existence check below.
            File.Delete(outExeFile);
        }

        ProcessStartInfo startInfo = new ProcessStartInfo();

        startInfo.CreateNoWindow = !CreateWindowFlag;
        startInfo.UseShellExecute = false;
        startInfo.FileName = exeName;
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        startInfo.Arguments = args;
        try
        {
            // A start failure such as a missing program throws Win32Exception, which is a
            // SystemException, so it reaches the same message box.
            using (Process exeProcess = Process.Start(startInfo))
            {
                exeProcess.WaitForExit();
            }

            if (outExeFile != null && !File.Exists(outExeFile))
            {
                throw new SystemException("Error! The running exe fail.");
            }

            return true;
        }
        catch (SystemException se)
        {
            MessageBox.Show(se.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            return false;
        }
    }
}
