using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MarkedMarkup {
    partial class MainForm {
        /// <summary>
        /// Converts polygon markup into rectangle markup. Every object becomes its bounding
        /// rectangle with the same label, and the result is written in the Rectangle format.
        /// </summary>
        private void ganerateRectangleMarkupFromPylogonMarkupToolStripMenuItem_Click(object sender, EventArgs e) {
            Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
            dialog.EnsureReadOnly = true;
            dialog.IsFolderPicker = true;
            dialog.AllowNonFileSystemItems = false;
            dialog.Multiselect = false;
            dialog.Title = "Select folder with images";
            if (dialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok) {
                // This is set before the image check, so it changes even when no images are found.
                ImageHeadfodler = dialog.FileName;

                // чтобы убрать возможный кэш
                List<string> tmpImagePathsList = new List<string>();
                // The search is recursive. The extension test ignores case but accepts only .png,
                // .jpg and .bmp.
                foreach (string item in Directory.GetFiles(dialog.FileName, "*", SearchOption.AllDirectories)) {
                    if (Path.GetExtension(item).ToUpper() == ".PNG" || Path.GetExtension(item).ToUpper() == ".JPG" ||
                        Path.GetExtension(item).ToUpper() == ".BMP") {
                        tmpImagePathsList.Add(item);
                    }
                }
                // Without images the loaded collection stays as it was.
                if (tmpImagePathsList.Count == 0) {
                    MessageBox.Show("Images not found.");
                    return;
                }
                ImagePaths = tmpImagePathsList.ToArray();
                // The window's collection becomes these images.
                loadImageCollectionParameters();
            } else {
                return;
            }

            // Starts in the parent of the image folder and proposes the folder's name. For
            // example, images in ...\set1 suggest set1.txt beside that folder.
            OpenFileDialog fileDialog = new OpenFileDialog { Title = "Select Marcup With Polygons File", Filter = "TXT files (*.txt)|*.txt",
                DefaultExt = ".txt", InitialDirectory = Path.GetFullPath(Path.Combine(ImageHeadfodler, @"..")),
                FileName = Path.GetFileNameWithoutExtension(ImageHeadfodler) + ".txt" };
            DialogResult dialogResult = fileDialog.ShowDialog();
            if (dialogResult != DialogResult.OK)
                return;

            SaveFileDialog saveFileDialog = new SaveFileDialog {
                Filter = "TXT files (*.txt)|*.txt",
                Title = "Save Rectandle Marcup File",
                FileName = Path.GetFileNameWithoutExtension(ImageHeadfodler) + "_rect.txt"
            };
            dialogResult = saveFileDialog.ShowDialog();
            if (dialogResult != DialogResult.OK)
                return;

            markedObjectsMainControl.readFromSingleFiles(ImagePaths, fileDialog.FileName, true);
            for (int i = 0; i <= framesMarkedObjects.allFramesObjects.Length - 1; i++) {
                if (framesMarkedObjects.allFramesObjects[i].Count == 0)
                    continue;
                
                // The keys are copied first so that entries can be replaced while this loop walks
                // them. Only values change, so the key count stays equal to keysArray.Length.
                int[] keysArray = framesMarkedObjects.allFramesObjects[i].Keys.ToArray();
                for (int j = 0; j <= framesMarkedObjects.allFramesObjects[i].Keys.ToArray().Count() - 1; j++) {
                    int key = keysArray[j];
                    // Only rectCoords and label are carried into the new object.
                    RectangleInfo tmpRecInfo = new RectangleInfo {
                        rectCoords = framesMarkedObjects.allFramesObjects[i][key].GetBoundingRectangle(),
                        label = framesMarkedObjects.allFramesObjects[i][key].label
                    };
                    framesMarkedObjects.allFramesObjects[i][key] = tmpRecInfo;
                }
            }

            // The type is switched only for the write, then the user's type is put back.
            MarkedObjectsMainControl.MarkupType tmpMarkupType = markedObjectsMainControl.GetMarkupType();
            markedObjectsMainControl.changeMarkupType(MarkedObjectsMainControl.MarkupType.Rectangle);

            markedObjectsMainControl.writeToSingleFile(ImagePaths, saveFileDialog.FileName, true);
            markedObjectsMainControl.changeMarkupType(tmpMarkupType);
        }

        private int VertScrollImagePanel { get; set; }
        private int GetHorScrollImagePanel() { return horScrollImagePanel; }
        private void SetHorScrollImagePanel(int value) { horScrollImagePanel = value; }
        private void PanelImage_Paint(object sender, PaintEventArgs e) {
            // ScrollProperties.Value throws ArgumentOutOfRangeException outside Minimum..Maximum.
            // The stored values must stay in range before a paint.
            panelImage.HorizontalScroll.Value = GetHorScrollImagePanel();
            panelImage.VerticalScroll.Value = VertScrollImagePanel;
        }

        /// <summary>
        /// Each scroll value is clamped to 0..(image side - 50). For example, width 800 with a
        /// stored 900 gives 750, and a stored -20 gives 0. Max runs after Min, so an image narrower
        /// than 50 still ends at 0, never below.
        /// </summary>
        private void AdjustScrollToImage(Size imageSize) {
            SetHorScrollImagePanel(Math.Min(imageSize.Width - 50, GetHorScrollImagePanel()));
            SetHorScrollImagePanel(Math.Max(0, GetHorScrollImagePanel()));
            VertScrollImagePanel = Math.Min(imageSize.Height - 50, VertScrollImagePanel);
            VertScrollImagePanel = Math.Max(0, VertScrollImagePanel);
        }

        private void PanelImage_Scroll(object sender, ScrollEventArgs e) {
            SetHorScrollImagePanel(panelImage.HorizontalScroll.Value);
            VertScrollImagePanel = panelImage.VerticalScroll.Value;
        }

        /// <summary>
        /// The width grows by count and the height follows MovieAspect (width / height). The
        /// location moves back by half the growth so the center stays put. For example, 800x450 at
        /// 16/9 plus 150 gives 950x534 ((int) truncates 534.4), X -= 75, Y -= 42.
        /// </summary>
        private void ZoomIn(int count) {
            int increaseWidth = count;
            Size prevSize = markedObjectsMainControl.Size;

            int newWidth = prevSize.Width + increaseWidth;
            int newHeight = (int)(newWidth / MovieAspect);

            markedObjectsMainControl.Size = new Size(newWidth, newHeight);

            Point oldLoc = markedObjectsMainControl.Location;
            oldLoc.X -= (newWidth - prevSize.Width) / 2;
            oldLoc.Y -= (newHeight - prevSize.Height) / 2;

            markedObjectsMainControl.Location = oldLoc;
            Update();
        }

        private void ZoomOut(int count) {
            int decWidth = -count;

            Size scaleablePanelSize = panelImage.Size;
            Size curSize = markedObjectsMainControl.Size;

            int newWidth = curSize.Width + decWidth;
            int newHeight = (int)(newWidth / MovieAspect);

            // Shrinking stops only when the new size fits the panel in both directions. Then the
            // view refits through UpdateMovieLocation. So ZoomOut(10000000) always refits: the
            // width goes negative, which also makes the height negative.
            if (newWidth < scaleablePanelSize.Width && newHeight < scaleablePanelSize.Height) {
                UpdateMovieLocation();
            } else {
                // A zoom change moves the control, so an active hand drag is ended.
                if (isHandToolOn)
                    isHandToolOn = false;

                // Layout is suspended so the size and location change are applied together.
                SuspendLayout();
                panelImage.SuspendLayout();

                markedObjectsMainControl.Size = new Size(newWidth, newHeight);

                Point oldLoc = markedObjectsMainControl.Location;
                oldLoc.X -= (newWidth - curSize.Width) / 2;
                oldLoc.Y -= (newHeight - curSize.Height) / 2;

                markedObjectsMainControl.Location = oldLoc;
                panelImage.ResumeLayout();
                panelImage.PerformLayout();
                ResumeLayout(false);
                PerformLayout();
            }

            Update();
        }

        /// <summary>
        /// Ctrl with the wheel changes frames, Alt zooms by 50, and no modifier zooms by 150. The
        /// comparisons need the modifier alone, so Ctrl+Shift zooms by 150 instead. A zero Delta
        /// does nothing.
        /// </summary>
        private void WheelZoom(object sender, MouseEventArgs e) {
            if (e.Delta > 0) {
                if (ModifierKeys == Keys.Control) {
                    nextFrameBtn_Click(sender, e);
                } else if (ModifierKeys == Keys.Alt) {
                    ZoomIn(50); 
                } else {
                    ZoomIn(150);
                }
            } else if (e.Delta < 0) {
                if (ModifierKeys == Keys.Control) {
                    prevFrameBtn_Click(sender, e);
                } else if (ModifierKeys == Keys.Alt) {
                    ZoomOut(50);
                } else {
                    ZoomOut(150);
                }
            }
        }

        private void ResetZoomToolStripMenuItem_Click(object sender, EventArgs e) { ZoomOut(10000000); }
        private void ZoomInToolStripMenuItem_Click(object sender, EventArgs e) { ZoomIn(50); }
        private void ZoomOutToolStripMenuItem_Click(object sender, EventArgs e) { ZoomOut(50); }

        public void goToFrame(int frameNumber) {
            // The frame is clamped to 0..TotalFrameCount-1. The buttons are disabled only when the
            // request goes past an end. Landing exactly on the first or last frame leaves them as
            // they were.
            if (frameNumber < 0) {
                frameNumber = 0;
                prevFrameBtn.Enabled = false;
                prev5FrameBtn.Enabled = false;
                prev20FrameBtn.Enabled = false;
            } else if (frameNumber > 0 && !prevFrameBtn.Enabled) {
                prevFrameBtn.Enabled = true;
                prev5FrameBtn.Enabled = true;
                prev20FrameBtn.Enabled = true;
            }

            if ((frameNumber < TotalFrameCount - 1) && !nextFrameBtn.Enabled) {
                nextFrameBtn.Enabled = true;
                next5FrameBtn.Enabled = true;
                next20FrameBtn.Enabled = true;
            } else if (frameNumber > (TotalFrameCount - 1)) {
                frameNumber = TotalFrameCount - 1;
                nextFrameBtn.Enabled = false;
                next5FrameBtn.Enabled = false;
                next20FrameBtn.Enabled = false;
            }

            CurrentFrameNumber = frameNumber;
            // TrackBar.Value throws outside Minimum..Maximum, so the clamping above has to come
            // first.
            trackBar.Value = frameNumber;
            frameNumberLabel.Text = $"Frame: {CurrentFrameNumber + 1} / {TotalFrameCount}";

            // After the clamping, -1 can only come from a TotalFrameCount of 0.
            if (CurrentFrameNumber != -1) {
                string imagePath = ImagePaths[CurrentFrameNumber];
                FramePathLabel.Text = "Frame path: " + imagePath;
            }
            markedObjectsMainControl.goToFrame(frameNumber, ImagePaths[CurrentFrameNumber]);
            Invalidate();
            // The markup view is repainted too, so the new frame shows at once.
            markedObjectsMainControl.Invalidate();

        }

        public void goToNextActiveFrame() {
            int newFrameNumber = -1;
            // Scans forward from the next frame for the first frame holding any object whose label
            // is in ActiveLabels. It does not wrap around. The inner break only leaves the
            // foreach, so the check below stops the outer loop.
            for (int i = CurrentFrameNumber + 1; i <= framesMarkedObjects.framesObjectsArray.Length - 1; i++) {
                foreach (KeyValuePair<int, ObjectInfo> item in framesMarkedObjects.framesObjectsArray[i]) {
                    if (ActiveLabels.Contains(item.Value.label)) {
                        newFrameNumber = i;
                        break;
                    }
                }
                if (newFrameNumber != -1) // если уже наш
                    break;
            }
            if (newFrameNumber != -1) {
                goToFrame(newFrameNumber);
            }
            else  {
                MessageBox.Show("Not found active labels");
            }   
        }
        public void goToPrevActiveFrame() {
            int newFrameNumber = -1;
            // Same scan as goToNextActiveFrame, backward from the previous frame to frame 0,
            // without wrapping.
            for (int i = CurrentFrameNumber - 1; i >= 0; i--) {
                foreach (KeyValuePair<int, ObjectInfo> item in framesMarkedObjects.framesObjectsArray[i]) {
                    if (ActiveLabels.Contains(item.Value.label)) {
                        newFrameNumber = i;
                        break;
                    }
                }
                if (newFrameNumber != -1) // если уже наш
                    break;
            }
            if (newFrameNumber != -1) {
                goToFrame(newFrameNumber);
            } else {
                MessageBox.Show("Not found active labels");
            }
        }


        private void ScrollImageCollection(int extraNumber) { goToFrame(CurrentFrameNumber + extraNumber); }

        private void prevFrameBtn_Click(object sender, EventArgs e) {
            prevFrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.prev_ss;
            nextOrPrevButton(-1);
        }
        private void nextFrameBtn_Click(object sender, EventArgs e) {
            nextFrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.next_ss;
            nextOrPrevButton(1);
        }
        private void prev20FrameBtn_Click(object sender, EventArgs e) {
            prev20FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.prev20_ss;
            nextOrPrevButton(-20);
        }
        private void prev5FrameBtn_Click(object sender, EventArgs e) {
            prev5FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.prev5_ss;
            nextOrPrevButton(-5);
        }
        private void next5FrameBtn_Click(object sender, EventArgs e) {
            next5FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.next5_ss;
            nextOrPrevButton(5);
        }
        private void next20FrameBtn_Click(object sender, EventArgs e) {
            next20FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.next20_ss;
            nextOrPrevButton(20);
        }
        private void nextOrPrevButton(int deltaSkip) {
            if (hideMarkupToolStripMenuItem.Checked) {
                MessageBox.Show("Deactivate Freeze mode");
                return;
            }
            // chectIntersect returning true means duplicates exist, and navigation is refused. The
            // check runs only for the three drawing types and can be turned off by its menu item.
            if ((rectangleMarkupTypeToolStripMenuItem.Checked || polyginToolStripMenuItem.Checked || ovalToolStripMenuItem.Checked) && !noCheckDublicateToolStripMenuItem.Checked) {
                bool ok = markedObjectsMainControl.chectIntersect();
                if (ok) {
                    MessageBox.Show("Duplicate markup were found!");
                    return;
                }
            }
            // если стоит фильтр по меткам
            if (toolStripSkipUnmarkedFrames.Checked) {
                if (deltaSkip > 0) {
                    goToNextActiveFrame();
                } else { 
                    goToPrevActiveFrame();
                }
            }
            else if (useSelectedImageList) {
                if (deltaSkip > 0) {
                    // In list mode the index moves by one entry whatever deltaSkip is, and stays
                    // put at either end of the list.
                    if (selectedImageList.Count > selectedImageList_iter + 1) {
                        selectedImageList_iter += 1;
                    }
                } else {
                    if (selectedImageList_iter - 1 >= 0) {
                        selectedImageList_iter -= 1;
                    }
                }
                string imgName = selectedImageList[selectedImageList_iter];

                // Frames are matched by file name only, so the first path in ImagePaths with that
                // name wins. If none matches, the frame does not change.
                for (int i = 0; i < ImagePaths.Count(); i++) {
                    string fileName = Path.GetFileName(ImagePaths[i]);
                    if (imgName == fileName) { goToFrame(i); break; }
                }

            } else {
                goToFrame(CurrentFrameNumber + deltaSkip);
            }

            // Unless disabled, each step refits the image through the ZoomOut reset.
            if (!doNotResetZoomToolStripMenuItem.Checked)
                ZoomOut(10000000);

            hideMarkupToolStripMenuItem.Checked = false;
            markedObjectsMainControl.Invalidate();
            UpdateInfoPanel();
            // Focus goes back to the markup control so its KeyDown, KeyPress and KeyUp handlers
            // keep receiving keys.
            markedObjectsMainControl.Focus();
        }

        private void TrackBar_Scroll(object sender, EventArgs e) { goToFrame(trackBar.Value); }

        /// <summary>
        /// Hover shows the "_s" image, leaving shows the plain one, and a click sets "_ss".
        /// </summary>
        private void nextFrameBtn_MouseEnter(object sender, EventArgs e) { nextFrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.next_s; }
        private void nextFrameBtn_MouseLeave(object sender, EventArgs e) { nextFrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.next; }

        private void next5FrameBtn_MouseEnter(object sender, EventArgs e) { next5FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.next5_s; }
        private void next5FrameBtn_MouseLeave(object sender, EventArgs e) { next5FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.next5; }

        private void next20FrameBtn_MouseEnter(object sender, EventArgs e) { next20FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.next20_s; }
        private void next20FrameBtn_MouseLeave(object sender, EventArgs e) { next20FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.next20; }

        private void prev20FrameBtn_MouseEnter(object sender, EventArgs e) { prev20FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.prev20_s; }
        private void prev20FrameBtn_MouseLeave(object sender, EventArgs e) { prev20FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.prev20; }

        private void prev5FrameBtn_MouseEnter(object sender, EventArgs e) { prev5FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.prev5_s; }
        private void prev5FrameBtn_MouseLeave(object sender, EventArgs e) { prev5FrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.prev5; }

        private void prevFrameBtn_MouseEnter(object sender, EventArgs e) { prevFrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.prev_s; }
        private void prevFrameBtn_MouseLeave(object sender, EventArgs e) { prevFrameBtn.BackgroundImage = ObjectMarkup.Properties.Resources.prev; }

        protected override void OnPaint(PaintEventArgs e) { base.OnPaint(e); }

        private void MainForm_Resize(object sender, EventArgs e) {
            UpdateMovieLocation();
            PanelsResize();
        }

        private void MarkedObjectsMainControl_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F) {
                ResetZoomToolStripMenuItem_Click(sender, e);
            } else if (e.KeyCode == Keys.Space) {
                // Space records the cursor and control positions as the drag origin used by
                // MouseMove. KeyUp on Space ends the drag.
                mouseStartLocationHandTool = Cursor.Position;
                startPositionPanel = markedObjectsMainControl.Location;
                isHandToolOn = true;
            } else if (e.KeyCode == Keys.Q) {
                markedObjectsMainControl.Focus();
                if (markedObjectsMainControl.GetMarkupType() == MarkedObjectsMainControl.MarkupType.Rectangle) {
                    HideMarkupToolStripMenuItem_Click(sender, e);
                }  else if (markedObjectsMainControl.GetMarkupType() == MarkedObjectsMainControl.MarkupType.Polygon) {
                    useMagnetBoundsToolStripMenuItem_Click(sender, e);
                }
                markedObjectsMainControl.Invalidate();
            } else if (e.KeyCode == Keys.D) {
                useMagnetCountersToolStripMenuItem_Click(sender, e);
            } 
        }

        private void MarkedObjectsMainControl_MouseMove(object sender, MouseEventArgs e) {
            if (isHandToolOn) {
                Cursor = Cursors.Hand;
                Point locMain = markedObjectsMainControl.Location;
                // Both points come from Cursor.Position in screen coordinates. The drag offset
                // therefore does not shift as the control moves under the mouse, which a
                // control-relative e.Location would do.
                Point diffTakt = new Point(Cursor.Position.X - mouseStartLocationHandTool.X, Cursor.Position.Y - mouseStartLocationHandTool.Y);
                locMain.X = startPositionPanel.X + diffTakt.X;
                locMain.Y = startPositionPanel.Y + diffTakt.Y;
                markedObjectsMainControl.Location = locMain;
            }
        }

        private void MarkedObjectsMainControl_KeyPress(object sender, KeyPressEventArgs e) {
            if (e.KeyChar == ' ') { 
                isHandToolOn = true;
                Cursor = Cursors.Hand;
            }
        }

        private void MarkedObjectsMainControl_KeyUp(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Space) {
                isHandToolOn = false;
                Cursor = Cursors.Default;
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
            if (needHelpToExit && framesMarkedObjects.getObjects().Count != 0) {

                // Yes saves and cancels this close. needHelpToExit is cleared so a later close
                // does not ask again. No closes without saving, and Cancel keeps the form open.
                DialogResult dialogResult = MessageBox.Show("Do you want to save the markup? ", "Warning!", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (dialogResult == DialogResult.Yes) {
                    needHelpToExit = false;
                    isExitButoon = true;
                    SaveInSingleFileToolStripMenuItem_Click(sender, e);
                    e.Cancel = true;
                } else if (dialogResult == DialogResult.Cancel) {
                    e.Cancel = true;
                }
            }
        }

        private void trackBar_MouseUp(object sender, MouseEventArgs e) {
            markedObjectsMainControl.Focus();
            markedObjectsMainControl.Invalidate();
        }

        private void PanelsResize() {
            SuspendLayout();
            panel2.SuspendLayout();

            // Only the height follows panel2's client area; the width is kept.
            panel2_top.Size = new Size(panel2_top.Size.Width, panel2.ClientSize.Height);

            panel2.ResumeLayout();
            ResumeLayout();
        }

        private void UpdateMovieLocation() {
            // Refitting always resets the stored scroll to the origin.
            SetHorScrollImagePanel(0);
            VertScrollImagePanel = 0;
            panelImage.SuspendLayout();

            // panelWidth is taken from the client height minus a 128-pixel band, and panelHeight
            // from the client width. The Size calls pass them as (panelHeight, panelWidth). For
            // example, with a 1000x728 client and MovieAspect 1.7778, the ratio is 1000/600 =
            // 1.667, below the aspect. That gives width 1000, height Convert.ToInt32(562.5) = 562
            // (ties round to even), and y = (600-562)/2 = 19.
            int panelWidth = panel1.ClientSize.Height - 128;
            int panelHeight = panel1.ClientSize.Width;
            panelImage.Size = new Size(panelHeight, panelWidth);
            float aspectPanelRatio = (float)panelHeight / (float)panelWidth;
            // If the panel is wider than the movie aspect, the control fills the height and is
            // centered horizontally. Otherwise it fills the width and is centered vertically.
            if (aspectPanelRatio >= MovieAspect) {
                int extraWidth = Convert.ToInt32(panelWidth * MovieAspect);
                markedObjectsMainControl.Size = new Size(extraWidth, panelWidth);
                markedObjectsMainControl.Location = new Point((panel1.ClientSize.Width - extraWidth) / 2, 0);
            } else {
                int extraHeight = Convert.ToInt32(panelHeight / MovieAspect);
                markedObjectsMainControl.Size = new Size(panelHeight, extraHeight);
                markedObjectsMainControl.Location = new Point(0, (panel1.ClientSize.Height - 128 - extraHeight) / 2);
            }

            panelImage.ResumeLayout();

            labelsOccurenceDisplayControl.Invalidate();

        }       

        /// <summary>
        /// Removes the mode labels that UpdateInfoPanel adds; the two detector labels stay.
        /// </summary>
        private void statusStripClear() {
            // The items are copied to a list because removing from the collection while
            // enumerating it would throw. Items with no Tag are never removed.
            foreach (ToolStripItem item in statusStrip1.Items.Cast<ToolStripItem>().ToList()) {
                if (item.Tag != null && item != toolStripStatusAroundDetectorLabel && item != toolStripStatusSermentationDetectorLabel) {
                    statusStrip1.Items.Remove(item);
                }
            }
        }

        public void UpdateInfoPanel() {
            // Clearing first keeps repeated calls from stacking labels. The order of the checks
            // below sets the left-to-right order. Each label gets a non-null Tag so
            // statusStripClear can find it.
            statusStripClear();
            if (hideMarkupToolStripMenuItem.Checked) {
                string labelText = "Freeze Mode";
                ToolStripStatusLabel statusLabel = new ToolStripStatusLabel(labelText) {
                    Visible = true,
                    BackColor = Color.Black,
                    ForeColor = Color.White,
                    Tag = labelText.Replace(" ", string.Empty)
                };
                statusStrip1.Items.Add(statusLabel);
            }
            if (useMagnetBoundsToolStripMenuItem.Checked) {
                string labelText = "Magnet Bounds";
                ToolStripStatusLabel statusLabel = new ToolStripStatusLabel(labelText) {
                    Visible = true,
                    BackColor = Color.Black,
                    ForeColor = Color.White,
                    Tag = labelText.Replace(" ", string.Empty)
                };
                statusStrip1.Items.Add(statusLabel);
            }

            if (showOnlyActiveLabelToolStripMenuItem.Checked) {
                string labelText = "Hide All Markup Except";
                ToolStripStatusLabel statusLabel = new ToolStripStatusLabel(labelText) {
                    Visible = true,
                    BackColor = Color.Black,
                    ForeColor = Color.White,
                    Tag = labelText.Replace(" ", string.Empty)
                };
                statusStrip1.Items.Add(statusLabel);
            }
            if (toolStripSkipUnmarkedFrames.Checked) {
                string labelText = "Show Images With Selected Labels Only";
                ToolStripStatusLabel statusLabel = new ToolStripStatusLabel(labelText) {
                    Visible = true,
                    BackColor = Color.Black,
                    ForeColor = Color.White,
                    Tag = labelText.Replace(" ", string.Empty)
                };
                statusStrip1.Items.Add(statusLabel);
            }
            if (useMagnetCountersToolStripMenuItem.Checked) {
                string labelText = "Magnet Counters";
                ToolStripStatusLabel statusLabel = new ToolStripStatusLabel(labelText) {
                    Visible = true,
                    BackColor = Color.Black,
                    ForeColor = Color.White,
                    Tag = labelText.Replace(" ", string.Empty)
                };
                statusStrip1.Items.Add(statusLabel);
            }
        }

        public void UpdateFaceRectangleSizeLabel(bool isFacesSelected, System.Drawing.RectangleF faceRect = new System.Drawing.RectangleF()) {
            if (!isFacesSelected) {
                labelFaceRectSize.Text = "Size of selected rectangle:";
            } else {
                // The casts truncate, so 12.9 x 7.5 shows as 12x7.
                labelFaceRectSize.Text = $"Size of selected rectangle: {(int)faceRect.Width}x{(int)faceRect.Height}";
            }
        }

        public void changeMovieAspect(float newAspect) {
            // The tolerance skips refits on float noise. UpdateMovieLocation resets zoom and
            // scroll, so it should run only on a real change.
            if (Math.Abs(newAspect - MovieAspect) > 0.0001) {
                MovieAspect = newAspect;
                UpdateMovieLocation();
            }
        }

        private void SelectAllLabelCheckBox_CheckedChanged(object sender, EventArgs e) { labelsOccurenceDisplayControl.SelectAllLabelsCheckedChanged(sender, e); }

        private void colorSchemeToolStripMenuItem_Click(object sender, EventArgs e) {
            ObjectMarkup.Forms.ColorSchemeSettingForm choseColorSet = new ObjectMarkup.Forms.ColorSchemeSettingForm {
                mainForm = this,
            };
            choseColorSet.ShowDialog();
        }

        private void getAllLabelsToolStripMenuItem_Click(object sender, EventArgs e) {
            ObjectMarkup.Settings.PolygonColorScheme.getAllLabels();
        }

        private void useIgnoreLabelToolStripMenuItem_Click(object sender, EventArgs e) {
            useIgnoreLabelToolStripMenuItem.Checked = !useIgnoreLabelToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Reads blocks that open and close on lines exactly "{" and "}", with "key = value" lines
        /// between. Lines outside a block and unknown keys are ignored. A block with no closing "}"
        /// is not added.
        /// </summary>
        public List<generateMaskQueueData> ReadGenerateMaskQueueDataFromFile(string filePath) {
            List<generateMaskQueueData> queueLs = new List<generateMaskQueueData>();
            bool isStartReadData = false;
            // These hold across blocks, so a block that omits a key keeps the previous block's
            // value.
            string imageFodlerPath = "";
            string markupFilePath = "";
            string colorSchemePath = "";
            string saveFolderPath = "";
            StreamReader sr = new StreamReader(filePath);
            while (!sr.EndOfStream) {
                var line = sr.ReadLine();
                if (line == "{") {
                    isStartReadData = true;
                } else if (isStartReadData) {
                    if (line == "}") {
                        queueLs.Add(new generateMaskQueueData() {
                            imageFodlerPath = imageFodlerPath,
                            markupFilePath = markupFilePath,
                            colorSchemePath = colorSchemePath,
                            saveFolderPath = saveFolderPath
                        });
                        isStartReadData = false;
                    } else {
                        // Only the text up to a second '=' is taken: "Markup = a=b" yields "a".
                        var lineData = line.Split('=');
                        // A blank line or one without '=' names nothing.
                        if (lineData.Length < 2) continue;
                        lineData[0] = lineData[0].Trim();
                        lineData[1] = lineData[1].Trim();
                        if (lineData[0] == "Image_Folder") {
                            imageFodlerPath = lineData[1];
                        } else if (lineData[0] == "Markup") {
                            markupFilePath = lineData[1];
                        } else if (lineData[0] == "Color") {
                            colorSchemePath = lineData[1];
                        } else if (lineData[0] == "Save_Folder") {
                            saveFolderPath = lineData[1];
                        }
                    }
                }
            }
            sr.Close();
            return queueLs;
        }

        private void GenetateAutoToolStripMenuItem_Click(object sender, EventArgs e) {
            OpenFileDialog openFileDialog = new OpenFileDialog() { Filter = "TXT files (*.txt)|*.txt", Title = "Select Marcup With Polygons File" };

            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            List<generateMaskQueueData> generateMaskQueueDatas = ReadGenerateMaskQueueDataFromFile(openFileDialog.FileName);
            if (generateMaskQueueDatas.Count == 0) {
                Console.WriteLine("Not Found Active Generate Sequence.");
            } else {
                // Entries run in file order, one after another inside this click handler. Progress
                // goes only to the console.
                foreach (generateMaskQueueData item in generateMaskQueueDatas) {
                    Console.WriteLine($"=====Start Generate Mask=====");
                    Console.WriteLine($"Folder : {Path.GetFileName(item.imageFodlerPath)}\n" +
                        $"Markup : {Path.GetFileName(item.markupFilePath)}\n" +
                        $"Color Scheme : {Path.GetFileName(item.colorSchemePath)}\n" +
                        $"Save Path : {item.saveFolderPath}");
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    GenerateMask(item.imageFodlerPath, item.markupFilePath, item.colorSchemePath, item.saveFolderPath);
                    sw.Stop();
                    Console.WriteLine($"=====End Generate Mask Time [{sw.Elapsed}]=====");
                }
            }
            Console.WriteLine($"Generate Queue End");
        }

        /// <summary>
        /// Four dialogs in a row. Cancelling any of them returns before GenerateMask.
        /// </summary>
        private void generateToolStripMenuItem_Click(object sender, EventArgs e) {
            Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog folderBrowserDialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
            folderBrowserDialog.EnsureReadOnly = true;
            folderBrowserDialog.IsFolderPicker = true;
            folderBrowserDialog.AllowNonFileSystemItems = false;
            folderBrowserDialog.Multiselect = false;
            folderBrowserDialog.Title = "Select folder with images";
            if (folderBrowserDialog.ShowDialog() != Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok) {
                return;
            }
            var imgFolderPath = folderBrowserDialog.FileName;

            OpenFileDialog openFileDialog = new OpenFileDialog() { Filter = "TXT files (*.txt)|*.txt", Title = "Select Marcup With Polygons File" };

            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            var markupFilePath = openFileDialog.FileName;
            
            OpenFileDialog colorSchemeOpenFileDialog = new OpenFileDialog() { Title = "Load Color Scheme File", Filter = "Polygon Color Scheme files (*.pcs)|*.pcs", };
            if (colorSchemeOpenFileDialog.ShowDialog() != DialogResult.OK) {
                return;
            }
            string colorSchemePath = colorSchemeOpenFileDialog.FileName;

            Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog folderBrowserDialogSave = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
            folderBrowserDialogSave.EnsureReadOnly = true;
            folderBrowserDialogSave.IsFolderPicker = true;
            folderBrowserDialogSave.AllowNonFileSystemItems = false;
            folderBrowserDialogSave.Multiselect = false;
            folderBrowserDialogSave.Title = "Select folder to save masks";
            if (folderBrowserDialogSave.ShowDialog() != Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok) {
                return;
            }
            var saveFolderPath = folderBrowserDialogSave.FileName;
            GenerateMask(imgFolderPath, markupFilePath, colorSchemePath, saveFolderPath);
        }
    }
}
