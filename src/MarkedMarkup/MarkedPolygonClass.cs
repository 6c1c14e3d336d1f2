/*
 * Lets a user draw, edit, move, split and label polygon annotations on the current frame, and
 * stores the results in ParentForm.framesMarkedObjects. A work mode (WorkTypes) and a display mode
 * (ShowModeTypes) decide which paint routine and which mouse handler run. The public mouse entry
 * points turn control pixels into image units by dividing by resizeCoef. Edits go to a working
 * list, workPolygon, and reach the stored polygon only when E is pressed. Placed points are
 * snapped by Magnet, which uses an Emgu CV edge search and then snapping to the borders. init must
 * run before GrabCut use, and goToFrame must run before painting because it builds the overlay
 * bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using ObjectMarkup.AI;
using static ObjectMarkup.Settings;

namespace MarkedMarkup
{
	//--------------------------------------Polygon
	public class MarkedPolygonClass
	{
		/// <summary>
		/// Chooses which mouse handler and paint routine the public entry points call. Normal
		/// selects and hovers, Edit reshapes workPolygon as an outer contour, EditInside reshapes
		/// holes of the selected polygon, PartMode picks a run of vertices from a donor polygon,
		/// and GrabCut hands control to GrabCutMode.
		/// </summary>
		public enum WorkTypes
		{
			Normal,
			Edit,
			EditInside,
			PartMode,
			GrabCut,
		}
		//
		public enum ShowModeTypes
		{
			/// <summary>
			/// The ShowModeTypes values choose what paint draws. Z cycles Normal, SegMask and
			/// HoleMask, Shift+Z toggles OnlyImage, and the Add key toggles PairImage.
			/// </summary>
			Normal,
			SegMask,
			HoleMask,
			OnlyImage,
			PairImage,
		}
		//modes

		//============================================ Parametrs
		public MainForm ParentForm { get; set; }
		/// <summary>
		/// The control this class draws on. It is used for converting the cursor to client
		/// coordinates, for Invalidate after events, and for the current image size.
		/// </summary>
		public MarkedObjectsMainControl MarkedObjectsControl { get; set; }
		public ObjectMarkup.AI.SegmentationDetector segmentationDetector
		{
			// Forwards to the form's detector, so the detector the T key uses is whatever the form
			// holds at the time of the call.
			get { return ParentForm.SegmentationDetector; }
		}
		/// <summary>
		/// Changed only by key handling in MarkedPolygon_KeyDown. In paint, it is checked before
		/// workMode.
		/// </summary>
		private ShowModeTypes ShowPolygonMode = ShowModeTypes.Normal;
		private WorkTypes workMode = WorkTypes.Normal;
		//
		public int currentFrameNumber;
		//
		public bool isPointMove = false;
		/// <summary>
		/// Key into framesMarkedObjects, or -1 for none. In Normal mode MouseMove overwrites it
		/// with the polygon under the cursor, so the selection follows hover. In Edit it is the
		/// polygon that E writes workPolygon back to, and -1 there means E creates a new polygon.
		/// </summary>
		public int selectedPolygonId = -1;
		/// <summary>
		/// Index into the selected polygon's InsidePolygons list, or -1 when a new hole is being
		/// drawn.
		/// </summary>
		public int selectedInsidePolygonId = -1;
		/// <summary>
		/// Index of the point under the cursor or being dragged. It points into workPolygon,
		/// donorPolygon or partPointsForPartCopyPolygon, depending on the mode, and -1 means none.
		/// </summary>
		public int selectedPointOnWorkPolygon = -1;
		/// <summary>
		/// Second selection made with Ctrl+click in Normal mode. Together with selectedPolygonId it
		/// drives the blue highlight and the draw-order menu items.
		/// </summary>
		public int additionallySelectedPolygonId = -1;
		//(finding polygon by Raycast)
		public List<PointF> workPolygon = new List<PointF>();
		/// <summary>
		/// One level of undo. Every edit-mode mouse-down copies workPolygon into it, and Ctrl+Z
		/// copies it back.
		/// </summary>
		public List<PointF> lastPolyronValue = new List<PointF>();
		/// <summary>
		/// Clipboard filled by CopyPolygon. It stays set across frames, so PastePolygon can place
		/// the same shape on another frame.
		/// </summary>
		public PolygonInfo polygonForPaste = null;
		/// <summary>
		/// Default text for the label dialog in AddNewPolygon, updated after each confirmed add.
		/// </summary>
		public string LastLabelPolygon = "Object";
		//
		//===================+++++++++move polygon
		private bool isMovePolygon = false;
		/// <summary>
		/// Client-pixel cursor position at the last move step. The A key seeds it and each
		/// normal-mode MouseMove advances it, so every move applies only the delta since the
		/// previous event.
		/// </summary>
		private PointF lastPointForMovePolygon;
		//===================+++++++++AlwaysAddedPoint
		private bool is_alvaysAddedPoint = false;
		/// <summary>
		/// Freehand trace in image units. On mouse-up a trace longer than two points is simplified
		/// and replaces workPolygon, and the trace is then emptied.
		/// </summary>
		private List<PointF> alvaysAddedPoint_line = new List<PointF>();
		//===================+++++++++ aaalgoritm
		private bool isPartModeIsReady = false;
		/// <summary>
		/// Vertex indexes into donorPolygon for the part's start and end, or -1 until picked by
		/// clicking donor vertices.
		/// </summary>
		private int firstPointIDForCopyPartPolygon = -1;
		private int secondPointIDForCopyPartPolygon = -1;
		/// <summary>
		/// Walking direction, +1 or -1, that FindPolygonPart chose around donorPolygon.
		/// SplitPolygon and replacePartPolygon reuse it to rotate their lists the same way.
		/// </summary>
		private int partVectorForCopyPartPolygon = -1;

		/// <summary>
		/// Polygon under the cursor while the donor is not yet fixed; MouseMove keeps updating it
		/// until a click fixes the donor.
		/// </summary>
		private int donorPolygonId = -1;
		private bool isDonorPolygonReady = false;
		/// <summary>
		/// Working copy of the donor's points, taken on a PartMode left click. E, Delete and S
		/// write results from it back to the store.
		/// </summary>
		private List<PointF> donorPolygon = new List<PointF>();
		/// <summary>
		/// The donor vertices from first to second point in the chosen direction. Once fixed, its
		/// inner points can be moved or added and its two ends stay fixed.
		/// </summary>
		private List<PointF> partPointsForPartCopyPolygon = new List<PointF>();

		//
		//===================+++++++++Visual Mouse Magnit
		public PointF visualInsertPoint;
		//normal mode
		//==============================
		public float resizeCoef = 1;
		//coef for DPI settings in win
		//======================================================= Default Methods

		public void init()
		{
			// GrabCut_mode is created only here. The GrabCut paths in paint, KeyDown, the mouse
			// dispatchers and goToFrame (through ClearState) dereference it, so init must come
			// first.
			GrabCut_mode = new GrabCutMode
			{
				ParentForm = this.ParentForm,
				markedPolygonClass = this,
			};

			Console.WriteLine("MarkedPolygonClass-> init Modes");
		}
		//event analog
		internal static void at(object _sender, EventArgs _e)
		{
		}
		/// <summary>
		/// Returns a new list with every point shifted by delta divided by resizeCoef, which turns
		/// screen pixels into image units. The input list is not changed. For example, delta (10,
		/// -4) at resizeCoef 2 moves each point by (5, -2).
		/// </summary>
		private List<PointF> au(List<PointF> polygon, PointF delta)
		{
			List<PointF> workList = new List<PointF>();
			for (int i = 0; i < polygon.Count; i++)
			{
				PointF changedPoint = new PointF(polygon[i].X, polygon[i].Y);
				changedPoint.X += delta.X / resizeCoef;
				changedPoint.Y += delta.Y / resizeCoef;
					
				workList.Add(changedPoint);
			}
			return workList;
		}
		///
		///______________________hint
		///
		private Graphics overlay;
		//полупрозрачный bitmap, в который мы изначально прорисовываем все полигоны
		private Bitmap overlayImage;
		//(used only in paint)
		private void drawRaycastHint(Graphics g)
		{
			// Cursor in client pixels, divided by resizeCoef and rounded up to image units, then
			// hit-tested against every polygon. All hits are listed, in the order
			// sortPolygonIdByPtiority returns, one "label (DrawIndex)" line each.
			Point mp = MarkedObjectsControl.PointToClient(Cursor.Position);
			List<int> indexies = FindPolygonByRaycast(Point.Ceiling(new PointF(mp.X / resizeCoef, mp.Y / resizeCoef)));
			if (indexies.Count != 0)
			{
				string hitStr = "";
				foreach (int i in indexies)
				{
					PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(i);
					hitStr += string.Format("{0} ({1})\n", polygon.label, polygon.DrawIndex);
				}

				TextRenderer.DrawText(g, hitStr, new Font("Arial", 8), new Point(mp.X + 15, mp.Y), Color.Black, Color.White);
			}
		}
		/// <summary>
		/// Blends overlayImage onto g, with its alpha multiplied by alphaCoef. A pixel of alpha 100
		/// drawn with 0.75 ends at alpha 75.
		/// </summary>
		private void showOverlay(Graphics g, float alphaCoef = 0.5f)
		{
			//создаем colorMatrix, с изменением только альфа-канала
			ColorMatrix matrix = new ColorMatrix();
			// Matrix33 is the alpha-to-alpha term of the color matrix. It is the only entry
			// changed, so colors pass through unchanged.
			matrix.Matrix33 = alphaCoef;
			ImageAttributes att = new ImageAttributes();
			att.SetColorMatrix(matrix);
			//
			g.CompositingQuality = CompositingQuality.HighSpeed;//должно ускорить процесс отрисовки
			// Fast, low-quality settings are used for the blit. Afterwards the four properties are
			// set to fixed values, not to whatever g held before, so later drawing on g uses High
			// interpolation and AntiAlias smoothing.
			g.InterpolationMode = InterpolationMode.NearestNeighbor;//тоже должно ускорить отрисовку
			g.SmoothingMode = SmoothingMode.None;//тоже должно ускорить отрисовку
			g.PixelOffsetMode = PixelOffsetMode.HighSpeed;//тоже должно ускорить отрисовку
			//					//задаем для корректной перерисовки
			g.DrawImage(overlayImage, new Rectangle(0, 0, overlayImage.Width, overlayImage.Height),
				0, 0, overlayImage.Width, overlayImage.Height,
				GraphicsUnit.Pixel, att);
			//вернуть всё в обратное состояние после устроенного беспредела
			g.CompositingQuality = CompositingQuality.Default;
			g.InterpolationMode = InterpolationMode.High;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.PixelOffsetMode = PixelOffsetMode.Default;
		}
		/// <summary>
		/// Like drawRaycastHint, but it shows only the single polygon that FindPolygonByPoint
		/// picks: the highest priority when several overlap.
		/// </summary>
		private void drawPolygonInfoHint(Graphics g)
		{
			Point mp = MarkedObjectsControl.PointToClient(Cursor.Position);
			int polygonId = FindPolygonByPoint(Point.Ceiling(new PointF(mp.X / resizeCoef, mp.Y / resizeCoef)));
			//выводим инфу о полигоне
			if (polygonId != -1)
			{
				//выводим текст
				string hitStr = "";
				PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(polygonId);
				hitStr += string.Format("{0} ({1})\n", polygon.label, polygon.DrawIndex);

				TextRenderer.DrawText(g, hitStr, new Font("Arial", 8), new Point(mp.X + 15, mp.Y), Color.Black, Color.White);
			}
		}
		///
		///
		///--------------------------------------------------------------PAINT/: mode function
		//
		private void paint_normalMode(Graphics g, float resizeCoef = 1)
		{
			// Every polygon is drawn into the off-screen overlay, which is cleared to transparent
			// first, and the overlay is then blended onto g at 0.75. Pen widths are divided by
			// resizeCoef because the blended overlay is scaled by g's transform, which keeps
			// outlines at a constant screen thickness. Any exception, including one from a missing
			// overlay before goToFrame, is logged and ends this paint without affecting the rest.
			try
			{
				overlay.Clear(Color.Transparent);
				// Iterates in the order the draw-index accessor gives, so polygons later in that
				// order paint over earlier ones in the overlay.
				Dictionary<int, PolygonInfo> sortedpolygons = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsId();

				Brush textBrush = new SolidBrush(Color.White);
				foreach (var pInfo in sortedpolygons)
				{
					var color = Color.White;
					// Labels missing from the color scheme fall back to white.
					if (PolygonColorScheme.ColorScheme.ContainsKey(pInfo.Value.label))
					{
						color = PolygonColorScheme.ColorScheme[pInfo.Value.label];
					}
					Brush bgBrush, fontBrush;
					Pen borderPen;

					// Caps Lock switches every polygon to an outline-only style with a transparent
					// fill and a thick pen in the class color. This lets the image under dense
					// markup be seen.
					if (Console.CapsLock)
					{
						bgBrush = new SolidBrush(Color.Transparent);
						fontBrush = new SolidBrush(color.ColorOffset(-100));
						borderPen = new Pen(color, 4 / resizeCoef);
					}
					else
					{
						// Normal style: the class color at alpha 75 for the fill, and a thin white
						// border.
						bgBrush = new SolidBrush(Color.FromArgb(75, color.R, color.G, color.B));
						fontBrush = new SolidBrush(color.ColorOffset(-100));
						borderPen = new Pen(Color.White, 1.5f / resizeCoef);
					}

					// Both calls draw into overlay rather than g, with scale 1, because scaling
					// happens when the overlay is blended.
					pInfo.Value.Draw(overlay, borderPen, bgBrush, 1);
					pInfo.Value.DrawInsidePolygon(overlay, borderPen, fontBrush, 1);
				}

				//Rendering selected Polygons
				if (selectedPolygonId != -1 && additionallySelectedPolygonId == -1)
				{
					// The selection is drawn a second time, after all the others, so it stays
					// visible over anything that overlaps it. This branch covers a single
					// selection: a darkened class color and a 3-pixel white pen.
					PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId);
					var color = Color.White;
					if (PolygonColorScheme.ColorScheme.ContainsKey(polygon.label))
					{
						color = PolygonColorScheme.ColorScheme[polygon.label];
					}
					Brush brush = new SolidBrush(color.ColorOffset(-200));
					var fontBrush = new SolidBrush(color.ColorOffset(-200));
					var pen = new Pen(Color.White, 3 / resizeCoef);
					polygon.Draw(overlay, pen, brush, 1);
					polygon.DrawInsidePolygon(overlay, pen, fontBrush, 1);
				}
				else if (additionallySelectedPolygonId != -1 && selectedPolygonId != -1)
				{
					// Two selections, made by Ctrl+click, are both drawn in the same darkened blue
					// to mark them as the pair that the draw-order menu items act on.
					PolygonInfo polygon1 = ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId);
					PolygonInfo polygon2 = ParentForm.framesMarkedObjects.getPolygon(additionallySelectedPolygonId);
					var color = Color.Blue;
					Brush brush = new SolidBrush(color.ColorOffset(-200));
					var fontBrush = new SolidBrush(color.ColorOffset(-200));
					var pen = new Pen(Color.White, 3 / resizeCoef);
					polygon1.Draw(overlay, pen, brush, 1);
					polygon1.DrawInsidePolygon(overlay, pen, fontBrush, 1);
					polygon2.Draw(overlay, pen, brush, 1);
					polygon2.DrawInsidePolygon(overlay, pen, fontBrush, 1);
				}
				else if (additionallySelectedPolygonId != -1 && selectedPolygonId == -1)
				{
					// Only the Ctrl-selected polygon is set, which happens after a Ctrl+click on
					// it while nothing else is hovered.
					PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(additionallySelectedPolygonId);
					var color = Color.Blue;
					Brush brush = new SolidBrush(color.ColorOffset(-200));
					var fontBrush = new SolidBrush(color.ColorOffset(-200));
					var pen = new Pen(Color.White, 3 / resizeCoef);
					polygon.Draw(overlay, pen, brush, 1);
					polygon.DrawInsidePolygon(overlay, pen, fontBrush, 1);
				}
				// A stronger alpha than the default 0.5 is used here. The hint text is drawn
				// afterwards, directly on g, so it is not faded.
				showOverlay(g, 0.75f);

				// The View-menu option suppresses the hover labels.
				if (!ParentForm.doNotShowLablesToolStripMenuItem.Checked)
				{
					drawRaycastHint(g);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("paint Error: " + e.Message);
			}
		}
		/// <summary>
		/// Draws straight onto g rather than the overlay. Other polygons get dotted outlines. The
		/// polygon being edited shows only its holes, because its outline is redrawn from
		/// workPolygon below.
		/// </summary>
		private void paint_editMode(Graphics g, float resizeCoef = 1)
		{
			try
			{
				//brushes
				Brush pointsBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 255));//White
				// This pen width is not divided by resizeCoef, so hole outlines grow with zoom.
				Pen penForEdit = new Pen(Color.FromArgb(150, 255, 0, 0), 3);//red
				Brush editInsidePolygonBrush = new HatchBrush(HatchStyle.Percent30, Color.FromArgb(150, 0, 0, 0), Color.FromArgb(150, 255, 0, 0)); //black+red

				//полигоны
				foreach (var pInfo in ParentForm.framesMarkedObjects.getPolygons())
				{
					var color = Color.White;
					if (PolygonColorScheme.ColorScheme.ContainsKey(pInfo.Value.label))
					{
						color = PolygonColorScheme.ColorScheme[pInfo.Value.label];
					}
					Brush brush = new SolidBrush(Color.FromArgb(75, color.R, color.G, color.B).ColorOffset(-100));
					Pen pen = new Pen(Color.Black, 2 / resizeCoef);
					pen.DashStyle = DashStyle.Dot;

					// The selected polygon skips Draw here so its stored, unedited outline does
					// not appear beneath workPolygon.
					if (pInfo.Key == selectedPolygonId)
					{
						//Selected polygon
						pInfo.Value.DrawInsidePolygon(g, pointsBrush, pointsBrush, penForEdit, editInsidePolygonBrush, 1);
					}
					else
					{
						pInfo.Value.DrawInsidePolygon(g, penForEdit, editInsidePolygonBrush, 1);
						pInfo.Value.Draw(g, pen, brush, 1);
					}
				}

				//-------work Polygon
				Brush workPolygonsBrush = new SolidBrush(Color.FromArgb(100, 200, 200, 200));//gray
				Brush firsLastPolygonPointsBrush = new SolidBrush(Color.FromArgb(255, 255, 0, 0));//red
				Pen workPolygonsPen = new Pen(Color.White, 2 / resizeCoef);

				// The working shape gets a white outline, a translucent gray fill, and point
				// markers that highlight selectedPointOnWorkPolygon.
				g.DrawPolygon(workPolygonsPen, workPolygon);
				g.FillPolygon(workPolygonsBrush, workPolygon);
				g.DrawPointsPolygon(firsLastPolygonPointsBrush, pointsBrush, 3 / resizeCoef, workPolygon, selectedPointOnWorkPolygon);

				// The freehand trace is drawn only once it has two points to join.
				if (alvaysAddedPoint_line.Count > 1)
				{
					g.DrawLines(workPolygonsPen, alvaysAddedPoint_line.ToArray());
				}
				// The overlay is blitted unfaded here. In edit mode it holds the magnet guide
				// lines that weightedLeastSquares drew on the last Magnet call.
				g.DrawImage(overlayImage, new Point(0, 0));

				//--- Visual Magnet
				if (!isPointMove)
					g.FillCircle(firsLastPolygonPointsBrush, visualInsertPoint, 4 / resizeCoef);
			}
			catch (Exception e)
			{
				Console.WriteLine("paint Error: " + e.Message);
			}
		}
		/// <summary>
		/// Has no try/catch and reads the selected polygon directly, so it needs a valid
		/// selectedPolygonId.
		/// </summary>
		private void paint_editInside(Graphics g, float resizeCoef)
		{
			//brushes
			Brush pointsBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 255));//White
			Brush firstLastPointsBrush = new SolidBrush(Color.FromArgb(240, 255, 0, 0));//red
			Pen penForEdit = new Pen(Color.FromArgb(200, 200, 0, 0), 5);//red
			Brush workPolygonsBrush = new SolidBrush(Color.FromArgb(75, 200, 200, 200));//gray
			Pen editPolygonPen = new Pen(Color.FromArgb(255, 255, 255, 255), 5);//white
			Brush insidePolygonBrush = new SolidBrush(Color.FromArgb(100, 50, 50, 50));//black
			Pen editInsidePolygonPen = new Pen(Color.FromArgb(255, 255, 255, 255), 1);//white
			Brush editInsidePolygonBrush = new SolidBrush(Color.FromArgb(100, 0, 0, 0));//black

			PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId);
			// Every hole except the one being edited is drawn from storage. The edited hole is
			// drawn from workPolygon just after.
			for (int i = 0; i <= polygon.InsidePolygons.Count - 1; i++)
			{
				if (selectedInsidePolygonId != i)
				{
					g.FillPolygon(insidePolygonBrush, polygon.InsidePolygons[i]);
					g.DrawPolygon(editPolygonPen, polygon.InsidePolygons[i]);
					g.DrawPointsPolygon(pointsBrush, pointsBrush, polygon.InsidePolygons[i]);
				}
			}
			g.DrawPolygon(editInsidePolygonPen, workPolygon);
			g.FillPolygon(editInsidePolygonBrush, workPolygon);
			g.DrawPointsPolygon(pointsBrush, pointsBrush, 3 / resizeCoef, workPolygon, selectedPointOnWorkPolygon);
			// The outer contour is drawn last with a 5-pixel red pen so the boundary a new hole
			// must stay inside is visible.
			polygon.Draw(g, penForEdit, workPolygonsBrush, 1);

			//--- Visual Magnet
			if (!isPointMove)
				g.FillCircle(firstLastPointsBrush, visualInsertPoint, 3 / resizeCoef);
		}
		/// <summary>
		/// Draws the PartMode stages. Before the donor is fixed, every polygon is drawn and the
		/// hovered one is filled white. Until the part is fixed, donorPolygon is drawn with its
		/// vertices. Picked start and end vertices get green and red dots. The candidate part is a
		/// thick blue line while it follows the cursor, and a thin line with markers once fixed.
		/// </summary>
		private void paint_CopyPart(Graphics g, float resizeCoef)
		{
			try
			{
				//variables for drawing
				Brush pointsBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 255));//White
				Brush polygonBrush = new SolidBrush(Color.FromArgb(75, 200, 200, 200));//gray
				Brush firstLastPointsBrush = new SolidBrush(Color.FromArgb(240, 255, 0, 0));//red
				Pen outlineEditedPolygonPen = new Pen(Color.White, 1 / resizeCoef);
				//
				Console.WriteLine(donorPolygonId);
				// workPolygon stays outlined throughout so the shape being built is visible while
				// picking a part from another polygon.
				g.DrawPolygon(outlineEditedPolygonPen, workPolygon);
				//All from ParentForm.framesMarkedObjects.Polygons
				if (!isDonorPolygonReady)
				{
					// Skipped once a click has fixed the donor, leaving only donorPolygon visible.
					Dictionary<int, PolygonInfo> polygons = ParentForm.framesMarkedObjects.getPolygons();
					foreach (var pInfo in polygons)
					{
						if (donorPolygonId == pInfo.Key)
						{
							pInfo.Value.Draw(g, new Pen(Color.White, 2 / resizeCoef), Brushes.White, 1);
							g.DrawPointsPolygon(firstLastPointsBrush, pointsBrush, 2 / resizeCoef, pInfo.Value.Polygon, selectedPointOnWorkPolygon);
						}
						else
						{
							pInfo.Value.Draw(g, new Pen(Color.White, 2 / resizeCoef), Brushes.Black, 1);
						}
					}
				}

				//simple and final
				if (!isPartModeIsReady)
				{
					g.DrawPolygon(outlineEditedPolygonPen, donorPolygon);
					g.FillPolygon(polygonBrush, donorPolygon);
					g.DrawPointsPolygon(firstLastPointsBrush, pointsBrush, 2 / resizeCoef, donorPolygon, selectedPointOnWorkPolygon);
				}

				//drawing selected points
				if (firstPointIDForCopyPartPolygon != -1)
				{
					Brush firstSelectedPointBrush = new SolidBrush(Color.Green);
					// The stored ids are indexes into donorPolygon, not into workPolygon.
					g.FillCircle(firstSelectedPointBrush, donorPolygon[firstPointIDForCopyPartPolygon], 4 / resizeCoef);
				}
				if (secondPointIDForCopyPartPolygon != -1)
				{
					Brush secondSelectedPointBrush = new SolidBrush(Color.Red);
					g.FillCircle(secondSelectedPointBrush, donorPolygon[secondPointIDForCopyPartPolygon], 4 / resizeCoef);
				}

				//draw new
				if (firstPointIDForCopyPartPolygon != -1 && secondPointIDForCopyPartPolygon != -1 && partPointsForPartCopyPolygon.Count > 0)
				{
					// A fixed part gets point markers because its inner points can now be dragged.
					// Before that it is only a line preview.
					if (isPartModeIsReady)
					{
						//final
						g.DrawLines(new Pen(Color.Blue, 1 / resizeCoef), partPointsForPartCopyPolygon.ToArray());
						g.DrawPointsPolygon(firstLastPointsBrush, pointsBrush, 2 / resizeCoef, partPointsForPartCopyPolygon, selectedPointOnWorkPolygon);
					}
					else
					{
						// The preview line width is not divided by resizeCoef, so it thickens with
						// zoom.
						g.DrawLines(new Pen(Color.Blue, 4), partPointsForPartCopyPolygon.ToArray());
					}
				}

				//--- Visual Magnet
				if (!isPointMove)
					g.FillCircle(firstLastPointsBrush, visualInsertPoint, 4 / resizeCoef);
			}
			catch (Exception e)
			{
				Console.WriteLine("paint Error: " + e.Message);
			}
		}
		///
		///
		///-------------------------MarkMarkup/AdditionallMethods/MouseEvent function
		///
		private void MarkedPolygon_normalMode_MouseClick(object sender, MouseEventArgs e, Point mouse_location)
		{
			// The hit is taken before any selection changes, so the polygon menu is built for what
			// was under the cursor at the click.
			int findPolygonId = FindPolygonByPoint(mouse_location);
			//проверка нажатия control для выделения 2 полигонов
			if (Control.ModifierKeys == Keys.Control)
			{
				//если нет полигона по под курсором и полигон не в режиме перемещения
				int polygonIdByClick = FindPolygonByPoint(mouse_location);
				// With Ctrl held, clicking empty space clears both selections. Trace: additional
				// -1, Ctrl+click on 5 sets additional to 5; Ctrl+click on 7 then sets selected to
				// 7; Ctrl+click on 5 again clears additional.
				if (polygonIdByClick == -1)
				{
					additionallySelectedPolygonId = -1;
					selectedPolygonId = -1;
				}

				//another polygon selected
				if (additionallySelectedPolygonId == polygonIdByClick)
				{
					// Ctrl-clicking the second selection again deselects it.
					additionallySelectedPolygonId = -1;
				}
				else if (additionallySelectedPolygonId == -1)
				{
					additionallySelectedPolygonId = polygonIdByClick;
				}
				else
				{
					selectedPolygonId = polygonIdByClick;
				}
			}
			else if (Control.ModifierKeys == Keys.None)//single polygon selected
			{
				// Right-click opens the general menu over empty space and the polygon menu over a
				// polygon. Each menu is placed so its first item is under the cursor, offset up by
				// that item's height and centered horizontally.
				if (e.Button == MouseButtons.Right)
				{
					selectedPolygonId = FindPolygonByPoint(mouse_location);
					if (selectedPolygonId == -1)
					{
						ContextMenuStrip contextMenu = generateContextMenu_Normal(sender);
						int TopOffset = contextMenu.Items[0].Height;
						contextMenu.Items[0].Select();
						contextMenu.Show(MarkedObjectsControl, new Point(e.Location.X - contextMenu.Width / 2, e.Location.Y - TopOffset));
					}
					else
					{
						ContextMenuStrip contextMenu = generateContextMenu_PolygonSelected(sender, mouse_location, findPolygonId);
						int TopOffset = contextMenu.Items[0].Height;
						contextMenu.Items[0].Select();
						contextMenu.Show(MarkedObjectsControl, new Point(e.Location.X - contextMenu.Width / 2, e.Location.Y - TopOffset));
					}
				}
				else if (e.Button == MouseButtons.Left)
				{
					// A left click while a move started by A is running only ends the move. It
					// does not enter Edit.
					if (isMovePolygon)
					{
						isMovePolygon = false;
					}
					else
					{
						//single left click
						selectedPolygonId = FindPolygonByPoint(mouse_location);
						if (selectedPolygonId == -1) return;
						// Edit works on a copy of the stored contour. The stored polygon changes
						// only when E writes workPolygon back, and the undo snapshot is cleared so
						// Ctrl+Z cannot restore another polygon's shape.
						workPolygon = new List<PointF>(ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).Polygon);
						lastPolyronValue.Clear();
						workMode = WorkTypes.Edit;
						additionallySelectedPolygonId = -1;
					}

				}
			}
		}
		/// <summary>
		/// Handler attached by the T key. Every detection with at least three points becomes a new
		/// polygon with the next free draw index. The additions run through ParentForm.Invoke so
		/// the store and UI are touched on the form's thread.
		/// </summary>
		public void onSegmantationDetectorWorkDone()
		{
			List<(string label, PointF[] polygon)> detects = segmentationDetector.Detects;
			foreach ((string label, PointF[] polygon)d in detects)
			{
				// Copying into locals inside the loop body gives each queued lambda its own label
				// and points.
				string label = d.label;
				PointF[] polygon = d.polygon;
				if (polygon.Count() > 2)
				{
					ParentForm.Invoke(new Action(() =>
					{
						int nextDrawIndex = calcNewDrawIndex(label);
						preparePolygonDrawIndexForAddNew(nextDrawIndex);
						ParentForm.framesMarkedObjects.addObject(new PolygonInfo(new List<PointF>(polygon.ToList()), label, nextDrawIndex));
					}));
				}
			}
            // The handler detaches itself, so each T press handles one set of results.
            segmentationDetector.onDetectorWorkDoneEvent -= onSegmantationDetectorWorkDone;
        }
		/// <summary>
		/// Scrolls an open ContextMenuStrip by one item height per wheel notch. Its Tag holds a
		/// step counter, which both menu builders start at 0.
		/// </summary>
		private void ContextMenu_MouseWheel(object _sender, MouseEventArgs _e)
		{
			ContextMenuStrip contextMenu = ((ContextMenuStrip)_sender);
			int yOffset = contextMenu.Items[0].Height;
			int selectIter = (int)contextMenu.Tag;
			contextMenu.Invoke(new Action(() =>
			{
				if (_e.Delta > 1)
				{
					// Scrolling up stops once the counter would pass the last item index. With 5
					// items and the counter at 4, nothing moves.
					if (selectIter + 1 > contextMenu.Items.Count - 1) return;

					contextMenu.Top -= yOffset;
					contextMenu.Tag = ++selectIter;
				}
				else
				{
					if (selectIter - 1 > 0) return;

					contextMenu.Top += yOffset;
					contextMenu.Tag = ++selectIter;
				}
			}));
			contextMenu.Focus();
		}
		/// <summary>
		/// While moving (started by A), the selected polygon and all its holes follow the cursor.
		/// Otherwise the hovered polygon becomes selectedPolygonId on every move.
		/// </summary>
		private void MarkedPolygon_normalMode_MouseMove(object sender, MouseEventArgs e, Point mouse_location)
		{
			if (isMovePolygon)
			{
				if (selectedPolygonId == -1) return;

				PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId);
				// The delta is in client pixels since the last event, and au divides it by
				// resizeCoef. From (100, 50) to (106, 50) at resizeCoef 2, every point moves 3
				// image units right.
				PointF delta = new PointF((MarkedObjectsControl.PointToClient(Control.MousePosition).X - lastPointForMovePolygon.X), (MarkedObjectsControl.PointToClient(Control.MousePosition).Y - lastPointForMovePolygon.Y));

				List<PointF> workList = new List<PointF>(polygon.Polygon);
				polygon.Polygon = au(workList, delta);

				// Holes are shifted by the same delta so they stay inside the moved contour.
				if (polygon.InsidePolygons != null)
				{
					for (int i = 0; i < polygon.InsidePolygons.Count; i++)
					{
						List<PointF> polygonForDelta = new List<PointF>(polygon.InsidePolygons[i]);
						polygon.InsidePolygons[i] = au(polygonForDelta, delta);
					}
				}
				// Advancing the anchor makes the next event apply only new motion. Without it each
				// move would re-add the full offset since A was pressed.
				lastPointForMovePolygon = MarkedObjectsControl.PointToClient(Control.MousePosition);
			}
			else
			{
				selectedPolygonId = FindPolygonByPoint(mouse_location);
			}
		}
		private void MarkedPolygon_normalMode_MouseUp(object sender, MouseEventArgs e)
		{
		}
		/// <summary>
		/// Normal mode reacts to clicks and moves only; down and up events do nothing.
		/// </summary>
		private void MarkedPolygon_normalMode_MouseDown(object sender, MouseEventArgs e, Point mouseLocation)
		{
		}
		//Normal mode
		private void MarkedPolygon_editMode_MouseDown(object sender, MouseEventArgs e, Point mouse_location)
		{
			//Save Cache last polygon value
			UpdateLastValue();
			//editption
			if (Control.ModifierKeys == 0 && e.Button == MouseButtons.Left)
			{
				// Every mouse-down above has already snapshotted workPolygon for Ctrl+Z, whatever
				// the button. In EditInside, presses outside the outer contour are ignored, so a
				// hole's points cannot be placed beyond its polygon.
				if (workMode == WorkTypes.EditInside)
				{
					if (!IsPointInPolygon(ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).Polygon, mouse_location))
					{
						return;
					}
				}
				//---------------------------Selected OR magneting new point
				if (workPolygon.Count == 0)
				{
					// The first point of a new shape is just the snapped cursor position.
					workPolygon.Add(Magnet(mouse_location));
				}
				else
				{
					//try select point
					if (FindSelectedPointOnPolygon(workPolygon, mouse_location, out int polygonId))
					{
						//if slected
						selectedPointOnWorkPolygon = polygonId;
						// A press on an existing point starts dragging it. MouseMove then moves it
						// and MouseUp ends the drag.
						Cursor.Current = Cursors.SizeAll;
						isPointMove = true;
					}
					else
					{
						//add new point
						FindMinDistandesPointToPolygon(workPolygon, mouse_location, out int distId, out PointF dist);
						// FindMinDistandesPointToPolygon returns -1 only for an empty list.
						if (distId == -1) return;
						workPolygon.Insert(distId, Magnet(mouse_location));
						selectedPointOnWorkPolygon = distId;
						Cursor.Current = Cursors.SizeAll;
						isPointMove = true;
					}
				}
			}
			else
			{
				// Right presses are handled by MouseClick (delete a point or open a menu).
				// Shift+left starts a freehand trace that MouseMove records.
				if (e.Button == MouseButtons.Right)
				{
					return;
				}
				else if (Control.ModifierKeys == Keys.Shift && e.Button == MouseButtons.Left)
				{
					//adding always line
					//line
					is_alvaysAddedPoint = true;
				}
			}
		}
		/// <summary>
		/// Ends a freehand trace or a point drag. PartMode mouse-up also comes here, and E calls it
		/// with a synthetic left-button event to close an unfinished trace.
		/// </summary>
		private void MarkedPolygon_editMode_MouseUp(object sender, MouseEventArgs e, Point mouse_location)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (is_alvaysAddedPoint)
				{
					is_alvaysAddedPoint = false;
					//
					if (alvaysAddedPoint_line.Count > 2)
					{
						// The trace holds every raw mouse position, so it is passed through
						// SegmentationDetector.simpleAproxPoligon with 0.002 before replacing
						// workPolygon wholesale. A trace of two points or fewer is dropped.
						alvaysAddedPoint_line = new List<PointF>(ObjectMarkup.AI.SegmentationDetector.simpleAproxPoligon(alvaysAddedPoint_line, 0.002f));
						workPolygon = new List<PointF>(alvaysAddedPoint_line);
					}
					alvaysAddedPoint_line.Clear();
				}
				else if (isPointMove)
				{
					isPointMove = false;
					Cursor.Current = Cursors.SizeAll;
				}
			}
		}
		/// <summary>
		/// Left click in EditInside picks a hole under the cursor. Right click deletes the point
		/// under the cursor, or opens a menu when no point is hit.
		/// </summary>
		private void MarkedPolygon_editMode_MouseClick(object sender, MouseEventArgs e, Point mouse_location)
		{
			if (e.Button == MouseButtons.Left)
			{

				if (selectedPolygonId != -1 && workMode == WorkTypes.EditInside)
				{
					selectedInsidePolygonId = FindPolygonByPoint(mouse_location, true);
					if (selectedInsidePolygonId != -1)
					{
						// workPolygon becomes the stored hole list itself, not a copy, so drags
						// and insertions change that hole right away. E then replaces it with a
						// copy.
						workPolygon = ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).InsidePolygons[selectedInsidePolygonId];
					}
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				//----delete point
				if (FindSelectedPointOnPolygon(workPolygon, mouse_location, out int polygonId))
				{
					workPolygon.RemoveAt(polygonId);
					selectedPointOnWorkPolygon = -1;
				}
				else
				{
					//(context menu)
					ContextMenu PolygonContextMenu = new ContextMenu();
					// Menu items replay key presses through MarkedPolygon_KeyDown, so menu and
					// keyboard share one code path. The "-" caption makes a WinForms separator.
					PolygonContextMenu.MenuItems.AddRange(new MenuItem[]
					{
						new MenuItem("End Polygon", (object _sender, EventArgs _e) =>
						{
							MarkedPolygon_KeyDown(sender, new KeyEventArgs(Keys.E));
						},(Shortcut)Keys.E),
						new MenuItem("-"),
						new MenuItem("Add Inside polygon", (object _sender, EventArgs _e) =>
						{
							MarkedPolygon_KeyDown(sender, new KeyEventArgs(Keys.W | Keys.Control));
						}, Shortcut.CtrlW),
						new MenuItem("Delete polygon", (object _sender, EventArgs _e) =>
						{
							MarkedPolygon_KeyDown(sender, new KeyEventArgs(Keys.Delete));
						}, Shortcut.Del)
					});
					PolygonContextMenu.Show(MarkedObjectsControl, new Point(e.Location.X, e.Location.Y));
				}
			}
		}
		/// <summary>
		/// In EditInside, a cursor outside the outer contour shows the No cursor and returns early,
		/// so no dragging or insertion hint happens there.
		/// </summary>
		private void MarkedPolygon_editMode_MouseMove(object sender, MouseEventArgs e, Point mouse_location)
		{
			//EditInside cursor
			if (workMode == WorkTypes.EditInside)
			{
				if (!IsPointInPolygon(ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).Polygon, mouse_location))
				{
					Cursor.Current = System.Windows.Forms.Cursors.No;
					return;
				}
				else
				{
					// The hole-drawing cursor is rebuilt from resource bytes on every move inside
					// the contour.
					var cursor_addInidePolygon = new System.Windows.Forms.Cursor(new MemoryStream(ObjectMarkup.Properties.Resources.Cursor_AddInidePolygon));
					System.Windows.Forms.Cursor.Current = cursor_addInidePolygon;
					Cursor.Current = cursor_addInidePolygon;
				}
			}

			//move existing point
			if (isPointMove)
			{
				// During a drag the point follows the snapped cursor. Returning here keeps the
				// dragged index from being reset by the hover logic below.
				if (selectedPointOnWorkPolygon != -1)
				{
					workPolygon[selectedPointOnWorkPolygon] = Magnet(mouse_location);
					Cursor.Current = Cursors.SizeAll;
					return;
				}
			}

			//selecting
			visualInsertPoint = PointF.Empty;
			selectedPointOnWorkPolygon = -1;
			if (FindSelectedPointOnPolygon(workPolygon, mouse_location, out int polygonId))
			{
				selectedPointOnWorkPolygon = polygonId;
				Cursor.Current = Cursors.SizeAll;
			}
			else
			{
				//dist or add
				FindMinDistandesPointToPolygon(workPolygon, mouse_location, out int distId, out PointF dist);
				visualInsertPoint = dist;
				if (workMode == WorkTypes.Edit)
					Cursor.Current = System.Windows.Forms.Cursors.Cross;
				else if (workMode == WorkTypes.EditInside)
					Cursor.Current = new System.Windows.Forms.Cursor(new MemoryStream(ObjectMarkup.Properties.Resources.Cursor_AddInidePolygon));
			}

			//adding always line
			//line
			if (is_alvaysAddedPoint)
			{
				// The trace stores raw, unsnapped positions. Simplification on mouse-up does the
				// smoothing.
				alvaysAddedPoint_line.Add(new PointF(mouse_location.X, mouse_location.Y));
			}
		}
		//EditMode
		private void MarkedPolygon_copyPart_MouseDown(object sender, MouseEventArgs e, Point mouse_location)
		{
			// Left clicks step through PartMode: fix the donor, pick the start and end vertices,
			// fix the part, then edit its inner points. Right click removes a part point.
			if (e.Button == MouseButtons.Left)
			{
				//set donorPolygon - step 0
				if (donorPolygonId != -1)
				{
					// This runs on every left click while a donor id is set, so donorPolygon is
					// re-copied from storage each time. If the donor is the polygon being edited,
					// workPolygon is emptied.
					if (donorPolygonId == selectedPolygonId)
					{
						workPolygon.Clear();
					}
					donorPolygon = new List<PointF>(ParentForm.framesMarkedObjects.getPolygon(donorPolygonId).Polygon);
					isDonorPolygonReady = true;
				}
				//step 1
				//only when donorpolygon is ready
				if (partPointsForPartCopyPolygon.Count == 0)
				{
					//selected point on donor polygin
					if (FindSelectedPointOnPolygon(donorPolygon, mouse_location, out int polygonId))
					{
						// The first vertex clicked becomes the start and the second the end. Later
						// vertex clicks are ignored until the part is computed.
						if (firstPointIDForCopyPartPolygon == -1)
							firstPointIDForCopyPartPolygon = polygonId;
						else
						if (secondPointIDForCopyPartPolygon == -1)
							secondPointIDForCopyPartPolygon = polygonId;
					}
				}
				else if (!isPartModeIsReady)
				{
					//fix step
					isPartModeIsReady = true;
				}
				else
				{
					//step last
					//move existing point
					if (isPointMove)
					{
						if (selectedPointOnWorkPolygon != -1)
						{
							partPointsForPartCopyPolygon[selectedPointOnWorkPolygon] = Magnet(mouse_location);
							Cursor.Current = Cursors.SizeAll;
							return;
						}
					}

					//selecting
					visualInsertPoint = PointF.Empty;
					selectedPointOnWorkPolygon = -1;
					if (FindSelectedPointOnPolygon(partPointsForPartCopyPolygon, mouse_location, out int polygonId))
					{
						//edit only first and last point
						if (polygonId != 0 && polygonId != partPointsForPartCopyPolygon.Count() - 1)
						{
							isPointMove = true;
							selectedPointOnWorkPolygon = polygonId;
							Cursor.Current = Cursors.SizeAll;
						}
						else
						{
							//do nothing
							Cursor.Current = Cursors.No;
						}
					}
					else
					{
						//dist - close point - visual user
						//add new point to inside polygon
						FindMinDistandesPointToPolygon(partPointsForPartCopyPolygon, mouse_location, out int distId, out PointF dist);
						// A distId equal to the count means the nearest segment is the closing one
						// from last back to first. That segment is not part of the open part line,
						// so nothing is inserted. With 5 part points, the closing segment gives
						// distId 5.
						if (distId != partPointsForPartCopyPolygon.Count)
						{
							visualInsertPoint = dist;
							// The inserted point is dragged immediately. The part-mode MouseMove
							// moves it until mouse-up clears isPointMove.
							partPointsForPartCopyPolygon.Insert(distId, Magnet(mouse_location));//newInsideList
							isPointMove = true;
							Cursor.Current = Cursors.Cross;
						}
					}
				}

			}
			else if (e.Button == MouseButtons.Right)
			{
				//----delete point
				if (FindSelectedPointOnPolygon(partPointsForPartCopyPolygon, mouse_location, out int polygonId))
				{
					// Any part point under the cursor can be removed, the two ends included.
					partPointsForPartCopyPolygon.RemoveAt(polygonId);
					selectedPointOnWorkPolygon = -1;
				}
			}
		}
		/// <summary>
		/// Before the donor is fixed, hovering chooses it. Once both end vertices are picked and
		/// the part is not fixed, the donor edge nearest the cursor decides which way around the
		/// donor the part runs.
		/// </summary>
		private void MarkedPolygon_copyPart_MouseMove(object sender, MouseEventArgs e, Point mouse_location)
		{
			//find donor polygon - step 0
			if (!isDonorPolygonReady)
			{
				donorPolygonId = FindPolygonByPoint(mouse_location);
			}

			//calculate new
			if (firstPointIDForCopyPartPolygon != -1 && secondPointIDForCopyPartPolygon != -1 && !isPartModeIsReady)
			{
				//fist step
				FindMinDistandesPointToPolygon(donorPolygon, mouse_location, out int distId, out PointF dist);
				// distId, the end index of the nearest donor edge, is the vertex the walk must
				// pass through. FindPolygonPart tries +1 first and then -1.
				FindPolygonPart(firstPointIDForCopyPartPolygon, secondPointIDForCopyPartPolygon, distId);
			}

			//move existing point
			if (isPointMove)
			{
				if (selectedPointOnWorkPolygon != -1)
				{
					partPointsForPartCopyPolygon[selectedPointOnWorkPolygon] = Magnet(mouse_location);
					Cursor.Current = Cursors.SizeAll;
					return;
				}
			}

			//selecting
			visualInsertPoint = PointF.Empty;
			selectedPointOnWorkPolygon = -1;

			// Hit-testing uses the part once fixed, and donorPolygon before that, so hover
			// feedback matches what a click would act on.
			List<PointF> findPointId_polygin = new List<PointF>();
			if (isPartModeIsReady)
			{
				findPointId_polygin = partPointsForPartCopyPolygon;
			}
			else
			{
				findPointId_polygin = donorPolygon;
			}
			if (FindSelectedPointOnPolygon(findPointId_polygin, mouse_location, out int polygonId))
			{
				selectedPointOnWorkPolygon = polygonId;
				if (isPartModeIsReady)
				{
					Cursor.Current = Cursors.SizeAll;
				}
				else
				{
					// VSplit marks a donor vertex that can be picked as a part end, as opposed to
					// SizeAll for draggable part points.
					Cursor.Current = Cursors.VSplit;
				}

			}
			else
			{
				//dist - close point - visual user
				FindMinDistandesPointToPolygon(partPointsForPartCopyPolygon, mouse_location, out int distId, out PointF dist);
				if (distId != partPointsForPartCopyPolygon.Count)
				{
					visualInsertPoint = dist;
					Cursor.Current = Cursors.Cross;
				}
			}
		}
		//end
		//======================================================= Paint
		public void paint(Graphics g, float resizeCoef = 1f)
		{
			// resizeCoef is stored here and then read by the mouse dispatchers, hit tests and
			// Magnet, so coordinate conversion follows the last painted zoom. The scale transform
			// lets every routine draw in image units.
			this.resizeCoef = resizeCoef;
			g.ScaleTransform(resizeCoef, resizeCoef); 
			if (ShowPolygonMode == ShowModeTypes.HoleMask)
			{
				// HoleMask paints the whole surface red, including the image, and fills every
				// polygon with at least three points in lime. Holes are not cut out.
				g.Clear(Color.Red);
				var pInfo = Color.Lime;
				Brush bgBrush = new SolidBrush(pInfo);
				Pen borderPen = new Pen(pInfo);
				foreach (var p in ParentForm.framesMarkedObjects.getPolygons())
				{
					if (p.Value.Polygon.Count > 2)
					{
						g.FillPolygon(bgBrush, p.Value.Polygon);
						g.DrawLines(borderPen, p.Value.Polygon.ToArray());
					}
				}
			}
			else if (ShowPolygonMode == ShowModeTypes.OnlyImage) { }
			else if (ShowPolygonMode == ShowModeTypes.SegMask)
			{

				// SegMask draws solid class colors into the overlay, blends it at 0.75 and shows
				// the hovered polygon's label. The selected polygon also gets a white border.
				overlay.Clear(Color.Transparent);

				Dictionary<int, PolygonInfo> sortedpolygons = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsId();

				foreach (var p in sortedpolygons)
				{
					var pInfo = Color.White;
					if (PolygonColorScheme.ColorScheme.ContainsKey(p.Value.label))
					{
						pInfo = PolygonColorScheme.ColorScheme[p.Value.label];
					}
					Brush bgBrush = new SolidBrush(pInfo);
					Pen borderPen = new Pen(pInfo);
					if (p.Key == selectedPolygonId)
					{
						borderPen = new Pen(Color.White, 1);
						p.Value.Draw(overlay, borderPen, bgBrush, 1f);
					}
					else
					{
						overlay.FillPolygon(bgBrush, p.Value.Polygon);
						overlay.DrawLines(borderPen, p.Value.Polygon.ToArray());
					}
				}
				showOverlay(g, 0.75f);
				drawPolygonInfoHint(g);
			}
			else if (ShowPolygonMode == ShowModeTypes.Normal)
			{
				// Only Normal display mode runs the work-mode painters. PairImage has no branch
				// here, so it draws nothing in this method.
				if (workMode == WorkTypes.Normal)
				{
					paint_normalMode(g, resizeCoef);
				}
				else if (workMode == WorkTypes.Edit)
				{
					paint_editMode(g, resizeCoef);
				}
				else if (workMode == WorkTypes.EditInside)
				{
					paint_editInside(g, resizeCoef);
				}
				else if (workMode == WorkTypes.PartMode)
				{
					paint_CopyPart(g, resizeCoef);
				}
				else if (workMode == WorkTypes.GrabCut)
				{
					GrabCut_mode.paint_GrabCutMode(g, resizeCoef);
				}
			}
			// Resets g's transform so callers get it back unscaled.
			g.ResetTransform();
		}
		//====================================================================== Onpon Event Functions
		internal void OnMouseLeave(object sender, EventArgs e)
		{
			// In Normal mode, leaving the control clears the hover selection so nothing stays
			// highlighted.
			if (workMode == WorkTypes.Normal)
			{
				selectedInsidePolygonId = -1;
				selectedPolygonId = -1;
				selectedPointOnWorkPolygon = -1;
				ParentForm.markedObjectsMainControl.Invalidate();
			}
		}
		/// <summary>
		/// Every keyboard command goes through here, and the context menus call it with synthetic
		/// KeyEventArgs. Plain-key branches test Modifiers == 0, so Shift or Ctrl variants fall
		/// through to the later branches. P, O and Add ignore modifiers. The fast-rename chain
		/// after this one is checked separately.
		/// </summary>
		public void MarkedPolygon_KeyDown(object sender, KeyEventArgs e)
		{
			//when press E
			if (e.Modifiers == 0 && e.KeyCode == Keys.E)
			{
				// E commits the current mode. It also ends a polygon move started by A.
				isMovePolygon = false;
				if (workMode == WorkTypes.Edit)
				{
					if (is_alvaysAddedPoint)
					{
						// A freehand trace still in progress is closed first, so its simplified
						// shape is what gets committed.
						MarkedPolygon_editMode_MouseUp(null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), Point.Empty);
					}
					//add new polygon
					if (selectedPolygonId == -1 && workPolygon.Count >= 3)
					{
						// With nothing selected, the shape becomes a new polygon through the label
						// dialog. Otherwise a copy replaces the selected polygon's outline. Shapes
						// under three points are discarded.
						AddNewPolygon();
					}
					else if (workPolygon.Count >= 3)
					{
						ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).Polygon = new List<PointF>(workPolygon);
					}
					// Edit always ends in Normal after E, whether or not anything was saved.
					workPolygon.Clear();
					workMode = WorkTypes.Normal;
				}
				else if (workMode == WorkTypes.EditInside)
				{
					// EditInside appends a new hole or replaces the selected one. Trace: selected
					// polygon 3, no hole selected, 4 points gives a new hole and the mode stays
					// EditInside for the next one; the same with 0 points returns to Normal.
					if (selectedPolygonId != -1 && selectedInsidePolygonId == -1 && workPolygon.Count >= 3)
					{
						ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).InsidePolygons.Add(new List<PointF>(workPolygon));
					}
					else if (selectedPolygonId != -1 && selectedInsidePolygonId != -1 && workPolygon.Count >= 3)
					{
						ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).InsidePolygons[selectedInsidePolygonId] = new List<PointF>(workPolygon);
					}
					else if (selectedInsidePolygonId == -1)
					{
						workPolygon.Clear();
						workMode = WorkTypes.Normal;
					}
					workPolygon.Clear();
					selectedInsidePolygonId = -1;
				}
				else if (workMode == WorkTypes.PartMode)
				{
					// Commits a fixed part. Its points are appended to workPolygon in reverse
					// order, then the donor's stretch between the two ends is replaced with the
					// part.
					if (partPointsForPartCopyPolygon.Count > 0 && isPartModeIsReady)
					{
						// Returning here skips the state reset and the Invalidate at the end of
						// the method.
						if (donorPolygonId == -1) return;

						// Reversing, copying and reversing back appends the part backwards while
						// leaving partPointsForPartCopyPolygon in its original order for
						// replacePartPolygon.
						partPointsForPartCopyPolygon.Reverse();
						workPolygon.AddRange(new List<PointF>(partPointsForPartCopyPolygon));
						partPointsForPartCopyPolygon.Reverse();

						replacePartPolygon();
						// replacePartPolygon keeps the donor's copy of the end vertex and also
						// inserts the part's own copy, so Distinct removes the duplicate. It also
						// drops any other repeated point.
						ParentForm.framesMarkedObjects.getPolygon(donorPolygonId).Polygon = new List<PointF>(donorPolygon.Distinct().ToList());
					}

					// All part state is cleared and the mode returns to Edit, not Normal, so the
					// shape that received the part can keep growing.
					selectedPointOnWorkPolygon = -1;
					selectedPolygonId = -1;
					donorPolygonId = -1;
					isDonorPolygonReady = false;
					donorPolygon = new List<PointF>();
					additionallySelectedPolygonId = -1;
					partVectorForCopyPartPolygon = 0;
					firstPointIDForCopyPartPolygon = -1;
					secondPointIDForCopyPartPolygon = -1;
					isPartModeIsReady = false;
					partPointsForPartCopyPolygon.Clear();
					workMode = WorkTypes.Edit;
				}
				else if (workMode == WorkTypes.GrabCut)
				{
					// E in GrabCut runs the cut through GrabCutMode and returns to Normal.
					GrabCut_mode.GrabCut();
					workMode = WorkTypes.Normal;
				}
			}
			//
			else if (e.Modifiers == 0 && e.KeyCode == Keys.W)
			{
				// W starts a new polygon. workPolygon is kept only when leaving PartMode, which
				// abandons the part pick but keeps the shape drawn so far. Clearing
				// selectedPolygonId makes the next E add a new polygon.
				if (workMode != WorkTypes.PartMode)
				{
					workPolygon.Clear();
				}
				donorPolygonId = -1;
				isDonorPolygonReady = false;
				selectedPointOnWorkPolygon = -1;
				selectedPolygonId = -1;
				additionallySelectedPolygonId = -1;
				firstPointIDForCopyPartPolygon = -1;
				secondPointIDForCopyPartPolygon = -1;
				isPartModeIsReady = false;
				partPointsForPartCopyPolygon.Clear();
				partVectorForCopyPartPolygon = 0;
				isMovePolygon = false;
				workMode = WorkTypes.Edit;
			}
			else if (e.Modifiers == 0 && e.KeyCode == Keys.X)
			{
				// PartMode can be entered only from Edit, since the part is appended to the shape
				// being edited.
				if (workMode == WorkTypes.Edit)
				{
					workMode = WorkTypes.PartMode;
				}
			}
			else if (e.Modifiers == 0 && e.KeyCode == Keys.A)
			{
				// A starts moving the hovered polygon in Normal mode. The current cursor becomes
				// the anchor, and the next left click ends the move.
				if (workMode == WorkTypes.Normal)
				{
					if (selectedPolygonId != -1)
					{
						lastPointForMovePolygon = MarkedObjectsControl.PointToClient(Control.MousePosition);
						isMovePolygon = true;
					}
				}
			}
			//режим отображения
			else if (e.Modifiers == 0 && e.KeyCode == Keys.Z)
			{
				// Z cycles Normal → SegMask → HoleMask → Normal. From OnlyImage or PairImage it
				// does nothing.
				if (ShowPolygonMode == ShowModeTypes.Normal)
				{
					ShowPolygonMode = ShowModeTypes.SegMask;
				}
				else if (ShowPolygonMode == ShowModeTypes.SegMask)
				{
					ShowPolygonMode = ShowModeTypes.HoleMask;
				}
				else if (ShowPolygonMode == ShowModeTypes.HoleMask)
				{
					ShowPolygonMode = ShowModeTypes.Normal;
				}
			}
			//when delete polygon
			else if (e.Modifiers == 0 && e.KeyCode == Keys.Delete)
			{
				// With a fixed part, Delete cuts the part's inner vertices out of the donor and
				// joins its two ends. The donor is saved only if at least three points remain. The
				// shape being built is discarded and the mode returns to Normal.
				if (workMode == WorkTypes.PartMode && isPartModeIsReady)
				{
					replacePartPolygon(true);
					if (donorPolygon.Count >= 3)
					{
						ParentForm.framesMarkedObjects.getPolygon(donorPolygonId).Polygon = new List<PointF>(donorPolygon);
					}
					workPolygon.Clear();
					selectedPointOnWorkPolygon = -1;
					selectedPolygonId = -1;
					additionallySelectedPolygonId = -1;
					partVectorForCopyPartPolygon = 0;
					firstPointIDForCopyPartPolygon = -1;
					secondPointIDForCopyPartPolygon = -1;
					isPartModeIsReady = false;
					partPointsForPartCopyPolygon.Clear();
					workMode = WorkTypes.Normal;
				}
				else
				{
					// Outside a fixed part, Delete removes the selected polygon or the selected
					// hole, depending on the mode.
					DetelePolygon();
				}
			}
			else if (e.Modifiers == 0 && e.KeyCode == Keys.S)
			{
				//save mode
				if (workMode == WorkTypes.PartMode)
				{
					// Splitting needs the polygon being edited, with the part's ends among its points.
					if (selectedPolygonId == -1) return;
					if (partPointsForPartCopyPolygon.Count > 0 && isPartModeIsReady && workPolygon.Contains(partPointsForPartCopyPolygon.First()) && workPolygon.Contains(partPointsForPartCopyPolygon.Last()))
					{
						// The first piece replaces the selected polygon when it has at least three
						// points; otherwise the selected polygon is deleted. A second piece with
						// three or more points is added as a new polygon with the same label and
						// the next draw index.
						List<PointF>[] polygons = SplitPolygon();
						PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId);
						string label = polygon.label;
						if (polygons[0].Count >= 3)
						{
							polygon.Polygon = new List<PointF>(polygons[0]);
						}
						else
						{
							ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(selectedPolygonId, 0);
						}
						if (polygons[1].Count >= 3)
						{
							int nextDrawIndex = calcNewDrawIndex(label);
							preparePolygonDrawIndexForAddNew(nextDrawIndex);
							ParentForm.framesMarkedObjects.addObject(new PolygonInfo(new List<PointF>(polygons[1]), label, nextDrawIndex));
						}

						workPolygon.Clear();
						selectedPointOnWorkPolygon = -1;
						additionallySelectedPolygonId = -1;
						selectedPolygonId = -1;
						partVectorForCopyPartPolygon = 0;
						firstPointIDForCopyPartPolygon = -1;
						secondPointIDForCopyPartPolygon = -1;
						isPartModeIsReady = false;
						partPointsForPartCopyPolygon.Clear();
						workMode = WorkTypes.Normal;
					}
				}
			}
			//сегментация на основе нейросети
			else if (e.Modifiers == 0 && e.KeyCode == Keys.T)
			{
				// T runs the neural segmentation detector on the active frame's file. The handler
				// is attached before Detect so the completion event is not missed.
				if (!segmentationDetector.isReady)
				{
					MessageBox.Show("Segmentation Detector is not ready.");
					return;
				}
				segmentationDetector.onDetectorWorkDoneEvent += onSegmantationDetectorWorkDone;
				string path = ParentForm.getActiveFramePath();
				segmentationDetector.Detect(path);
			}
			//mode grabcut
			else if (e.Modifiers == 0 && e.KeyCode == Keys.G)
			{
				// GrabCut can be entered only from Normal.
				if (workMode == WorkTypes.Normal)
				{
					workMode = WorkTypes.GrabCut;
				}
			}
			else if (e.Modifiers == 0 && e.KeyCode == Keys.H)
			{
			}
			//режим отображения
			else if (e.Shift && e.KeyCode == Keys.Z)
			{
				// Shift+Z toggles showing the bare image. It also leaves SegMask, HoleMask or
				// PairImage for OnlyImage.
				if (ShowPolygonMode == ShowModeTypes.OnlyImage)
				{
					ShowPolygonMode = ShowModeTypes.Normal;
				}
				else
				{
					ShowPolygonMode = ShowModeTypes.OnlyImage;
				}
			}
			else if (e.Shift && e.KeyCode == Keys.Delete)
			{
				// Shift+Delete asks for a label and deletes every polygon with it, in Normal mode
				// only.
				if (workMode == WorkTypes.Normal)
				{
					DeleteAnyPolygon();
				}
			}
			//Undo action to polygon
			else if (e.Control && e.KeyCode == Keys.Z)
			{
				// Ctrl+Z restores the snapshot from the last edit-mode mouse-down. Only one step
				// is kept, and an empty snapshot, for example after opening a polygon for edit,
				// leaves workPolygon as it is.
				if (lastPolyronValue.Count != 0)
				{
					workPolygon = new List<PointF>(lastPolyronValue);
				}
			}
			else if (e.Control && e.KeyCode == Keys.R)
			{
				RenamePolygon();
			}
			else if (e.Control && e.KeyCode == Keys.Delete)
			{
				if (workMode == WorkTypes.Normal)
				{
					DeteleAllPolygonOnFrame();
				}
			}
			//polygon clipboard
			else if (e.Control && e.KeyCode == Keys.C)
			{
				CopyPolygon();
			}
			else if (e.Control && e.KeyCode == Keys.V)
			{
				PastePolygon();
			}
			//Swap WorkModes Edit <-> Edit Inside
			else if (e.Control && e.KeyCode == Keys.W)
			{
				// Ctrl+W switches between outline and hole editing on the selected polygon. Going
				// to EditInside first saves the outline being edited, if it has three points, then
				// clears workPolygon for a new hole. Going back reloads the outline from storage.
				if ((workMode == WorkTypes.Edit || workMode == WorkTypes.EditInside) && selectedPolygonId != -1)
				{
					if (workMode == WorkTypes.EditInside)
					{
						workMode = WorkTypes.Edit;
						workPolygon = new List<PointF>(ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).Polygon);
						Cursor.Current = Cursors.Cross;
					}
					else if (workMode == WorkTypes.Edit)
					{
						workMode = WorkTypes.EditInside;
						if (workPolygon.Count >= 3)
							ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).Polygon = new List<PointF>(workPolygon);
						var cursor_addInidePolygon = new Cursor(new MemoryStream(ObjectMarkup.Properties.Resources.Cursor_AddInidePolygon));
						Cursor.Current = cursor_addInidePolygon;
						workPolygon.Clear();
					}
					selectedInsidePolygonId = -1;
				}
			}
			//grabcut brush size settings
			else if (e.KeyCode == Keys.P)
			{
				if (workMode == WorkTypes.GrabCut)
				{
					// P grows the GrabCut brush by BrushSizeDelta.
					GrabCut_mode.GrabCut_BrushSize += GrabCut_mode.BrushSizeDelta;
				}
			}
			else if (e.KeyCode == Keys.O)
			{
				if (workMode == WorkTypes.GrabCut)
				{
					// O shrinks the brush but keeps it positive. With size 5 and delta 5, the
					// result 0 is rejected and the size stays 5.
					if((GrabCut_mode.GrabCut_BrushSize - GrabCut_mode.BrushSizeDelta) > 0)
					{
						GrabCut_mode.GrabCut_BrushSize -= GrabCut_mode.BrushSizeDelta;
					}
				}
			}
			else if(e.KeyCode == Keys.Add)
			{
				// The pair view can be toggled only once a pair collection is loaded.
				if (ParentForm.PairCollection != null)
				{
					if (ShowPolygonMode == ShowModeTypes.PairImage)
					{
						ShowPolygonMode = ShowModeTypes.Normal;
					}
					else
					{
						ShowPolygonMode = ShowModeTypes.PairImage;
					}
				}
			}
			
			//FAST RENAME
			//===========================		 Fast rename
			try
			{
				//F1
				if (e.KeyCode == Keys.F1)
				{
					// F1–F12 map to fastNameList entries 0–11, digit keys 1–9 to 12–20, and 0 to
					// 21. Modifiers are not checked. A list with fewer entries throws out of
					// range, and the empty catch below swallows it. FastRename acts only when
					// something is selected.
					FastRename(selectedPolygonId, FastNames.fastNameList[0]);
				}
				//F2
				else if (e.KeyCode == Keys.F2)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[1]);
				}
				//F3
				else if (e.KeyCode == Keys.F3)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[2]);
				}
				//F4
				else if (e.KeyCode == Keys.F4)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[3]);
				}
				//F5
				else if (e.KeyCode == Keys.F5)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[4]);
				}
				//F6
				else if (e.KeyCode == Keys.F6)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[5]);
				}
				//F7
				else if (e.KeyCode == Keys.F7)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[6]);
				}
				//F8
				else if (e.KeyCode == Keys.F8)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[7]);
				}
				//F9
				else if (e.KeyCode == Keys.F9)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[8]);
				}
				//F10
				else if (e.KeyCode == Keys.F10)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[9]);
				}
				//F11
				else if (e.KeyCode == Keys.F11)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[10]);
				}
				//F12
				else if (e.KeyCode == Keys.F12)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[11]);
				}
				//1
				else if (e.KeyCode == Keys.D1)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[12]);
				}
				//2
				else if (e.KeyCode == Keys.D2)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[13]);
				}
				//3
				else if (e.KeyCode == Keys.D3)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[14]);
				}
				//4
				else if (e.KeyCode == Keys.D4)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[15]);
				}
				//5
				else if (e.KeyCode == Keys.D5)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[16]);
				}
				//6
				else if (e.KeyCode == Keys.D6)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[17]);
				}
				//7
				else if (e.KeyCode == Keys.D7)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[18]);
				}
				//8
				else if (e.KeyCode == Keys.D8)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[19]);
				}
				//9
				else if (e.KeyCode == Keys.D9)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[20]);
				}
				//0
				else if (e.KeyCode == Keys.D0)
				{
					FastRename(selectedPolygonId, FastNames.fastNameList[21]);
				}
			}
			catch { }
			//end
			MarkedObjectsControl.Invalidate();
		}
		public void MarkedPolygon_KeyUp(object sender, KeyEventArgs e)
		{
		}
		/// <summary>
		/// Each public mouse entry converts client pixels to image units, dispatches by workMode,
		/// and invalidates the control so hover hints and magnet lines redraw on every event.
		/// </summary>
		public void MarkedPolygon_MouseMove(object sender, MouseEventArgs e)
		{
			// The division is truncated to int, so at resizeCoef 2 a client x of 301 becomes 150.
			resizeMouseLocation = new Point((int)(e.X / resizeCoef), (int)(e.Y / resizeCoef));
			if (workMode == WorkTypes.Normal)
				MarkedPolygon_normalMode_MouseMove(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.Edit)
			{
				MarkedPolygon_editMode_MouseMove(sender, e, resizeMouseLocation);
			}
			else if (workMode == WorkTypes.EditInside)
				MarkedPolygon_editMode_MouseMove(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.PartMode)
				MarkedPolygon_copyPart_MouseMove(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.GrabCut)
				GrabCut_mode.GrabCutMode_MouseMove(sender, e, resizeMouseLocation);

			MarkedObjectsControl.Invalidate();
		}

		/// <summary>
		/// Last converted image-space cursor position, rewritten by every public mouse entry point.
		/// </summary>
		public Point resizeMouseLocation;
		/// <summary>
		/// Dispatches presses. Normal mode's press handler does nothing, and GrabCut has its own.
		/// </summary>
		public void MarkedPolygon_MouseDown(object sender, MouseEventArgs e)
		{
			resizeMouseLocation = new Point((int)(e.X / resizeCoef), (int)(e.Y / resizeCoef));
			if (workMode == WorkTypes.Normal)
				MarkedPolygon_normalMode_MouseDown(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.Edit)
				MarkedPolygon_editMode_MouseDown(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.EditInside)
				MarkedPolygon_editMode_MouseDown(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.PartMode)
				MarkedPolygon_copyPart_MouseDown(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.GrabCut)
				GrabCut_mode.GrabCutMode_MouseDown(sender, e, resizeMouseLocation);
			MarkedObjectsControl.Invalidate();
		}
		/// <summary>
		/// PartMode uses the edit-mode mouse-up, which ends point drags there as well.
		/// </summary>
		public void MarkedPolygon_MouseUp(object sender, MouseEventArgs e)
		{
			resizeMouseLocation = new Point((int)(e.X / resizeCoef), (int)(e.Y / resizeCoef));
			if (workMode == WorkTypes.Normal)
				MarkedPolygon_normalMode_MouseUp(sender, e);
			else if (workMode == WorkTypes.Edit)
				MarkedPolygon_editMode_MouseUp(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.EditInside)
				MarkedPolygon_editMode_MouseUp(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.PartMode)
				MarkedPolygon_editMode_MouseUp(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.GrabCut)
				GrabCut_mode.GrabCutMode_MouseUp(sender, e, resizeMouseLocation);
			MarkedObjectsControl.Invalidate();
		}
		/// <summary>
		/// PartMode and GrabCut have no click handling. Their clicks are handled on mouse-down.
		/// </summary>
		public void MarkedPolygon_MouseClick(object sender, MouseEventArgs e)
		{
			resizeMouseLocation = new Point((int)(e.X / resizeCoef), (int)(e.Y / resizeCoef));
			if (workMode == WorkTypes.Normal)
				MarkedPolygon_normalMode_MouseClick(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.Edit)
				MarkedPolygon_editMode_MouseClick(sender, e, resizeMouseLocation);
			else if (workMode == WorkTypes.EditInside)
				MarkedPolygon_editMode_MouseClick(sender, e, resizeMouseLocation);
			MarkedObjectsControl.Invalidate();
		}
		//=======================================================================
		//================================================================Additional Functions
		//=======================================================Function for find polygon and workpoint
		public bool chectIntersect()
		{
			// Returns true right away when the current image is not a Bitmap.
			var image = ParentForm.markedObjectsMainControl.currImage as Bitmap;
			if (image == null) return true;
			//---Move polygon to board(intersact)
			{
				//------------------------------Find RowIndex from paactial and normal rows
				int minDistToBordes = (int)(Math.Min(MarkedObjectsControl.currImage.Height, MarkedObjectsControl.currImage.Width) * 0.03);
				// Points within 3% of the smaller image side of an edge are snapped onto that edge
				// and written back to storage. For a 1000×800 image the margin is 24, so x=20
				// becomes 0 and x=980 becomes 1000.
				Dictionary<int, PolygonInfo> polygons = ParentForm.framesMarkedObjects.getPolygons();
				for (int count = 0; count < polygons.Count; count++)
				{
					List<PointF> polygon = polygons.ElementAt(count).Value.Polygon;
					for (int i = 0; i < polygon.Count; i++)
					{
						PointF pointF = polygon[i];
						//check X
						if (pointF.X <= minDistToBordes)
						{
							pointF.X = 0;
						}
						else if (pointF.X >= image.Width - minDistToBordes)
						{
							pointF.X = image.Width;
						}

						//check Y
						if (pointF.Y <= minDistToBordes)
						{
							pointF.Y = 0;
						}
						else if (pointF.Y >= image.Height - minDistToBordes)
						{
							pointF.Y = image.Height;
						}

						// PointF is a struct, so the changed copy must be stored back into the
						// list.
						polygon[i] = pointF;
					}
					polygons.ElementAt(count).Value.Polygon = new List<PointF>(polygon);
				}
				//-----------------------------End Move near board rows to normal position
			}

			//check intersect image
			Bitmap intersectCheckImage = new Bitmap(image.Width, image.Height);
			// All polygons are rendered white on black at full image size to get a coverage mask.
			Graphics intersectCheckGraphics = Graphics.FromImage(intersectCheckImage);
			intersectCheckGraphics.Clear(Color.Black);
			//Polygons
			Brush brush = new SolidBrush(Color.White);
			Pen pen = new Pen(Color.White, 1);
			foreach (var pInfo in ParentForm.framesMarkedObjects.getPolygons())
			{
				intersectCheckGraphics.FillPolygon(brush, pInfo.Value.Polygon);
				intersectCheckGraphics.DrawLines(pen, pInfo.Value.Polygon.ToArray());
			}
			//check
			for (int x = 1; x < image.Width - 1; x++)
			{
				// The scan skips a one-pixel frame and returns true at the first pixel that is not
				// opaque white, meaning a spot no polygon covers. False means the interior is
				// fully covered.
				for (int y = 1; y < image.Height - 1; y++)
				{
					Point p = new Point(x, y);
					// A Color read by GetPixel has a Name that is its ARGB value in hex, so
					// "ffffffff" is opaque white.
					if (intersectCheckImage.GetPixel(x, y).Name != "ffffffff")
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Orders polygon ids by the priority of their labels, largest priority value first, with
		/// unprioritized ids appended in dictionary order. Priority values index a list, so they
		/// must be non-negative.
		/// </summary>
		public List<int> sortPolygonIdByPtiority(Dictionary<int, PolygonInfo> polygons)
		{
			// One bucket per priority value from 0 to the maximum. Trace with car=0 and road=2,
			// and hits A(road), B(car) and C(no priority): buckets [B], [], [A] flatten to [B, A],
			// reverse to [A, B], and C is appended, giving [A, B, C].
			List<List<int>> sortListByPriority = new List<List<int>>();
			List<int> withOutPriorityPolygorn = new List<int>();
			//
			if (PolygonColorScheme.Priority.Count == 0) return polygons.Keys.ToList();
			//
			for (int i = 0; i <= PolygonColorScheme.Priority.Values.Max(); i++) { sortListByPriority.Add(new List<int>()); }
			foreach (var polygon in polygons)
			{
				PolygonInfo pInfo = polygon.Value;
				if (!PolygonColorScheme.Priority.ContainsKey(pInfo.label))
				{
					withOutPriorityPolygorn.Add(polygon.Key);
				}
				else
				{
					if (sortListByPriority[PolygonColorScheme.Priority[pInfo.label]] == null)
					{
						sortListByPriority[PolygonColorScheme.Priority[pInfo.label]] = new List<int>();
					}
					sortListByPriority[PolygonColorScheme.Priority[pInfo.label]].Add(polygon.Key);
				}
			}
			//
			List<int> res = new List<int>();

			foreach (var polygonGroup in sortListByPriority)
			{
				foreach (var polygonId in polygonGroup)
				{
					res.Add(polygonId);
				}
			}

			// Reversing puts the highest priority first, and also reverses the order within each
			// bucket.
			res.Reverse();
			res = res.Concat(withOutPriorityPolygorn).ToList();
			//
			return res;
		}
		/// <summary>
		/// Collects donor vertex indexes from firstId to secondId, trying direction +1 first and -1
		/// second. A direction is used only if its walk passes intersectId. The chosen run fills
		/// partPointsForPartCopyPolygon and sets partVectorForCopyPartPolygon. If neither direction
		/// passes, both stay unchanged.
		/// </summary>
		public void FindPolygonPart(int firstId, int secondId, int intersectId)
		{
			List<int> outPolygonSideIds = new List<int>();
			if (goToSide(1))
			{
				partPointsForPartCopyPolygon.Clear();
				foreach (int i in outPolygonSideIds)
				{
					partPointsForPartCopyPolygon.Add(donorPolygon[i]);
				}
				partVectorForCopyPartPolygon = 1;
			}
			else if (goToSide(-1))
			{
				partPointsForPartCopyPolygon.Clear();
				foreach (int i in outPolygonSideIds)
				{
					partPointsForPartCopyPolygon.Add(donorPolygon[i]);
				}
				partVectorForCopyPartPolygon = -1;
			}
			// With 6 donor points, first 1, second 4 and intersect 5: the +1 walk visits 1,2,3 and
			// misses 5, while the -1 walk visits 1,0, wraps to 5, and stops at 4. The result is
			// [1,0,5,4] with direction -1.
			bool goToSide(int vector)
			{
				outPolygonSideIds.Clear();
				int currId = firstId;
				bool hasIntersect = false;

				// An intersect equal to the count is the closing edge's end, and one equal to
				// firstId is the start itself. Neither is treated as a hit. The change to
				// intersectId persists for the second call.
				if (intersectId == donorPolygon.Count || intersectId == firstId)
				{
					intersectId = -1;
				}

				for (; ; )
				{
					// Indexes wrap at both ends, so a walk can cross the join between the last and
					// first vertex.
					if (currId > donorPolygon.Count - 1)
					{
						currId = 0;
						vector = 1;
					}
					else if (currId < 0)
					{
						currId = donorPolygon.Count - 1;
						vector = -1;
					}
					if (currId == intersectId)
					{
						hasIntersect = true;
					}
					// The walk stops on reaching secondId, so it always ends for a valid index.
					// The end vertex is then appended to close the run.
					if (currId == secondId) break;
					outPolygonSideIds.Add(currId);
					currId += vector;
				}
				outPolygonSideIds.Add(secondPointIDForCopyPartPolygon);

				if (hasIntersect) return true;
				return false;
			}
		}
		/// <summary>
		/// Takes a fresh copy, so later in-place edits to workPolygon do not change the snapshot.
		/// </summary>
		public void UpdateLastValue()
		{
			lastPolyronValue = new List<PointF>(workPolygon);
		}
		/// <summary>
		/// Finds the part's two ends in workPolygon by IndexOf. The S handler checks beforehand
		/// that both are present.
		/// </summary>
		public List<PointF>[] SplitPolygon()
		{
			int firstId = workPolygon.IndexOf(partPointsForPartCopyPolygon.First());
			int secondId = workPolygon.IndexOf(partPointsForPartCopyPolygon.Last());

			List<PointF> polygon1 = new List<PointF>(workPolygon);
			setPolygon(polygon1, firstId, secondId);
			polygon1.RemoveRange(firstId + 1, secondId - 1);

			List<PointF> polygon2 = new List<PointF>(workPolygon);
			setPolygon(polygon2, secondId, firstId);
			polygon2.RemoveRange(firstId + 1, secondId - 1);

			return new List<PointF>[] { new List<PointF>(), polygon2 };

			// Replaces workPolygon with a rotation of itself that starts at startId and walks in
			// partVectorForCopyPartPolygon's direction, wrapping around, until every point has
			// been taken once.
			void setPolygon(List<PointF> polygon, int startId, int endId)
			{
				int vector = partVectorForCopyPartPolygon;
				List<PointF> newList = new List<PointF>();
				for (int i = startId; ; i += vector)
				{
					if (i > workPolygon.Count - 1)
					{
						i = 0;
						vector = 1;
					}
					else if (i < 0)
					{
						i = workPolygon.Count - 1;
						vector = -1;
					}

					if (newList.Count == workPolygon.Count)
					{
						workPolygon = new List<PointF>(newList);
						return;
					}
					newList.Add(workPolygon[i]);
				}
			}
		}
		/// <summary>
		/// Rotates donorPolygon so the part's first point is at index 0 and the part runs forward,
		/// then removes or replaces the stretch up to the part's last point.
		/// </summary>
		public void replacePartPolygon(bool replaceToEmpty = false)
		{
			//replace
			setPolygon();

			//first find id
			int firstId = donorPolygon.IndexOf(partPointsForPartCopyPolygon.First());
			// After the rotation the first point sits at 0, so secondId is the part's length minus
			// one when the part is unedited.
			int secondId = donorPolygon.IndexOf(partPointsForPartCopyPolygon.Last());

			// Removing from index 1 for secondId - 1 entries drops only the inner vertices. If the
			// part covers rotated indexes 0..4, indexes 1–3 go and 0 joins 4 directly.
			if (replaceToEmpty)
			{
				donorPolygon.RemoveRange(firstId + 1, secondId - 1);
			}
			else
			{
				// Removes indexes 0 up to secondId - 1 and inserts the whole part, which may have
				// edited inner points, at the front. The end vertex then appears twice, which is
				// why E applies Distinct.
				donorPolygon.RemoveRange(firstId, secondId);
				donorPolygon.InsertRange(0, partPointsForPartCopyPolygon);
			}

			// Same rotation as in SplitPolygon, applied to donorPolygon.
			void setPolygon()
			{
				int startId = donorPolygon.IndexOf(partPointsForPartCopyPolygon.First());
				int vector = partVectorForCopyPartPolygon;
				List<PointF> newList = new List<PointF>();
				for (int i = startId; ; i += vector)
				{
					if (i > donorPolygon.Count - 1)
					{
						i = 0;
						vector = 1;
					}
					else if (i < 0)
					{
						i = donorPolygon.Count - 1;
						vector = -1;
					}

					if (newList.Count == donorPolygon.Count)
					{
						donorPolygon = new List<PointF>(newList);
						return;
					}
					newList.Add(donorPolygon[i]);
				}
			}
		}
		/// <summary>
		/// Determine if a point is inside a polygon.
		/// </summary>
		/// <param name="polygon">List of points in the polygon</param>
		/// <param name="Point">Point to test</param>
		/// <returns></returns>
		public bool IsPointInPolygon(List<PointF> polygon, PointF Point)
		{
			bool result = false;
			int lastPointId = polygon.Count() - 1;
			for (int i = 0; i < polygon.Count(); i++)
			{
				// Each edge joins vertex i with the previous one, the wrap edge first. The
				// half-open Y test counts a vertex lying on the line only once, and it ensures the
				// two Y values differ, so the division below is never by zero.
				if ((polygon[i].Y < Point.Y && polygon[lastPointId].Y >= Point.Y) || (polygon[lastPointId].Y < Point.Y && polygon[i].Y >= Point.Y))
				{
					// Square (0,0),(10,0),(10,10),(0,10) and point (5,5): the left edge crosses at
					// x=0 < 5 and flips the result, the right edge crosses at x=10 and does not,
					// so the result is true.
					if (polygon[i].X + (Point.Y - polygon[i].Y) / (polygon[lastPointId].Y - polygon[i].Y) * (polygon[lastPointId].X - polygon[i].X) < Point.X)
					{
						result = !result;
					}
				}
				lastPointId = i;
			}
			return result;
		}
		/// <summary>
		/// Returns the first point, by index, whose square hit box contains the rounded-up point.
		/// The box half-size is the radius in screen pixels turned into image units.
		/// </summary>
		public bool FindSelectedPointOnPolygon(List<PointF> polygon, PointF point, out int findIndex, int selectableRadius = 15)
		{
			if(polygon.Count == 0)
            {
				findIndex = -1;
				return false;
			}
			selectableRadius = (int)(selectableRadius / resizeCoef);

			// Clamp: above 30 becomes 30, and below 10 drops to 3. At resizeCoef 1 the radius is
			// 15, at 2 it is 7 and becomes 3, and at 0.25 it is 60 and becomes 30.
			if (selectableRadius > 30) selectableRadius = 30;
			else if (selectableRadius < 10) selectableRadius = 3;
			for (int i = 0; i < polygon.Count; i++)
			{
				Rectangle r = new Rectangle((int)polygon[i].X - selectableRadius, (int)polygon[i].Y - selectableRadius, selectableRadius * 2, selectableRadius * 2);
				if (r.Contains(Point.Ceiling(point)))
				{
					findIndex = i;
					return true;
				}
			}
			findIndex = -1;
			return false;
		}
		//used
		public int FindPolygonByPoint(Point mouse_position, bool findToInside = false)
		{
			// Only outer contours are tested in the other branch, so a point inside a hole still
			// counts as inside its polygon.
			if (findToInside)//find to workPolygon[selected]
			{
				// Returns the index of the selected polygon's hole that holds the point.
				foreach (var p in ParentForm.framesMarkedObjects.getPolygons().Where(pair => pair.Key == selectedPolygonId))
				{
					for (int i = 0; i <= p.Value.InsidePolygons.Count - 1; i++)
					{
						if (IsPointInPolygon(p.Value.InsidePolygons[i], mouse_position))
						{
							return i;
						}
					}
				}
				return -1;
			}
			else //finding to ALLPolygons
			{
				// Collects every polygon whose outer contour holds the point, then returns the
				// only hit, -1 for none, or the first id from sortPolygonIdByPtiority.
				Dictionary<int, PolygonInfo> polygons = ParentForm.framesMarkedObjects.getPolygons();
				Dictionary<int, PolygonInfo> foundedPolygons = new Dictionary<int, PolygonInfo>();
				foreach (var p in polygons)
				{
					if (IsPointInPolygon(p.Value.Polygon, mouse_position))
					{
						foundedPolygons.Add(p.Key, p.Value);
					}
				}
				//PrioriryFind
				if (foundedPolygons.Count == 1)
				{
					return foundedPolygons.ElementAt(0).Key;
				}
				else if (foundedPolygons.Count == 0)
				{
					return -1;
				}
				//Find topMost Polygon
				var sortedPolygonIds = sortPolygonIdByPtiority(foundedPolygons);

				if (sortedPolygonIds.Count > 0) return sortedPolygonIds[0];
				else return -1;
			}
		}
		/// <summary>
		/// Same test as FindPolygonByPoint but returns all hits, ordered by label priority. It
		/// searches anotherFind when given, and otherwise all polygons. No hit gives an empty list.
		/// </summary>
		public List<int> FindPolygonByRaycast(Point mouse_position, Dictionary<int, PolygonInfo> anotherFind = null)
		{
			Dictionary<int, PolygonInfo> foundedPolygons = new Dictionary<int, PolygonInfo>();
			Dictionary<int, PolygonInfo> polygonsForAction = new Dictionary<int, PolygonInfo>();
			if (anotherFind == null)
			{
				polygonsForAction = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsId();
			}
			else
			{
				polygonsForAction = anotherFind;
			}

			foreach (var p in polygonsForAction)
			{
				if (IsPointInPolygon(p.Value.Polygon, mouse_position))
				{
					foundedPolygons.Add(p.Key, p.Value);
				}
			}

			if (foundedPolygons.Count == 0) return foundedPolygons.Keys.ToList();

			var sortedPolygonIds = sortPolygonIdByPtiority(foundedPolygons);

			return sortedPolygonIds;
		}
		//+++++++++++++++++++++++++++find distance to point
		public double FindMinDistandesPointToPolygon(List<PointF> polygon, PointF mouse_position, out int minIndex, out PointF minPoint)
		{
			//polygon is null then return
			if (polygon.Count == 0)
			{
				// An empty list returns -1 for both the index and the distance. MagnetCounters
				// relies on the -1 distance to skip such contours.
				minIndex = -1;
				minPoint = PointF.Empty;
				return -1;
			}

			//else find
			double[] Distantion = new double[polygon.Count];
			// The list is treated as closed: segment i runs from point i to i+1, and the last runs
			// back to point 0. A single point yields one zero-length segment.
			PointF[] closest = new PointF[polygon.Count];
			for (int i = 0; i < polygon.Count - 1; i++)
			{
				Distantion[i] = FindDistanceToSegment(mouse_position, polygon[i], polygon[i + 1], out closest[i]);
			}
			Distantion[polygon.Count - 1] = FindDistanceToSegment(mouse_position, polygon[polygon.Count - 1], polygon[0], out closest[polygon.Count - 1]);

			// Ties go to the lowest segment index. Square (0,0),(10,0),(10,10),(0,10) with the
			// mouse at (5,-2): segment 0 is nearest at distance 2, closest (5,0), minIndex 1.
			int minDistId = Array.IndexOf(Distantion, Distantion.Min());
			// minIndex is the segment index plus one: the insert position between that segment's
			// ends, equal to the count for the closing segment.
			minIndex = minDistId + 1;
			minPoint = closest[minDistId];
			return Distantion[minDistId];
		}
		/// <summary>
		/// Projects pt onto the line through p1 and p2 and clamps the parameter to [0,1]. With p1
		/// (0,0), p2 (10,0) and pt (4,3), t is 0.4, the closest point is (4,0) and the distance 3.
		/// With pt (-2,1), t is -0.2, so the closest point is p1 at distance √5.
		/// </summary>
		public double FindDistanceToSegment(PointF pt, PointF p1, PointF p2, out PointF closest)
		{
			float dx = p2.X - p1.X;
			float dy = p2.Y - p1.Y;
			// A zero-length segment would divide by zero in t, so it is handled as a plain
			// point-to-point distance.
			if ((dx == 0) && (dy == 0))
			{
				// It's a point not a line segment.
				closest = p1;
				dx = pt.X - p1.X;
				dy = pt.Y - p1.Y;
				return Math.Sqrt(dx * dx + dy * dy);
			}

			// Calculate the t that minimizes the distance.
			float t = ((pt.X - p1.X) * dx + (pt.Y - p1.Y) * dy) / (dx * dx + dy * dy);

			// See if this represents one of the segment's
			// end points or a point in the middle.
			if (t < 0)
			{
				closest = new PointF(p1.X, p1.Y);
				dx = pt.X - p1.X;
				dy = pt.Y - p1.Y;
			}
			else if (t > 1)
			{
				closest = new PointF(p2.X, p2.Y);
				dx = pt.X - p2.X;
				dy = pt.Y - p2.Y;
			}
			else
			{
				closest = new PointF(p1.X + t * dx, p1.Y + t * dy);
				dx = pt.X - closest.X;
				dy = pt.Y - closest.Y;
			}

			return Math.Sqrt(dx * dx + dy * dy);
		}
		//check Intersect
		public bool CollisionLineToLine(Point pStart, Point pEnd, Point sStart, Point sEnd)
		{
			// B, A and C describe the infinite line through sStart and sEnd as B·x + A·y + C = 0.
			// T is where the line from pStart toward pEnd meets it, in units of that direction
			// vector.
			double f = pEnd.X - pStart.X;
			double G = pEnd.Y - pStart.Y;
			double B = sEnd.Y - sStart.Y;
			double A = sStart.X - sEnd.X;
			double C = (-sStart.X * sEnd.Y) + (sStart.Y * sEnd.X);
			if (((B * f) + (A * G)) == 0)
			{
				return false;
			}
			// True for T ≥ 0, meaning the ray from pStart meets the infinite line, with neither
			// segment's ends bounding it. Ray (0,0)→(1,0) against (5,-1)–(5,1): B=2, A=0, C=-10,
			// T=5, so true. Parallel lines return false above.
			double T = (-B * pStart.X - A * pStart.Y - C) / ((B * f) + (A * G));
			if (T >= 0) return true;
			return false;
		}
		/// <summary>
		/// Returns every edge, rounded up to whole pixels, whose line the ray from startPoint
		/// through endPoint meets, plus whether there was any. Fewer than three points gives
		/// (false, empty).
		/// </summary>
		public (bool, List<(PointF, PointF)>) CollisionLineToPolygon(List<PointF> polygon, Point startPoint, Point endPoint)
		{
			List<(PointF, PointF)> cutsRes = new List<(PointF, PointF)>();
			if (polygon.Count < 3) return (cutsRes.Count != 0, cutsRes);
			bool intersect = false;
			// Only consecutive pairs i, i+1 are tested, so the edge from the last point back to
			// the first is not included.
			for (int i = 0; i < polygon.Count - 1; i++)
			{
				intersect = CollisionLineToLine(startPoint, endPoint, Point.Ceiling(polygon[i]), Point.Ceiling(polygon[i + 1]));
				if (intersect)
				{
					cutsRes.Add((Point.Ceiling(polygon[i]), Point.Ceiling(polygon[i + 1])));
				}
				else
				{
					Console.WriteLine();
				}
			}

			return (cutsRes.Count != 0, cutsRes);
		}

		//===+++++++++++++++++
		//______________________________________________________MagnetLabeling
		public bool isNewName(string newName)
		{
			// An exact, case-sensitive match against every known label makes the name not new.
			foreach (var label in ParentForm.framesMarkedObjects.getAllLabels())
			{
				if (label == newName)
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// When the menu option is on, points are clamped and snapped to the control's edges in
		/// image units. delta is 2% of the image's smaller side divided by resizeCoef. For a
		/// 1000×800 image at resizeCoef 1 the delta is 16, so x=10 snaps to 0, and x=1190 on a
		/// 1200-wide control snaps to 1200.
		/// </summary>
		public Point MagnetBounds(Point inputPoint)
		{
			if (!ParentForm.useMagnetBoundsToolStripMenuItem.Checked)
				return inputPoint;
			int delta = (int)(Math.Min(MarkedObjectsControl.currImage.Height, MarkedObjectsControl.currImage.Width) * 0.02 / resizeCoef);
			Point output = new Point(inputPoint.X, inputPoint.Y);

			if (output.X < 0)
			{
				output.X = 0;
			}
			else if (output.X > ParentForm.markedObjectsMainControl.Width / resizeCoef - delta)
			{
				output.X = (int)(ParentForm.markedObjectsMainControl.Width / resizeCoef);
			}

			if (output.Y < 0)
			{
				output.Y = 0;
			}
			else if (output.Y > ParentForm.markedObjectsMainControl.Height / resizeCoef - delta)
			{
				output.Y = (int)(ParentForm.markedObjectsMainControl.Height / resizeCoef);
			}
			//________________________Magnet to Border
			if (!ParentForm.useMagnetBoundsToolStripMenuItem.Checked)
				return output;
			// A second pass pulls points within delta of the left or top edge to 0 and near the
			// right edge to the full width. The bottom uses a fixed 30 screen pixels instead of
			// delta.
			if (output.X - delta <= 0)
			{
				output.X = 0;
			}
			else if (output.X + delta >= ParentForm.markedObjectsMainControl.Width / resizeCoef)
			{
				output.X = (int)(ParentForm.markedObjectsMainControl.Width / resizeCoef);
			}
			if (output.Y - delta <= 0)
			{
				output.Y = 0;
			}
			else if (output.Y + (30 / resizeCoef) >= ParentForm.markedObjectsMainControl.Height / resizeCoef)
			{
				output.Y = (int)(ParentForm.markedObjectsMainControl.Height / resizeCoef);
			}

			return output;
		}
		/// <summary>
		/// Edge snap based on contours: runs edge detection in a 50×50 window around the point and
		/// returns the rounded-up nearest point on any contour found. It returns the input when
		/// there are no contours or on any exception.
		/// </summary>
		public Point MagnetCounters(Point inputPoint)
		{
			if (!ParentForm.useMagnetCountersToolStripMenuItem.Checked)
				return inputPoint;

			Point output;
			try
			{
				//Image source
				Mat img = new Mat();
				// A copy of the window is histogram-equalized and blended 50/50 with the
				// bilaterally smoothed window before further smoothing, to strengthen edges ahead
				// of Canny.
				Image<Bgr, Byte> frameReadImage = new Image<Bgr, byte>((Bitmap)ParentForm.markedObjectsMainControl.currImage);
				//Crop on size search edge + smooth(negative photo/2)
				Rectangle rect = new Rectangle(inputPoint.X - 25, inputPoint.Y - 25, 50, 50);
				frameReadImage.ROI = rect;
				var supplementImage = frameReadImage.Copy();
				supplementImage._EqualizeHist();

				//SimpleView
				frameReadImage = frameReadImage.SmoothBilateral(8, 150, 0);
				frameReadImage = frameReadImage.SmoothBilateral(3, 150, 20);
				frameReadImage = frameReadImage.SmoothBilateral(3, 150, 0);
				frameReadImage = frameReadImage.AddWeighted(supplementImage, 0.5, 0.5, 0);
				frameReadImage = frameReadImage.SmoothBilateral(3, 150, 0);

				Image<Gray, Byte> GraySimpleView = frameReadImage.Convert<Gray, Byte>();
				GraySimpleView.Mat.ConvertTo(img, Emgu.CV.CvEnum.DepthType.Cv8U);

				Mat diffImg = new Mat();
				CvInvoke.Canny(img, diffImg, 75, 135, 3);
				//Canny
				VectorOfVectorOfPoint vvp = new VectorOfVectorOfPoint();
				// The offset argument shifts contour points by the window origin, putting them in
				// full-image coordinates comparable with inputPoint.
				CvInvoke.FindContours(diffImg, vvp, new Mat(), Emgu.CV.CvEnum.RetrType.List, Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxSimple, new Point(rect.X, rect.Y));

				if ((vvp != null) && (vvp.Size != 0))
				{
					Point[][] counts = vvp.ToArrayOfArray();
					List<double> distancesPolygonToCurPos = new List<double>();
					List<PointF> pointPolygonToCur = new List<PointF>();
					foreach (var count in counts)
					{
						List<PointF> rlist = count.ToList().ConvertAll<PointF>(pf => new PointF(pf.X, pf.Y));
						double distance = FindMinDistandesPointToPolygon(rlist, inputPoint, out int minIndex, out PointF minPoint);
						if (distance != -1)
						{
							distancesPolygonToCurPos.Add(distance);
							pointPolygonToCur.Add(minPoint);
						}
					}
					// Picks the contour with the smallest distance and returns its nearest point.
					output = Point.Ceiling(pointPolygonToCur[distancesPolygonToCurPos.IndexOf(distancesPolygonToCurPos.Min())]);
					return output;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("MagnetCounters Error: " + e.Message);
			}


			output = inputPoint;
			return output;
		}
		/// <summary>
		/// Snaps a point to an edge along the mean gradient direction of a 25×25 window. Edges hit
		/// by that ray are drawn on overlay as guide lines, and the closest point on the nearest
		/// hit edge is returned. Any failure returns the input.
		/// </summary>
		public Point weightedLeastSquares(Point inputPoint, Graphics overlay)
		{
			// overlay is cleared first, even when the option is off, so old guide lines disappear.
			overlay.Clear(Color.Transparent);
			if (!ParentForm.useMagnetCountersToolStripMenuItem.Checked)
				return inputPoint;

			Point cur_info = new Point((int)(inputPoint.X * resizeCoef), (int)(inputPoint.Y * resizeCoef));

			//source
			try
			{
				Mat img = new Mat();
				Image<Bgr, byte> frameReadImage = new Image<Bgr, byte>((Bitmap)ParentForm.markedObjectsMainControl.currImage);
				Rectangle rect = new Rectangle(inputPoint.X - 12, inputPoint.Y - 12, 25, 25);
				frameReadImage.ROI = rect;
				frameReadImage = frameReadImage.SmoothBilateral(6, 255, 50);
				Image<Gray, Byte> GraySimpleView = frameReadImage.Convert<Gray, Byte>();
				GraySimpleView.Mat.ConvertTo(img, Emgu.CV.CvEnum.DepthType.Cv8U);

				Mat diffImg = new Mat();
				CvInvoke.Canny(img, diffImg, 125, 125, 5);

				Mat mX = new Mat();
				Mat mY = new Mat();
				// Sobel in x and y over the Canny edge map. Their means give the window's average
				// gradient vector.
				CvInvoke.Sobel(diffImg, mX, Emgu.CV.CvEnum.DepthType.Cv32F, 1, 0, 3, 1, 0, Emgu.CV.CvEnum.BorderType.Reflect101);
				CvInvoke.Sobel(diffImg, mY, Emgu.CV.CvEnum.DepthType.Cv32F, 0, 1, 3, 1, 0, Emgu.CV.CvEnum.BorderType.Reflect101);
				Emgu.CV.Structure.MCvScalar aX = CvInvoke.Mean(mX);
				Emgu.CV.Structure.MCvScalar aY = CvInvoke.Mean(mY);

				// The sign flips in atan2 and in -Sin cancel, so res_vec is the mean gradient
				// scaled to length 100 in image axes. With mean x 3 and mean y 0, alpha is 0 and
				// the vector is (100, 0).
				double alpha = Math.Atan2(-aY.V0, aX.V0);
				Point pos = inputPoint;

				double res_vecX = Math.Cos(alpha) * 100;
				double res_vecY = -Math.Sin(alpha) * 100;
				PointF res_vec = new PointF((float)res_vecX, (float)res_vecY);

				//отрезок пересечений
				VectorOfVectorOfPoint vvp = new VectorOfVectorOfPoint();
				CvInvoke.FindContours(diffImg, vvp, new Mat(), Emgu.CV.CvEnum.RetrType.List, Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxSimple, new Point(rect.X, rect.Y));
				//adding
				List<(PointF, PointF)> intersactSegments = new List<(PointF, PointF)>();

				if ((vvp != null) && (vvp.Size != 0))
				{
					Point[][] counts = vvp.ToArrayOfArray();

					foreach (var count in counts)
					{
						//+++++find line
						List<PointF> polygon = count.ToList().ConvertAll<PointF>(pf => new PointF(pf.X, pf.Y));
						// The ray starts at the input point and passes through the point 100 units
						// along the gradient, whole pixels only.
						var d = CollisionLineToPolygon(polygon, pos, new Point(pos.X + (int)res_vec.X, pos.Y + (int)res_vec.Y));
						if (d.Item1)
						{
							foreach (var i in d.Item2)
							{
								intersactSegments.Add(i);
							}
						}
					}
				}

				//draw magnet lines
				List<(double dist, PointF closest)> res = new List<(double, PointF)>();
				foreach (var toPux in intersactSegments)
				{
					// Guide lines are drawn in image units into the overlay, which edit-mode paint
					// blits onto the scaled view.
					overlay.DrawLine(new Pen(Color.FromArgb(127, Color.White), 0.05f), toPux.Item1, toPux.Item2);
					double dist = FindDistanceToSegment(inputPoint, toPux.Item1, toPux.Item2, out PointF closest);
					res.Add((dist, closest));

				}
				if (res.Count == 0) return inputPoint;
				var o = res.OrderBy(x => x.dist);
				// OrderBy is stable, so equal distances keep the contour order.
				var sorted = res.OrderBy(x => x.dist).First();
				var sp = Point.Ceiling(sorted.closest);

				return Point.Ceiling(sorted.closest);
			}
			catch (Exception e)
			{
				Console.WriteLine("weightedLeastSquares -> Exception -> " + e.Message);
				return inputPoint;
			}
		}
		/// <summary>
		/// Edge snap first, then border snapping, so a point pulled toward the image edge still
		/// gets clamped and pushed onto the border. It needs overlay from goToFrame and redraws the
		/// guide lines on each call.
		/// </summary>
		public Point Magnet(Point inputPoint)
		{
			Point res = inputPoint;
			res = weightedLeastSquares(res, overlay);
			res = MagnetBounds(res);
			return res;
		}
		/// <summary>
		/// Exchanges two polygons' draw indexes and clears both selections.
		/// </summary>
		public void swapDrawIndex(int firstPolygonId, int secondPolygonId)
		{
			int tempDrawIndex = ParentForm.framesMarkedObjects.getPolygon(firstPolygonId).DrawIndex;

			ParentForm.framesMarkedObjects.getPolygon(firstPolygonId).DrawIndex = ParentForm.framesMarkedObjects.getPolygon(secondPolygonId).DrawIndex;
			ParentForm.framesMarkedObjects.getPolygon(secondPolygonId).DrawIndex = tempDrawIndex;
			selectedPolygonId = -1;
			additionallySelectedPolygonId = -1;
		}

		/// <summary>
		/// Swaps the polygon with the one at DrawIndex + 1, and returns when it already has the
		/// highest index. Indexes must have no gaps, since a missing key throws. With indexes 0–3,
		/// a polygon at 2 swaps with 3, and one at 3 stays put.
		/// </summary>
		public void incDrawIndex(int polygonId)
		{
			PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(polygonId);
			var sortedPolygonIds = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsDrawIndex();

			if (sortedPolygonIds.Keys.Max() < sortedPolygonIds[polygon.DrawIndex].DrawIndex + 1) return;

			int tempDrawIndex = sortedPolygonIds[polygon.DrawIndex].DrawIndex;
			sortedPolygonIds[polygon.DrawIndex].DrawIndex = sortedPolygonIds[polygon.DrawIndex + 1].DrawIndex;
			// The dictionary keys keep the old draw indexes, so tempDrawIndex + 1 still finds the
			// neighbour after the first assignment has changed the polygon's own index.
			sortedPolygonIds[tempDrawIndex + 1].DrawIndex = tempDrawIndex;
		}
		/// <summary>
		/// Mirror of incDrawIndex: swaps with DrawIndex - 1 and stops at the lowest index.
		/// </summary>
		public void decDrawIndex(int polygonId)
		{
			PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(polygonId);
			var sortedPolygonIds = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsDrawIndex();

			if (sortedPolygonIds.Keys.Min() > sortedPolygonIds[polygon.DrawIndex].DrawIndex - 1) return;

			int tempDrawIndex = sortedPolygonIds[polygon.DrawIndex].DrawIndex;
			sortedPolygonIds[polygon.DrawIndex].DrawIndex = sortedPolygonIds[polygon.DrawIndex - 1].DrawIndex;
			sortedPolygonIds[tempDrawIndex - 1].DrawIndex = tempDrawIndex;
		}
		/// <summary>
		/// Uses list position as draw index, so indexes must run from 0 with no gaps. Whichever
		/// polygon is lower ends directly above the other. First at 5 and second at 2: indexes 3–5
		/// drop by one, first goes to 4 and second to 5. First at 2 and second at 5: second goes to
		/// 4 and first to 5.
		/// </summary>
		public void FirstPolygonDrawIndexUp(int fistPolygonId, int SecondPolygonId)
		{
			if (fistPolygonId == SecondPolygonId) return;
			var polygon = ParentForm.framesMarkedObjects.getPolygon(fistPolygonId);
			var secondPolygon = ParentForm.framesMarkedObjects.getPolygon(SecondPolygonId);
			var sortedPolygonIds = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsDrawIndex().Values.ToList();

			if (polygon.DrawIndex > secondPolygon.DrawIndex)
			{
				List<PolygonInfo> draws = sortedPolygonIds.GetRange(secondPolygon.DrawIndex + 1, polygon.DrawIndex - secondPolygon.DrawIndex);
				draws.ForEach(x => x.DrawIndex--);
				secondPolygon.DrawIndex = polygon.DrawIndex + 1;
			}
			else
			{
				List<PolygonInfo> draws = sortedPolygonIds.GetRange(polygon.DrawIndex + 1, secondPolygon.DrawIndex - polygon.DrawIndex);
				draws.ForEach(x => x.DrawIndex--);
				polygon.DrawIndex = secondPolygon.DrawIndex + 1;
			}
		}
		/// <summary>
		/// Same preconditions. Whichever polygon is lower ends directly below the other. First at 5
		/// and second at 2: indexes 3 and 4 drop to 2 and 3, and second becomes 4. First at 2 and
		/// second at 5: first becomes 4.
		/// </summary>
		public void FirstPolygonDrawIndexDown(int fistPolygonId, int SecondPolygonId)
		{
			if (fistPolygonId == SecondPolygonId) return;
			var polygon = ParentForm.framesMarkedObjects.getPolygon(fistPolygonId);
			var secondPolygon = ParentForm.framesMarkedObjects.getPolygon(SecondPolygonId);
			var sortedPolygonIds = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsDrawIndex().Values.ToList();

			if (polygon.DrawIndex > secondPolygon.DrawIndex)
			{
				List<PolygonInfo> draws = sortedPolygonIds.GetRange(secondPolygon.DrawIndex + 1, polygon.DrawIndex - secondPolygon.DrawIndex - 1);
				draws.ForEach(x => x.DrawIndex--);
				secondPolygon.DrawIndex = polygon.DrawIndex - 1;
			}
			else
			{
				List<PolygonInfo> draws = sortedPolygonIds.GetRange(polygon.DrawIndex + 1, secondPolygon.DrawIndex - polygon.DrawIndex - 1);
				draws.ForEach(x => x.DrawIndex--);
				polygon.DrawIndex = secondPolygon.DrawIndex - 1;
			}
		}
		//event
		public void sortDrawIndexesByGlobalPrioriry(object _sender, EventArgs _e)
		{
			// Renumbers draw indexes from 0 upward, group by group in ascending priority value,
			// keeping the previous draw order within each label. Polygons whose label has no
			// priority keep their current DrawIndex.
			var sortedPolygons = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsDrawIndex().ToArray();
			if (sortedPolygons.Length == 0) return;
			IOrderedEnumerable<KeyValuePair<string, int>> priority = PolygonColorScheme.Priority.OrderBy(x => x.Value);
			int i = 0;
			foreach (var element in priority)
			{
				string label = element.Key;
				for (int id = 0; id < sortedPolygons.Length; id++)
				{
					PolygonInfo p = sortedPolygons[id].Value;
					if (p.label == label)
					{
						p.DrawIndex = i;
						i++;
					}
				}
			}
		}

		/// <summary>
		/// The next index is one past the current maximum, or 0 when the frame has no polygons.
		/// </summary>
		public int calcNewDrawIndex(string label)
		{
			Dictionary<int, PolygonInfo> sortedPolygons = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsDrawIndex();
			if (sortedPolygons.Count == 0) return 0;
			return sortedPolygons.Keys.Max() + 1;
		}
		/// <summary>
		/// If a polygon already holds newId, it and every polygon after it in draw order shift up
		/// by one, making room. Given the max + 1 result from calcNewDrawIndex, no key matches and
		/// nothing moves.
		/// </summary>
		public void preparePolygonDrawIndexForAddNew(int newId)
		{
			var sortedPolygons = ParentForm.framesMarkedObjects.getPolygonsSortByDrawIndex_KeyIsDrawIndex().ToArray();
			for (int i = 0; i < sortedPolygons?.Length; i++)
			{
				if (sortedPolygons[i].Key == newId)
				{
					for (int id = i; id < sortedPolygons.Length; id++)
					{
						sortedPolygons[id].Value.DrawIndex += 1;
					}
					return;
				}
			}
		}
		//------- delete all
		public void DeteleAllPolygonOnFrame()
		{
			// Selections are cleared before deletion so no index is left pointing at a removed
			// polygon.
			selectedPolygonId = -1;
			additionallySelectedPolygonId = -1;
			selectedInsidePolygonId = -1;
			foreach (var p in ParentForm.framesMarkedObjects.getPolygons())
			{
				ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(p.Key, 0);
			}
			// Control.Update makes the form process pending repaints immediately.
			ParentForm.Update();
		}

		//--------------- Fast Rename
		public void FastRename(int id, string newName)
		{
			// Renames the polygon passed in, but only while something is selected. A label not yet
			// used anywhere needs a Yes confirmation.
			if (selectedPolygonId != -1)
			{
				if (isNewName(newName))
				{
					DialogResult dialogResult = MessageBox.Show("This name is new. ", "Warning", MessageBoxButtons.YesNo);
					if (dialogResult == DialogResult.Yes)
					{
						ParentForm.framesMarkedObjects.renameObjectsTimeGroup(id, newName.Trim());
					}
				}
				else
				{
					ParentForm.framesMarkedObjects.renameObjectsTimeGroup(id, newName.Trim());
				}
			}
		}

		//=========+++++++++ ADD NEW
		public void AddNewPolygon()
		{
			// The dialog opens with the last used label. A new label needs confirmation, and No
			// leaves workPolygon unsaved. The stored polygon gets its own copy of the points.
			SetMarkupObjectForm obj = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.Polygon);
			obj.LabelText = LastLabelPolygon;
			if (obj.ShowDialog() == DialogResult.OK)
			{
				//if this label is new
				if (isNewName(obj.LabelText))
				{
					DialogResult dialogResult = MessageBox.Show("This name is new. ", "Warning", MessageBoxButtons.YesNo);
					if (dialogResult == DialogResult.No) return;
				}
				int next_draw_index = calcNewDrawIndex(obj.LabelText);
				preparePolygonDrawIndexForAddNew(next_draw_index);
				LastLabelPolygon = obj.LabelText;
				ParentForm.framesMarkedObjects.addObject(new PolygonInfo(new List<PointF>(workPolygon), obj.LabelText, next_draw_index));
			}
		}
		//+++++++++++++========== RENAME
		public void RenamePolygon()
		{
			// A new label, once confirmed, goes through renameObjectsTimeGroup. An existing label
			// goes through renameObject.
			if (selectedPolygonId != -1)
			{
				int thisPolygonId = selectedPolygonId;
				SetMarkupObjectForm objBox = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.Polygon);
				objBox.LabelText = ParentForm.framesMarkedObjects.getPolygon(thisPolygonId).label;
				if (objBox.ShowDialog() == DialogResult.OK)
				{
					if (isNewName(objBox.LabelText))
					{
						DialogResult dialogResult = MessageBox.Show("This name is new. ", "Warning", MessageBoxButtons.YesNo);
						if (dialogResult == DialogResult.Yes)
						{
							ParentForm.framesMarkedObjects.renameObjectsTimeGroup(thisPolygonId, objBox.LabelText);
						}
					}
					else
					{
						ParentForm.framesMarkedObjects.renameObject(thisPolygonId, objBox.LabelText);
					}
				}
			}
			ParentForm.Update();
		}
		//++++= DELETE POLYGON
		public void DetelePolygon()
		{
			// In Normal or Edit, this deletes the selected polygon and returns to Normal. In
			// EditInside it removes only the selected hole and stays in EditInside.
			if ((workMode == WorkTypes.Normal || workMode == WorkTypes.Edit) && selectedPolygonId != -1)
			{
				ParentForm.framesMarkedObjects.deleteObject(selectedPolygonId);
				selectedPointOnWorkPolygon = -1;
				selectedPolygonId = -1;
				additionallySelectedPolygonId = -1;
				lastPolyronValue.Clear();
				workPolygon.Clear();
				isMovePolygon = false;
				workMode = WorkTypes.Normal;
			}
			else if (workMode == WorkTypes.EditInside && selectedPolygonId != -1 && selectedInsidePolygonId != -1)
			{
				ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).InsidePolygons.RemoveAt(selectedInsidePolygonId);
				selectedInsidePolygonId = -1;
				selectedPointOnWorkPolygon = -1;
				lastPolyronValue.Clear();
				workPolygon.Clear();
			}
			ParentForm.Update();
		}
		//+++++++++++==delete all polygons with label
		public void DeleteAnyPolygon()
		{
			// Normal mode only: every polygon on the frame whose label matches the dialog's text
			// exactly is deleted.
			if (workMode == WorkTypes.Normal)
			{
				SetMarkupObjectForm objBox = new SetMarkupObjectForm(ParentForm.AllLabels, MarkedObjectsMainControl.MarkupType.Polygon);
				if (objBox.ShowDialog() == DialogResult.OK)
				{
					string findLabel = objBox.LabelText;
					foreach (var p in ParentForm.framesMarkedObjects.getPolygons())
					{
						if (p.Value.label == findLabel)
						{
							ParentForm.framesMarkedObjects.deleteObjectsTimeGroup(p.Key, 0);
						}
					}
				}
			}
			ParentForm.Update();
		}
		//+++++++++++++++++++Clipboard
		public void CopyPolygon()
		{
			if (selectedPolygonId != -1)
			{
				// Stores a Clone, so the clipboard holds its own PolygonInfo object.
				polygonForPaste = (PolygonInfo)ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).Clone();
			}
		}
		public void PastePolygon()
		{
			if (polygonForPaste != null)
			{
				// Cloning again on each paste lets the clipboard be pasted repeatedly. The pasted
				// polygon keeps the original position and gets the next draw index.
				PolygonInfo pastePolygon = (PolygonInfo)polygonForPaste.Clone();

				pastePolygon.label = polygonForPaste.label;
				pastePolygon.Polygon = new List<PointF>(polygonForPaste.Polygon);
				// A new outer list is made, but the hole lists inside it are the same List<PointF>
				// objects as the clipboard's.
				pastePolygon.InsidePolygons = new List<List<PointF>>(polygonForPaste.InsidePolygons);
				int next_draw_index = calcNewDrawIndex(pastePolygon.label);
				preparePolygonDrawIndexForAddNew(next_draw_index);
				pastePolygon.DrawIndex = next_draw_index;
				ParentForm.framesMarkedObjects.addObject(pastePolygon);
			}
		}
		//=================+++ContextMenu
		//Events
		ContextMenuStrip generateContextMenu_Normal(object sender)
		{

			// Tag starts the step counter at 0 for the mouse-wheel handler. The string argument on
			// the first items is the item's Name.
			ContextMenuStrip cm = new ContextMenuStrip();
			cm.Tag = 0;
			cm.Items.AddRange(new ToolStripItem[]
			{
				new ToolStripMenuItem("Add New Polygon", null, at, "W"),
				new ToolStripMenuItem("Paste Polygon", null, (object _sender, EventArgs _e) =>
				{
					// Paste goes through the same key path as Ctrl+V.
					MarkedPolygon_KeyDown(sender, new KeyEventArgs(Keys.V | Keys.Control));
				}, "Ctrl+V"),
				new ToolStripMenuItem("Arrange polygons by class priority", null, sortDrawIndexesByGlobalPrioriry),
			});

			return cm;
		}
		ContextMenuStrip generateContextMenu_PolygonSelected(object sender, Point mouse_location, int findPolygonId)
		{
			// Standard actions come first, then draw-order items when two polygons are selected,
			// then one entry for every polygon under the cursor.
			ContextMenuStrip cm = new ContextMenuStrip();
			cm.Tag = 0;
			cm.Items.AddRange(new ToolStripItem[]
			{
				new ToolStripMenuItem("Edit Polygon", null, (object _sender, EventArgs _e) =>
				{
					// Edit re-tests the location captured when the menu was built, not where the
					// menu item was clicked.
					selectedPolygonId = FindPolygonByPoint(mouse_location);
					if (selectedPolygonId == -1) return;
					workPolygon = new List<PointF>(ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).Polygon);
					lastPolyronValue.Clear();
					workMode = WorkTypes.Edit;
					additionallySelectedPolygonId = -1;
				}),
				new ToolStripMenuItem("Add New Polygon", null, at, "W"),
				new ToolStripMenuItem((Image)null),
				new ToolStripMenuItem("Rename Polygon", null, (object _sender, EventArgs _e) =>
				{
					MarkedPolygon_KeyDown(sender, new KeyEventArgs(Keys.R | Keys.Control));
				}, "Ctrl+R"),
				new ToolStripMenuItem("Delete Polygon", null, (object _sender, EventArgs _e) =>
				{
					MarkedPolygon_KeyDown(sender, new KeyEventArgs(Keys.Delete));
				}, "Delete"),
				new ToolStripMenuItem((Image)null),
				new ToolStripMenuItem("Copy Polygon", null, (object _sender, EventArgs _e) =>
				{
					MarkedPolygon_KeyDown(sender, new KeyEventArgs(Keys.C | Keys.Control));
				}, "Ctrl+C"),
				new ToolStripMenuItem("Paste Polygon", null, (object _sender, EventArgs _e) =>
				{
					MarkedPolygon_KeyDown(sender, new KeyEventArgs(Keys.V | Keys.Control));
				}, "Ctrl+V"),
				new ToolStripMenuItem((Image)null),
				new ToolStripMenuItem("Arrange polygons by class priority", null, sortDrawIndexesByGlobalPrioriry),
			});
			// Draw-order items appear only over a polygon with a Ctrl selection present. Both
			// lambdas capture findPolygonId from the original click.
			if (findPolygonId != -1)
			{
				if (additionallySelectedPolygonId != -1 && selectedPolygonId != -1)
				{
					var first_polygon_up = new ToolStripMenuItem() { Text = "First polygon up" };
					first_polygon_up.Click += delegate (object s, EventArgs _e)
					{
						ParentForm.Invoke(new Action(() => FirstPolygonDrawIndexUp(findPolygonId, additionallySelectedPolygonId)));
					};
					cm.Items.Add(first_polygon_up);

					var first_polygon_down = new ToolStripMenuItem() { Text = "First polygon down" };
					first_polygon_down.Click += delegate (object s, EventArgs _e)
					{
						ParentForm.Invoke(new Action(() => FirstPolygonDrawIndexDown(findPolygonId, additionallySelectedPolygonId)));
					};
					cm.Items.Add(first_polygon_down);
				}
			}

			//===
			cm.Items.Add(new ToolStripMenuItem());

			//RayCast List
			List<int> polygonIds = FindPolygonByRaycast(mouse_location);
			int polygonCount = 1;
			foreach (int polygonId in polygonIds)
			{
				// Each overlapping polygon gets an entry showing its label and draw index, in
				// priority order, so hidden polygons can be reached.
				PolygonInfo polygon = ParentForm.framesMarkedObjects.getPolygon(polygonId);
				string polygonLable = polygon.label;
				int polygonDrawIndex = polygon.DrawIndex;
				Color bulletColor = Color.White;
				if (PolygonColorScheme.ColorScheme.ContainsKey(polygonLable))
				{
					bulletColor = PolygonColorScheme.ColorScheme[polygonLable];
				}

				// A 10×10 bitmap filled with the class color serves as the entry's icon.
				Bitmap img = new Bitmap(10, 10);
				Graphics grp = Graphics.FromImage(img);
				grp.Clear(bulletColor);

				ToolStripMenuItem btn = new ToolStripMenuItem() { Tag = polygonId, Text = string.Format("{0} ({1})", polygonLable, polygonDrawIndex), Image = img };
				btn.Click += delegate (object s, EventArgs _e)
				{
					ToolStripMenuItem item = s as ToolStripMenuItem;
					// Tag holds the polygon id. Clicking enters Edit on that polygon just as a
					// left click on it does.
					selectedPolygonId = (int)item.Tag;
					if (selectedPolygonId == -1) return;
					workPolygon = new List<PointF>(ParentForm.framesMarkedObjects.getPolygon(selectedPolygonId).Polygon);
					lastPolyronValue.Clear();
					workMode = WorkTypes.Edit;
					ParentForm.Invoke(new Action(() => { additionallySelectedPolygonId = -1; }));
				};
				btn.MouseHover += delegate (object s, EventArgs _e)
				{
					ToolStripMenuItem item = s as ToolStripMenuItem;
					// Hovering an entry selects that polygon and invalidates the control so it is
					// highlighted before being chosen.
					selectedPolygonId = (int)item.Tag;
					ParentForm.Invoke(new Action(() => { MarkedObjectsControl.Invalidate(); }));
				};
				cm.Items.Add(btn);
				polygonCount++;
			}


			return cm;

		}
		//===========
		//=-------goto frame
		public void goToFrame(int currFrameNumber)
		{
			// Resets mode, selections and GrabCut state for the new frame. It must run after the
			// control's current image is set, because the overlay is sized from it.
			workMode = WorkTypes.Normal;
			this.currentFrameNumber = currFrameNumber;

			workPolygon.Clear();
			selectedPolygonId = -1;
			selectedPointOnWorkPolygon = -1;
			selectedInsidePolygonId = -1;
			additionallySelectedPolygonId = -1;

			GrabCut_mode.ClearState();

			// The old overlay bitmap and its Graphics are released before the replacements are
			// made.
			if (overlayImage != null) overlayImage.Dispose();
			if (overlay != null) overlay.Dispose();
			// The overlay matches the image in pixels, because paint blends it at image scale.
			overlayImage = new Bitmap(ParentForm.markedObjectsMainControl.currImage.Width,
				ParentForm.markedObjectsMainControl.currImage.Height);
			overlay = Graphics.FromImage(overlayImage);

			// Draw indexes are renumbered by class priority on each frame change.
			sortDrawIndexesByGlobalPrioriry(null, null);
		}
		//
		// GrabCut
		//
		public GrabCutMode GrabCut_mode;
	}
}
