/*
 * Handles the main form's menu commands for loading markup and image folders, running a helper
 * executable for face detection, tracking and frame extraction, starting and stopping two
 * background detectors, and switching the markup type. Each batch command follows one pattern: it
 * writes its inputs to files under PathTempFilesDirectory, runs the executable through CallExe.run
 * with the output file it expects, and only when that call returns true reloads
 * markedObjectsMainControl from the output and refreshes labelsOccurenceDisplayControl. ImagePaths
 * is the frame list all these steps read, and LoadAllImagesFromFolder is what replaces it. The
 * detector items switch between Run and Stop, and their event handlers update the UI through
 * Invoke. The four markup-type handlers set the menu check marks and call changeMarkupType, and
 * loadMarkupFile reuses them to match the mode to a loaded file.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;

using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

using Microsoft.WindowsAPICodePack.Dialogs;

using ObjectMarkup;
using ObjectMarkup.AI;
using static ObjectMarkup.Settings;


namespace MarkedMarkup
{
	public partial class MainForm : Form
    {

        /// <summary>
        /// Reads the markup file against the current ImagePaths, passing clearFirst through, then
        /// refreshes the occurrence view and path label. The markup mode is then chosen from the
        /// type of the first object in the first frame only. If that frame is empty, the mode is
        /// left unchanged even when later frames have objects.
        /// </summary>
        private void loadMarkupFile(string filePath, bool clearFirst = true)
        {
            markedObjectsMainControl.readFromSingleFiles(ImagePaths, filePath, clearFirst);
            labelsOccurenceDisplayControl.loadFromFrameRectangles(framesMarkedObjects.framesObjectsArray, true);
            MakrupPathLabel.Text = "Markup: " + filePath;
            // Both conditions must hold before First().First() is called: there is at least one
            // frame, and frame 0 holds at least one object. Otherwise the mode switch is skipped.
            if ((framesMarkedObjects.allFramesObjects.Count() > 0) && framesMarkedObjects.allFramesObjects[0].Count > 0)
            {
                if (framesMarkedObjects.allFramesObjects.First().First().Value.GetObjectType() == MarkedObjectsMainControl.MarkupType.Polygon)
                {
                    // Calling the click handler with null arguments reuses its menu and mode
                    // updates. The handler never reads sender or e.
                    PolyginToolStripMenuItem_Click(null, null);
                    OpenFileDialog dlg = new OpenFileDialog
                    {
                        Title = "Load Color Scheme File",
                        Filter = "Polygon Color Scheme files (*.pcs)|*.pcs"
                    };
                    DialogResult result = dlg.ShowDialog();
                    // Cancelling here leaves the markup loaded and polygon mode selected; only the
                    // color scheme is not loaded.
                    if (result != DialogResult.OK)
                    {
                        return;
                    }
                    ObjectMarkup.Settings.PolygonColorScheme.loadScheme(dlg.FileName);
                }
                else
                {
                    // A first object of Face type matches none of these branches, so the current
                    // mode stays as it was.
                    if (framesMarkedObjects.allFramesObjects.First().First().Value.GetObjectType() == MarkedObjectsMainControl.MarkupType.Rectangle)
                    {
                        RectangleToolStripMenuItem_Click(null, null);
                    }
                    else
                    {
                        if (framesMarkedObjects.allFramesObjects.First().First().Value.GetObjectType() == MarkedObjectsMainControl.MarkupType.Oval)
                        {
                            OvalToolStripMenuItem_Click(null, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancelling the dialog does nothing. On OK the file is loaded with clearFirst set to
        /// true.
        /// </summary>
        private void loadMarkupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "TXT files (*.txt)|*.txt";

            DialogResult result = fileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                loadMarkupFile(fileDialog.FileName, true);
            }
        }

        /// <summary>
        /// Acts only in Rectangle mode. In any other mode the check mark is left alone and only the
        /// info panel is refreshed. activateHideMode is called on every toggle, whether the item
        /// becomes checked or unchecked.
        /// </summary>
        public void HideMarkupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (markedObjectsMainControl.GetMarkupType() == MarkedObjectsMainControl.MarkupType.Rectangle)
            {
                hideMarkupToolStripMenuItem.Checked = !hideMarkupToolStripMenuItem.Checked; // Toggle
                markedObjectsMainControl.markedRectangleControl.activateHideMode();
                markedObjectsMainControl.Invalidate();
            }
            UpdateInfoPanel();
        }


        /// <summary>
        /// Flips the check mark, then refreshes the info panel and repaints the main control so the
        /// new setting is drawn.
        /// </summary>
        private void ShowOnlyActiveLabelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showOnlyActiveLabelToolStripMenuItem.Checked = !showOnlyActiveLabelToolStripMenuItem.Checked;
            UpdateInfoPanel();
            markedObjectsMainControl.Invalidate();
        }


        /// <summary>
        /// Only flips the check mark and refreshes the info panel; nothing else in this handler
        /// depends on the flag.
        /// </summary>
        private void ToolStripSkiUnmarkedFrames_click(object sender, EventArgs e)
        {
            toolStripSkipUnmarkedFrames.Checked = !toolStripSkipUnmarkedFrames.Checked;
            UpdateInfoPanel();
        }

        /// <summary>
        /// The toggle works only in Polygon mode, the only mode whose handler makes this item
        /// visible.
        /// </summary>
        private void useMagnetBoundsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (markedObjectsMainControl.GetMarkupType() == MarkedObjectsMainControl.MarkupType.Polygon)
            {
                useMagnetBoundsToolStripMenuItem.Checked = !useMagnetBoundsToolStripMenuItem.Checked; // Toggle
                UpdateInfoPanel();
            }
        }

        /// <summary>
        /// Saves the current on-screen markup to rects.txt and runs tracking on it. The image
        /// directory passed is the one holding ImagePaths[0]. Tracking results replace the markup
        /// only when the run succeeds.
        /// </summary>
        private void TrackObjectsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                markedObjectsMainControl.writeMarkedMarkupToFile(ImagePaths, PathTempFilesDirectory + "//rects.txt", false);
                string args = "-track_objects -rects \"" + PathTempFilesDirectory + "\\rects.txt\" -im_dir \"" + Path.GetDirectoryName(ImagePaths[0]) + "\" -out_file \"" + PathTempFilesDirectory + "\\track_objects.txt\"";
                // CallExe.run is given the expected output path. On false the current markup is
                // left untouched and nothing is reported here.
                if (CallExe.run("BrarovelFacelogoCppExe.exe", args, true, PathTempFilesDirectory + "\\track_objects.txt"))
                {
                    markedObjectsMainControl.readFromSingleFiles(ImagePaths, PathTempFilesDirectory + "\\track_objects.txt", true);
                    labelsOccurenceDisplayControl.loadFromFrameRectangles(framesRectanglesArray, true);
                }
            }
            catch (SystemException error)
            {
                MessageBox.Show(error.Message, "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes every image path, one per line, to frame_names.txt and runs the OpenCV face
        /// detection command. On success the detections replace the current markup.
        /// </summary>
        private void RunFaceDetectorOpenCVMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(PathTempFilesDirectory + "\\frame_names.txt"))
                {
                    // The check runs inside the using block, so frame_names.txt has already been
                    // created or truncated when the exception is thrown for an empty collection.
                    if (ImagePaths == null || ImagePaths.Count() < 1)
                        throw new SystemException("Video or image collection wasn't loaded.");
                    foreach (var framesRectangle in ImagePaths)
                    {
                        sw.WriteLine(framesRectangle);

                    }
                }
                if (CallExe.run("BrarovelFacelogoCppExe.exe", "-detect_faces_opencv -frame_names \"" + PathTempFilesDirectory + "\\frame_names.txt\" -out_file \"" + PathTempFilesDirectory + "\\detect_faces.txt\"", true, PathTempFilesDirectory + "\\detect_faces.txt"))
                {
                    markedObjectsMainControl.readFromSingleFiles(ImagePaths, PathTempFilesDirectory + "\\detect_faces.txt", true);
                    labelsOccurenceDisplayControl.loadFromFrameRectangles(framesMarkedObjects.framesObjectsArray, true);
                }
            }
            catch (SystemException error)
            {
                MessageBox.Show(error.Message, "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Works like the OpenCV variant, except that some paths are left out of the frame list and
        /// useRectification chooses the command. The sender and e parameters are not read.
        /// </summary>
        private void RunFaceDetectorObvirix(object sender, EventArgs e, bool useRectification)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(PathTempFilesDirectory + "\\frame_names.txt"))
                 {
                    if (ImagePaths == null || ImagePaths.Count() < 1)
                        throw new SystemException("Video or image collection wasn't loaded.");
                    foreach (var imagePath in ImagePaths)
                    {
                        // Paths containing this fixed substring are left out of the list given to
                        // the executable. The results are still read back against the full
                        // ImagePaths.
                        if (imagePath.Contains("копия"))
                            continue;
                        sw.WriteLine(imagePath);
                    }
                }
                string args;
                // With true the command is -detect_faces_and_adjust_pwn, and with false it is
                // -detect_faces_pwn. Both write detect_faces.txt, so a later run overwrites an
                // earlier one.
                if (useRectification)
                {
                    args = "-detect_faces_and_adjust_pwn -frame_names \"" + PathTempFilesDirectory + "\\frame_names.txt\"" + " -out_file \"" + PathTempFilesDirectory + "\\detect_faces.txt\"";
                }
                else {
                     args = "-detect_faces_pwn -frame_names \"" + PathTempFilesDirectory + "\\frame_names.txt\"" + " -out_file \"" + PathTempFilesDirectory + "\\detect_faces.txt\"";
                }

                if (CallExe.run("BrarovelFacelogoCppExe.exe", args, true, PathTempFilesDirectory + "\\detect_faces.txt"))
                {
                    markedObjectsMainControl.readFromSingleFiles(ImagePaths, PathTempFilesDirectory + "\\detect_faces.txt", true);
                    labelsOccurenceDisplayControl.loadFromFrameRectangles(framesRectanglesArray, true);
                }
            }
            catch (SystemException error)
            {
                MessageBox.Show(error.Message, "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }

        }
        /// <summary>
        /// Plain detection, without rectification.
        /// </summary>
        private void RunFaceDetectorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunFaceDetectorObvirix(sender,e,false);
        }

        /// <summary>
        /// Chains detection and tracking in one command. Unlike RunFaceDetectorObvirix, the frame
        /// list here includes every image path. If detection fails, the method returns without
        /// tracking and without a message.
        /// </summary>
        private void FindFaceAppearancesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(PathTempFilesDirectory + "\\frame_names.txt"))
                {
                    if (ImagePaths == null || ImagePaths.Count() < 1)
                        throw new SystemException("Video or image collection wasn't loaded.");
                    foreach (var framesRectangle in ImagePaths)
                    {
                        sw.WriteLine(framesRectangle);
                    }
                }
                // Tracking runs only on the faces that this detection wrote.
                if (!CallExe.run("BrarovelFacelogoCppExe.exe", "-detect_faces_pwn -frame_names \"" + PathTempFilesDirectory + "\\frame_names.txt\"" + " -out_file \"" + PathTempFilesDirectory + "\\detect_faces.txt\"", true, PathTempFilesDirectory + "\\detect_faces.txt")) return;
                // detect_faces.txt is passed as -rects. The markup on screen is therefore not
                // used, unlike in TrackObjectsToolStripMenuItem_Click.
                string args = "-track_objects -rects \"" + PathTempFilesDirectory + "\\detect_faces.txt\" -im_dir \"" + Path.GetDirectoryName(ImagePaths[0]) + "\" -out_file \"" + PathTempFilesDirectory + "\\track_objects.txt\"";
                if (CallExe.run("BrarovelFacelogoCppExe.exe", args, true, PathTempFilesDirectory + "\\track_objects.txt"))
                {
                    markedObjectsMainControl.readFromSingleFiles(ImagePaths, PathTempFilesDirectory + "\\track_objects.txt", true);
                    labelsOccurenceDisplayControl.loadFromFrameRectangles(framesRectanglesArray, true);
                }
            }
            catch (SystemException error)
            {
                MessageBox.Show(error.Message, "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Collects image files from the folder and all of its subfolders, then rebuilds the
        /// collection state in order. ImagePaths is set first because readFromMultipleFiles takes
        /// it as input. The occurrence view is filled from the freshly read markup, and the view
        /// then jumps to frame 0.
        /// </summary>
        private void LoadAllImagesFromFolder(string folderPath)
        {
            // Set before the image check, so it changes even when the folder has no images and the
            // rest of the state is kept.
            ImageHeadfodler = folderPath;
            // No sorting is done, so frame order is whatever Directory.GetFiles returns.
            string[] allPaths = Directory.GetFiles(folderPath, "*", SearchOption.AllDirectories);
            List<string> imgPaths = new List<string>();
            foreach (var framePath in allPaths)
            {
                // The extension test ignores case, so "a.JPG" is accepted. Extensions such as
                // ".jpeg" or ".tif" are not.
                if (Path.GetExtension(framePath).ToLower() == ".png" || Path.GetExtension(framePath).ToLower() == ".jpg" || Path.GetExtension(framePath).ToLower() == ".bmp")
                    imgPaths.Add(framePath);
            }
            // With no images nothing is reloaded: the previous collection, frames and markup stay.
            if (imgPaths.Count == 0)
            { MessageBox.Show("Images not found."); return; }
            ImagePaths = imgPaths.ToArray();

            loadImageCollectionParameters();

            markedObjectsMainControl.readFromMultipleFiles(ImagePaths);

            labelsOccurenceDisplayControl.loadFromFrameRectangles(framesMarkedObjects.framesObjectsArray, true);
            goToFrame(0);
        }

        private void LoadAllImagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A read-only, single-selection folder picker. Cancelling it changes nothing.
            CommonOpenFileDialog dialog = new CommonOpenFileDialog()
            {
                EnsureReadOnly = true,
                IsFolderPicker = true,
                AllowNonFileSystemItems = false,
                Multiselect = false,
                Title = "Select folder with images"
            };
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                LoadAllImagesFromFolder(dialog.FileName);
            }
        }

        /// <summary>
        /// Same detection run, but with the rectifying command.
        /// </summary>
        private void RunFaceDetectorWithRectificationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunFaceDetectorObvirix(sender, e, true);
        }

        /// <summary>
        /// Asks the executable to save frames of the video into outFolderName over the given frame
        /// range. This method does not reload anything; it only throws a SystemException when
        /// CallExe.run returns false, so the caller decides how to react.
        /// </summary>
        private void ImagesFromAVI(string aviFileName, string outFolderName, float aspectRatio, Tuple<int, int> framesRange)
        {
            // InvariantCulture keeps the decimal point a '.', so 1.5f is sent as "1.5" even under
            // locales that write "1,5". framesRange.Item1 and Item2 go out as -frame_begin and
            // -frame_end.
            string args = "-save_frames -avi \"" + aviFileName + "\"" + " -aspect_ratio " + Convert.ToString(aspectRatio, System.Globalization.CultureInfo.InvariantCulture) + " -frame_begin " + Convert.ToString(framesRange.Item1) + " -frame_end " + Convert.ToString(framesRange.Item2) + " -out_dir \"" + outFolderName + "\"" + " -out_file \"" + PathTempFilesDirectory + "\\frame_file_names.txt\"";


            if (!CallExe.run("BrarovelFacelogoCppExe.exe", args, true, PathTempFilesDirectory + "\\frame_file_names.txt"))
            {
                throw new SystemException("Unable to save images of avi on hard disk\n");
            }
        }

        /// <summary>
        /// StdCall must match the export, whose name "_saveFramesOfVideo@8" carries the 32-bit
        /// stdcall decoration for 8 bytes of arguments, that is, the two string pointers.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void start_extern_api(StringBuilder aviFileName, StringBuilder outFolderName);

        /// <summary>
        /// Extracts video frames by calling a native DLL directly instead of the executable. The
        /// DLL is loaded once and its handle is kept in dllHandle for later calls, while the
        /// function address is looked up again on every call.
        /// </summary>
        private void ImagesFromAVI2(string aviFileName, string outFolderName)
        {

            if (dllHandle == IntPtr.Zero)
            {
                dllHandle = LoadLibrary("SaveFramesOpenCV.dll");
                if (dllHandle == IntPtr.Zero)
                    throw new Win32Exception();
            }
            IntPtr saveFramesOfVideoPtr = GetProcAddress(dllHandle, "_saveFramesOfVideo@8");
            if (saveFramesOfVideoPtr == IntPtr.Zero)
                throw new Win32Exception();
            start_extern_api saveFramesOfVideo = (start_extern_api)Marshal.GetDelegateForFunctionPointer(saveFramesOfVideoPtr, typeof(start_extern_api));
            // Each StringBuilder starts with the string's text and a capacity equal to its length.
            saveFramesOfVideo(new StringBuilder(aviFileName, aviFileName.Length), new StringBuilder(outFolderName, outFolderName.Length));
        }

        /// <summary>
        /// The item's Checked state means the detector is ready. It is set only in
        /// OnArroundDetecorReady, so clicks before that take the start branch and clicks after it
        /// take the Stop branch. The item stays disabled while loading, which prevents a second
        /// start until the ready or done handlers enable it again.
        /// </summary>
        private void RunArroundDetectorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!runArroundDetectorToolStripMenuItem.Checked)
            {
                try
                {
                    // The handlers are attached after Run. A ready event raised before they are
                    // attached would be missed. Those of an earlier Run are taken off first, so
                    // after a restart each fires once.
                    ArroundDetector.Run(true);
                    ArroundDetector.onDetectorReadyEvent -= OnArroundDetecorReady;
                    ArroundDetector.onDetectorWorkStartEvent -= OnArroundDetectorWorking;
                    ArroundDetector.onDetectorWorkDoneEvent -= OnArroundDetectorWorkingEnd;
                    ArroundDetector.onDetectorReadyEvent += OnArroundDetecorReady;
                    ArroundDetector.onDetectorWorkStartEvent += OnArroundDetectorWorking;
                    ArroundDetector.onDetectorWorkDoneEvent += OnArroundDetectorWorkingEnd;
                    runArroundDetectorToolStripMenuItem.Enabled = false;
                    toolStripStatusAroundDetectorLabel.Visible = true;
                    runArroundDetectorToolStripMenuItem.BackColor = Color.LightCoral;
                    toolStripStatusAroundDetectorLabel.ForeColor = Color.LightCoral;
                    toolStripStatusAroundDetectorLabel.Text = "Arround Detector Loading...";
                    // The balloon tip shows only for a visible NotifyIcon, hence Visible = true.
                    // 1000 is the tip timeout in milliseconds.
                    NotifyIcon regionNotifyIcon = new NotifyIcon
                    {
                        Visible = true,
                        Icon = SystemIcons.Information,
                        BalloonTipText = "Arround Detector Loading..."
                    };

                    // Call the ShowBalloonTip method.
                    regionNotifyIcon.ShowBalloonTip(1000);
                }
                catch
                {
                    ArroundDetector = new ObjectMarkup.AI.ArroundDetector();
                    runArroundDetectorToolStripMenuItem.Enabled = true;
                    toolStripStatusAroundDetectorLabel.Text = "Error On Load";
                    runArroundDetectorToolStripMenuItem.BackColor = SystemColors.Control;
                }
            }
            else
            {
                // Undoes what the ready handler set: it unchecks the item, hides the status,
                // resets the color and swaps "Stop" back to "Run" in the item text. For example,
                // "Stop Arround Detector" becomes "Run Arround Detector". If the text has no
                // "Stop", it is left as is.
                ArroundDetector.Stop();
                runArroundDetectorToolStripMenuItem.Checked = false;
                toolStripStatusAroundDetectorLabel.Visible = false;
                runArroundDetectorToolStripMenuItem.BackColor = SystemColors.Control;
                runArroundDetectorToolStripMenuItem.Text = runArroundDetectorToolStripMenuItem.Text.Replace("Stop", "Run");
            }
        }

        /// <summary>
        /// Invoke runs the update on the form's UI thread and blocks the raising thread until it
        /// finishes. It re-enables the item after a work cycle.
        /// </summary>
        public void OnArroundDetectorWorkingEnd()
        {
            this.Invoke(new Action(() => {
                toolStripStatusAroundDetectorLabel.ForeColor = Color.LightGreen;
                runArroundDetectorToolStripMenuItem.BackColor = Color.LightGreen;
                toolStripStatusAroundDetectorLabel.Text = "Arround Detector Ready";
                runArroundDetectorToolStripMenuItem.Enabled = true;
            }));
        }
        /// <summary>
        /// Turns the status yellow while the detector works. The item is not disabled, so Stop can
        /// still be clicked.
        /// </summary>
        public void OnArroundDetectorWorking()
        {
            this.Invoke(new Action(() => {
                toolStripStatusAroundDetectorLabel.ForeColor = Color.Yellow;
                runArroundDetectorToolStripMenuItem.BackColor = Color.Yellow;
                toolStripStatusAroundDetectorLabel.Text = "Arround Detector Working...";
            }));
        }


        /// <summary>
        /// Setting Checked to true is what sends the next click of the item to the Stop branch.
        /// Replacing "Run" with "Stop" in the item text mirrors that change.
        /// </summary>
        public void OnArroundDetecorReady()
        {
            this.Invoke(new Action(() => { 
                runArroundDetectorToolStripMenuItem.BackColor = Color.LightGreen;
                toolStripStatusAroundDetectorLabel.ForeColor = Color.LightGreen; 
                runArroundDetectorToolStripMenuItem.Enabled = true; 
                runArroundDetectorToolStripMenuItem.Checked = true;
                toolStripStatusAroundDetectorLabel.Text = "Detector Ready";
                runArroundDetectorToolStripMenuItem.Text = runArroundDetectorToolStripMenuItem.Text.Replace("Run", "Stop");
                NotifyIcon regionNotifyIcon = new NotifyIcon
                {
                    Visible = true,
                    Icon = SystemIcons.Information,
                    BalloonTipText = "Arround Detector Ready"
                };

                // Call the ShowBalloonTip method.
                regionNotifyIcon.ShowBalloonTip(1000);
            }));
        }

        /// <summary>
        /// Hides the around-detector status label on the UI thread.
        /// </summary>
        public void OnArroundDetecorStop()
        {
            this.Invoke(new Action(() => { 
                toolStripStatusAroundDetectorLabel.Visible = false; 
            }));
        }

        /// <summary>
        /// Same start and stop flow as the around detector, with its own detector instance, menu
        /// item and status label.
        /// </summary>
        private void runSegmentationDetectorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!runSegmentationDetectorToolStripMenuItem.Checked)
            {
                try
                {
                    SegmentationDetector.Run(true);
                    SegmentationDetector.onDetectorReadyEvent -= OnSegmentationDetectorReady;
                    SegmentationDetector.onDetectorWorkStartEvent -= OnASegmentationDetectorWorking;
                    SegmentationDetector.onDetectorWorkDoneEvent -= OnSegmentationDetectorWorkingEnd;
                    SegmentationDetector.onDetectorReadyEvent += OnSegmentationDetectorReady;
                    SegmentationDetector.onDetectorWorkStartEvent += OnASegmentationDetectorWorking;
                    SegmentationDetector.onDetectorWorkDoneEvent += OnSegmentationDetectorWorkingEnd;
                    runSegmentationDetectorToolStripMenuItem.Enabled = false;
                    toolStripStatusSermentationDetectorLabel.Visible = true;
                    runSegmentationDetectorToolStripMenuItem.BackColor = Color.LightCoral;
                    toolStripStatusSermentationDetectorLabel.ForeColor = Color.LightCoral;
                    toolStripStatusSermentationDetectorLabel.Text = "Segmentation Detector Loading...";
                    NotifyIcon regionNotifyIcon = new NotifyIcon
                    {
                        Visible = true,
                        Icon = SystemIcons.Information,
                        BalloonTipText = "Segmentation Detector Loading..."
                    };

                    // Call the ShowBalloonTip method.
                    regionNotifyIcon.ShowBalloonTip(1000);
                }
                catch
                {
                    // Any start failure replaces the segmentation detector with a fresh instance
                    // and re-enables the item.
                    SegmentationDetector = new ObjectMarkup.AI.SegmentationDetector();
                    runSegmentationDetectorToolStripMenuItem.Enabled = true;
                    toolStripStatusSermentationDetectorLabel.Text = "Error On Load";
                    runSegmentationDetectorToolStripMenuItem.BackColor = SystemColors.Control;                }
            }
            else
            {
                // Reverses the ready handler's changes and swaps "Stop" back to "Run" in the item
                // text.
                SegmentationDetector.Stop();
                runSegmentationDetectorToolStripMenuItem.Checked = false;
                toolStripStatusSermentationDetectorLabel.Visible = false;
                runSegmentationDetectorToolStripMenuItem.BackColor = SystemColors.Control;
                runSegmentationDetectorToolStripMenuItem.Text = runSegmentationDetectorToolStripMenuItem.Text.Replace("Stop", "Run");
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke and re-enables the item after a work cycle.
        /// </summary>
        private void OnSegmentationDetectorWorkingEnd()
        {
            this.Invoke(new Action(() => {
                toolStripStatusSermentationDetectorLabel.ForeColor = Color.LightGreen;
                runSegmentationDetectorToolStripMenuItem.BackColor = Color.LightGreen;
                toolStripStatusSermentationDetectorLabel.Text = "Segmentation Detector Ready";
                runSegmentationDetectorToolStripMenuItem.Enabled = true;
            }));
        }
        /// <summary>
        /// Marks the status yellow while working; the item stays clickable.
        /// </summary>
        private void OnASegmentationDetectorWorking()
        {
            this.Invoke(new Action(() => {
                toolStripStatusSermentationDetectorLabel.ForeColor = Color.Yellow;
                runSegmentationDetectorToolStripMenuItem.BackColor = Color.Yellow;
                toolStripStatusSermentationDetectorLabel.Text = "Segmentation Detector Working...";
            }));
        }


        /// <summary>
        /// Checked = true here is what makes the next click of the item stop the segmentation
        /// detector.
        /// </summary>
        private void OnSegmentationDetectorReady()
        {
            this.Invoke(new Action(() => { runSegmentationDetectorToolStripMenuItem.BackColor = Color.LightGreen; toolStripStatusSermentationDetectorLabel.ForeColor = Color.LightGreen; runSegmentationDetectorToolStripMenuItem.Enabled = true; 
                runSegmentationDetectorToolStripMenuItem.Checked = true;
                toolStripStatusSermentationDetectorLabel.Text = "Segmentation Detector Ready";
                runSegmentationDetectorToolStripMenuItem.Text = runSegmentationDetectorToolStripMenuItem.Text.Replace("Run","Stop");
                NotifyIcon regionNotifyIcon = new NotifyIcon
                {
                    Visible = true,
                    Icon = SystemIcons.Information,
                    BalloonTipText = "Segmentation Detector Ready"
                };

                // Call the ShowBalloonTip method.
                regionNotifyIcon.ShowBalloonTip(1000);
            }));
        }

        /// <summary>
        /// Hides the segmentation status label on the UI thread.
        /// </summary>
        public void OnSegmentationDetectoStop()
        {
            this.Invoke(new Action(() => { 
                toolStripStatusSermentationDetectorLabel.Visible = false;
            }));
        }

        /// <summary>
        /// Selects face model markup. Unlike the figure modes, it leaves the visibility of the
        /// magnet-bounds and hide-markup items unchanged, so they keep whatever the previous mode
        /// set.
        /// </summary>
        private void FaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            faceMarkupTypeToolStripMenuItem.Checked = true;
            modelBasedMarkupToolStripMenuItem.Checked = true;
            figureBasedMarkupToolStripMenuItem.Checked = false;
            rectangleMarkupTypeToolStripMenuItem.Checked = false;
            useMagnetCountersToolStripMenuItem.Visible = false;
            ovalToolStripMenuItem.Checked = false;
            polyginToolStripMenuItem.Checked = false;
            labelCurrentMarkupType.Text = "Face Model Based Markup";

            markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Face);
        }


        /// <summary>
        /// Rectangle mode is the only one that shows the hide-markup item, which matches
        /// HideMarkupToolStripMenuItem_Click acting only in this mode.
        /// </summary>
        private void RectangleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            figureBasedMarkupToolStripMenuItem.Checked = true;
            rectangleMarkupTypeToolStripMenuItem.Checked = true;
            faceMarkupTypeToolStripMenuItem.Checked = false;
            modelBasedMarkupToolStripMenuItem.Checked = false;
            ovalToolStripMenuItem.Checked = false;
            polyginToolStripMenuItem.Checked = false;
            useMagnetBoundsToolStripMenuItem.Visible = false;
            useMagnetCountersToolStripMenuItem.Visible = false;
            hideMarkupToolStripMenuItem.Visible = true;
            labelCurrentMarkupType.Text = "Rectangular Markup";
            markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Rectangle);
        }

        /// <summary>
        /// Oval mode hides all three optional items: both magnet items and hide-markup.
        /// </summary>
        private void OvalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ovalToolStripMenuItem.Checked = true;
            figureBasedMarkupToolStripMenuItem.Checked = true;
            faceMarkupTypeToolStripMenuItem.Checked = false;
            modelBasedMarkupToolStripMenuItem.Checked = false;
            rectangleMarkupTypeToolStripMenuItem.Checked = false;
            useMagnetBoundsToolStripMenuItem.Visible = false;
            useMagnetCountersToolStripMenuItem.Visible = false;
            hideMarkupToolStripMenuItem.Visible = false;
            labelCurrentMarkupType.Text = "Oval Markup";
            markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Oval);
        }

        /// <summary>
        /// Polygon mode is the only one that shows the magnet items, which matches
        /// useMagnetBoundsToolStripMenuItem_Click acting only in this mode.
        /// </summary>
        private void PolyginToolStripMenuItem_Click(object sender, EventArgs e)
        {
            polyginToolStripMenuItem.Checked = true;
            figureBasedMarkupToolStripMenuItem.Checked = true;
            faceMarkupTypeToolStripMenuItem.Checked = false;
            modelBasedMarkupToolStripMenuItem.Checked = false;
            rectangleMarkupTypeToolStripMenuItem.Checked = false;
            ovalToolStripMenuItem.Checked = false;
            useMagnetBoundsToolStripMenuItem.Visible = true;
            useMagnetCountersToolStripMenuItem.Visible = true;
            hideMarkupToolStripMenuItem.Visible = false;
            labelCurrentMarkupType.Text = "Polygon Model Based Markup";
            markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Polygon);
        }

        /// <summary>
        /// The toggle needs Shift held alone, because the test is an equality. With Ctrl+Shift,
        /// ModifierKeys is Shift|Control, and a plain click does nothing.
        /// </summary>
        private void NoCheckDublicateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ModifierKeys == Keys.Shift)
            {
                noCheckDublicateToolStripMenuItem.Checked = !noCheckDublicateToolStripMenuItem.Checked;
            }
        }

        /// <summary>
        /// Only flips the check mark; the flag is read elsewhere.
        /// </summary>
        private void DoNotShowLablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            doNotShowLablesToolStripMenuItem.Checked = !doNotShowLablesToolStripMenuItem.Checked;
        }

        private void DoNotResetZoomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            doNotResetZoomToolStripMenuItem.Checked = !doNotResetZoomToolStripMenuItem.Checked;
        }

        private void IgnoreEndLabelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ignoreEndLabelToolStripMenuItem.Checked = !ignoreEndLabelToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Shows the settings dialog modally. Nothing is done here after it closes, whatever the
        /// result.
        /// </summary>
        private void arroundDetectorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ArroundDetectorSettings arroundDetectorSettings = new ArroundDetectorSettings();
            if (arroundDetectorSettings.ShowDialog() == DialogResult.OK)
            { 
            }
        }

        private void showDetectorWorkAreaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showDetectorWorkAreaToolStripMenuItem.Checked = !showDetectorWorkAreaToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Shows the fast-name settings dialog modally; its result is not acted on here.
        /// </summary>
        private void FastNameSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FastNameSettings faseNameSetting = new FastNameSettings();
            if (faseNameSetting.ShowDialog() == DialogResult.OK)
            {
            }
        }

        /// <summary>
        /// Saving is left wholly to PolygonColorScheme.saveScheme, with no path given from here.
        /// </summary>
        private void savePolygonColorSchemeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ObjectMarkup.Settings.PolygonColorScheme.saveScheme();
        }

        /// <summary>
        /// Loads a .pcs color scheme. Cancelling returns without changing the current scheme.
        /// </summary>
        private void loadPolygonColorSchemeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = "Load Color Scheme File",
                Filter = "Polygon Color Scheme files (*.pcs)|*.pcs"
            };
            DialogResult result = dlg.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }
            ObjectMarkup.Settings.PolygonColorScheme.loadScheme(dlg.FileName);
        }

        /// <summary>
        /// Copies a markup file, renumbering every "Rect_id:" line with a counter that starts at 0
        /// and runs through the whole file. All other lines are copied unchanged. For example, ids
        /// 5, 5 and 9 in that order become 0, 1 and 2, so no two rectangle lines share an id.
        /// </summary>
        private void splitAppearanceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String filePath;
            String filePath2;

            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = "Select Marcup File",
                Filter = "TXT files (*.txt)|*.txt"
            };
            DialogResult result = dlg.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }
            filePath = dlg.FileName;

            SaveFileDialog dlg2 = new SaveFileDialog
            {
                Title = "Save Marcup File",
                Filter = "TXT files (*.txt)|*.txt",
                AddExtension = true
            };
            result = dlg2.ShowDialog();

            if (result != DialogResult.OK)
            { 
            return;
            }
            filePath2 = dlg2.FileName;

            // Input and output are separate files chosen in the two dialogs, and both are closed
            // only after the loop ends.
            StreamReader theReader = new StreamReader(filePath);
            StreamWriter theWriter = new StreamWriter(filePath2);
            int n = 0;
            while ((theReader.EndOfStream == false))
            {
                string line = theReader.ReadLine();
                // Split() with no arguments splits on whitespace, so tabs in a rectangle line come
                // out as spaces. A line starting with "Rect_id:" must have a second token, or
                // writing LinePices[1] throws.
                string[] LinePices = line.Split();
                if (LinePices[0] == "Rect_id:")
                {
                    // Only the id token is replaced. "Rect_id: 7 10 20" as the first rectangle
                    // line becomes "Rect_id: 0 10 20".
                    LinePices[1] = n.ToString();
                    String lineN = "";
                    // Rebuilding from the pieces puts single spaces between the tokens; the trailing
                    // one is cut so the line still loads as a rectangle.
                    foreach (string part in LinePices)
                    {
                        lineN = lineN + part + " ";
                    }
                    theWriter.WriteLine(lineN.TrimEnd(' '));
                    n++;
                }
                else {
                    theWriter.WriteLine(line);
                }
            }
            theReader.Close();
            theWriter.Close();

            MessageBox.Show("Split Appearance has been completed");
        }
    }
}
