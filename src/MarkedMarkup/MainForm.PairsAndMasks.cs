/*
 * Handles several main-window actions: a temporary combo box for jumping to a frame by file name,
 * copying the current frame's path to the clipboard, drag-and-drop loading, menu toggles, choosing
 * the mask background colour, loading colorMap/depthMap pairs, and two batch mask exporters. Both
 * exporters follow the same path. They collect png, jpg and bmp files recursively, replace
 * ImagePaths, call loadImageCollectionParameters, read one markup file into framesMarkedObjects,
 * and then walk allFramesObjects by the same index as ImagePaths. reSortPolygonsByPriority
 * rewrites each frame's object keys from PolygonColorScheme.Priority, so enumeration order follows
 * priority. Shared state includes ImagePaths, CurrentFrameNumber, PolygonColorScheme,
 * framesMarkedObjects and the pair fields.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

using Microsoft.WindowsAPICodePack.Dialogs; //for the CommonOpenDialog 
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static ObjectMarkup.Settings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MarkedMarkup {
  public partial class MainForm : System.Windows.Forms.Form
  {
    //обработчик события для сочетания клавиш
    private void findImageComboBox_keyDown( object sender, KeyEventArgs e) {
      // The handler is attached only in create_findImageCombobox, so sender is the combo box built
      // there.
      ComboBox findImageComboBox = sender as ComboBox;

      // Escape with no modifiers discards the box without moving to another frame. It is removed
      // from panel1 rather than hidden, so each left click on the path label builds a new one.
      if (e.Modifiers == Keys.None && e.KeyData == Keys.Escape) {
        this.panel1.Controls.Remove(findImageComboBox);
      } else if (e.Modifiers == Keys.None && e.KeyData == Keys.Enter) {
        // Text holds either what was typed, helped by the autocomplete suggestions, or the chosen
        // dropdown item. It is compared with file names without extension, so "frame_001" matches
        // "D:\set\frame_001.png". Find returns the first match when two subfolders hold the same
        // name.
        String toFind = findImageComboBox.Text;

        //Ищет первый кадр последовательности которого совпадает по имени с выбранным
        String foundFilename = ImagePaths.ToList().Find(item => Path.GetFileNameWithoutExtension(item) == toFind);

        if (foundFilename == null)
          MessageBox.Show("Can Not Find The Image!");

        // ImagePaths order is frame order, so the list index of the path is the frame number
        // handed to goToFrame.
        int imageOrder = ImagePaths.ToList().IndexOf(foundFilename);

        goToFrame(imageOrder);
        // The box is removed only after navigation, so the new frame is already shown when it
        // disappears.
        this.panel1.Controls.Remove(findImageComboBox);
      }
    }

    /// <summary>
    /// Losing focus also removes the box, so clicking anywhere else cancels the search.
    /// </summary>
    private void findImageComboBox_lostFocus(object sender, EventArgs e) {
      ComboBox findImageComboBox = sender as ComboBox;
      this.panel1.Controls.Remove(findImageComboBox);
    }

    private void create_findImageCombobox()
    {
      // With no image collection loaded there is nothing to search, so no box is created.
      if (ImagePaths == null) return;

      ComboBox findImageComboBox = new ComboBox();

      // The box is laid over the frame path label, two pixels higher, and sized like the frame
      // number label.
      findImageComboBox.Left = FramePathLabel.Left;
      findImageComboBox.Top = FramePathLabel.Top - 2;
      findImageComboBox.Width = (frameNumberLabel).Width;
      findImageComboBox.Height = (frameNumberLabel).Height;

      findImageComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
      findImageComboBox.AutoCompleteSource = AutoCompleteSource.CustomSource;

      findImageComboBox.DropDownStyle = ComboBoxStyle.DropDown;

      // Each name is added both to the autocomplete source and to the dropdown items, so
      // suggestions and the list offer the same names.
      foreach (string imagePath in ImagePaths) {
        string imageName = Path.GetFileNameWithoutExtension(imagePath);

        findImageComboBox.AutoCompleteCustomSource.Add(imageName);
        findImageComboBox.Items.Add(imageName);
      }

      // The box starts with the current frame's name, which Enter alone would navigate back to.
      findImageComboBox.Text = Path.GetFileNameWithoutExtension(ImagePaths[CurrentFrameNumber]);

      
      findImageComboBox.KeyDown += findImageComboBox_keyDown;
      findImageComboBox.LostFocus += findImageComboBox_lostFocus;

      // The box is brought to the front so it covers the label, and focused so typing goes to it;
      // that focus is also what lets LostFocus fire later.
      this.panel1.Controls.Add(findImageComboBox);
      findImageComboBox.BringToFront();
      findImageComboBox.Focus();
    }

    private void saveBMPToolStripMenuItem_Click(object sender, EventArgs e) {
      // GenerateMask reads this checked state to choose between BMP and PNG output.
      saveBMPToolStripMenuItem.Checked = !saveBMPToolStripMenuItem.Checked;
    }

    private void useDrawInsidePolygonToolStripMenuItem_Click(object sender, EventArgs e) {
      // GenerateMask reads this checked state to decide whether inside polygons get the per-pixel
      // pass.
      useDrawInsidePolygonToolStripMenuItem.Checked = !useDrawInsidePolygonToolStripMenuItem.Checked;
    }

    private void toolStripPolygonBGColorCelector_click(object sender, EventArgs e) {
      // создание диалогового окна для выбора цвета
      ColorDialog MyDialog = new ColorDialog();

      //Если цвет выбран,то его и сохраняем в цвете фона
      if (MyDialog.ShowDialog() == DialogResult.OK) {
        // A 10x10 bitmap filled with the chosen colour becomes the button image as a swatch. The
        // colour itself goes to PolygonColorScheme.BackGroundColor, which both exporters use to
        // clear the mask canvas.
        Bitmap newImage = new Bitmap(10, 10);
        Graphics graphics = Graphics.FromImage(newImage);
        graphics.Clear(MyDialog.Color);

        toolStripPolygonBGColorSelector.Image = newImage;
        PolygonColorScheme.BackGroundColor = MyDialog.Color;
      }
    }



    private void MainForm_Load(object sender, EventArgs e) {
      // The same swatch is built at startup so the button shows the initial background colour
      // before any choice is made.
      Bitmap newImage = new Bitmap(10, 10);
      Graphics graphics = Graphics.FromImage(newImage);
      graphics.Clear(PolygonColorScheme.BackGroundColor);

      toolStripPolygonBGColorSelector.Image = newImage;
    }

    private void MainForm_DragDrop(object sender, DragEventArgs e) {
      // Only a drop of exactly one item is handled. A path with no extension goes down the folder
      // branch. The extension comparison is case-sensitive, so only a lowercase ".txt" loads
      // markup.
      string[] filenames = (string[])e.Data.GetData("FileName");

      if (filenames.Length == 1) {
        if (Path.GetExtension(filenames[0]) == "") {
          LoadAllImagesFromFolder(filenames[0]);
        } else if (Path.GetExtension(filenames[0]) == ".txt") {
          loadMarkupFile(filenames[0], true);
        }
      }
    }

    private void MainForm_DragEnter(object sender, DragEventArgs e) {
      // Only file drops get the Copy effect. Other data keeps the default effect, and the drop is
      // not accepted.
      if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
        e.Effect = DragDropEffects.Copy;
      }
    }

    private void copyFullImagePathToClipboard() {
      if (ImagePaths == null) return;
      // The full path of the frame currently shown is what goes to the clipboard.
      string text = ImagePaths[CurrentFrameNumber];

      // A tray icon shows a one-second balloon confirming the copy.
      NotifyIcon notifier = new NotifyIcon();
      notifier.Visible = true;
      notifier.Icon = System.Drawing.SystemIcons.Information;

      notifier.BalloonTipText = "Full File Name Was Copied To Clipboard";
      notifier.ShowBalloonTip(1000);

      Clipboard.SetText(text);
    }
    /// <summary>
    /// A left click opens the search box and a right click copies the path; other buttons do
    /// nothing.
    /// </summary>
    private void FramePathLabel_MouseClick(object sender, MouseEventArgs e) {
      if (e.Button ==  MouseButtons.Left) {
        //панель поиска, переход к кадру по имени файла
        create_findImageCombobox();
      } else if(e.Button == MouseButtons.Right) {
        //скопировать путь к фалу в буфер обмена
        copyFullImagePathToClipboard();
      }
    }

    /// <summary>
    /// Each selected file is passed to loadMarkupFile in turn with false. The drag-and-drop path
    /// passes true for a single file.
    /// </summary>
    private void addMarkupToolStripMenuItem_Click(object sender, EventArgs e) {
      // 1. Создание диалога выбора файла разметки
      // используя Nuget библиотеку для работы с каталогами
      var dialog = new CommonOpenFileDialog();
      //Разрешить выбор нескольких файлов
      dialog.Multiselect = true;
      //Добавление фильтра
      dialog.Filters.Add(new CommonFileDialogFilter("markup files *.txt", ".txt"));
      var result = dialog.ShowDialog();
      if (result == CommonFileDialogResult.Ok) {
        foreach (string filename in dialog.FileNames) {
          loadMarkupFile(filename,false);
        }
      }
    }

    private void loadFromPairListbetaToolStripMenuItem_Click(object sender, EventArgs e) {
      // Pair mode is switched off and its collection and panel cleared before the dialog opens, so
      // cancelling or finding nothing leaves pair mode off.
      PairCollection_isUse = false;
      PairCollection.Clear();
      PairCollection_SettingPanel.Visible = false;


      //1. BrowseFolder
      var dialog = new CommonOpenFileDialog();
      dialog.Multiselect = false;
      //Облась выбора файлов
      dialog.IsFolderPicker = true; //означает folder selection mode

      // The picker returns a folder; its path is kept in ImageHeadfodler and used to rebuild depth
      // map paths below.
      var frenalt = dialog.ShowDialog();
      if (frenalt == CommonFileDialogResult.Ok)
      {
        //2.1 get File list
        ImageHeadfodler = dialog.FileName;
        
        List<string> colorMaps = new List<string>();
        List<string> depthMaps = new List<string>();

        var files = Directory.GetFiles(ImageHeadfodler);

        // Files are sorted by name prefix into colour maps and depth maps. Depth maps whose name
        // ends with "_w" are skipped and never take part in a pair.
        foreach (string fileName in files) {
          string name = Path.GetFileNameWithoutExtension(fileName);
          if (name.StartsWith("colorMap")){
            colorMaps.Add(fileName);
          } else if (name.StartsWith("depthMap")) {
            if (!name.EndsWith("_w")) {
              depthMaps.Add(fileName);
            }
          }
        }
        //Очистка  PairCollection
        PairCollection.Clear();

        //2.2 Create Pair List
        List<string> tempImagePaths = new List<string>();
        // A pair is found by swapping the prefix in the file name. For example,
        // "colorMap_0005.png" becomes "depthMap_0005.png", which is joined with the folder and
        // looked up among the depth maps found above.
        foreach(var colormapFileName in colorMaps) {
          string currentColormapFileName = Path.GetFileName(colormapFileName);
          string correctDepthMapFileName = currentColormapFileName.Replace("colorMap","depthMap");
          string depthmapFullPath = Path.Combine(ImageHeadfodler, correctDepthMapFileName);

          // The lookup compares full path strings. That works because Directory.GetFiles returned
          // paths built from the same folder string. Colour maps with no matching depth map are
          // dropped.
          if (depthMaps.Contains(depthmapFullPath)) {
            PairCollection.Add((colormapFileName, depthmapFullPath));

            tempImagePaths.Add(depthmapFullPath);
          }
        }


        //2.3 if  size >0 -> Visible = true and isUse = true
        //3.4 else Message, visible = false, isUse = false; the loaded frames stay

        if (tempImagePaths.Count() > 0) {
          // The depth maps, not the colour maps, become the frames. Frame parameters are rebuilt
          // before markup is read, so frame slots exist for each depth map.
          ImagePaths = tempImagePaths.ToArray();
          loadImageCollectionParameters();
          PairCollection_isUse = true;
          PairCollection_SettingPanel.Visible = true;

          // Markup is read for the new ImagePaths, then label occurrences are rebuilt from the
          // frame objects, and only then is the first frame shown.
          markedObjectsMainControl.readFromMultipleFiles(ImagePaths);

          labelsOccurenceDisplayControl.loadFromFrameRectangles(framesMarkedObjects.framesObjectsArray, true);

          goToFrame(0);
        }
        else {
          // Pair mode stays off, and the panel hidden, when no colour map has a depth map partner.
          MessageBox.Show("Not Found Images in current folder");
          PairCollection_isUse = false;
          PairCollection_SettingPanel.Visible = false;
        }
      } else {
        PairCollection_isUse = false;
        PairCollection_SettingPanel.Visible = false;
      }


      
    }

    private void PairCollection_trackBar_Scroll(object sender, EventArgs e) {
      // The trackbar value is divided by 100; for example, 40 gives 0.4. Focus goes back to the
      // markup control, which is repainted so the new coefficient is visible at once.
      PairCollection_overlayMixCoef = PairCollection_trackBar.Value / 100.0f;
      markedObjectsMainControl.Focus();
      markedObjectsMainControl.Refresh();
    }




    //параметры для экспорта в maskrcnn
    void exportToMaskRcnnFormat(string imageFolderPath, string markupFilePath, string colorSchemeFilePath, string saveFolderPath)
    {
      //1. подготовка  ImagePaths
      List<String> newImagePaths = new List<string>();
      // The scan covers all subfolders, and extensions are lowercased first, so ".PNG" and ".Jpg"
      // files are included.
      foreach (var v in Directory.GetFiles(imageFolderPath, "*", SearchOption.AllDirectories))
        if (Path.GetExtension(v).ToLower() == ".png" ||
            Path.GetExtension(v).ToLower() == ".jpg" ||
            Path.GetExtension(v).ToLower() == ".bmp")
          newImagePaths.Add(v);

      // Without images the loaded collection stays as it was.
      if (newImagePaths.Count == 0)
      {
        MessageBox.Show("Images not found.");
        return;
      }
      // From here on, the window's ImagePaths are replaced by the export set.
      ImagePaths = newImagePaths.ToArray();
      // The frame count is set before reading markup, so each image path has a frame slot at the
      // same index; the window's collection becomes these images.
      loadImageCollectionParameters();

      //2.чтение разметки
      markedObjectsMainControl.readFromSingleFiles(ImagePaths, markupFilePath, true);

  
      

      // all_data gets one entry per exported frame. all_labels maps a running index to each
      // distinct label in the order first seen.
      List<dynamic> all_data = new List<dynamic>();
      Dictionary<int, string> all_labels = new Dictionary<int, string>();
      int index = 0;

      Directory.CreateDirectory(saveFolderPath);

      Console.WriteLine("Strt Export to Mask-rcnn");


      // A white brush and pen fill each object's mask. The background is the colour chosen with
      // the swatch button.
      SolidBrush solidWhileBrush = new SolidBrush(Color.White);
      Pen whilePen = new Pen(solidWhileBrush);

      // Only frames that reach the export step are counted. Every 30th one forces a full
      // collection and waits for finalizers, so the bitmaps, graphics and Emgu images made per
      // frame are released during long runs.
      int garbageCounter = 0;
      
      // The index i addresses both allFramesObjects and ImagePaths. That holds because the frame
      // count was set from ImagePaths before the markup was read.
      for (int i = 0; i < framesMarkedObjects.allFramesObjects.Length; i++)
      {
        //Кадры без разметки пропускаются
        if (framesMarkedObjects.allFramesObjects[i].Count == 0)
          continue;

        //2. Сохранение картинки
        using (Bitmap bmp = new Bitmap(ImagePaths[i]))
        {
          //2. 1 Получение серии данных
          String fullImageFilepath = ImagePaths[i];
          // The output goes to <save folder>/<source folder name>/images and /masks. The source
          // folder name is its last path segment.
          String imageFolderName = Path.GetFileName(imageFolderPath);
          String imageFilename = Path.GetFileName(fullImageFilepath);
          Size imgSize = bmp.Size;
          
          //2. 2 пути к файлам
          String saveAllImages = Path.Combine(saveFolderPath, imageFolderName, "images");
          Directory.CreateDirectory(saveAllImages);
          Console.WriteLine(fullImageFilepath);
          String saveImageFilePath = Path.Combine(saveAllImages, imageFilename);

          //2. 3 сохранение файла

          #region image odd
          var backgroundImage = new Emgu.CV.Image<Bgr, byte>(bmp);

          //2. 3. 1. background
          Emgu.CV.Image<Bgr, byte> cleanedBackground = backgroundImage - new Bgr(Color.FromArgb(255, 0, 255)); // очищение бэкграунда

          // The image is read as grayscale, and the gray bitmap is cloned into 24bpp RGB. The
          // written image therefore has three equal channels and keeps the original file name and
          // extension.
          var backgroundImageGray = new Emgu.CV.Image<Gray, byte>(bmp);
          Emgu.CV.Image<Bgr, byte> beckgroundConvertetToRGB = new Emgu.CV.Image<Bgr, byte>(backgroundImageGray.Bitmap.Clone(
                  new Rectangle(0, 0, backgroundImageGray.Width, backgroundImageGray.Height),
                  System.Drawing.Imaging.PixelFormat.Format24bppRgb));
          CvInvoke.Imwrite(saveImageFilePath, beckgroundConvertetToRGB);
          #endregion




          //2.4 Маски
          String saveMaskFolder = new String[] { Path.Combine(saveFolderPath, imageFolderName, "masks") }[0];
          //создания папки для результата
          Directory.CreateDirectory(saveMaskFolder);


          // Each entry in the polygon dictionary for this frame produces one mask file.
          Dictionary<int, PolygonInfo> localPolygons = framesMarkedObjects.getPolygons(framesMarkedObjects.allFramesObjects[i]);

          List<dynamic> image_data = new List<dynamic>();
          // Mask numbering restarts at 0 for every image.
          int maskPartNumber = 0;

          foreach (KeyValuePair<int, PolygonInfo> objectOnImageDescription in localPolygons)
          {
            //выбираем очередной  полигон
            List<PointF> poligon = objectOnImageDescription.Value.Polygon;


            //задаем имя файла
            string label = objectOnImageDescription.Value.label;
            // Each mask is a full-size canvas cleared to the background colour, with the polygon
            // outlined and then filled in white, so the outline pixels belong to the mask.
            Bitmap maskBMP = new Bitmap(imgSize.Width, imgSize.Height);
            Graphics maskGraphics = Graphics.FromImage(maskBMP);
            maskGraphics.Clear(PolygonColorScheme.BackGroundColor);
            maskGraphics.DrawPolygon(whilePen, poligon.ToArray());
            maskGraphics.FillPolygon(solidWhileBrush, poligon.ToArray());
            maskGraphics.Save();

            // For example, image "img7.jpg", part 2, label "car" gives "img7___2_car.png". The
            // JSON stores it relative to the export folder as "masks" joined with that name.
            String maskFilename = String.Format("{0}___{1}_{2}.png",
              Path.GetFileNameWithoutExtension(imageFilename), maskPartNumber.ToString(), label);
            String maskFilePath = Path.Combine(saveMaskFolder, maskFilename);
            String maskFilePathInJson = Path.Combine("masks", maskFilename);

            // class_id holds the label text itself, not the numeric index kept in all_labels.
            image_data.Add(new { image_path = maskFilePathInJson, class_id = label });

            //Сохраняем класс в словарь с номером класса
            if (!all_labels.ContainsValue(label))
            {
              // A label is added only the first time it appears, so labels.txt lists each label
              // once.
              all_labels.Add(index, label);
              index++;
            }


            Console.WriteLine($"  {maskPartNumber.ToString()}_{maskFilePath}");
            // The mask is converted to a single-channel gray image before writing. A non-black
            // background colour therefore ends up as a gray level rather than zero.
            var grayMaskBitmap = new Emgu.CV.Image<Gray, byte>(maskBMP);
            CvInvoke.Imwrite(maskFilePath, grayMaskBitmap);
            maskPartNumber++;
          }
          // Image paths in the JSON are also relative, under "images".
          string imageFilePath = Path.Combine("images", imageFilename);
          all_data.Add(new {image_path = imageFilePath, 
            objects = image_data });
        }




        garbageCounter++;
        if (garbageCounter >= 30)
        {
          garbageCounter = 0;
          GC.Collect();
          GC.WaitForPendingFinalizers();
        }
      }


      //3 создание  json file для  Maskrcnn Algorithm
      String json_string = JsonConvert.SerializeObject(all_data, Formatting.Indented);
      //then save to the file
      StreamWriter file = new System.IO.StreamWriter(Path.Combine(saveFolderPath, Path.GetFileName(imageFolderPath) + ".json"));
      // The JSON is named after the source folder, for example "set1.json" for a folder "set1". It
      // holds a list of {image_path, objects: [{image_path, class_id}]}.
      file.WriteLine(json_string);
      file.Close();

      //4 Сохранениев виде labels.txt
      StreamWriter file_classes = new System.IO.StreamWriter(Path.Combine(saveFolderPath, "labels.txt"));
      // labels.txt is written next to the JSON, one label per line.
      foreach (KeyValuePair<int, string> lable_on_file in all_labels)
        file_classes.WriteLine(lable_on_file.Value);
      file_classes.Close();
      Console.WriteLine("End Export to Mask-rcnn");
      
    }

    private void toMaskrcnnFormatToolStripMenuItem_Click(object sender, EventArgs e)
    {

      // Three dialogs run in order: image folder, markup file, then save folder. Cancelling any of
      // them returns before anything is loaded or written.
      var imageFolderDialog = new CommonOpenFileDialog();
      imageFolderDialog.EnsureReadOnly = true;
      imageFolderDialog.IsFolderPicker = true;
      imageFolderDialog.AllowNonFileSystemItems = false;
      imageFolderDialog.Multiselect = false;
      imageFolderDialog.Title = "Select folder with images";

      if (imageFolderDialog.ShowDialog() != CommonFileDialogResult.Ok)
        return;
      String imageFolder = imageFolderDialog.FileName;

      //1 Получение пути для файла разметки.
      OpenFileDialog dialogForMarkup = new OpenFileDialog
      {
        Filter = "TXT files (*.txt)|*.txt",
        Title = "Select Marcup With Polygons File"
      };
      if (dialogForMarkup.ShowDialog() != DialogResult.OK)
        return;
      String markupFileName = dialogForMarkup.FileName;

      //3 Полцчение папки для сохранения экспортированной разметки
      var saveFolderDialog = new CommonOpenFileDialog();
      saveFolderDialog.EnsureReadOnly = true;
      saveFolderDialog.IsFolderPicker = true;
      saveFolderDialog.AllowNonFileSystemItems = false;
      saveFolderDialog.Multiselect = false;
      saveFolderDialog.Title = "Select folder to save masks";

      if (saveFolderDialog.ShowDialog() != CommonFileDialogResult.Ok)
        return;
      String saveFolderName = saveFolderDialog.FileName;


      // An empty string is passed as the colour scheme path.
      exportToMaskRcnnFormat(imageFolder, markupFileName, "", saveFolderName);
    }

    //Generate mask и соотв функции
    private void GenerateMask(string imageFolder, string markupFile, string colorSchemeFile, string saveFolder)
    {

      // The same recursive, case-insensitive image collection is used as in the Mask R-CNN export.
      List<String> newImagePaths = new List<string>();
      foreach (var v in Directory.GetFiles(imageFolder, "*", SearchOption.AllDirectories))
        if (Path.GetExtension(v).ToLower() == ".png" ||
            Path.GetExtension(v).ToLower() == ".jpg" ||
            Path.GetExtension(v).ToLower() == ".bmp")
          newImagePaths.Add(v);

      // Without images the loaded collection stays as it was.
      if (newImagePaths.Count == 0)
      {
        MessageBox.Show("Images not found.");
        return;
      }
      ImagePaths = newImagePaths.ToArray();

      // The window's collection becomes these images.
      loadImageCollectionParameters();

      markedObjectsMainControl.readFromSingleFiles(ImagePaths, markupFile, true);


      // The scheme is loaded from the given file and saved again as ColorScheme.json in that
      // file's folder. This needs a scheme path with a directory part.
      PolygonColorScheme.loadScheme(colorSchemeFile);
      PolygonColorScheme.saveJsonColorScheme(Path.GetDirectoryName(colorSchemeFile) + "\\ColorScheme.json");

      int garbageCounter = 0;
      for (int i = 0; i < framesMarkedObjects.allFramesObjects.Length; i++)
      {
        //Кадры без разметки пропускаются
        if (framesMarkedObjects.allFramesObjects[i].Count == 0)
        {


          continue;
        }

        //Получение разметки в логическом приоритете для жкумента i
        List<List<PolygonInfo>> PolygonPriority = new List<List<PolygonInfo>>();

        // One bucket is made for each priority value from 0 up to the maximum. For example,
        // priorities {road: 0, car: 2} give three buckets, and bucket 1 stays empty. Priority must
        // hold at least one entry, and every label on the frame must appear in it.
        for (int j = 0; j <= PolygonColorScheme.Priority.Values.Max(); j++)
        {
          PolygonPriority.Add(new List<PolygonInfo>());
        }

        // Every object on the frame is cast to PolygonInfo, so masks can be generated only from
        // polygon markup.
        foreach (var elem in framesMarkedObjects.allFramesObjects[i])
        {
          PolygonInfo polygon = (PolygonInfo)elem.Value;
          if (PolygonPriority[PolygonColorScheme.Priority[polygon.label]] == null)
            PolygonPriority[PolygonColorScheme.Priority[polygon.label]] = new List<PolygonInfo>();


          PolygonPriority[PolygonColorScheme.Priority[polygon.label]].Add(polygon);
        }

        //Вывод информации о  кадре 
        Console.WriteLine($"({i + 1}/{framesMarkedObjects.allFramesObjects.Length}) Image: {Path.GetFileNameWithoutExtension(ImagePaths[i])}");

        using (Bitmap bmp = new Bitmap(ImagePaths[i]))
        {
          // Получение словаря с полигонами для удобной записи через символы пикселей
          Dictionary<int, PolygonInfo> localPolygons = framesMarkedObjects.getPolygons(framesMarkedObjects.allFramesObjects[i]);

          //Закрашиваем все цветом фона
          Graphics G = Graphics.FromImage(bmp);
          // The loaded image is cleared completely; only its size is kept, so the mask has the
          // same dimensions as the source image.
          G.Clear(PolygonColorScheme.BackGroundColor);
         
          
          //Рисование полигонов
          Brush whilheBrush = new SolidBrush(Color.Black);
          // Buckets are drawn from the lowest priority value upward. A higher-priority polygon
          // painted later covers lower ones where they overlap.
          foreach (var polygonsWithSamePriority in PolygonPriority)
          {
            foreach (var polygonInfo in polygonsWithSamePriority)
            {
              //Выбор и создание кисти
              Brush brush = new SolidBrush(PolygonColorScheme.ColorScheme[polygonInfo.label]);
              // The black 3-pixel pen is used for outlines when the ignore-label toggle is on.
              // Otherwise it is replaced by a 1-pixel pen in the label colour.
              Pen polygonPen = new Pen(System.Drawing.Color.Black, 3);


              // Рисование полигона
              G.FillPolygon(brush, polygonInfo.Polygon.ToArray());

              //Рисование внутр  полигонов
              if (polygonInfo.InsidePolygons != null && useDrawInsidePolygonToolStripMenuItem.Checked)
              {
                // Inside polygons are rasterised by hand over their bounding rectangle, after the
                // outer polygon has already been filled.
                foreach (var insidePolygon in polygonInfo.InsidePolygons)
                {

                  // Inside polygons with fewer than three points are skipped by the pixel pass but
                  // still outlined below.
                  if (insidePolygon.Count >= 3)
                  {
                    var boundingRect = PolygonInfo.GetBoundingRectangle(insidePolygon);

                    // k walks columns and j walks rows from the truncated rectangle origin. Every
                    // point must lie inside the image, since SetPixel throws outside the bitmap.
                    for (int k = 0; k < boundingRect.Width; k++)
                    {
                      for (int j = 0; j < boundingRect.Height; j++)
                      {
                        Point pixel = new Point(k + (int)boundingRect.X, j + (int)boundingRect.Y);

                        bool isSegmentInside = markedObjectsMainControl.markedPolygonControl.IsPointInPolygon(insidePolygon, pixel);
                        // currentPolygons lists the keys of every polygon on the frame that
                        // contains this pixel.
                        List<int> currentPolygons = markedObjectsMainControl.markedPolygonControl.FindPolygonByRaycast(pixel, localPolygons);

                        // Inside the inner polygon, the pixel turns black when no polygon, or only
                        // the current one, contains it. Otherwise it takes the colour of the first
                        // other polygon containing it.
                        if (isSegmentInside)
                        {
                          if (currentPolygons.Count == 0)
                          {
                            bmp.SetPixel(pixel.X, pixel.Y, Color.Black);
                          }
                          else if (currentPolygons.Count == 1)
                          {
                            PolygonInfo poly = localPolygons[currentPolygons[0]];
                            // Polygons are matched by reference to their point list, not by
                            // comparing points.
                            if (polygonInfo.Polygon == poly.Polygon)
                            {
                              bmp.SetPixel(pixel.X, pixel.Y, Color.Black);
                            }
                            else
                            {
                              bmp.SetPixel(pixel.X, pixel.Y, PolygonColorScheme.ColorScheme[localPolygons[currentPolygons[0]].label]);
                            }
                          }
                          else if (currentPolygons.Count > 1)
                          {
                            foreach (int currentPolygonKey in currentPolygons)
                            {
                              PolygonInfo poly = localPolygons[currentPolygonKey];
                              if (polygonInfo.Polygon != poly.Polygon)
                              {
                                bmp.SetPixel(pixel.X, pixel.Y, PolygonColorScheme.ColorScheme[localPolygons[currentPolygonKey].label]);
                                break;
                              }
                            }

                          }

                        }
                        else
                        {


                          // Outside this inner polygon, only pixels covered by several polygons
                          // are changed. Pixels covered by one polygon or none keep the fill drawn
                          // earlier.
                          if (currentPolygons.Count > 1)
                          {
                            bool isOtherPolygonInside = false;

                            // This checks whether the pixel falls in another inner polygon of the
                            // same object. If so, it takes the first other polygon's colour.
                            foreach (var insidePoly in polygonInfo.InsidePolygons)
                            {
                              if (markedObjectsMainControl.markedPolygonControl.IsPointInPolygon(insidePoly, pixel))
                              {
                                isOtherPolygonInside = true;
                                break;
                              }
                            }

                            if (isOtherPolygonInside)
                            {
                              foreach (int currentPolygonKey in currentPolygons)
                              {
                                PolygonInfo poly = localPolygons[currentPolygonKey];
                                if (polygonInfo.Polygon != poly.Polygon)
                                {
                                  bmp.SetPixel(pixel.X, pixel.Y, PolygonColorScheme.ColorScheme[localPolygons[currentPolygonKey].label]);
                                  break;
                                }
                              }
                            }
                            else
                            {
                              // Otherwise, the first polygon returned by the raycast decides the
                              // colour, which may be the current polygon itself.
                              PolygonInfo p = localPolygons[currentPolygons[0]];
                              bmp.SetPixel(pixel.X, pixel.Y, PolygonColorScheme.ColorScheme[p.label]);
                            }
                          }



                        }
                      }
                    }
                  }

                  // With the ignore-label toggle on, the inner polygon outlines are drawn in the
                  // black 3-pixel pen.
                  if (useIgnoreLabelToolStripMenuItem.Checked)
                  {
                    polygonInfo.InsidePolygons.ForEach(x => G.DrawPolygon(polygonPen, x));

                  }
                }

              }
              // The outer outline is black and 3 pixels wide when ignore-label is on. Otherwise it
              // is 1 pixel in the label colour, so the edge matches the fill.
              if (useIgnoreLabelToolStripMenuItem.Checked)
              {
                G.DrawPolygon(polygonPen, polygonInfo.Polygon.ToArray());
              }
              else {
                polygonPen = new Pen(PolygonColorScheme.ColorScheme[polygonInfo.label], 1);

                G.DrawPolygon(polygonPen, polygonInfo.Polygon.ToArray());
              }

            }

          }



          //Сохранени изображения и очитка
          String MaskFolder = saveFolder;
          Directory.CreateDirectory(MaskFolder);
          // All masks go flat into saveFolder under the image name without extension. The BMP
          // toggle decides the added extension and format.
          String filename = MaskFolder + "//" + Path.GetFileNameWithoutExtension(ImagePaths[i]);

          //Save
          if (saveBMPToolStripMenuItem.Checked)
          {
            filename += ".bmp";
            bmp.Save(filename, System.Drawing.Imaging.ImageFormat.Bmp);
          }
          else
          {
            filename += ".png";
            bmp.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
          }



          bmp.Dispose();

        }

        // As in the Mask R-CNN export, only frames that were actually written count towards the
        // forced collection every 30 frames.
        garbageCounter++;
        if (garbageCounter >= 30)
        {
          garbageCounter = 0;
          GC.Collect();
          GC.WaitForPendingFinalizers();
        }
      }


    }
    //This function Re-Sorts polygons according to their Priorities
    //Therefore when we loading markup these polygons will be drawm on canvase
    //according to their pririties
    //So:: we get polygons sorted by Priority in allFrameObjects Dictionary<index,ObjectInfo>
    //If there is no priority -> saving nonsorted 
    public void reSortPolygonsByPriority()
    {
      for (int ImgCounter = 0; ImgCounter < framesMarkedObjects.allFramesObjects.Count(); ImgCounter++)
      {
        // The frame's dictionary is modified in place below, so the copy taken before clearing it
        // is what keeps every object.
        Dictionary<int, ObjectInfo> ImageObjects = framesMarkedObjects.allFramesObjects[ImgCounter];

        if (ImageObjects.Count == 0)
          continue;



        //change Order of objects according to Logic Priority. In giver key in  allFramesObjects

        List<int> PolygonIndexes = new List<int>();

        List<Dictionary<int, PolygonInfo>> PolygonPriority = new List<Dictionary<int, PolygonInfo>>();

        // An empty priority table ends the whole method. No frame is reordered, the final key sort
        // is skipped, and goToFrame is not called.
        if (PolygonColorScheme.Priority.Count == 0)
          return;

        for (int i = 0; i <= PolygonColorScheme.Priority.Values.Max(); i++)
        {
          PolygonPriority.Add(new Dictionary<int, PolygonInfo>());
        }

        // Only objects whose label has a priority enter a bucket. Their keys are collected and
        // later handed out again in priority order.
        foreach (var objOnCurrentImage in ImageObjects)
        {
          if (PolygonColorScheme.Priority.ContainsKey(objOnCurrentImage.Value.label))
          {
            PolygonPriority[PolygonColorScheme.Priority[objOnCurrentImage.Value.label]].Add(objOnCurrentImage.Key, (PolygonInfo)objOnCurrentImage.Value);
            PolygonIndexes.Add(objOnCurrentImage.Key);
          }
        }

        // The sorted keys are reassigned in bucket order. For example, keys 3 (car, priority 2), 5
        // (road, priority 0) and 8 (tree, priority 1) become road 3, tree 5, car 8.
        PolygonIndexes.Sort();

        
        int k = 0;

        var ImageObjectsTemp = new Dictionary<int, ObjectInfo>(framesMarkedObjects.allFramesObjects[ImgCounter]);

        // The live dictionary is cleared and refilled. Objects keep their values but can receive a
        // different key.
        framesMarkedObjects.allFramesObjects[ImgCounter].Clear();

        foreach (var prior in PolygonPriority)
        {
          foreach (var elem in prior)
          {
            // k never runs past the key list, because each bucketed object added exactly one key.
            framesMarkedObjects.allFramesObjects[ImgCounter].Add(PolygonIndexes[k], elem.Value);
            k++;
          }
        }

        //now we need to re-add objects withno defined prioriti  

        foreach (var elem in ImageObjectsTemp)
        {
          // Objects without a priority keep their old keys. These cannot collide, since only the
          // keys of prioritised objects were reused.
          if (!framesMarkedObjects.allFramesObjects[ImgCounter].ContainsKey(elem.Key))
          {
            framesMarkedObjects.allFramesObjects[ImgCounter].Add(elem.Key, elem.Value);
          }
        }
      }

      //Dictionaries weren't sorted correctly, so doing it here
      for (int i = 0; i < framesMarkedObjects.allFramesObjects.Count(); i++)
      {
        // Each frame's dictionary, including empty ones, is rebuilt by inserting entries from a
        // SortedDictionary in ascending key order.
        SortedDictionary<int, ObjectInfo> sortedDictionary =
          new SortedDictionary<int, ObjectInfo>(framesMarkedObjects.allFramesObjects[i]);
        framesMarkedObjects.allFramesObjects[i] = sortedDictionary.ToDictionary(x => x.Key, y => y.Value);
      }
      // The current frame's objects are the new dictionary from now on.
      framesMarkedObjects.goToFrame(CurrentFrameNumber);

    }



    private void useMagnetCountersToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // The toggle changes only while the markup type is Polygon; in other modes the click does
      // nothing.
      if (markedObjectsMainControl.GetMarkupType() == MarkedObjectsMainControl.MarkupType.Polygon)
      {
        useMagnetCountersToolStripMenuItem.Checked = !useMagnetCountersToolStripMenuItem.Checked;
        UpdateInfoPanel();
      }
    }
  }

}
