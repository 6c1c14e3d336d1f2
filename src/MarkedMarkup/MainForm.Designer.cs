namespace MarkedMarkup
{
    public partial class MainForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.loadImagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadFromFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadAllImagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadSelectedImagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadUnmarkedImagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadFromAVIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadFromPairListbetaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.figureBasedMarkupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rectangleMarkupTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ovalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.polyginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modelBasedMarkupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.faceMarkupTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.loadMarkupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addMarkupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMarkupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inSingleFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inMultipleFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.finalSaveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMarkedImagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.croppedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullImagesWithMarkupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertMarkupFileFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.multipleFilesIntoSingleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inArtrainerFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.hideMarkupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showOnlyActiveLabelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSkipUnmarkedFrames = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.useMagnetBoundsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useMagnetCountersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.faceRecognitionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runFaceDetectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runFaceDetectorWithRectificationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findFaceAppearancesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trackObjectsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.runArroundDetectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runSegmentationDetectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fastNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.arroundDetectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDetectorWorkAreaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.colorSchemeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadPolygonColorSchemeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.savePolygonColorSchemeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.getAllLabelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.ignoreEndLabelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noCheckDublicateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.doNotShowLablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.doNotResetZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.utilsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitAppearanceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.generateImageMasksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.genetateAutoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useIgnoreLabelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useDrawInsidePolygonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripPolygonBGColorSelector = new System.Windows.Forms.ToolStripMenuItem();
            this.saveBMPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toMaskrcnnFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toMaskrcnnFormatBatchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ggToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusAroundDetectorLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusSermentationDetectorLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.PairCollection_SettingPanel = new System.Windows.Forms.Panel();
            this.PairCollection_OffsetHnumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.PairCollection_OffsetWnumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.PairCollection_OffsetYnumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.PairCollection_OffsetXnumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.PairCollection_trackBar = new System.Windows.Forms.TrackBar();
            this.labelCollectionLabels = new System.Windows.Forms.Label();
            this.SelectAllLabelCheckBox = new System.Windows.Forms.CheckBox();
            this.labelFaceRectSize = new System.Windows.Forms.Label();
            this.labelCurrentMarkupType = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2_top = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelsOccurenceDisplayControl = new MarkedMarkup.LabelsOccurenceDisplayTrackBar();
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.panelImage = new System.Windows.Forms.Panel();
            this.markedObjectsMainControl = new MarkedMarkup.MarkedObjectsMainControl();
            this.prev20FrameBtn = new System.Windows.Forms.Button();
            this.FramePathLabel = new System.Windows.Forms.Label();
            this.prev5FrameBtn = new System.Windows.Forms.Button();
            this.MakrupPathLabel = new System.Windows.Forms.Label();
            this.prevFrameBtn = new System.Windows.Forms.Button();
            this.frameNumberLabel = new System.Windows.Forms.Label();
            this.nextFrameBtn = new System.Windows.Forms.Button();
            this.next20FrameBtn = new System.Windows.Forms.Button();
            this.next5FrameBtn = new System.Windows.Forms.Button();
            this.loadSelectedImageListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenu.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.PairCollection_SettingPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_OffsetHnumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_OffsetWnumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_OffsetYnumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_OffsetXnumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_trackBar)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            this.panelImage.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(15)))), ((int)(((byte)(15)))));
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadImagesToolStripMenuItem,
            this.markupToolStripMenuItem,
            this.faceRecognitionToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.settingToolStripMenuItem,
            this.utilsToolStripMenuItem});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(1209, 24);
            this.mainMenu.TabIndex = 0;
            this.mainMenu.Text = "menuStrip1";
            // 
            // loadImagesToolStripMenuItem
            // 
            this.loadImagesToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(15)))), ((int)(((byte)(15)))));
            this.loadImagesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadFromFolderToolStripMenuItem,
            this.loadFromAVIToolStripMenuItem,
            this.loadFromPairListbetaToolStripMenuItem,
            this.loadSelectedImageListToolStripMenuItem});
            this.loadImagesToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.loadImagesToolStripMenuItem.Name = "loadImagesToolStripMenuItem";
            this.loadImagesToolStripMenuItem.Size = new System.Drawing.Size(107, 20);
            this.loadImagesToolStripMenuItem.Text = "Image collection";
            // 
            // loadFromFolderToolStripMenuItem
            // 
            this.loadFromFolderToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            this.loadFromFolderToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadAllImagesToolStripMenuItem,
            this.loadSelectedImagesToolStripMenuItem,
            this.loadUnmarkedImagesToolStripMenuItem});
            this.loadFromFolderToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.loadFromFolderToolStripMenuItem.Name = "loadFromFolderToolStripMenuItem";
            this.loadFromFolderToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
            this.loadFromFolderToolStripMenuItem.Text = "Load From Folder";
            // 
            // loadAllImagesToolStripMenuItem
            // 
            this.loadAllImagesToolStripMenuItem.Name = "loadAllImagesToolStripMenuItem";
            this.loadAllImagesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.loadAllImagesToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.loadAllImagesToolStripMenuItem.Text = "Load All Images";
            this.loadAllImagesToolStripMenuItem.Click += new System.EventHandler(this.LoadAllImagesToolStripMenuItem_Click);
            // 
            // loadSelectedImagesToolStripMenuItem
            // 
            this.loadSelectedImagesToolStripMenuItem.Name = "loadSelectedImagesToolStripMenuItem";
            this.loadSelectedImagesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.K)));
            this.loadSelectedImagesToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.loadSelectedImagesToolStripMenuItem.Text = "Load Selected Images";
            this.loadSelectedImagesToolStripMenuItem.Click += new System.EventHandler(this.LoadSelectedImagesToolStripMenuItem_Click);
            // 
            // loadUnmarkedImagesToolStripMenuItem
            // 
            this.loadUnmarkedImagesToolStripMenuItem.Name = "loadUnmarkedImagesToolStripMenuItem";
            this.loadUnmarkedImagesToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.loadUnmarkedImagesToolStripMenuItem.Text = "Load Unmarked Images";
            this.loadUnmarkedImagesToolStripMenuItem.Click += new System.EventHandler(this.LoadUnmarkedImagesToolStripMenuItem_Click);
            // 
            // loadFromAVIToolStripMenuItem
            // 
            this.loadFromAVIToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            this.loadFromAVIToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.loadFromAVIToolStripMenuItem.Name = "loadFromAVIToolStripMenuItem";
            this.loadFromAVIToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
            this.loadFromAVIToolStripMenuItem.Text = "Load From AVI";
            this.loadFromAVIToolStripMenuItem.Click += new System.EventHandler(this.loadFromAVIToolStripMenuItem_Click);
            // 
            // loadFromPairListbetaToolStripMenuItem
            // 
            this.loadFromPairListbetaToolStripMenuItem.Name = "loadFromPairListbetaToolStripMenuItem";
            this.loadFromPairListbetaToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
            this.loadFromPairListbetaToolStripMenuItem.Text = "Load From Pair Folder (beta)";
            this.loadFromPairListbetaToolStripMenuItem.Click += new System.EventHandler(this.loadFromPairListbetaToolStripMenuItem_Click);
            // 
            // markupToolStripMenuItem
            // 
            this.markupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.figureBasedMarkupToolStripMenuItem,
            this.modelBasedMarkupToolStripMenuItem,
            this.toolStripSeparator3,
            this.loadMarkupToolStripMenuItem,
            this.saveMarkupToolStripMenuItem,
            this.saveMarkedImagesToolStripMenuItem,
            this.convertMarkupFileFormatToolStripMenuItem,
            this.toolStripSeparator2,
            this.hideMarkupToolStripMenuItem,
            this.showOnlyActiveLabelToolStripMenuItem,
            this.toolStripSkipUnmarkedFrames,
            this.toolStripSeparator9,
            this.useMagnetBoundsToolStripMenuItem,
            this.useMagnetCountersToolStripMenuItem});
            this.markupToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.markupToolStripMenuItem.Name = "markupToolStripMenuItem";
            this.markupToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.markupToolStripMenuItem.Text = "Markup";
            // 
            // figureBasedMarkupToolStripMenuItem
            // 
            this.figureBasedMarkupToolStripMenuItem.Checked = true;
            this.figureBasedMarkupToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.figureBasedMarkupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rectangleMarkupTypeToolStripMenuItem,
            this.ovalToolStripMenuItem,
            this.polyginToolStripMenuItem});
            this.figureBasedMarkupToolStripMenuItem.Name = "figureBasedMarkupToolStripMenuItem";
            this.figureBasedMarkupToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.figureBasedMarkupToolStripMenuItem.Text = "Figure Based Markup";
            // 
            // rectangleMarkupTypeToolStripMenuItem
            // 
            this.rectangleMarkupTypeToolStripMenuItem.Name = "rectangleMarkupTypeToolStripMenuItem";
            this.rectangleMarkupTypeToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.rectangleMarkupTypeToolStripMenuItem.Text = "Rectangle";
            this.rectangleMarkupTypeToolStripMenuItem.Click += new System.EventHandler(this.RectangleToolStripMenuItem_Click);
            // 
            // ovalToolStripMenuItem
            // 
            this.ovalToolStripMenuItem.Name = "ovalToolStripMenuItem";
            this.ovalToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.ovalToolStripMenuItem.Text = "Oval";
            this.ovalToolStripMenuItem.Click += new System.EventHandler(this.OvalToolStripMenuItem_Click);
            // 
            // polyginToolStripMenuItem
            // 
            this.polyginToolStripMenuItem.Checked = true;
            this.polyginToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.polyginToolStripMenuItem.Name = "polyginToolStripMenuItem";
            this.polyginToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.polyginToolStripMenuItem.Text = "Polygon";
            this.polyginToolStripMenuItem.Click += new System.EventHandler(this.PolyginToolStripMenuItem_Click);
            // 
            // modelBasedMarkupToolStripMenuItem
            // 
            this.modelBasedMarkupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.faceMarkupTypeToolStripMenuItem});
            this.modelBasedMarkupToolStripMenuItem.Name = "modelBasedMarkupToolStripMenuItem";
            this.modelBasedMarkupToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.modelBasedMarkupToolStripMenuItem.Text = "Model Based Markup";
            // 
            // faceMarkupTypeToolStripMenuItem
            // 
            this.faceMarkupTypeToolStripMenuItem.Name = "faceMarkupTypeToolStripMenuItem";
            this.faceMarkupTypeToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.faceMarkupTypeToolStripMenuItem.Text = "Face Model";
            this.faceMarkupTypeToolStripMenuItem.Click += new System.EventHandler(this.FaceToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(318, 6);
            // 
            // loadMarkupToolStripMenuItem
            // 
            this.loadMarkupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addMarkupToolStripMenuItem});
            this.loadMarkupToolStripMenuItem.Name = "loadMarkupToolStripMenuItem";
            this.loadMarkupToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
            this.loadMarkupToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.loadMarkupToolStripMenuItem.Text = "Load Markup";
            this.loadMarkupToolStripMenuItem.Click += new System.EventHandler(this.loadMarkupToolStripMenuItem_Click);
            // 
            // addMarkupToolStripMenuItem
            // 
            this.addMarkupToolStripMenuItem.Name = "addMarkupToolStripMenuItem";
            this.addMarkupToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.addMarkupToolStripMenuItem.Text = "Add Markup";
            this.addMarkupToolStripMenuItem.Click += new System.EventHandler(this.addMarkupToolStripMenuItem_Click);
            // 
            // saveMarkupToolStripMenuItem
            // 
            this.saveMarkupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inSingleFileToolStripMenuItem,
            this.inMultipleFilesToolStripMenuItem,
            this.finalSaveToolStripMenuItem});
            this.saveMarkupToolStripMenuItem.Name = "saveMarkupToolStripMenuItem";
            this.saveMarkupToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.saveMarkupToolStripMenuItem.Text = "Save Markup";
            // 
            // inSingleFileToolStripMenuItem
            // 
            this.inSingleFileToolStripMenuItem.Name = "inSingleFileToolStripMenuItem";
            this.inSingleFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.inSingleFileToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.inSingleFileToolStripMenuItem.Text = "In Single File";
            this.inSingleFileToolStripMenuItem.Click += new System.EventHandler(this.SaveInSingleFileToolStripMenuItem_Click);
            // 
            // inMultipleFilesToolStripMenuItem
            // 
            this.inMultipleFilesToolStripMenuItem.Name = "inMultipleFilesToolStripMenuItem";
            this.inMultipleFilesToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.inMultipleFilesToolStripMenuItem.Text = "In Multiple Files ";
            this.inMultipleFilesToolStripMenuItem.Click += new System.EventHandler(this.SaveInMultipleFilesToolStripMenuItem_Click);
            // 
            // finalSaveToolStripMenuItem
            // 
            this.finalSaveToolStripMenuItem.Name = "finalSaveToolStripMenuItem";
            this.finalSaveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.S)));
            this.finalSaveToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.finalSaveToolStripMenuItem.Text = "Final Save";
            this.finalSaveToolStripMenuItem.Click += new System.EventHandler(this.FinalSaveToolStripMenuItem_Click);
            // 
            // saveMarkedImagesToolStripMenuItem
            // 
            this.saveMarkedImagesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.croppedToolStripMenuItem,
            this.fullImagesWithMarkupToolStripMenuItem});
            this.saveMarkedImagesToolStripMenuItem.Name = "saveMarkedImagesToolStripMenuItem";
            this.saveMarkedImagesToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.saveMarkedImagesToolStripMenuItem.Text = "Save Marked Images";
            // 
            // croppedToolStripMenuItem
            // 
            this.croppedToolStripMenuItem.Name = "croppedToolStripMenuItem";
            this.croppedToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.croppedToolStripMenuItem.Text = "Cropped Images";
            this.croppedToolStripMenuItem.Click += new System.EventHandler(this.CroppedToolStripMenuItem_Click);
            // 
            // fullImagesWithMarkupToolStripMenuItem
            // 
            this.fullImagesWithMarkupToolStripMenuItem.Name = "fullImagesWithMarkupToolStripMenuItem";
            this.fullImagesWithMarkupToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.fullImagesWithMarkupToolStripMenuItem.Text = "Full Images With Markup File";
            this.fullImagesWithMarkupToolStripMenuItem.Click += new System.EventHandler(this.FullImagesWithMarkupToolStripMenuItem_Click);
            // 
            // convertMarkupFileFormatToolStripMenuItem
            // 
            this.convertMarkupFileFormatToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.multipleFilesIntoSingleToolStripMenuItem,
            this.inArtrainerFormatToolStripMenuItem});
            this.convertMarkupFileFormatToolStripMenuItem.Name = "convertMarkupFileFormatToolStripMenuItem";
            this.convertMarkupFileFormatToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.convertMarkupFileFormatToolStripMenuItem.Text = "Convert File";
            // 
            // multipleFilesIntoSingleToolStripMenuItem
            // 
            this.multipleFilesIntoSingleToolStripMenuItem.Name = "multipleFilesIntoSingleToolStripMenuItem";
            this.multipleFilesIntoSingleToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.multipleFilesIntoSingleToolStripMenuItem.Text = "Multiple Files Into A Single File";
            this.multipleFilesIntoSingleToolStripMenuItem.Click += new System.EventHandler(this.MultipleFilesIntoSingleToolStripMenuItem_Click);
            // 
            // inArtrainerFormatToolStripMenuItem
            // 
            this.inArtrainerFormatToolStripMenuItem.Name = "inArtrainerFormatToolStripMenuItem";
            this.inArtrainerFormatToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.inArtrainerFormatToolStripMenuItem.Text = "To ArTrainer Format";
            this.inArtrainerFormatToolStripMenuItem.Click += new System.EventHandler(this.InArtrainerFormatToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(318, 6);
            // 
            // hideMarkupToolStripMenuItem
            // 
            this.hideMarkupToolStripMenuItem.Name = "hideMarkupToolStripMenuItem";
            this.hideMarkupToolStripMenuItem.ShortcutKeyDisplayString = "Q";
            this.hideMarkupToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.hideMarkupToolStripMenuItem.Text = "Freeze markup";
            this.hideMarkupToolStripMenuItem.Click += new System.EventHandler(this.HideMarkupToolStripMenuItem_Click);
            // 
            // showOnlyActiveLabelToolStripMenuItem
            // 
            this.showOnlyActiveLabelToolStripMenuItem.Name = "showOnlyActiveLabelToolStripMenuItem";
            this.showOnlyActiveLabelToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.H)));
            this.showOnlyActiveLabelToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.showOnlyActiveLabelToolStripMenuItem.Text = "Hide all markup except";
            this.showOnlyActiveLabelToolStripMenuItem.Click += new System.EventHandler(this.ShowOnlyActiveLabelToolStripMenuItem_Click);
            // 
            // toolStripSkipUnmarkedFrames
            // 
            this.toolStripSkipUnmarkedFrames.Name = "toolStripSkipUnmarkedFrames";
            this.toolStripSkipUnmarkedFrames.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.J)));
            this.toolStripSkipUnmarkedFrames.Size = new System.Drawing.Size(321, 22);
            this.toolStripSkipUnmarkedFrames.Text = "Show Images With Selected Labels Only";
            this.toolStripSkipUnmarkedFrames.Click += new System.EventHandler(this.ToolStripSkiUnmarkedFrames_click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(318, 6);
            // 
            // useMagnetBoundsToolStripMenuItem
            // 
            this.useMagnetBoundsToolStripMenuItem.Name = "useMagnetBoundsToolStripMenuItem";
            this.useMagnetBoundsToolStripMenuItem.ShortcutKeyDisplayString = "Q";
            this.useMagnetBoundsToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.useMagnetBoundsToolStripMenuItem.Text = "Use Magnet Bounds";
            this.useMagnetBoundsToolStripMenuItem.Click += new System.EventHandler(this.useMagnetBoundsToolStripMenuItem_Click);
            // 
            // useMagnetCountersToolStripMenuItem
            // 
            this.useMagnetCountersToolStripMenuItem.Name = "useMagnetCountersToolStripMenuItem";
            this.useMagnetCountersToolStripMenuItem.ShortcutKeyDisplayString = "D";
            this.useMagnetCountersToolStripMenuItem.Size = new System.Drawing.Size(321, 22);
            this.useMagnetCountersToolStripMenuItem.Text = "Use Magnet Counters";
            this.useMagnetCountersToolStripMenuItem.Click += new System.EventHandler(this.useMagnetCountersToolStripMenuItem_Click);
            // 
            // faceRecognitionToolStripMenuItem
            // 
            this.faceRecognitionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runFaceDetectorToolStripMenuItem,
            this.runFaceDetectorWithRectificationToolStripMenuItem,
            this.findFaceAppearancesToolStripMenuItem,
            this.trackObjectsToolStripMenuItem,
            this.toolStripSeparator1,
            this.runArroundDetectorToolStripMenuItem,
            this.runSegmentationDetectorToolStripMenuItem});
            this.faceRecognitionToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.faceRecognitionToolStripMenuItem.Name = "faceRecognitionToolStripMenuItem";
            this.faceRecognitionToolStripMenuItem.Size = new System.Drawing.Size(108, 20);
            this.faceRecognitionToolStripMenuItem.Text = "Computer Vision";
            // 
            // runFaceDetectorToolStripMenuItem
            // 
            this.runFaceDetectorToolStripMenuItem.Name = "runFaceDetectorToolStripMenuItem";
            this.runFaceDetectorToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
            this.runFaceDetectorToolStripMenuItem.Text = "Run Face Detector";
            this.runFaceDetectorToolStripMenuItem.Click += new System.EventHandler(this.RunFaceDetectorToolStripMenuItem_Click);
            // 
            // runFaceDetectorWithRectificationToolStripMenuItem
            // 
            this.runFaceDetectorWithRectificationToolStripMenuItem.Name = "runFaceDetectorWithRectificationToolStripMenuItem";
            this.runFaceDetectorWithRectificationToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
            this.runFaceDetectorWithRectificationToolStripMenuItem.Text = "Run Face Detector With Rectification";
            this.runFaceDetectorWithRectificationToolStripMenuItem.Click += new System.EventHandler(this.RunFaceDetectorWithRectificationToolStripMenuItem_Click);
            // 
            // findFaceAppearancesToolStripMenuItem
            // 
            this.findFaceAppearancesToolStripMenuItem.Name = "findFaceAppearancesToolStripMenuItem";
            this.findFaceAppearancesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.findFaceAppearancesToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
            this.findFaceAppearancesToolStripMenuItem.Text = "Find Face Appearances";
            this.findFaceAppearancesToolStripMenuItem.Click += new System.EventHandler(this.FindFaceAppearancesToolStripMenuItem_Click);
            // 
            // trackObjectsToolStripMenuItem
            // 
            this.trackObjectsToolStripMenuItem.Name = "trackObjectsToolStripMenuItem";
            this.trackObjectsToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
            this.trackObjectsToolStripMenuItem.Text = "Track Objects";
            this.trackObjectsToolStripMenuItem.Click += new System.EventHandler(this.TrackObjectsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(264, 6);
            // 
            // runArroundDetectorToolStripMenuItem
            // 
            this.runArroundDetectorToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            this.runArroundDetectorToolStripMenuItem.Name = "runArroundDetectorToolStripMenuItem";
            this.runArroundDetectorToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
            this.runArroundDetectorToolStripMenuItem.Text = "Run Around Detector";
            this.runArroundDetectorToolStripMenuItem.Click += new System.EventHandler(this.RunArroundDetectorToolStripMenuItem_Click);
            // 
            // runSegmentationDetectorToolStripMenuItem
            // 
            this.runSegmentationDetectorToolStripMenuItem.Name = "runSegmentationDetectorToolStripMenuItem";
            this.runSegmentationDetectorToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
            this.runSegmentationDetectorToolStripMenuItem.Text = "Run Segmentation Detector";
            this.runSegmentationDetectorToolStripMenuItem.Click += new System.EventHandler(this.runSegmentationDetectorToolStripMenuItem_Click);
            // 
            // windowToolStripMenuItem
            // 
            this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.resetZoomToolStripMenuItem});
            this.windowToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            this.windowToolStripMenuItem.Size = new System.Drawing.Size(63, 20);
            this.windowToolStripMenuItem.Text = "Window";
            // 
            // zoomInToolStripMenuItem
            // 
            this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
            this.zoomInToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.RButton));
            this.zoomInToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.zoomInToolStripMenuItem.Text = "Zoom In";
            this.zoomInToolStripMenuItem.Click += new System.EventHandler(this.ZoomInToolStripMenuItem_Click);
            // 
            // zoomOutToolStripMenuItem
            // 
            this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
            this.zoomOutToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Back)));
            this.zoomOutToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.zoomOutToolStripMenuItem.Text = "Zoom Out";
            this.zoomOutToolStripMenuItem.Click += new System.EventHandler(this.ZoomOutToolStripMenuItem_Click);
            // 
            // resetZoomToolStripMenuItem
            // 
            this.resetZoomToolStripMenuItem.Name = "resetZoomToolStripMenuItem";
            this.resetZoomToolStripMenuItem.ShortcutKeyDisplayString = "F";
            this.resetZoomToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.resetZoomToolStripMenuItem.Text = "Reset Zoom";
            this.resetZoomToolStripMenuItem.Click += new System.EventHandler(this.ResetZoomToolStripMenuItem_Click);
            // 
            // settingToolStripMenuItem
            // 
            this.settingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fastNameToolStripMenuItem,
            this.toolStripSeparator5,
            this.arroundDetectorToolStripMenuItem,
            this.showDetectorWorkAreaToolStripMenuItem,
            this.toolStripSeparator4,
            this.toolStripMenuItem1,
            this.toolStripSeparator8,
            this.ignoreEndLabelToolStripMenuItem,
            this.noCheckDublicateToolStripMenuItem,
            this.doNotShowLablesToolStripMenuItem,
            this.doNotResetZoomToolStripMenuItem});
            this.settingToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.settingToolStripMenuItem.Name = "settingToolStripMenuItem";
            this.settingToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.settingToolStripMenuItem.Text = "Settings";
            // 
            // fastNameToolStripMenuItem
            // 
            this.fastNameToolStripMenuItem.Name = "fastNameToolStripMenuItem";
            this.fastNameToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.fastNameToolStripMenuItem.Text = "Fast names";
            this.fastNameToolStripMenuItem.Click += new System.EventHandler(this.FastNameSettingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(213, 6);
            // 
            // arroundDetectorToolStripMenuItem
            // 
            this.arroundDetectorToolStripMenuItem.Name = "arroundDetectorToolStripMenuItem";
            this.arroundDetectorToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.arroundDetectorToolStripMenuItem.Text = "Arround Detector";
            this.arroundDetectorToolStripMenuItem.Click += new System.EventHandler(this.arroundDetectorToolStripMenuItem_Click);
            // 
            // showDetectorWorkAreaToolStripMenuItem
            // 
            this.showDetectorWorkAreaToolStripMenuItem.Name = "showDetectorWorkAreaToolStripMenuItem";
            this.showDetectorWorkAreaToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.showDetectorWorkAreaToolStripMenuItem.Text = "Show Detector Work Area";
            this.showDetectorWorkAreaToolStripMenuItem.Click += new System.EventHandler(this.showDetectorWorkAreaToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(213, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.colorSchemeToolStripMenuItem,
            this.loadPolygonColorSchemeToolStripMenuItem,
            this.savePolygonColorSchemeToolStripMenuItem,
            this.getAllLabelsToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(216, 22);
            this.toolStripMenuItem1.Text = "Polygon Color Scheme";
            // 
            // colorSchemeToolStripMenuItem
            // 
            this.colorSchemeToolStripMenuItem.Name = "colorSchemeToolStripMenuItem";
            this.colorSchemeToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
            this.colorSchemeToolStripMenuItem.Text = "Class Priority List";
            this.colorSchemeToolStripMenuItem.Click += new System.EventHandler(this.colorSchemeToolStripMenuItem_Click);
            // 
            // loadPolygonColorSchemeToolStripMenuItem
            // 
            this.loadPolygonColorSchemeToolStripMenuItem.Name = "loadPolygonColorSchemeToolStripMenuItem";
            this.loadPolygonColorSchemeToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
            this.loadPolygonColorSchemeToolStripMenuItem.Text = "Load Polygon Color Scheme";
            this.loadPolygonColorSchemeToolStripMenuItem.Click += new System.EventHandler(this.loadPolygonColorSchemeToolStripMenuItem_Click);
            // 
            // savePolygonColorSchemeToolStripMenuItem
            // 
            this.savePolygonColorSchemeToolStripMenuItem.Name = "savePolygonColorSchemeToolStripMenuItem";
            this.savePolygonColorSchemeToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
            this.savePolygonColorSchemeToolStripMenuItem.Text = "Save Polygon Color Scheme";
            this.savePolygonColorSchemeToolStripMenuItem.Click += new System.EventHandler(this.savePolygonColorSchemeToolStripMenuItem_Click);
            // 
            // getAllLabelsToolStripMenuItem
            // 
            this.getAllLabelsToolStripMenuItem.Name = "getAllLabelsToolStripMenuItem";
            this.getAllLabelsToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
            this.getAllLabelsToolStripMenuItem.Text = "Get All Labels";
            this.getAllLabelsToolStripMenuItem.Click += new System.EventHandler(this.getAllLabelsToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(213, 6);
            // 
            // ignoreEndLabelToolStripMenuItem
            // 
            this.ignoreEndLabelToolStripMenuItem.Checked = true;
            this.ignoreEndLabelToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ignoreEndLabelToolStripMenuItem.Name = "ignoreEndLabelToolStripMenuItem";
            this.ignoreEndLabelToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.ignoreEndLabelToolStripMenuItem.Text = "Automatic Make End Label";
            this.ignoreEndLabelToolStripMenuItem.Click += new System.EventHandler(this.IgnoreEndLabelToolStripMenuItem_Click);
            // 
            // noCheckDublicateToolStripMenuItem
            // 
            this.noCheckDublicateToolStripMenuItem.Checked = true;
            this.noCheckDublicateToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.noCheckDublicateToolStripMenuItem.Name = "noCheckDublicateToolStripMenuItem";
            this.noCheckDublicateToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.noCheckDublicateToolStripMenuItem.Text = "Do Not Check Duplicates";
            this.noCheckDublicateToolStripMenuItem.Click += new System.EventHandler(this.NoCheckDublicateToolStripMenuItem_Click);
            // 
            // doNotShowLablesToolStripMenuItem
            // 
            this.doNotShowLablesToolStripMenuItem.Name = "doNotShowLablesToolStripMenuItem";
            this.doNotShowLablesToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.doNotShowLablesToolStripMenuItem.Text = "Do Not Show Lables";
            this.doNotShowLablesToolStripMenuItem.Click += new System.EventHandler(this.DoNotShowLablesToolStripMenuItem_Click);
            // 
            // doNotResetZoomToolStripMenuItem
            // 
            this.doNotResetZoomToolStripMenuItem.Name = "doNotResetZoomToolStripMenuItem";
            this.doNotResetZoomToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.doNotResetZoomToolStripMenuItem.Text = "Do Not Reset Zoom";
            this.doNotResetZoomToolStripMenuItem.Click += new System.EventHandler(this.DoNotResetZoomToolStripMenuItem_Click);
            // 
            // utilsToolStripMenuItem
            // 
            this.utilsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.splitAppearanceToolStripMenuItem,
            this.toolStripSeparator6,
            this.generateImageMasksToolStripMenuItem,
            this.ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem,
            this.toolStripSeparator7,
            this.exportToolStripMenuItem,
            this.ggToolStripMenuItem});
            this.utilsToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.utilsToolStripMenuItem.Name = "utilsToolStripMenuItem";
            this.utilsToolStripMenuItem.Size = new System.Drawing.Size(42, 20);
            this.utilsToolStripMenuItem.Text = "Utils";
            // 
            // splitAppearanceToolStripMenuItem
            // 
            this.splitAppearanceToolStripMenuItem.Name = "splitAppearanceToolStripMenuItem";
            this.splitAppearanceToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.splitAppearanceToolStripMenuItem.Text = "Split Appearance";
            this.splitAppearanceToolStripMenuItem.Click += new System.EventHandler(this.splitAppearanceToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(261, 6);
            // 
            // generateImageMasksToolStripMenuItem
            // 
            this.generateImageMasksToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.generateToolStripMenuItem,
            this.genetateAutoToolStripMenuItem,
            this.useIgnoreLabelToolStripMenuItem,
            this.useDrawInsidePolygonToolStripMenuItem,
            this.toolStripPolygonBGColorSelector,
            this.saveBMPToolStripMenuItem});
            this.generateImageMasksToolStripMenuItem.Name = "generateImageMasksToolStripMenuItem";
            this.generateImageMasksToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.generateImageMasksToolStripMenuItem.Text = "Generate Image Masks";
            // 
            // generateToolStripMenuItem
            // 
            this.generateToolStripMenuItem.Name = "generateToolStripMenuItem";
            this.generateToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.generateToolStripMenuItem.Text = "Manual Generate";
            this.generateToolStripMenuItem.Click += new System.EventHandler(this.generateToolStripMenuItem_Click);
            // 
            // genetateAutoToolStripMenuItem
            // 
            this.genetateAutoToolStripMenuItem.Name = "genetateAutoToolStripMenuItem";
            this.genetateAutoToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.genetateAutoToolStripMenuItem.Text = "Batch Genetate";
            this.genetateAutoToolStripMenuItem.Click += new System.EventHandler(this.GenetateAutoToolStripMenuItem_Click);
            // 
            // useIgnoreLabelToolStripMenuItem
            // 
            this.useIgnoreLabelToolStripMenuItem.Name = "useIgnoreLabelToolStripMenuItem";
            this.useIgnoreLabelToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.useIgnoreLabelToolStripMenuItem.Text = "Draw IgnoreLabel";
            this.useIgnoreLabelToolStripMenuItem.Click += new System.EventHandler(this.useIgnoreLabelToolStripMenuItem_Click);
            // 
            // useDrawInsidePolygonToolStripMenuItem
            // 
            this.useDrawInsidePolygonToolStripMenuItem.Checked = true;
            this.useDrawInsidePolygonToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.useDrawInsidePolygonToolStripMenuItem.Name = "useDrawInsidePolygonToolStripMenuItem";
            this.useDrawInsidePolygonToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.useDrawInsidePolygonToolStripMenuItem.Text = "Draw InsidePolygon";
            this.useDrawInsidePolygonToolStripMenuItem.Click += new System.EventHandler(this.useDrawInsidePolygonToolStripMenuItem_Click);
            // 
            // toolStripPolygonBGColorSelector
            // 
            this.toolStripPolygonBGColorSelector.Name = "toolStripPolygonBGColorSelector";
            this.toolStripPolygonBGColorSelector.Size = new System.Drawing.Size(179, 22);
            this.toolStripPolygonBGColorSelector.Text = "BG Color";
            this.toolStripPolygonBGColorSelector.Click += new System.EventHandler(this.toolStripPolygonBGColorCelector_click);
            // 
            // saveBMPToolStripMenuItem
            // 
            this.saveBMPToolStripMenuItem.Name = "saveBMPToolStripMenuItem";
            this.saveBMPToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.saveBMPToolStripMenuItem.Text = "Save BMP";
            this.saveBMPToolStripMenuItem.Click += new System.EventHandler(this.saveBMPToolStripMenuItem_Click);
            // 
            // ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem
            // 
            this.ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem.Name = "ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem";
            this.ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem.Text = "Ganerate Rectangles From Pylogons";
            this.ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem.Click += new System.EventHandler(this.ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(261, 6);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toMaskrcnnFormatToolStripMenuItem,
            this.toMaskrcnnFormatBatchToolStripMenuItem});
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.exportToolStripMenuItem.Text = "Export";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // toMaskrcnnFormatToolStripMenuItem
            // 
            this.toMaskrcnnFormatToolStripMenuItem.Name = "toMaskrcnnFormatToolStripMenuItem";
            this.toMaskrcnnFormatToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.toMaskrcnnFormatToolStripMenuItem.Text = "To Mask-rcnn Format";
            this.toMaskrcnnFormatToolStripMenuItem.Click += new System.EventHandler(this.toMaskrcnnFormatToolStripMenuItem_Click);
            // 
            // toMaskrcnnFormatBatchToolStripMenuItem
            // 
            this.toMaskrcnnFormatBatchToolStripMenuItem.Name = "toMaskrcnnFormatBatchToolStripMenuItem";
            this.toMaskrcnnFormatBatchToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.toMaskrcnnFormatBatchToolStripMenuItem.Text = "To Mask-rcnn Format Batch";
            this.toMaskrcnnFormatBatchToolStripMenuItem.Click += new System.EventHandler(this.toMaskrcnnFormatBatchToolStripMenuItem_Click);
            // 
            // ggToolStripMenuItem
            // 
            this.ggToolStripMenuItem.Name = "ggToolStripMenuItem";
            this.ggToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.ggToolStripMenuItem.Text = "gg";
            this.ggToolStripMenuItem.Click += new System.EventHandler(this.ggToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusAroundDetectorLabel,
            this.toolStripStatusSermentationDetectorLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 530);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.statusStrip1.Size = new System.Drawing.Size(908, 22);
            this.statusStrip1.TabIndex = 13;
            this.statusStrip1.Tag = "";
            // 
            // toolStripStatusAroundDetectorLabel
            // 
            this.toolStripStatusAroundDetectorLabel.BackColor = System.Drawing.Color.Black;
            this.toolStripStatusAroundDetectorLabel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.toolStripStatusAroundDetectorLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusAroundDetectorLabel.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            this.toolStripStatusAroundDetectorLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusAroundDetectorLabel.ForeColor = System.Drawing.Color.LightCoral;
            this.toolStripStatusAroundDetectorLabel.Name = "toolStripStatusAroundDetectorLabel";
            this.toolStripStatusAroundDetectorLabel.Size = new System.Drawing.Size(158, 19);
            this.toolStripStatusAroundDetectorLabel.Tag = "AroundDetector";
            this.toolStripStatusAroundDetectorLabel.Text = "Arround Detector Loading...";
            this.toolStripStatusAroundDetectorLabel.Visible = false;
            // 
            // toolStripStatusSermentationDetectorLabel
            // 
            this.toolStripStatusSermentationDetectorLabel.ForeColor = System.Drawing.Color.LightCoral;
            this.toolStripStatusSermentationDetectorLabel.Name = "toolStripStatusSermentationDetectorLabel";
            this.toolStripStatusSermentationDetectorLabel.Size = new System.Drawing.Size(172, 17);
            this.toolStripStatusSermentationDetectorLabel.Tag = "SermentationDetector";
            this.toolStripStatusSermentationDetectorLabel.Text = "Sermentation Detector Loading";
            this.toolStripStatusSermentationDetectorLabel.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.panel2.Controls.Add(this.PairCollection_SettingPanel);
            this.panel2.Controls.Add(this.labelCollectionLabels);
            this.panel2.Controls.Add(this.SelectAllLabelCheckBox);
            this.panel2.Controls.Add(this.labelFaceRectSize);
            this.panel2.Controls.Add(this.labelCurrentMarkupType);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.panel2_top);
            this.panel2.Location = new System.Drawing.Point(914, 27);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(295, 552);
            this.panel2.TabIndex = 12;
            // 
            // PairCollection_SettingPanel
            // 
            this.PairCollection_SettingPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.PairCollection_SettingPanel.Controls.Add(this.PairCollection_OffsetHnumericUpDown);
            this.PairCollection_SettingPanel.Controls.Add(this.PairCollection_OffsetWnumericUpDown);
            this.PairCollection_SettingPanel.Controls.Add(this.label6);
            this.PairCollection_SettingPanel.Controls.Add(this.label7);
            this.PairCollection_SettingPanel.Controls.Add(this.label8);
            this.PairCollection_SettingPanel.Controls.Add(this.PairCollection_OffsetYnumericUpDown);
            this.PairCollection_SettingPanel.Controls.Add(this.PairCollection_OffsetXnumericUpDown);
            this.PairCollection_SettingPanel.Controls.Add(this.label5);
            this.PairCollection_SettingPanel.Controls.Add(this.label4);
            this.PairCollection_SettingPanel.Controls.Add(this.label3);
            this.PairCollection_SettingPanel.Controls.Add(this.label2);
            this.PairCollection_SettingPanel.Controls.Add(this.PairCollection_trackBar);
            this.PairCollection_SettingPanel.Location = new System.Drawing.Point(11, 421);
            this.PairCollection_SettingPanel.Name = "PairCollection_SettingPanel";
            this.PairCollection_SettingPanel.Size = new System.Drawing.Size(275, 75);
            this.PairCollection_SettingPanel.TabIndex = 6;
            // 
            // PairCollection_OffsetHnumericUpDown
            // 
            this.PairCollection_OffsetHnumericUpDown.CausesValidation = false;
            this.PairCollection_OffsetHnumericUpDown.Location = new System.Drawing.Point(166, 53);
            this.PairCollection_OffsetHnumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.PairCollection_OffsetHnumericUpDown.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.PairCollection_OffsetHnumericUpDown.Name = "PairCollection_OffsetHnumericUpDown";
            this.PairCollection_OffsetHnumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.PairCollection_OffsetHnumericUpDown.TabIndex = 12;
            this.PairCollection_OffsetHnumericUpDown.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.PairCollection_OffsetHnumericUpDown.ValueChanged += new System.EventHandler(this.PairCollection_OffsetHnumericUpDown_ValueChanged);
            // 
            // PairCollection_OffsetWnumericUpDown
            // 
            this.PairCollection_OffsetWnumericUpDown.CausesValidation = false;
            this.PairCollection_OffsetWnumericUpDown.Location = new System.Drawing.Point(93, 52);
            this.PairCollection_OffsetWnumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.PairCollection_OffsetWnumericUpDown.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.PairCollection_OffsetWnumericUpDown.Name = "PairCollection_OffsetWnumericUpDown";
            this.PairCollection_OffsetWnumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.PairCollection_OffsetWnumericUpDown.TabIndex = 8;
            this.PairCollection_OffsetWnumericUpDown.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.PairCollection_OffsetWnumericUpDown.ValueChanged += new System.EventHandler(this.PairCollection_OffsetWnumericUpDown_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.label6.Location = new System.Drawing.Point(146, 54);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(15, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "H";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.label7.Location = new System.Drawing.Point(73, 54);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(18, 13);
            this.label7.TabIndex = 10;
            this.label7.Text = "W";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.label8.Location = new System.Drawing.Point(7, 55);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(35, 13);
            this.label8.TabIndex = 9;
            this.label8.Text = "Offset";
            // 
            // PairCollection_OffsetYnumericUpDown
            // 
            this.PairCollection_OffsetYnumericUpDown.CausesValidation = false;
            this.PairCollection_OffsetYnumericUpDown.Location = new System.Drawing.Point(166, 29);
            this.PairCollection_OffsetYnumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.PairCollection_OffsetYnumericUpDown.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.PairCollection_OffsetYnumericUpDown.Name = "PairCollection_OffsetYnumericUpDown";
            this.PairCollection_OffsetYnumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.PairCollection_OffsetYnumericUpDown.TabIndex = 7;
            this.PairCollection_OffsetYnumericUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.PairCollection_OffsetYnumericUpDown.ValueChanged += new System.EventHandler(this.PairCollection_OffsetYnumericUpDown_ValueChanged);
            // 
            // PairCollection_OffsetXnumericUpDown
            // 
            this.PairCollection_OffsetXnumericUpDown.CausesValidation = false;
            this.PairCollection_OffsetXnumericUpDown.Location = new System.Drawing.Point(93, 28);
            this.PairCollection_OffsetXnumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.PairCollection_OffsetXnumericUpDown.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.PairCollection_OffsetXnumericUpDown.Name = "PairCollection_OffsetXnumericUpDown";
            this.PairCollection_OffsetXnumericUpDown.Size = new System.Drawing.Size(47, 20);
            this.PairCollection_OffsetXnumericUpDown.TabIndex = 0;
            this.PairCollection_OffsetXnumericUpDown.Value = new decimal(new int[] {
            41,
            0,
            0,
            0});
            this.PairCollection_OffsetXnumericUpDown.ValueChanged += new System.EventHandler(this.PairCollection_OffsetXnumericUpDown_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.label5.Location = new System.Drawing.Point(146, 30);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(14, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Y";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.label4.Location = new System.Drawing.Point(73, 30);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(14, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "X";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.label3.Location = new System.Drawing.Point(7, 31);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Offset";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.label2.Location = new System.Drawing.Point(7, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Mix Coef";
            // 
            // PairCollection_trackBar
            // 
            this.PairCollection_trackBar.CausesValidation = false;
            this.PairCollection_trackBar.Location = new System.Drawing.Point(76, 3);
            this.PairCollection_trackBar.Maximum = 100;
            this.PairCollection_trackBar.Name = "PairCollection_trackBar";
            this.PairCollection_trackBar.Size = new System.Drawing.Size(193, 45);
            this.PairCollection_trackBar.TabIndex = 0;
            this.PairCollection_trackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.PairCollection_trackBar.Value = 50;
            this.PairCollection_trackBar.Scroll += new System.EventHandler(this.PairCollection_trackBar_Scroll);
            // 
            // labelCollectionLabels
            // 
            this.labelCollectionLabels.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.labelCollectionLabels.Location = new System.Drawing.Point(36, 8);
            this.labelCollectionLabels.Margin = new System.Windows.Forms.Padding(0);
            this.labelCollectionLabels.Name = "labelCollectionLabels";
            this.labelCollectionLabels.Size = new System.Drawing.Size(250, 18);
            this.labelCollectionLabels.TabIndex = 1;
            this.labelCollectionLabels.Text = "Image Collection Labels";
            this.labelCollectionLabels.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SelectAllLabelCheckBox
            // 
            this.SelectAllLabelCheckBox.AutoSize = true;
            this.SelectAllLabelCheckBox.Location = new System.Drawing.Point(18, 11);
            this.SelectAllLabelCheckBox.Name = "SelectAllLabelCheckBox";
            this.SelectAllLabelCheckBox.Size = new System.Drawing.Size(15, 14);
            this.SelectAllLabelCheckBox.TabIndex = 0;
            this.SelectAllLabelCheckBox.UseVisualStyleBackColor = true;
            this.SelectAllLabelCheckBox.CheckedChanged += new System.EventHandler(this.SelectAllLabelCheckBox_CheckedChanged);
            // 
            // labelFaceRectSize
            // 
            this.labelFaceRectSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelFaceRectSize.BackColor = System.Drawing.Color.Transparent;
            this.labelFaceRectSize.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.labelFaceRectSize.Location = new System.Drawing.Point(5, 518);
            this.labelFaceRectSize.Name = "labelFaceRectSize";
            this.labelFaceRectSize.Size = new System.Drawing.Size(235, 25);
            this.labelFaceRectSize.TabIndex = 3;
            this.labelFaceRectSize.Text = "Size of selected rectangle:";
            this.labelFaceRectSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelCurrentMarkupType
            // 
            this.labelCurrentMarkupType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelCurrentMarkupType.BackColor = System.Drawing.Color.Transparent;
            this.labelCurrentMarkupType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelCurrentMarkupType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.labelCurrentMarkupType.Location = new System.Drawing.Point(84, 499);
            this.labelCurrentMarkupType.Name = "labelCurrentMarkupType";
            this.labelCurrentMarkupType.Size = new System.Drawing.Size(199, 21);
            this.labelCurrentMarkupType.TabIndex = 4;
            this.labelCurrentMarkupType.Text = "Rectangular Markup";
            this.labelCurrentMarkupType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.label1.Location = new System.Drawing.Point(5, 499);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 21);
            this.label1.TabIndex = 5;
            this.label1.Text = "Markup Type:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2_top
            // 
            this.panel2_top.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2_top.AutoScroll = true;
            this.panel2_top.BackColor = System.Drawing.Color.Transparent;
            this.panel2_top.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.panel2_top.Location = new System.Drawing.Point(8, 31);
            this.panel2_top.Name = "panel2_top";
            this.panel2_top.Size = new System.Drawing.Size(278, 384);
            this.panel2_top.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.panel1.Controls.Add(this.labelsOccurenceDisplayControl);
            this.panel1.Controls.Add(this.trackBar);
            this.panel1.Controls.Add(this.panelImage);
            this.panel1.Controls.Add(this.prev20FrameBtn);
            this.panel1.Controls.Add(this.FramePathLabel);
            this.panel1.Controls.Add(this.prev5FrameBtn);
            this.panel1.Controls.Add(this.MakrupPathLabel);
            this.panel1.Controls.Add(this.prevFrameBtn);
            this.panel1.Controls.Add(this.frameNumberLabel);
            this.panel1.Controls.Add(this.nextFrameBtn);
            this.panel1.Controls.Add(this.next20FrameBtn);
            this.panel1.Controls.Add(this.next5FrameBtn);
            this.panel1.Controls.Add(this.statusStrip1);
            this.panel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.panel1.Location = new System.Drawing.Point(0, 27);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(908, 552);
            this.panel1.TabIndex = 1;
            // 
            // labelsOccurenceDisplayControl
            // 
            this.labelsOccurenceDisplayControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelsOccurenceDisplayControl.BackColor = System.Drawing.Color.Transparent;
            this.labelsOccurenceDisplayControl.Enabled = false;
            this.labelsOccurenceDisplayControl.Location = new System.Drawing.Point(16, 445);
            this.labelsOccurenceDisplayControl.MinimumSize = new System.Drawing.Size(0, 5);
            this.labelsOccurenceDisplayControl.Name = "labelsOccurenceDisplayControl";
            this.labelsOccurenceDisplayControl.ParentForm = null;
            this.labelsOccurenceDisplayControl.Size = new System.Drawing.Size(876, 5);
            this.labelsOccurenceDisplayControl.TabIndex = 16;
            // 
            // trackBar
            // 
            this.trackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.trackBar.Enabled = false;
            this.trackBar.Location = new System.Drawing.Point(3, 421);
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(902, 45);
            this.trackBar.TabIndex = 17;
            this.trackBar.Scroll += new System.EventHandler(this.TrackBar_Scroll);
            this.trackBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseUp);
            // 
            // panelImage
            // 
            this.panelImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelImage.BackColor = System.Drawing.Color.Transparent;
            this.panelImage.Controls.Add(this.markedObjectsMainControl);
            this.panelImage.Location = new System.Drawing.Point(3, 0);
            this.panelImage.Name = "panelImage";
            this.panelImage.Size = new System.Drawing.Size(896, 415);
            this.panelImage.TabIndex = 15;
            this.panelImage.Scroll += new System.Windows.Forms.ScrollEventHandler(this.PanelImage_Scroll);
            this.panelImage.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelImage_Paint);
            // 
            // markedObjectsMainControl
            // 
            this.markedObjectsMainControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.markedObjectsMainControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.markedObjectsMainControl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.markedObjectsMainControl.ForeColor = System.Drawing.Color.White;
            this.markedObjectsMainControl.Location = new System.Drawing.Point(3, 3);
            this.markedObjectsMainControl.Name = "markedObjectsMainControl";
            this.markedObjectsMainControl.ParentForm = null;
            this.markedObjectsMainControl.Size = new System.Drawing.Size(886, 412);
            this.markedObjectsMainControl.TabIndex = 0;
            this.markedObjectsMainControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MarkedObjectsMainControl_KeyDown);
            this.markedObjectsMainControl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MarkedObjectsMainControl_KeyPress);
            this.markedObjectsMainControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MarkedObjectsMainControl_KeyUp);
            this.markedObjectsMainControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MarkedObjectsMainControl_MouseMove);
            // 
            // prev20FrameBtn
            // 
            this.prev20FrameBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.prev20FrameBtn.BackColor = System.Drawing.Color.Transparent;
            this.prev20FrameBtn.BackgroundImage = global::ObjectMarkup.Properties.Resources.prev20;
            this.prev20FrameBtn.Enabled = false;
            this.prev20FrameBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.prev20FrameBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.prev20FrameBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.prev20FrameBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.prev20FrameBtn.Location = new System.Drawing.Point(14, 465);
            this.prev20FrameBtn.Name = "prev20FrameBtn";
            this.prev20FrameBtn.Size = new System.Drawing.Size(51, 52);
            this.prev20FrameBtn.TabIndex = 18;
            this.prev20FrameBtn.UseVisualStyleBackColor = true;
            this.prev20FrameBtn.Click += new System.EventHandler(this.prev20FrameBtn_Click);
            this.prev20FrameBtn.MouseEnter += new System.EventHandler(this.prev20FrameBtn_MouseEnter);
            this.prev20FrameBtn.MouseLeave += new System.EventHandler(this.prev20FrameBtn_MouseLeave);
            // 
            // FramePathLabel
            // 
            this.FramePathLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.FramePathLabel.BackColor = System.Drawing.Color.Transparent;
            this.FramePathLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.FramePathLabel.Location = new System.Drawing.Point(371, 483);
            this.FramePathLabel.Name = "FramePathLabel";
            this.FramePathLabel.Size = new System.Drawing.Size(528, 13);
            this.FramePathLabel.TabIndex = 25;
            this.FramePathLabel.Text = "Frame path: ";
            this.FramePathLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FramePathLabel_MouseClick);
            // 
            // prev5FrameBtn
            // 
            this.prev5FrameBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.prev5FrameBtn.BackColor = System.Drawing.Color.Transparent;
            this.prev5FrameBtn.BackgroundImage = global::ObjectMarkup.Properties.Resources.prev5;
            this.prev5FrameBtn.Enabled = false;
            this.prev5FrameBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.prev5FrameBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.prev5FrameBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.prev5FrameBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.prev5FrameBtn.Location = new System.Drawing.Point(71, 466);
            this.prev5FrameBtn.Name = "prev5FrameBtn";
            this.prev5FrameBtn.Size = new System.Drawing.Size(51, 52);
            this.prev5FrameBtn.TabIndex = 19;
            this.prev5FrameBtn.UseVisualStyleBackColor = true;
            this.prev5FrameBtn.Click += new System.EventHandler(this.prev5FrameBtn_Click);
            this.prev5FrameBtn.MouseEnter += new System.EventHandler(this.prev5FrameBtn_MouseEnter);
            this.prev5FrameBtn.MouseLeave += new System.EventHandler(this.prev5FrameBtn_MouseLeave);
            // 
            // MakrupPathLabel
            // 
            this.MakrupPathLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MakrupPathLabel.BackColor = System.Drawing.Color.Transparent;
            this.MakrupPathLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.MakrupPathLabel.Location = new System.Drawing.Point(371, 463);
            this.MakrupPathLabel.Name = "MakrupPathLabel";
            this.MakrupPathLabel.Size = new System.Drawing.Size(528, 13);
            this.MakrupPathLabel.TabIndex = 24;
            this.MakrupPathLabel.Text = "Markup";
            // 
            // prevFrameBtn
            // 
            this.prevFrameBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.prevFrameBtn.BackColor = System.Drawing.Color.Transparent;
            this.prevFrameBtn.BackgroundImage = global::ObjectMarkup.Properties.Resources.prev;
            this.prevFrameBtn.Enabled = false;
            this.prevFrameBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.prevFrameBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.prevFrameBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.prevFrameBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.prevFrameBtn.Location = new System.Drawing.Point(127, 466);
            this.prevFrameBtn.Name = "prevFrameBtn";
            this.prevFrameBtn.Size = new System.Drawing.Size(51, 52);
            this.prevFrameBtn.TabIndex = 20;
            this.prevFrameBtn.UseVisualStyleBackColor = true;
            this.prevFrameBtn.Click += new System.EventHandler(this.prevFrameBtn_Click);
            this.prevFrameBtn.MouseEnter += new System.EventHandler(this.prevFrameBtn_MouseEnter);
            this.prevFrameBtn.MouseLeave += new System.EventHandler(this.prevFrameBtn_MouseLeave);
            // 
            // frameNumberLabel
            // 
            this.frameNumberLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.frameNumberLabel.BackColor = System.Drawing.Color.Transparent;
            this.frameNumberLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(153)))), ((int)(((byte)(190)))));
            this.frameNumberLabel.Location = new System.Drawing.Point(371, 503);
            this.frameNumberLabel.Name = "frameNumberLabel";
            this.frameNumberLabel.Size = new System.Drawing.Size(528, 14);
            this.frameNumberLabel.TabIndex = 26;
            this.frameNumberLabel.Text = "Frame: 0  /  0";
            // 
            // nextFrameBtn
            // 
            this.nextFrameBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nextFrameBtn.BackColor = System.Drawing.Color.Transparent;
            this.nextFrameBtn.BackgroundImage = global::ObjectMarkup.Properties.Resources.next;
            this.nextFrameBtn.Enabled = false;
            this.nextFrameBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.nextFrameBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.nextFrameBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.nextFrameBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.nextFrameBtn.Location = new System.Drawing.Point(184, 466);
            this.nextFrameBtn.Name = "nextFrameBtn";
            this.nextFrameBtn.Size = new System.Drawing.Size(51, 52);
            this.nextFrameBtn.TabIndex = 21;
            this.nextFrameBtn.UseVisualStyleBackColor = false;
            this.nextFrameBtn.Click += new System.EventHandler(this.nextFrameBtn_Click);
            this.nextFrameBtn.MouseEnter += new System.EventHandler(this.nextFrameBtn_MouseEnter);
            this.nextFrameBtn.MouseLeave += new System.EventHandler(this.nextFrameBtn_MouseLeave);
            // 
            // next20FrameBtn
            // 
            this.next20FrameBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.next20FrameBtn.BackColor = System.Drawing.Color.Transparent;
            this.next20FrameBtn.BackgroundImage = global::ObjectMarkup.Properties.Resources.next20;
            this.next20FrameBtn.Enabled = false;
            this.next20FrameBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.next20FrameBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.next20FrameBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.next20FrameBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.next20FrameBtn.Location = new System.Drawing.Point(298, 467);
            this.next20FrameBtn.Name = "next20FrameBtn";
            this.next20FrameBtn.Size = new System.Drawing.Size(51, 52);
            this.next20FrameBtn.TabIndex = 23;
            this.next20FrameBtn.UseVisualStyleBackColor = true;
            this.next20FrameBtn.Click += new System.EventHandler(this.next20FrameBtn_Click);
            this.next20FrameBtn.MouseEnter += new System.EventHandler(this.next20FrameBtn_MouseEnter);
            this.next20FrameBtn.MouseLeave += new System.EventHandler(this.next20FrameBtn_MouseLeave);
            // 
            // next5FrameBtn
            // 
            this.next5FrameBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.next5FrameBtn.BackColor = System.Drawing.Color.Transparent;
            this.next5FrameBtn.BackgroundImage = global::ObjectMarkup.Properties.Resources.next5;
            this.next5FrameBtn.Enabled = false;
            this.next5FrameBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.next5FrameBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.next5FrameBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.next5FrameBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.next5FrameBtn.Location = new System.Drawing.Point(241, 466);
            this.next5FrameBtn.Name = "next5FrameBtn";
            this.next5FrameBtn.Size = new System.Drawing.Size(51, 52);
            this.next5FrameBtn.TabIndex = 22;
            this.next5FrameBtn.UseVisualStyleBackColor = true;
            this.next5FrameBtn.Click += new System.EventHandler(this.next5FrameBtn_Click);
            this.next5FrameBtn.MouseEnter += new System.EventHandler(this.next5FrameBtn_MouseEnter);
            this.next5FrameBtn.MouseLeave += new System.EventHandler(this.next5FrameBtn_MouseLeave);
            // 
            // loadSelectedImageListToolStripMenuItem
            // 
            this.loadSelectedImageListToolStripMenuItem.Name = "loadSelectedImageListToolStripMenuItem";
            this.loadSelectedImageListToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
            this.loadSelectedImageListToolStripMenuItem.Text = "Load Selected Image List";
            this.loadSelectedImageListToolStripMenuItem.Click += new System.EventHandler(this.loadSelectedImageListToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(8)))), ((int)(((byte)(8)))), ((int)(((byte)(8)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(1209, 579);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.mainMenu);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Black;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.mainMenu;
            this.MinimumSize = new System.Drawing.Size(744, 431);
            this.Name = "MainForm";
            this.Text = "Soldarix Object Markup";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.PairCollection_SettingPanel.ResumeLayout(false);
            this.PairCollection_SettingPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_OffsetHnumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_OffsetWnumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_OffsetYnumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_OffsetXnumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PairCollection_trackBar)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            this.panelImage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
