/*
 * Keeps, for each label, an ascending list of half-open frame spans [First, Second) where objects
 * with that label appear. It paints the merged spans of the checked labels as red bars along a
 * timeline. Spans come either from a full rebuild over per-frame object dictionaries
 * (loadFromFrameRectangles with addInEnd) or from merging in one added range (addRange). After
 * spans or the active set change, updateLabelsTimeLine recomputes currOccurences, the only list
 * OnPaint draws. redrawCheckBoxes builds a checkbox and a clickable name per label in the parent
 * form's panel, and their handlers change the active set or move the form to a frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MarkedMarkup
{
    public class LabelsOccurenceDisplayTrackBar : UserControl
    {
        /// <summary>
        /// Keyed by label name in sorted key order, which is also the order of the checkbox rows;
        /// each list holds non-overlapping spans in ascending order.
        /// </summary>
        SortedDictionary<string, List<Pair<int, int>>> labelsOccurences = new SortedDictionary<string, List<Pair<int, int>>>();
        /// <summary>
        /// The union of the active labels' spans, rebuilt by updateLabelsTimeLine and drawn by
        /// OnPaint.
        /// </summary>
        List<Pair<int, int>> currOccurences = new List<Pair<int, int>>();
        public List<string> currActiveLabels = new List<string>();
        /// <summary>
        /// Number of frames on the timeline; it also bounds addRange and serves as the "nothing
        /// left" sentinel in updateLabelsTimeLine.
        /// </summary>
        int maxPosition;
        public MainForm ParentForm { set; get; }

        public LabelsOccurenceDisplayTrackBar()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.DoubleBuffered = true;
            InitializeComponent();
            this.SuspendLayout();
            this.ResumeLayout();

            // Default length until frames are loaded or setMaxPostion is called.
            maxPosition = 100;
        }

        /// <summary>
        /// Returns the start of the label's earliest span, or 0 when the label is unknown or has no
        /// spans.
        /// </summary>
        public int getLabelFirstOccurence(string label)
        {
            if (labelsOccurences.ContainsKey(label) && labelsOccurences[label].Count > 0)
            {
                return labelsOccurences[label][0].First;
            }
            else return 0;
        }

        /// <summary>
        /// Only stores the value; nothing is repainted until the next updateLabelsTimeLine or
        /// Invalidate.
        /// </summary>
        public void setMaxPostion(int maxPos)
        {
            maxPosition = maxPos;
        }

        public List<string> getLabelsSet()
        {
            return labelsOccurences.Keys.ToList<string>();
        }

        /// <summary>
        /// Returns the field itself, so changes a caller makes to the list change the active set
        /// directly.
        /// </summary>
        public List<string> getActiveLabelsSet()
        {
            return currActiveLabels;
        }

        /// <summary>
        /// Rebuilds all spans from scratch, with one dictionary of objects per frame. Frames are
        /// visited in increasing order, which is what addInEnd relies on to merge neighbouring
        /// frames.
        /// </summary>
        public void loadFromFrameRectangles(Dictionary<int, ObjectInfo>[] frameRectangles, bool clearActiveLabels = true)
        {
            // The painted union is emptied here and is not recomputed in this method, so the bar
            // stays blank until updateLabelsTimeLine runs.
            currOccurences.Clear();
            if (clearActiveLabels)
                currActiveLabels.Clear();
            labelsOccurences.Clear();
            maxPosition = frameRectangles.Count();
            
            for (int i = 0; i < frameRectangles.Count(); i++)
            {
                foreach (var el in frameRectangles[i])
                {
                    // Each object covers the single frame [i, i+1).
                    addInEnd(el.Value.label, i, i + 1);
                }
            }

            // When active labels are kept, labels that no longer have any span are dropped,
            // because updateLabelsTimeLine looks up every active label in labelsOccurences.
            if (!clearActiveLabels)
            {
                currActiveLabels.RemoveAll(elem => !labelsOccurences.ContainsKey(elem));
            }

            this.Invalidate();
            redrawCheckBoxes();

        }

        /// <summary>
        /// Merges the span [start_frame, end_frame) into the label's list, keeping the list sorted
        /// and non-overlapping. Example: with [0,3) and [8,10), adding [2,9) finds [0,3) first (3
        /// &gt;= 2), so the start becomes 0. The loop removes [0,3). Because 8 &lt; 9, it takes the
        /// end 10 from [8,10) and removes that span too. It then inserts [0,10).
        /// </summary>
        public void addRange(string label, int start_frame, int end_frame)
        {
            // Rejects ranges that end past the timeline and empty or reversed ranges.
            if (end_frame > maxPosition || !(end_frame > start_frame))
            {
                throw new SystemException("Incorrect LabelsOccurenceDisplayTrackBar.addRange parameters");
            }
            if (labelsOccurences.ContainsKey(label))
            {
                var labelOcsrences = labelsOccurences[label];

                // First span that ends at or after the new start, so a span ending exactly at
                // start_frame is joined to it.
                int start_pos = labelOcsrences.FindIndex(p => p.Second >= start_frame);
                if (start_pos == -1)
                {
                    labelOcsrences.Add(new Pair<int, int>( start_frame, end_frame ));
                }
                else
                {
                    int labelOccurenceIndex = start_pos;
                    int startFrame = Math.Min(labelOcsrences[labelOccurenceIndex].First, start_frame);
                    // Spans ending before end_frame lie inside the merged range and are removed.
                    // The index stays put because the list shifts down.
                    while (labelOccurenceIndex < labelOcsrences.Count() && labelOcsrences[labelOccurenceIndex].Second < end_frame)
                    {
                        labelOcsrences.RemoveAt(labelOccurenceIndex);
                    }
                    int endFrame;
                    // A following span that starts before end_frame overlaps the range, so its end
                    // is taken over. A span starting exactly at end_frame stays separate.
                    if (labelOccurenceIndex < labelOcsrences.Count() && labelOcsrences[labelOccurenceIndex].First < end_frame)
                    {
                        endFrame = labelOcsrences[labelOccurenceIndex].Second;
                        labelOcsrences.RemoveAt(labelOccurenceIndex);
                    }
                    else
                    {
                        endFrame = end_frame;
                    }
                    labelOcsrences.Insert(labelOccurenceIndex, new Pair<int, int>(startFrame, endFrame));

                }
            } else
            {
                var newLabels = new List<Pair<int, int>>();
                newLabels.Add(new Pair<int, int>(start_frame, end_frame));
                labelsOccurences.Add(label, newLabels);
                // A new label needs its own checkbox row.
                redrawCheckBoxes();
            }

            this.updateLabelsTimeLine();
        }

        /// <summary>
        /// Appends a span, relying on spans arriving in increasing order. If the last span ends
        /// exactly at start_frame, it is extended. If there is a gap, a new span is added. If the
        /// start falls inside the last span, as with a second object of the same label in one
        /// frame, nothing changes. Frames 3, 4 and 6 give [3,5) and [6,7).
        /// </summary>
        public void addInEnd(string label, int start_frame, int end_frame)
        {
            if (labelsOccurences.ContainsKey(label))
            {
                var labelOcsrences = labelsOccurences[label];
                if (labelOcsrences.Last().Second == start_frame)
                    labelOcsrences.Last().Second = end_frame;
                else if (labelOcsrences.Last().Second < start_frame)
                    labelOcsrences.Add(new Pair<int, int>(start_frame, end_frame));
            }
            else
            {
                var newLabels = new List<Pair<int, int>>();
                newLabels.Add(new Pair<int, int>(start_frame, end_frame));
                labelsOccurences.Add(label, newLabels);
            }
        }

        public void addRectanglesEventHandler(object sender, ChangeMarkupObjectEventArgs e)
        {
            addRange(e.Label, e.start_frame, e.end_frame);
        }

        /// <summary>
        /// Rebuilds everything from the form's frame array while keeping the user's active labels,
        /// then recomputes the painted union.
        /// </summary>
        public void deleteRectanglesEventHandler(object sender, ChangeMarkupObjectEventArgs e)
        {
            loadFromFrameRectangles(ParentForm.framesRectanglesArray, false);
            this.updateLabelsTimeLine();
        }

        /// <summary>
        /// Sweeps the active labels' sorted span lists, with one read index per label, and merges
        /// overlapping or touching spans into currOccurences. Each outer round starts a run at the
        /// smallest unread start. Each inner pass takes at most one span per label. Passes repeat
        /// while some span lengthened the run. Example: A = [0,3),[5,8) and B = [2,6) give [0,3),
        /// then [0,6), then [0,8), and a single run [0,8).
        /// </summary>
        public void updateLabelsTimeLine()
        {
            currOccurences.Clear();
            Dictionary<string, int> ptrs = new Dictionary<string, int>();
            Pair<int, int> minElem = new Pair<int, int>(maxPosition, maxPosition);
            foreach(var label in currActiveLabels) {
                ptrs.Add(label, 0);
                // Looks up the first span of every active label, so each active label must have at
                // least one span.
                minElem.First = Math.Min(minElem.First, labelsOccurences[label].First().First);
            }
            Pair<int , int> mosaic = new Pair<int, int>(minElem.First, minElem.First);
            while (true)
            {
                bool fl = true;
                while (fl)
                {
                    fl = false;
                    foreach (var element in currActiveLabels)
                    {
                        if (ptrs[element] < labelsOccurences[element].Count())
                        {
                            var next_pair = labelsOccurences[element][ptrs[element]];
                            // Touching spans (start equal to the run's end) count as part of the
                            // run.
                            if (next_pair.First <= mosaic.Second)
                            {
                                if (next_pair.Second > mosaic.Second)
                                {
                                    mosaic.Second = next_pair.Second;
                                    fl = true;
                                }
                                ptrs[element]++;
                            }
                        }

                    }
                }

                currOccurences.Add(mosaic);

                // maxPosition is used as the sentinel: no span can start there, because addRange
                // requires end_frame <= maxPosition and end_frame > start_frame.
                mosaic = new Pair<int, int>(maxPosition, 0);
                foreach (var element in currActiveLabels)
                {
                    if (ptrs[element] < labelsOccurences[element].Count())
                    {
                        mosaic.First = Math.Min(mosaic.First, labelsOccurences[element][ptrs[element]].First);
                    }
                }

                // No unread spans remain. With no active labels, the list holds only one
                // zero-width run at maxPosition.
                if (mosaic.First == maxPosition)
                    break;
                mosaic.Second = mosaic.First;
            }

            this.Invalidate();
            this.Update();
        }

        public void addActiveLabel(string new_label)
        {
            if (!currActiveLabels.Contains(new_label))
            {
                currActiveLabels.Add(new_label);
                updateLabelsTimeLine();
            }
        }

        public void SelectAllLabelsCheckedChanged(object sender, EventArgs e)
        {
            // Unchecking clears the active set only when every label is active. If some labels are
            // already inactive, as after labelCheckboxCheckedChanged removes one, the remaining
            // selection is kept.
            var parentCheckBox = (CheckBox)sender;
            if (parentCheckBox.Checked)
            {
                setAllLabelIsActive();
            }
            else
            {
                if (currActiveLabels.Count == labelsOccurences.Count)
                {
                    deleteAllLabeIsActive();
                }
            }

            // Rows are rebuilt so their checkboxes match the new active set.
            redrawCheckBoxes();
            ParentForm.markedObjectsMainControl.Invalidate();

        }

        public void setAllLabelIsActive()
        {
            currActiveLabels.Clear();
            foreach (var label in getLabelsSet())
            {
                currActiveLabels.Add(label);
            }
            updateLabelsTimeLine();   
        }

        public void deleteAllLabeIsActive()
        {
            currActiveLabels.Clear();
            updateLabelsTimeLine();
        }

        public void deleteActiveLabel(string new_label)
        {
            if (currActiveLabels.Contains(new_label))
            {
                currActiveLabels.Remove(new_label);
                updateLabelsTimeLine();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle rec1 = new Rectangle(0, 0, this.Width, this.Height);
            using (SolidBrush b = new SolidBrush(SystemColors.ActiveBorder))
            {
                e.Graphics.FillRectangle(b, rec1);
            }

            // Guards the division below: a one-frame timeline would divide by zero.
            if (maxPosition <= 1)
                return;

            // The first frame maps to x = 0 and frame maxPosition - 1 maps to the right edge.
            // Width 200 with maxPosition 101 gives 2 pixels per frame.
            float pixelsInElement =  (float)this.Width / (maxPosition - 1);

            foreach (var occurenece in currOccurences)
            {
                // Each run starts half a frame to the left, so frames sit centred on their
                // positions. With 2 pixels per frame, [10,20) draws from x = 19 and is 20 pixels
                // wide.
                Rectangle rec2 = new Rectangle((int)((occurenece.First - 0.5) * pixelsInElement ), 0, (int)((occurenece.Second - occurenece.First) * pixelsInElement  ), this.ClientRectangle.Size.Height);
                using (SolidBrush b = new SolidBrush(Color.Red))
                {
                    e.Graphics.FillRectangle(b, rec2);
                }
            }
        }

        public void redrawCheckBoxes()
        {
            // Clears and rebuilds every row, so checkbox state comes from currActiveLabels and not
            // from the old controls, which are released.
            foreach (Control oldRow in ParentForm.panel2_top.Controls.Cast<Control>().ToList()) oldRow.Dispose();
            ParentForm.panel2_top.Controls.Clear();
            ParentForm.SuspendLayout();
            ParentForm.panel2_top.SuspendLayout();
            // The loop stops once the row count exceeds this limit, and the user is told after
            // layout resumes.
            int maxLabelsInPanel = 500;
            // The panel is resized to the height of panel2's client area less 140 pixels.
            ParentForm.panel2_top.Size = new Size(ParentForm.panel2_top.Size.Width, ParentForm.panel2.ClientSize.Height - 140);
            int num = 0;

            bool fl = false;
            foreach (var el in labelsOccurences)
            {
                CheckBox cb = new CheckBox();
                // Rows are 23 pixels apart; the checkbox is at x 10 and its name at x 28.
                cb.Location = new Point(10, 5 + 23 * num);
                cb.Size = new Size(15, 15);
                // The label key is stored in the Tag, which labelCheckboxCheckedChanged reads
                // back.
                cb.Tag = el.Key;

                Label labelText = new Label();
                labelText.Location = new Point(28, 5 + 23 * num);

                ++num;
                labelText.Text = el.Key;
                labelText.ForeColor = Color.FromArgb(134, 153, 190);
                labelText.AutoSize = true;
                labelText.MouseClick += new MouseEventHandler(this.goToLabelObject);
                labelText.MouseEnter += labelObjectMouseEnter;
                labelText.MouseLeave += labelObjectMouseLeave;
                labelText.BackColor = Color.Transparent;

                // Checked state is set before the CheckedChanged handler is attached, so building
                // rows does not fire it.
                if (this.getActiveLabelsSet().Contains(el.Key))
                {
                    cb.Checked = true;
                }
                else
                {
                    cb.Checked = false;
                }
                cb.CheckedChanged += new EventHandler(labelCheckboxCheckedChanged);

                ParentForm.panel2_top.Controls.Add(cb);
                ParentForm.panel2_top.Controls.Add(labelText);

                if (num > maxLabelsInPanel)
                {
                    fl = true;
                    break;
                }
            }
            // Layout resumes through Invoke, which runs it on the thread that owns the form.
            ParentForm.Invoke(new Action(() =>
            {
                ParentForm.panel2_top.ResumeLayout();
                
            }));
            ParentForm.ResumeLayout();
            if (fl)
            {
                MessageBox.Show("Unable to add all " + labelsOccurences.Keys.Count.ToString() + " labels to \"Image Collection Labels\" panel. Only first " + maxLabelsInPanel + " labels was added.",
                        "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Undoes the 2-point growth from labelObjectMouseEnter, so an enter and leave pair
        /// restores the size.
        /// </summary>
        private void labelObjectMouseLeave(object sender, EventArgs e)
        {
            Label obj = (Label)sender;
            obj.Font = new Font(obj.Font.FontFamily, obj.Font.Size - 2);
        }

        private void labelObjectMouseEnter(object sender, EventArgs e)
        {
            Label obj = (Label)sender;
            obj.Font = new Font(obj.Font.FontFamily, obj.Font.Size + 2);
        }

        private void goToLabelObject(object sender, MouseEventArgs e)
        {
            Label obj = (Label)sender;
            // A label with no spans sends the form to frame 0.
            int gotoFrame = getLabelFirstOccurence(obj.Text);
            ParentForm.goToFrame(gotoFrame);
        }

        public void labelCheckboxCheckedChanged(object sender, EventArgs e)
        {
            var cb = (CheckBox)sender;
            if (cb.Checked)
            {
                this.addActiveLabel(cb.Tag.ToString());
            }
            else
            {
                this.deleteActiveLabel(cb.Tag.ToString());
            }

            // Any single change clears the select-all box, and the main view is repainted to
            // reflect the new active set.
            ParentForm.SelectAllLabelCheckBox.Checked = false;
            ParentForm.markedObjectsMainControl.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LabelsOccurenceDisplayTrackBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.MinimumSize = new System.Drawing.Size(0, 5);
            this.Name = "LabelsOccurenceDisplayTrackBar";
            this.Size = new System.Drawing.Size(215, 10);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
    }
}
