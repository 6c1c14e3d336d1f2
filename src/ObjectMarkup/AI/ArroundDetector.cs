/*
 * Runs a separate detector program as an object detector that takes one request at a time. Run
 * starts it through PythonBridge with the current settings, and isReady turns true when the bridge
 * reports startup. Detect clears isReady, fires the start event and sends a frame path and
 * rectangle. Each reply, good or failed, refills Detects, restores isReady and fires the done
 * event.
 */
using Emgu.CV.Structure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static ObjectMarkup.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace ObjectMarkup.AI
{
    public class ArroundDetector
    {
        /// <summary>
        /// The executable sits under AI\ArroundDetector in the application's base folder; trailing
        /// slashes are trimmed from the base first, so the joined path has one separator.
        /// </summary>
        public static string pyExe = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + "\\AI\\ArroundDetector\\ArroundDetector.exe";
        /// <summary>
        /// Left empty, this adds only a leading space before the settings in the command line that
        /// PythonBridge builds.
        /// </summary>
        public static string pyScript = "";
        /// <summary>
        /// Settings are joined with single spaces in this fixed order, using invariant culture so
        /// decimals always print with a dot whatever the system locale is. It is built anew at each
        /// Run, so the detector starts with the settings of that moment.
        /// </summary>
        public static string pyArgv => Settings.ArroundDetector.pos_loc_finder_search_region_h_coeff.ToString(CultureInfo.InvariantCulture) + " " +
        Settings.ArroundDetector.pos_loc_finder_search_region_w_coeff.ToString(CultureInfo.InvariantCulture) + " " +
        Settings.ArroundDetector.pos_loc_finder_sw_step_x_fraction.ToString(CultureInfo.InvariantCulture) + " " +
        Settings.ArroundDetector.pos_loc_finder_sw_step_y_fraction.ToString(CultureInfo.InvariantCulture) + " " +
        Settings.ArroundDetector.pos_loc_finder_iou_thresh.ToString(CultureInfo.InvariantCulture) + " " +
        Settings.ArroundDetector.det_similarity_thresh.ToString(CultureInfo.InvariantCulture) + " " +
        "\"" + Settings.ArroundDetector.net_path + "\" ";
        /// <summary>
        /// Label given to the latest Detect call, kept so done-event handlers know which label
        /// Detects belongs to.
        /// </summary>
        public string DetectsLabel;
        private bool isLoggerOn = false;
        /// <summary>
        /// True only while the helper is started and no request is in flight; Detect clears it and
        /// every reply path sets it back.
        /// </summary>
        public bool isReady = false;
        public List<Rectangle> Detects = new List<Rectangle>();
        public event PythonBridge.PyBridgeEvent onDetectorReadyEvent;
        public event PythonBridge.PyBridgeEvent onDetectorWorkStartEvent;
        public event PythonBridge.PyBridgeEvent onDetectorWorkDoneEvent;
        public event PythonBridge.PyBridgeEvent onStopEvent;
        private PythonBridge pythonBridge = null;
        private void onStartingDone()
        {
            isReady = true;
            onDetectorReadyEvent?.Invoke();
        }
        /// <summary>
        /// Runs from the bridge's reply handler, so the done event is raised from the process read
        /// and not from the thread that called Detect.
        /// </summary>
        private void onResultReady(bool isSuccessful)
        {
            // Emptied first, so Detects only ever holds boxes from the latest reply.
            Detects.Clear();
            if (!isSuccessful)
            {
                isReady = true;
                onDetectorWorkDoneEvent?.Invoke();
            }
            else
            {
                string resOut = pythonBridge.GetResult();
                try
                {
                    dynamic response = JsonConvert.DeserializeObject(resOut);

                    if (response == null)
                    {
                        return;
                    }

                    // The reply must be a JSON object whose Detect property lists boxes as x, y,
                    // width, height; for example [10, 20, 30, 40] becomes a 30 by 40 rectangle at
                    // (10, 20). Any other shape throws and lands in the catch.
                    foreach (var detect in response.Detect)
                    {
                        Detects.Add(new Rectangle((int)detect[0], (int)detect[1], (int)detect[2], (int)detect[3]));
                    }
                }
                catch (Exception ex)
                {
                    if (this.isLoggerOn)
                    {
                        Console.WriteLine($"Arround Detector Exceprion:" + ex.Message);
                    }
                    Detects.Clear();
                }
                finally
                {
                    // A null reply, like one that fails to parse, ends the request with no
                    // detections, and the detector takes the next one.
                    isReady = true;
                    onDetectorWorkDoneEvent?.Invoke();
                }
            }
        }

        /// <summary>
        /// isReady stays false until the helper prints its startup line, so Detect calls made
        /// before then are ignored.
        /// </summary>
        public void Run(bool pyBridgeLogger = false)
        {
            this.isLoggerOn = pyBridgeLogger;
            pythonBridge = new PythonBridge(pyExe, pyScript, pyArgv, pyBridgeLogger);
            pythonBridge.OnStartingDoneEvent += new PythonBridge.PyBridgeEvent(onStartingDone);
            pythonBridge.OnResultReadyEvent += new PythonBridge.PyBridgeResultEvent(onResultReady);
        }

        /// <summary>
        /// Closes the bridge that Run created; Detect is ignored afterward until Run is called
        /// again.
        /// </summary>
        public void Stop()
        {
            pythonBridge.CloseBridge();
            pythonBridge = null;
            isReady = false;
            onStopEvent?.Invoke();
        }

        public void Detect(string framePath, string label, Rectangle rect)
        {
            // Drops the request without notice when stopped or busy, so at most one request is
            // outstanding.
            if (pythonBridge == null || isReady == false) { return; }

            isReady = false;
            DetectsLabel= label;
            // Sent as one compact JSON line, because the bridge writes each command as a single
            // stdin line.
            string scriptArgv = JObject.FromObject(new
            {
                framePath = framePath,
                rect = rect
            }).ToString(Formatting.None);
            onDetectorWorkStartEvent?.Invoke();
            pythonBridge.ExecuteScriptCommand(scriptArgv);
        }
    }
}
