/*
 * Drives the main markup window: it builds the form, loads image collections and saves or converts
 * their markup. Images come from a file picker, from a filter that keeps only images with no
 * markup beside them, or from frames extracted out of a video. Every loader runs the same
 * sequence: it stores the paths in the static ImagePaths, takes ImageHeadfodler from the first
 * path, resets the frame controls, reads markup, rebuilds the label occurrence bar and shows frame
 * 0. The save handlers share the needHelpToExit and isExitButoon flags, which decide when a save
 * also closes the application. Other handlers export cropped or full images, merge per-image
 * markup into one file, or rewrite face lines into the ArTrainer line format.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Emgu.CV;
using Emgu.CV.Util;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
using System.Linq;
using Microsoft.WindowsAPICodePack.Dialogs;
using ObjectMarkup;
using System.Runtime.CompilerServices;
using ObjectMarkup.AI;

namespace MarkedMarkup
{
    public partial class MainForm : Form {
        
#region Slovesa
        #region Tools

            /// <summary>
            /// Indexes the static ImagePaths with the current frame number, so it throws
            /// NullReferenceException before any collection has been loaded.
            /// </summary>
            public string getActiveFramePath() {
                return ImagePaths[CurrentFrameNumber];
            }

            /// <summary>
            /// LoadLibrary returns a module handle, and GetProcAddress takes that handle as its
            /// first argument to look up an exported function by name.
            /// </summary>
            [DllImport("kernel32.dll")]
            static extern IntPtr LoadLibrary(string dllName);

            [DllImport("kernel32.dll")]
            static extern IntPtr GetProcAddress(

                IntPtr hModule, string procName);
        #endregion
        
#endregion


        /// <summary>
        /// Both save handlers clear this flag even when the dialog is cancelled; the final save
        /// exits the application only once it is false.
        /// </summary>
        public bool needHelpToExit = true;
        /// <summary>
        /// When set, a completed single-file or multiple-files save calls Application.Exit; both
        /// save handlers reset it to false afterwards.
        /// </summary>
        public bool isExitButoon = false;

        static IntPtr dllHandle;
        /// <summary>
        /// Index into ImagePaths of the frame shown now; it starts at 0.
        /// </summary>
        private int CurrentFrameNumber = 0;

        // Fast name list block

        public List<string> fastNameList => ObjectMarkup.Settings.FastNames.fastNameList;
        /// <summary>
        /// Matches the length of fastNameList, one slot per quick-name label.
        /// </summary>
        const int countFastNameLabels = 22;

        // Hand tool block
        public bool isHandToolOn = false;
        private int horScrollImagePanel;
        private Point mouseStartLocationHandTool;
        private Point startPositionPanel;

        //Projects
        private int TotalFrameCount;
        private float MovieAspect;

        /// <summary>
        /// Starts as "4 / 3" in the constructor and is passed to the video extraction dialog; after
        /// OK it takes the dialog's AspectRatioString, so the next dialog opens with the last
        /// choice.
        /// </summary>
        private string DefaultImageAspectRatio {
            get;
            set;
        }


        // The collection of all used label names
        public List<string> AllLabels {
            // Asked of the occurrence control on every read, so it reflects the bar's current
            // state rather than a cached list.
            get { return labelsOccurenceDisplayControl.getLabelsSet(); }
        }

        // The list of all labels to be showed on current frame
        public List<string> ActiveLabels {
            get { return labelsOccurenceDisplayControl.getActiveLabelsSet(); }
        }

        /// <summary>
        /// Folder of the first image in the collection. The single-file save dialog opens in its
        /// parent folder and names its default file after it, and the fatal backup file is written
        /// to that parent folder.
        /// </summary>
        public static string ImageHeadfodler {
            get;
            set;
        }

        /// <summary>
        /// Static, so it is shared by every MainForm instance; each loader replaces the whole
        /// array.
        /// </summary>
        public static string[] ImagePaths {
            get;
            set;
        }

        // Temp dir to save frames extracting from video
        public static string PathTempFilesDirectory {
            // Set to a "TempFiles" folder under the working directory in the constructor; the
            // video loader reads frame_file_names.txt from it.
            get;
            set;
        }

        // Rectanles Readonly interface
        public Dictionary<int, ObjectInfo>[] framesRectanglesArray {
            // Forwards to framesMarkedObjects, so it follows whatever instance that property holds
            // now.
            get { return framesMarkedObjects.framesObjectsArray; }
        }
        

        public FramesMarkedObjects framesMarkedObjects {
            // The constructor creates this with 0 frames and subscribes the occurrence bar to its
            // add and delete events; an instance assigned later carries none of those
            // subscriptions.
            get;
            set;
        }

        // Clipboard for filter object parameters data and functions
        public bool PairCollection_isUse = false;

        public List<(string, string)> PairCollection = new List<(string, string)>();
        public float PairCollection_overlayMixCoef = 0.5f;

        public Point PairCollection_offsetXY = new Point(41, 30);
        public Point PairCollection_offsetWH = new Point(8, 8);

        public Image PairCollection_MaskImage;

        bool useSelectedImageList = false;
        List<string> selectedImageList = new List<string>();
        int selectedImageList_iter = 0;

        private System.ComponentModel.IContainer components = null;

        private MenuStrip mainMenu;
        private ToolStripMenuItem markupToolStripMenuItem;
        private ToolStripMenuItem loadMarkupToolStripMenuItem;
        private ToolStripMenuItem saveMarkupToolStripMenuItem;
        private ToolStripMenuItem loadImagesToolStripMenuItem;
        private ToolStripMenuItem loadFromFolderToolStripMenuItem;
        private ToolStripMenuItem loadFromAVIToolStripMenuItem;
        private ToolTip btnToolTip;
        private ToolStripMenuItem loadSelectedImagesToolStripMenuItem;
        private ToolStripMenuItem loadUnmarkedImagesToolStripMenuItem;
        private ToolStripMenuItem inSingleFileToolStripMenuItem;
        private ToolStripMenuItem inMultipleFilesToolStripMenuItem;
        private ToolStripMenuItem faceRecognitionToolStripMenuItem;
        private ToolStripMenuItem runFaceDetectorToolStripMenuItem;
        private ToolStripMenuItem trackObjectsToolStripMenuItem;
        private ToolStripMenuItem loadAllImagesToolStripMenuItem;
        private ToolStripMenuItem findFaceAppearancesToolStripMenuItem;
        private ToolStripMenuItem finalSaveToolStripMenuItem;
        private ToolStripMenuItem figureBasedMarkupToolStripMenuItem;
        private ToolStripMenuItem rectangleMarkupTypeToolStripMenuItem;
        private ToolStripMenuItem modelBasedMarkupToolStripMenuItem;
        private ToolStripMenuItem faceMarkupTypeToolStripMenuItem;
        private ToolStripMenuItem windowToolStripMenuItem;
        private ToolStripMenuItem zoomInToolStripMenuItem;
        private ToolStripMenuItem zoomOutToolStripMenuItem;
        private ToolStripMenuItem saveMarkedImagesToolStripMenuItem;
        private ToolStripMenuItem croppedToolStripMenuItem;
        private ToolStripMenuItem fullImagesWithMarkupToolStripMenuItem;
        private ToolStripMenuItem convertMarkupFileFormatToolStripMenuItem;
        private ToolStripMenuItem multipleFilesIntoSingleToolStripMenuItem;
        private ToolStripMenuItem inArtrainerFormatToolStripMenuItem;
        private ToolStripMenuItem runFaceDetectorWithRectificationToolStripMenuItem;
        private ToolStripMenuItem ovalToolStripMenuItem;
        private ToolStripMenuItem settingToolStripMenuItem;
        private ToolStripMenuItem fastNameToolStripMenuItem;
        public ToolStripMenuItem ignoreEndLabelToolStripMenuItem;
        private ToolStripMenuItem resetZoomToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        public ToolStripMenuItem hideMarkupToolStripMenuItem;
        public ToolStripMenuItem showOnlyActiveLabelToolStripMenuItem;
        private ToolStripMenuItem toolStripSkipUnmarkedFrames;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem noCheckDublicateToolStripMenuItem;
        public ToolStripMenuItem doNotShowLablesToolStripMenuItem;
        public ToolStripMenuItem doNotResetZoomToolStripMenuItem;
        private ToolStripMenuItem utilsToolStripMenuItem;
        private ToolStripMenuItem splitAppearanceToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem runArroundDetectorToolStripMenuItem;
        private ToolStripMenuItem arroundDetectorToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        public ToolStripMenuItem showDetectorWorkAreaToolStripMenuItem;
        private ToolStripMenuItem polyginToolStripMenuItem;
        private ToolStripMenuItem generateImageMasksToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem loadPolygonColorSchemeToolStripMenuItem;
        private ToolStripMenuItem savePolygonColorSchemeToolStripMenuItem;
        private ToolStripMenuItem colorSchemeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator9;
        public ToolStripMenuItem useMagnetBoundsToolStripMenuItem;
        private ToolStripMenuItem getAllLabelsToolStripMenuItem;
        private ToolStripMenuItem generateToolStripMenuItem;
        private ToolStripMenuItem useIgnoreLabelToolStripMenuItem;
        private ToolStripMenuItem useDrawInsidePolygonToolStripMenuItem;
        public ToolStripMenuItem useMagnetCountersToolStripMenuItem;
        private ToolStripMenuItem saveBMPToolStripMenuItem;
        private ToolStripMenuItem genetateAutoToolStripMenuItem;
        public ToolStripMenuItem toolStripPolygonBGColorSelector;
        private ToolStripMenuItem runSegmentationDetectorToolStripMenuItem;
        public StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusAroundDetectorLabel;
        private ToolStripStatusLabel toolStripStatusSermentationDetectorLabel;
        public Panel panel2;
        private Label labelCollectionLabels;
        public CheckBox SelectAllLabelCheckBox;
        private Label labelFaceRectSize;
        private Label labelCurrentMarkupType;
        private Label label1;
        public Panel panel2_top;
        public Panel panel1;
        private TrackBar trackBar;
        private LabelsOccurenceDisplayTrackBar labelsOccurenceDisplayControl;
        public Panel panelImage;
        public MarkedObjectsMainControl markedObjectsMainControl;
        private Button prev20FrameBtn;
        public Label FramePathLabel;
        private Button prev5FrameBtn;
        public Label MakrupPathLabel;
        private Button prevFrameBtn;
        private Label frameNumberLabel;
        private Button nextFrameBtn;
        private Button next20FrameBtn;
        private Button next5FrameBtn;
        private ToolStripMenuItem addMarkupToolStripMenuItem;
        private ToolStripMenuItem loadFromPairListbetaToolStripMenuItem;
        private Panel PairCollection_SettingPanel;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        public TrackBar PairCollection_trackBar;
        public NumericUpDown PairCollection_OffsetYnumericUpDown;
        public NumericUpDown PairCollection_OffsetXnumericUpDown;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripMenuItem toMaskrcnnFormatToolStripMenuItem;
        public NumericUpDown PairCollection_OffsetHnumericUpDown;
        public NumericUpDown PairCollection_OffsetWnumericUpDown;
        private Label label6;
        private Label label7;
        private Label label8;
        private ToolStripMenuItem toMaskrcnnFormatBatchToolStripMenuItem;
        private ToolStripMenuItem ggToolStripMenuItem;
        private ToolStripMenuItem loadSelectedImageListToolStripMenuItem;


        public MainForm() {
            // Settings are loaded before the window title is read from them.
            InitializeComponent();
            Settings.LoadSetting();
            Text = ObjectMarkup.Settings.Program.Header;
            DoubleBuffered = true;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // An empty container exists from the start, so the event wiring below and the
            // framesRectanglesArray property have an object to work with before any images are
            // loaded.
            framesMarkedObjects = new FramesMarkedObjects(0);

            panelImage.AutoScroll = false;

            btnToolTip.SetToolTip(nextFrameBtn, "next frame");
            btnToolTip.SetToolTip(next5FrameBtn, "next 5 frame");
            btnToolTip.SetToolTip(next20FrameBtn, "next 20 frame");
            btnToolTip.SetToolTip(prevFrameBtn, "previous frame");
            btnToolTip.SetToolTip(prev5FrameBtn, "previous 5 frame");
            btnToolTip.SetToolTip(prev20FrameBtn, "previous 20 frame");

            markedObjectsMainControl.ParentForm = this;
            markedObjectsMainControl.markedFaceControl.init();
            markedObjectsMainControl.markedOvalControl.init();
            markedObjectsMainControl.markedRectangleControl.init();
            markedObjectsMainControl.markedPolygonControl.init();

            labelsOccurenceDisplayControl.ParentForm = this;

            // Keeps the label occurrence bar in step with objects added to or deleted from frames.
            framesMarkedObjects.addObjectsEvent += labelsOccurenceDisplayControl.addRectanglesEventHandler;
            framesMarkedObjects.deleteObjectsEvent += labelsOccurenceDisplayControl.deleteRectanglesEventHandler;

            // enableing mouse wheel zoom
            markedObjectsMainControl.MouseWheel += WheelZoom;

            DefaultImageAspectRatio = "4 / 3";

            // The static path is cleared first; if getting the current directory throws, it stays
            // empty rather than keeping a value from an earlier instance.
            PathTempFilesDirectory = "";

            ArroundDetector = new ArroundDetector();
            SegmentationDetector = new SegmentationDetector();

            // A failure here only shows a message and the form still opens; if CreateDirectory
            // throws, the path keeps its combined value although the folder is missing.
            try {
                PathTempFilesDirectory = Path.Combine(Directory.GetCurrentDirectory(), "TempFiles");

                if (!Directory.Exists(PathTempFilesDirectory)) {
                    Directory.CreateDirectory(PathTempFilesDirectory);
                }
            }
            catch (SystemException me) {
                MessageBox.Show(me.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The polygon menu handler is called directly with null sender and arguments, so it
            // must not depend on either.
            markedObjectsMainControl.changeMarkupType(MarkedMarkup.MarkedObjectsMainControl.MarkupType.Polygon);
            PolyginToolStripMenuItem_Click(null, null);
        }

        public ArroundDetector ArroundDetector;
        public SegmentationDetector SegmentationDetector;

        private void LoadSelectedImagesToolStripMenuItem_Click(
                                                object sender, EventArgs e) {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "Image Files (*.jpeg, *.bmp, *.jpg, *.png)" +
                    "|*.jpeg;*.bmp;*.jpg;*.png" +
                    "|All Files (*.*)|*.*";
            openFileDialog.Title = "Select image collection";

            if (openFileDialog.ShowDialog() == DialogResult.OK) {
                // Paths keep the order the dialog returns, and that order defines the frame
                // numbers.
                ImagePaths = openFileDialog.FileNames;
                ImageHeadfodler = Path.GetDirectoryName(ImagePaths[0]);

                // Resets the frame controls to the new count before markup is read, then the
                // occurrence bar is rebuilt from the loaded objects and frame 0 is shown.
                loadImageCollectionParameters();
                markedObjectsMainControl.readFromMultipleFiles(ImagePaths);

                labelsOccurenceDisplayControl.loadFromFrameRectangles(
                            framesMarkedObjects.framesObjectsArray,
                            true);

                goToFrame(0);
            }
        }

        private void LoadUnmarkedImagesToolStripMenuItem_Click(
                                                object sender, EventArgs e) {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "Image Files (*.bmp, *.jpg, *.png)" +
                    "|*.bmp;*.jpg;*.png|All Files (*.*)|*.*";
            openFileDialog.Title = "Select image collection";

            if (openFileDialog.ShowDialog() == DialogResult.OK) {
                var ImagePathsTemp = openFileDialog.FileNames;

                List<string> NoFoundMarkup = new List<string>();

                // Check image file name and choose elements which have not markup file
                foreach (var TempPath in ImagePathsTemp) {
                    // An image counts as marked when a .txt with the same base name sits in its
                    // folder, e.g. C:\set\a.jpg checks C:\set//a.txt; a.jpg and a.png share one
                    // markup file, so marking one hides both.
                    string fileName =
                            Path.GetDirectoryName(TempPath) +
                            "//" +
                            Path.GetFileNameWithoutExtension(TempPath) +
                            ".txt";

                    if (!File.Exists(fileName)) {
                        NoFoundMarkup.Add(TempPath);
                    }
                }

                // With nothing left to load, the previous collection stays loaded as it was.
                if (NoFoundMarkup.Count < 1) {
                    MessageBox.Show("No unmarked images was found from selected", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else {
                    ImagePaths = NoFoundMarkup.ToArray();
                    ImageHeadfodler = Path.GetDirectoryName(ImagePaths[0]);
                    loadImageCollectionParameters();
                    markedObjectsMainControl.readFromMultipleFiles(ImagePaths);

                    labelsOccurenceDisplayControl.loadFromFrameRectangles(
                                framesMarkedObjects.framesObjectsArray, true);
                    goToFrame(0);
                }
            }
        }

        public void FatalSaveInSingleFile() {
            // For ImageHeadfodler D:\set\frames the backup goes to D:\set\Last_markup_backup.txt;
            // Path.Combine throws if no collection has been loaded and the folder is still null.
            string FatalMarkupPath = Path.GetFullPath(Path.Combine(ImageHeadfodler, "..", "Last_markup_backup.txt"));
            markedObjectsMainControl.writeToSingleFile(ImagePaths, FatalMarkupPath, true);
            MessageBox.Show("Fatal Error, backup save in " + FatalMarkupPath, "Fatal Error");
        }

        public void SaveInSingleFileToolStripMenuItem_Click(object sender, EventArgs e) {

            // For ImageHeadfodler D:\set\frames the dialog opens in D:\set and proposes
            // frames.txt; a folder named frames.v2 would propose frames.txt, because the text
            // after the last dot is stripped.
            SaveFileDialog saveFileDialog = new SaveFileDialog() {
                Title = "Save Markup In Single File",
                Filter = "TXT files (*.txt)|*.txt",
                DefaultExt = ".txt",
                InitialDirectory = Path.GetFullPath(Path.Combine(ImageHeadfodler, "..")),
                // Set default file name
                FileName = Path.GetFileNameWithoutExtension(ImageHeadfodler) + ".txt"
            };

            DialogResult result = saveFileDialog.ShowDialog();

            if (result == DialogResult.OK) {

                markedObjectsMainControl.writeToSingleFile(ImagePaths, saveFileDialog.FileName, true);

                if (isExitButoon) {
                    Application.Exit();
                }

                // The polygon color scheme is saved only after a completed single-file save while
                // polygon markup is active.
                if (markedObjectsMainControl.GetMarkupType() == MarkedObjectsMainControl.MarkupType.Polygon) {
                    ObjectMarkup.Settings.PolygonColorScheme.saveScheme();
                }
            }

            // These run whether or not the dialog was confirmed.
            needHelpToExit = false;
            isExitButoon = false;
        }

        private void SaveInMultipleFilesToolStripMenuItem_Click(object sender, EventArgs e) {
            // Unlike the final save, this passes false and always clears the exit flags.
            markedObjectsMainControl.writeToMultipleFiles(ImagePaths, false);
            if (isExitButoon) {
                Application.Exit();
            }
            needHelpToExit = false;
            isExitButoon = false;
        }

        private void FinalSaveToolStripMenuItem_Click(object sender, EventArgs e) {
            markedObjectsMainControl.writeToMultipleFiles(ImagePaths, true);
            // Exits only if an earlier save has already cleared needHelpToExit; this handler
            // changes neither flag.
            if (!needHelpToExit) { Application.Exit(); }
        }

        private void CroppedToolStripMenuItem_Click(object sender, EventArgs e) {
            // A folder picker from the Windows API Code Pack. The success message appears as soon
            // as the save call returns without throwing.
            CommonOpenFileDialog dlg = new CommonOpenFileDialog();
            dlg.EnsureReadOnly = true;
            dlg.IsFolderPicker = true;
            dlg.AllowNonFileSystemItems = false;
            dlg.Multiselect = false;
            dlg.Title = "Select folder to save cropped images";

            if (dlg.ShowDialog() == CommonFileDialogResult.Ok) {
                markedObjectsMainControl.saveCroppedImages(ImagePaths, dlg.FileName);
                MessageBox.Show(
                    "Images was successfully saved in folder " + dlg.FileName,
                    "Information",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }

        private void FullImagesWithMarkupToolStripMenuItem_Click(
                                                    object sender, EventArgs e) {
            CommonOpenFileDialog dlg = new CommonOpenFileDialog();
            dlg.EnsureReadOnly = true;
            dlg.IsFolderPicker = true;
            dlg.AllowNonFileSystemItems = false;
            dlg.Multiselect = false;
            dlg.Title = "Select folder to save images with markup files";

            if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
            {
                markedObjectsMainControl.saveFullImagesWithMarkup(ImagePaths, dlg.FileName);

                MessageBox.Show(
                    "Images was successfully saved in folder " + dlg.FileName,
                    "Information",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }

        private void MultipleFilesIntoSingleToolStripMenuItem_Click(
                                                object sender, EventArgs e) {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Image Files (*.bmp, *.jpg, *.png)" +
                "|*.bmp;*.jpg;*.png|All Files (*.*)|*.*";
            openFileDialog.Multiselect = true;
            openFileDialog.Title = "Select all images with markup files to save them in a single markup file";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // save output file
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "TXT files (*.txt)|*.txt";
                saveFileDialog.Title = "Select output markup file name";

                if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                    // The markup is read into a separate container sized to the selection, so the
                    // collection loaded in the form is left untouched.
                    var preFramesObjectsArray = new FramesMarkedObjects(openFileDialog.FileNames.Count());
                    preFramesObjectsArray.readFromMultipleFiles( openFileDialog.FileNames);

                    // Frame size for the header is taken from the first selected image only.
                    var image = ImageLoader.load(openFileDialog.FileNames[0]);

                    // The header comes out as, e.g., "Frame_width: 1920 Frame_height: 1080
                    // First_frame_name: img001 Last_frame_name: img250", with first and last taken
                    // in dialog order.
                    string extra_string =
                "Frame_width: " + image.Width.ToString() +
                " Frame_height: " + image.Height.ToString() +
                " First_frame_name: " +
                Path.GetFileNameWithoutExtension(openFileDialog.FileNames[0]) +
                " Last_frame_name: " +
                Path.GetFileNameWithoutExtension(
                        openFileDialog.FileNames[openFileDialog.FileNames.Count() - 1]);

                    // Written with the markup type currently chosen in the main control.
                    preFramesObjectsArray.writeToSingleFile(openFileDialog.FileNames,
                                                            saveFileDialog.FileName, extra_string,
                                                            markedObjectsMainControl.GetMarkupType(),
                                                            true);

                    MessageBox.Show("Markup was successfully saved in file " + saveFileDialog.FileName,
                        "Information",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
            }
        }

        private void InArtrainerFormatToolStripMenuItem_Click(object sender, EventArgs e) {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "TXT files (*.txt)|*.txt";
            openFileDialog.Title = "Select markup file for convertion to ArTrainer format";

            if (openFileDialog.ShowDialog() == DialogResult.OK) {

                string fileName = openFileDialog.FileName;
                // For D:\set\m.txt the output is D:\set//m_artrainer.txt, created or overwritten
                // before the input is read.
                string saveFileName = Path.GetDirectoryName(fileName) +
                                            "//" +
                                            Path.GetFileNameWithoutExtension(fileName) +
                                            "_artrainer.txt";

                StreamWriter saveFile = new StreamWriter(saveFileName);

                // Catching SystemException also covers IO errors while reading; in that case the
                // writer is closed and the partial output file stays on disk.
                try {
                    using (StreamReader markFile = new StreamReader(fileName))
                    {
                        // skip extra string
                        string markLine = markFile.ReadLine();

                        // A file holding only the extra string ends here, before the success
                        // message; the empty "_artrainer.txt" output has already been created.
                        if (markFile.Peek() < 0)
                        {
                            saveFile.Close();
                            return;
                        }

                        // current frame name
                        string frameName;
                        // After the header line, the first line must be a Frame_name entry, or the
                        // whole conversion fails.
                        string firstLine = markFile.ReadLine();
                        string[] processedLine = FramesMarkedObjects.ProcessFrameNameLine(firstLine);

                        if (processedLine[0] != "Frame_name") {
                            throw new SystemException(
                                        "Incorrect format of markup file");
                        }

                        frameName = processedLine[1];

                        while (!(markFile.Peek() < 0)) {
                            markLine = markFile.ReadLine();
                            processedLine = FramesMarkedObjects.ProcessFrameNameLine(markLine);

                            // A Frame_name line sets the frame that the face lines after it are
                            // written under.
                            if (processedLine[0] == "Frame_name") {
                                frameName = processedLine[1];
                            } else {

                                RectangleInfo rect = new RectangleInfo();
                                // Lines that load as rectangles are accepted and produce no
                                // output; only face lines are converted.
                                if(rect.Load(processedLine)) {
                                } else {
                                    FaceInfo face = new FaceInfo();

                                    if(face.Load(processedLine)) {
                                        int id;
                                        Int32.TryParse(processedLine[2], out id);

                                        saveFile.WriteLine(face.ToArTrainerString(frameName));
                                    } else {
                                        // A line that is neither a frame name, a rectangle nor a
                                        // face stops the conversion, leaving the lines written so
                                        // far in the output.
                                        throw new SystemException(
                                        "Incorrect line in frames rectangles file: " +
                                        fileName + " line: " + markLine + " " + processedLine[0]);
                                    }
                                }
                            }
                        }
                    }
                    // Closing the writer flushes the converted lines to disk before the success
                    // message.
                    saveFile.Close();
                }
                catch (SystemException me) {
                    saveFile.Close();
                    MessageBox.Show(me.Message, "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                }

                MessageBox.Show("Markup in ArTrainer file format was successfully saved\n" + saveFileName,
                "Information",
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);

            }
        }

        private void loadImageCollectionParameters() {
            // Every loader calls this after replacing ImagePaths, so the count and controls always
            // match the new collection.
            TotalFrameCount = ImagePaths.Count();
            // Only the pair loader makes the new collection a pair collection, after this call.
            PairCollection_isUse = false;

            // set up trackBar
            
            trackBar.Enabled = true;
            trackBar.Value = 0;
            // Frames are numbered from zero, so 10 images give a slider range of 0 to 9.
            trackBar.Maximum = TotalFrameCount - 1;

            // Enable buttons
            prev20FrameBtn.Enabled = true;
            prev5FrameBtn.Enabled = true;
            prevFrameBtn.Enabled = true;
            next20FrameBtn.Enabled = true;
            next5FrameBtn.Enabled = true;
            nextFrameBtn.Enabled = true;

            labelsOccurenceDisplayControl.Enabled = true;

            // The image panel scroll goes back to the top-left corner for the new collection.
            SetHorScrollImagePanel(0);
            VertScrollImagePanel = 0;

            // The markup control is sized to the frame count before the loaders read markup into
            // it.
            markedObjectsMainControl.loadImageCollectionParameters(TotalFrameCount);

            UpdateMovieLocation();
        }
        
        private void loadFromAVIToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                // The dialog opens with the last aspect ratio used, so repeated extractions keep
                // it.
                SaveFramesForm dialogForm = new SaveFramesForm(DefaultImageAspectRatio);

                if (dialogForm.ShowDialog() == DialogResult.OK) {
                    DefaultImageAspectRatio = dialogForm.AspectRatioString;

                    // The form is disabled while frames are extracted on this thread, blocking
                    // input until extraction returns.
                    this.Enabled = false;
                    ImagesFromAVI(dialogForm.AVIFile, dialogForm.OutFolder,
                                  dialogForm.AspectRatio, dialogForm.FramesRange);
                    // If extraction throws, this line is skipped and the catch enables the form.
                    this.Enabled = true;

                    // Load frame paths from TempFile form
                    List<string> ImagePathsList = new List<string>();

                    // Frame paths are read one per line from frame_file_names.txt in the temp
                    // folder; if that folder path is empty, the name resolves to the drive root.
                    using (StreamReader reader =
                            new StreamReader(PathTempFilesDirectory + "\\frame_file_names.txt")) {

                        while (!(reader.Peek() < 0)) {
                            string imagePath = reader.ReadLine();

                            ImagePathsList.Add(imagePath);
                        }
                    }

                    // An empty list is thrown as an error so the catch below reports it, instead
                    // of loading a collection with no frames.
                    if (ImagePathsList.Count < 1) {
                        throw new SystemException("Error! No video frame was saved!");
                    }

                    ImagePaths = ImagePathsList.ToArray();
                    ImageHeadfodler = Path.GetDirectoryName(ImagePaths[0]);

                    loadImageCollectionParameters();
                    markedObjectsMainControl.readFromMultipleFiles(ImagePaths);

                    labelsOccurenceDisplayControl.loadFromFrameRectangles(
                            framesMarkedObjects.framesObjectsArray,
                            true);

                    goToFrame(0);
                }
            }
            catch (SystemException SE) {
                // Re-enables the form when extraction or reading the list fails, since the line
                // after the extraction call was skipped.
                this.Enabled = true;
                MessageBox.Show(SE.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

    }
}
