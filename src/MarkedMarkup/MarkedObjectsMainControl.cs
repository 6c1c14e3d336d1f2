/*
 * Shows the current frame image as a user control, can lay a semi-transparent mask image over it,
 * and paints every kind of markup scaled to the control's width. Four marking helpers (face,
 * rectangle, oval, polygon) are all painted, but changeMarkupType attaches the mouse and key
 * handlers of only one of them, so one kind of markup is edited at a time. goToFrame swaps in the
 * frame and mask images, reports the aspect ratio to the parent form, and moves every helper and
 * ParentForm.framesMarkedObjects to the same frame. The save and load methods check the frame
 * list, build a header from the current image size and hand the work to framesMarkedObjects.
 * ParentForm must be set before goToFrame or any painting with an image, because both read
 * parentForm.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace MarkedMarkup
{
    public partial class MarkedObjectsMainControl : UserControl
    {
        /// <summary>
        /// Marking type whose handlers are currently attached to this control's events.
        /// </summary>
        private MarkupType markupType;
        public Image currImage;
        /// <summary>
        /// Frame index recorded by the most recent goToFrame call.
        /// </summary>
        int currentFrameNumber;

        MainForm parentForm;
        /// <summary>
        /// Hides UserControl.ParentForm. The setter passes the same form to all four helpers, so
        /// they and this control always refer to one MainForm.
        /// </summary>
        public new MainForm ParentForm
        {
            get => parentForm;
            set
            {
                parentForm = value;
                markedRectangleControl.ParentForm = value;
                markedFaceControl.ParentForm = value;
                markedOvalControl.ParentForm = value;
                markedPolygonControl.ParentForm = value;
            }
        }

        /// <summary>
        /// Starts at 1x1 rather than 0x0, so the width division in paint has a non-zero divisor
        /// even before goToFrame records a real image size.
        /// </summary>
        Size currImageSize = new Size(1,1);

        /// <summary>
        /// Ratio of control width to image width, recomputed on each paint. For example, a 1280 px
        /// image shown 640 px wide gives 0.5.
        /// </summary>
        float resizeCoef = 1;

        public MarkedFaceClass markedFaceControl = new MarkedFaceClass();
        public MarkedRectangleClass markedRectangleControl = new MarkedRectangleClass();
        public MarkedOvalClass markedOvalControl = new MarkedOvalClass();
        public MarkedPolygonClass markedPolygonControl = new MarkedPolygonClass();

        public MarkedObjectsMainControl()
        {
            InitializeComponent();

            // Together these styles make the control paint itself in one double-buffered pass and
            // repaint fully on resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // With markupType at None, the following changeMarkupType call detaches nothing and
            // attaches the rectangle handlers.
            markupType = MarkupType.None;
            
            // Each helper gets a back reference to this control.
            markedRectangleControl.MarkedObjectsControl = this;
            markedFaceControl.MarkedObjectsControl = this;
            markedOvalControl.MarkedObjectsControl = this;
            markedPolygonControl.MarkedObjectsControl = this;

            changeMarkupType(MarkupType.Rectangle);
        }

        /// <summary>
        /// Removes the handlers of the old type before adding those of the new one. The equality
        /// guard keeps a repeated call from subscribing the same handlers twice, which would make
        /// each event run them twice. Passing None only detaches handlers.
        /// </summary>
        public void changeMarkupType(MarkupType newType)
        {
            if (markupType!= newType)
            {
                if (markupType == MarkupType.Face)
                {
                    MouseMove -= markedFaceControl.MarkedFace_MouseMove;
                    MouseDown -= markedFaceControl.MarkedFace_MouseDown;
                    MouseUp -= markedFaceControl.MarkedFace_MouseUp;
                    MouseClick -= markedFaceControl.MarkedFace_MouseClick;
                }
                else if (markupType == MarkupType.Rectangle)
                {
                    MouseMove -= markedRectangleControl.MarkedRectanglesArray_MouseMove;
                    MouseDown -= markedRectangleControl.MarkedRectanglesArray_MouseDown;
                    MouseUp -= markedRectangleControl.MarkedRectanglesArray_MouseUp;
                    MouseClick -= markedRectangleControl.MarkedRectanglesArray_MouseClick;
                    KeyDown -= markedRectangleControl.MarkedRectanglesArray_KeyDown;
                }
                else if (markupType == MarkupType.Oval)
                {
                    MouseDown -= markedOvalControl.MarkedOvalClass_MouseDown;
                    MouseUp -= markedOvalControl.MarkedOvalClass_MouseUp;
                    MouseMove -= markedOvalControl.MarkedOvalClass_MouseMove;
                    MouseClick -= markedOvalControl.MarkedOvalClass_MouseClick;
                    KeyDown -= markedOvalControl.MarkedOval_KeyDown;
                }
                else if (markupType == MarkupType.Polygon)
                {
                    MouseMove -= markedPolygonControl.MarkedPolygon_MouseMove;
                    MouseDown -= markedPolygonControl.MarkedPolygon_MouseDown;
                    MouseUp -= markedPolygonControl.MarkedPolygon_MouseUp;
                    MouseClick -= markedPolygonControl.MarkedPolygon_MouseClick;
                    KeyDown -= markedPolygonControl.MarkedPolygon_KeyDown;
                    KeyUp -= markedPolygonControl.MarkedPolygon_KeyUp;
                    // Only the polygon helper also listens to KeyUp and MouseLeave, and face
                    // markup has no key handler.
                    MouseLeave -= markedPolygonControl.OnMouseLeave;
                }

                if (newType == MarkupType.Rectangle)
                {
                    MouseMove += markedRectangleControl.MarkedRectanglesArray_MouseMove;
                    MouseDown += markedRectangleControl.MarkedRectanglesArray_MouseDown;
                    MouseUp += markedRectangleControl.MarkedRectanglesArray_MouseUp;
                    MouseClick += markedRectangleControl.MarkedRectanglesArray_MouseClick;
                    KeyDown += markedRectangleControl.MarkedRectanglesArray_KeyDown;
                }
                else if (newType == MarkupType.Face)
                {
                    MouseMove += markedFaceControl.MarkedFace_MouseMove;
                    MouseDown += markedFaceControl.MarkedFace_MouseDown;
                    MouseUp += markedFaceControl.MarkedFace_MouseUp;
                    MouseClick += markedFaceControl.MarkedFace_MouseClick;
                }
                else if (newType == MarkupType.Oval)
                {
                    MouseDown += markedOvalControl.MarkedOvalClass_MouseDown;
                    MouseUp += markedOvalControl.MarkedOvalClass_MouseUp;
                    MouseMove += markedOvalControl.MarkedOvalClass_MouseMove;
                    MouseClick += markedOvalControl.MarkedOvalClass_MouseClick;
                    KeyDown += markedOvalControl.MarkedOval_KeyDown;
                }
                else if (newType == MarkupType.Polygon)
                {
                    MouseMove += markedPolygonControl.MarkedPolygon_MouseMove;
                    MouseDown += markedPolygonControl.MarkedPolygon_MouseDown;
                    MouseUp += markedPolygonControl.MarkedPolygon_MouseUp;
                    MouseClick += markedPolygonControl.MarkedPolygon_MouseClick;
                    KeyDown += markedPolygonControl.MarkedPolygon_KeyDown;
                    KeyUp += markedPolygonControl.MarkedPolygon_KeyUp;
                    MouseLeave += markedPolygonControl.OnMouseLeave;
                }
                // Recorded last, so the next call knows which set of handlers to remove.
                markupType = newType;
            }
        }

        public MarkupType GetMarkupType()
        {
            return markupType;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            paint(e.Graphics);
        }

        public void paint(Graphics g)
        {
            // Nothing at all is drawn while no frame image is loaded.
            if (currImage != null)
            {
                g.CompositingQuality = CompositingQuality.HighSpeed;
                // These fast settings apply only to the frame and mask images: nearest-neighbour
                // keeps scaled pixels sharp, and Half pixel offset aligns pixel centres.
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                g.SmoothingMode = SmoothingMode.None;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.CompositingMode = CompositingMode.SourceOver;

                // The frame image is stretched over the whole client area, whatever the image
                // size.
                g.DrawImage(currImage, ClientRectangle);
                Console.WriteLine(ClientRectangle);

                // The overlay is drawn only when the pair collection is in use and the mix
                // coefficient is non-zero, since a zero alpha would draw nothing visible.
                if (parentForm.PairCollection_isUse && parentForm.PairCollection_overlayMixCoef != 0)
                {
                    ColorMatrix cm = new ColorMatrix();
                    // Matrix33 scales the alpha channel, so for example 0.4 draws the mask at 40
                    // percent opacity over the frame.
                    cm.Matrix33 = parentForm.PairCollection_overlayMixCoef;
                    ImageAttributes ia = new ImageAttributes();
                    ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    // The width is stretched by offsetWH.X and the height by offsetWH.Y. The integer
                    // division by 100 truncates first: a 350 px width with X=10 gives 350 + 3*10 = 380.
                    Rectangle r = new Rectangle(ClientRectangle.X, ClientRectangle.Y,
                                                     ClientRectangle.Width + (ClientRectangle.Width / 100 * parentForm.PairCollection_offsetWH.X),
                                                     ClientRectangle.Height + (ClientRectangle.Height / 100 * parentForm.PairCollection_offsetWH.Y)
                        );
                    // The source region starts at offsetXY and keeps the full mask size, so the
                    // offset shifts which part of the mask lands at the top-left of r.
                    g.DrawImage(parentForm.PairCollection_MaskImage, r, parentForm.PairCollection_offsetXY.X, parentForm.PairCollection_offsetXY.Y, parentForm.PairCollection_MaskImage.Width, parentForm.PairCollection_MaskImage.Height, GraphicsUnit.Pixel, ia);
                }

                // Switches to smooth, antialiased settings for the markup drawn on top.
                g.CompositingQuality = CompositingQuality.Default;
                g.InterpolationMode = InterpolationMode.High;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.Default;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.CompositingMode = CompositingMode.SourceOver;

                // Only the width is used, so the helpers receive one scale for both axes.
                resizeCoef = (float)ClientRectangle.Width / (float)currImageSize.Width;

                // All four kinds are painted whatever markupType is, in this order, so later kinds
                // draw over earlier ones.
                markedRectangleControl.paint(g, resizeCoef);
                markedFaceControl.paint(g, resizeCoef);
                markedOvalControl.paint(g, resizeCoef);
                markedPolygonControl.paint(g, resizeCoef);
            }
        }

        public void loadImageCollectionParameters(int frames_count)
        {
            ParentForm.framesMarkedObjects.setFramesCount(frames_count);
        }

        /// <summary>
        /// Asks only the helper for the active type. Face and None always return false.
        /// </summary>
        public bool chectIntersect()
        {
            if (markupType == MarkupType.Rectangle)
            {
                return markedRectangleControl.chectIntersect();
            }
            else if (markupType == MarkupType.Oval)
            {
                return markedOvalControl.chectIntersect();
            }
            else if (markupType == MarkupType.Polygon)
            {
                return markedPolygonControl.chectIntersect();
            }
            return false;
        }

        public void goToFrame(int currFrameNumber, string frameFileName)
        {
            // The new image is loaded before the old one is disposed. If ImageLoader.load throws,
            // currImage keeps the old, still valid image.
            Image lastImage = currImage;
            currImage = ImageLoader.load(frameFileName);
            lastImage?.Dispose();
            
            // This size drives resizeCoef in paint and the width and height in the file headers.
            currImageSize = new Size(currImage.Width, currImage.Height);

            if (parentForm.PairCollection_isUse)
            {
                Image lastMaskImage = parentForm.PairCollection_MaskImage;
                // Uses the same swap as the frame image. The mask path comes from Item1 of the
                // pair for this frame index.
                parentForm.PairCollection_MaskImage = ImageLoader.load(parentForm.PairCollection[currFrameNumber].Item1);
                lastMaskImage?.Dispose();
            }

            // Aspect ratio is width over height, for example 1920/1080 gives about 1.78.
            float imgAspect = (float)currImage.Width / (float)currImage.Height;
            parentForm.changeMovieAspect(imgAspect);

            currentFrameNumber = currFrameNumber;

            // The four helpers move first, then the frame bookkeeping in framesMarkedObjects.
            markedRectangleControl.goToFrame(currFrameNumber);
            markedFaceControl.goToFrame(currFrameNumber);
            markedOvalControl.goToFrame(currFrameNumber);
            markedPolygonControl.goToFrame(currFrameNumber);

            ParentForm.framesMarkedObjects.goToFrame(currFrameNumber);
        }

        public void writeToSingleFile(string[] framesFileNames, string outFileName, bool skipFramesWithoutRects = true)
        {
            // A null or empty frame list raises SystemException here, before any file is written.
            if (framesFileNames == null || framesFileNames.Count()==0)
            {
                throw new SystemException( "Video or image collection wasn't loaded.");
            }

            // Produces, for example, "Frame_width: 1920 Frame_height: 1080 First_frame_name:
            // img0001 Last_frame_name: img0500". The size comes from the most recently loaded
            // frame.
            string headerString = "Frame_width: " + currImageSize.Width.ToString()
                                + " Frame_height: " + currImageSize.Height.ToString()
                                + " First_frame_name: " + Path.GetFileNameWithoutExtension(framesFileNames[0])
                                + " Last_frame_name: " + Path.GetFileNameWithoutExtension(framesFileNames[framesFileNames.Count() - 1]);

            // The active markupType decides which kind of markup is written.
            ParentForm.framesMarkedObjects.writeToSingleFile(framesFileNames, outFileName, headerString, markupType, skipFramesWithoutRects);
        }

        /// <summary>
        /// Same header and checks as writeToSingleFile, but it always passes MarkupType.Rectangle,
        /// whatever type is active.
        /// </summary>
        public void writeMarkedMarkupToFile(string[] framesFileNames, string outFileName, bool skipFramesWithoutRects = true)
        {
            if (framesFileNames == null || framesFileNames.Count() == 0)
            {
                throw new SystemException("Video or image collection wasn't loaded.");
            }

            string headerString = "Frame_width: " + currImageSize.Width.ToString()
                                + " Frame_height: " + currImageSize.Height.ToString()
                                + " First_frame_name: " + Path.GetFileNameWithoutExtension(framesFileNames[0])
                                + " Last_frame_name: " + Path.GetFileNameWithoutExtension(framesFileNames[framesFileNames.Count() - 1]);

            ParentForm.framesMarkedObjects.writeToSingleFile(framesFileNames, outFileName, headerString, MarkupType.Rectangle, skipFramesWithoutRects);
        }

        /// <summary>
        /// No header is built here, and the active markupType and finalSave flag are passed through
        /// unchanged.
        /// </summary>
        public void writeToMultipleFiles(string[] framesFileNames, bool finalSave = false)
        {
            if (framesFileNames == null || framesFileNames.Count() == 0)
            {
                throw new SystemException("Video or image collection wasn't loaded.");
            }
            ParentForm.framesMarkedObjects.writeToMultipleFiles(framesFileNames, markupType, finalSave);
        }

        /// <summary>
        /// Unlike the write methods, this method and saveFullImagesWithMarkup pass the list on
        /// without checking it first.
        /// </summary>
        public void saveCroppedImages(string[] framesFileNames, string outputFolder)
        {
            ParentForm.framesMarkedObjects.saveCroppedImages(framesFileNames, outputFolder, markupType);
        }

        public void saveFullImagesWithMarkup(string[] framesFileNames, string outputFolder)
        {
            ParentForm.framesMarkedObjects.saveFullImagesWithMarkup(framesFileNames, outputFolder, markupType);
        }
        
        /// <summary>
        /// An empty list returns silently. A SystemException from reading, including
        /// ArgumentNullException from Count() on a null list, is shown in an error box instead of
        /// being thrown on.
        /// </summary>
        public void readFromSingleFiles(string[] framesFileNames, string markupFileName, bool clearFirst = true)
        {
            try
            {
                if (framesFileNames.Count() == 0)
                {
                    return;
                }
                // Only the width and height are put in this header, with no frame names.
                string headerString = "Frame_width: " + currImageSize.Width.ToString()
                                   + " Frame_height: " + currImageSize.Height.ToString();

                ParentForm.framesMarkedObjects.readFromSingleFile(framesFileNames, markupFileName, headerString, clearFirst);
                // The repaint happens only after a successful read, so the loaded markup appears
                // at once.
                Invalidate();
            }
            catch (SystemException ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Follows the same rules as readFromSingleFiles, except that no header string is built.
        /// </summary>
        public void readFromMultipleFiles(string[] framesFileNames)
        {
            try
            {
                if (framesFileNames.Count() == 0)
                {
                    return;
                }
                
                ParentForm.framesMarkedObjects.readFromMultipleFiles(framesFileNames);
                Invalidate();
            }
            catch (SystemException ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
