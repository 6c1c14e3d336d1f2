/*
 * Runs a child process with redirected standard input, output and error and talks to it line by
 * line. Until the child prints exactly "Start Successful" on stdout, its lines are only logged.
 * That line swaps in the working handlers, marks the process ready and raises OnStartingDoneEvent.
 * After that, each command is one line on stdin and each non-null stdout line is reported as a
 * success. The end of stderr is reported as a failure. lastResult and lastError are shared by
 * these handlers and are reset by every command and by CloseBridge.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ObjectMarkup.AI
{
    public class PythonBridge
    {
        public string pythonExecutor;
        private Process pyProcess;
        private StreamWriter pyInput;
        private string lastResult = null;
        private string lastError = null;
        private bool isResultReady = false;
        private bool isProcessReady = false;
        private bool isLogOn;

        /// <summary>
        /// Starts the child at once, so a failure to start surfaces as an exception from this
        /// constructor.
        /// </summary>
        public PythonBridge(string pyExecutor, string pyScriptFile, string pyArgv = "", bool logger = false)
        {
            pythonExecutor = pyExecutor;
            isLogOn = logger;
            InitPythonScript(pyScriptFile, pyArgv);
        }

        public delegate void PyBridgeEvent();
        public event PyBridgeEvent OnStartingDoneEvent;
        public delegate void PyBridgeResultEvent(bool isSuccessful);
        public event PyBridgeResultEvent OnResultReadyEvent;


        private void InitPythonScript(string filePythonScript, string scriptArgv)
        {
            if (isLogOn)
            {
                Console.WriteLine("PythonBridge: Start -> " + pythonExecutor + " " + filePythonScript + " " + scriptArgv);
            }
            try
            {
                pyProcess = new Process();
                // UseShellExecute must be false for the streams to be redirected; the script file
                // and the settings travel together as one argument string.
                pyProcess.StartInfo = new ProcessStartInfo(pythonExecutor)
                {
                    Arguments = filePythonScript + " " + scriptArgv,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                };
                pyProcess.Start();
                this.pyInput = pyProcess.StandardInput;
                // Handlers are attached before the asynchronous reads begin, so the first lines
                // the child prints reach the startup handlers.
                pyProcess.OutputDataReceived += PyProcess_StartingDataReceived;
                pyProcess.ErrorDataReceived += PyProcess_StartingErrorDataReceived;
                pyProcess.BeginOutputReadLine();
                pyProcess.BeginErrorReadLine();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Python Bridge Exception");
                // Rethrows after showing the message, so the caller gets no bridge object rather
                // than one without a running child.
                throw new Exception("Python Bridge " + ex.Message + " " + ex.StackTrace);
            }
        }

        private void PyProcess_StartingErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (isLogOn)
            {
                Console.WriteLine("PythonBridge: Starting Script error -> " + e.Data);
            }
        }

        /// <summary>
        /// The last stdout line; it is null before any reply, after a new command is sent, or after
        /// CloseBridge.
        /// </summary>
        public string GetResult()
        {
            return this.lastResult;
        }

        /// <summary>
        /// Every stderr line of the current request, each ended by a newline, or null when none
        /// arrived.
        /// </summary>
        public string GetError()
        {
            return this.lastError;
        }

        public void CloseBridge()
        {
            this.isResultReady = false;
            this.isProcessReady = false;
            this.lastError = null;
            this.lastResult = null;
            // The helper stops at the end of its input; Close then releases the handles held by
            // this Process object without waiting for the child to exit.
            this.pyInput.Close();
            this.pyProcess.Close();
        }

        public bool GetProcessReady()
        {
            return this.isProcessReady;
        }

        public void ExecuteScriptCommand(string scriptCommand)
        {
            try
            {
                if (isLogOn)
                {
                    Console.WriteLine("PythonBridge: Input -> " + scriptCommand);
                }
                // Before the startup line arrives, the command is dropped and no result event is
                // raised for it.
                if (!this.isProcessReady)
                {
                    return;
                }
                // Old output is cleared first, so the values read after the next result event
                // belong to this command only.
                this.isResultReady = false;
                this.lastError = null;
                this.lastResult = null;
                pyInput.WriteLine(scriptCommand);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Python Bridge Exception");
                // The command never reached the child, so the request ends as failed.
                OnResultReadyEvent?.Invoke(false);
            }
        }

        private void PyProcess_StartingDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (isLogOn)
            {
                Console.WriteLine("PythonBridge: Starting -> " + e.Data);
            }
            // Only an exact match counts; any other line, including the null that marks the end of
            // stdout, leaves the bridge not ready.
            if (e.Data != null && e.Data == "Start Successful")
            {
                // With the startup handlers removed, later stdout lines are treated as replies
                // instead of being checked for the startup text.
                this.pyProcess.OutputDataReceived -= this.PyProcess_StartingDataReceived;
                this.pyProcess.ErrorDataReceived -= this.PyProcess_StartingErrorDataReceived;
                this.pyProcess.OutputDataReceived += PyProcess_OutputDataReceived;
                this.pyProcess.ErrorDataReceived += PyProcess_ErrorDataReceived;
                isProcessReady = true;
                OnStartingDoneEvent?.Invoke();
            }
        }

        private void PyProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (isLogOn)
            {
                Console.WriteLine("PythonBridge: Script error -> " + e.Data);
            }

            if (e.Data != null)
            {
                // A stderr line, such as a warning, is kept; the reply still comes on stdout.
                this.lastError += e.Data + "\n";
            }
            else if (isProcessReady)
            {
                // stderr ends when the child does, so the request in flight has failed.
                isResultReady = true;
                OnResultReadyEvent?.Invoke(false);
            }
        }

        private void PyProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Each line is one whole reply, so the child must write its answer on a single line;
            // the null at the end of stdout raises nothing here.
            if (e.Data != null)
            {
                this.lastResult = e.Data;
                isResultReady = true;
                OnResultReadyEvent?.Invoke(true);
            }
            if (isLogOn)
            {
                Console.WriteLine("PythonBridge: Script out -> " + e.Data);
            }
        }
    }
}
