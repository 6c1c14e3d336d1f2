/*
 * Keeps video markup as one dictionary per frame, mapping an object id to its rectangle, oval,
 * face or polygon, and exposes the current frame through currObjects once goToFrame has picked it.
 * Edits act either on the current frame or on the unbroken run of frames around it that hold the
 * same id, and they raise add/delete events carrying a label and a frame range that runs from the
 * first frame up to, but not including, the end frame. The interpolation methods fill every frame
 * between a start shape and an end shape linearly. The rest saves or loads the whole array as one
 * text file, per-frame text files, cropped images or full images sorted into label folders.
 * Methods that replace frame dictionaries call goToFrame afterwards, and until goToFrame is first
 * called currObjects is a separate empty dictionary held by no frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Util;

using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using MarkedMarkup;
using static MarkedMarkup.MarkedObjectsMainControl;

namespace MarkedMarkup
{
    public class FramesMarkedObjects
    {

        /// <summary>
        /// Frame that every current-frame edit reports in its events, and the centre from which the
        /// time-group scans start; it changes only in goToFrame.
        /// </summary>
        private int currentFrame = 0;
        /// <summary>
        /// Indexed by frame number; the same id on adjacent frames is treated as one object tracked
        /// over time, which the run scans below depend on.
        /// </summary>
        public Dictionary<int, ObjectInfo>[] allFramesObjects = null;
        /// <summary>
        /// Returns the same array, so writes through it change the stored markup.
        /// </summary>
        public Dictionary<int, ObjectInfo>[] framesObjectsArray => allFramesObjects;
        /// <summary>
        /// After goToFrame this is the very dictionary stored in allFramesObjects for the current
        /// frame, so writing to it writes to that frame.
        /// </summary>
        public Dictionary<int, ObjectInfo> currObjects = null;
        /// <summary>
        /// Listeners get the label and a frame range; a single-frame edit on frame 7 reports the
        /// range 7 to 8.
        /// </summary>
        public delegate void AddRectanglesEventHandler(object sender, ChangeMarkupObjectEventArgs e);
        public event AddRectanglesEventHandler addObjectsEvent;
        public delegate void DeleteRectanglesEventHandler(object sender, ChangeMarkupObjectEventArgs e);
        public event DeleteRectanglesEventHandler deleteObjectsEvent;

        /// <summary>
        /// Upper bound for most frame loops; it equals the array length after the constructor or
        /// setFramesCount.
        /// </summary>
        private int framesCount = 0;

        /// <summary>
        /// Gives every frame an empty dictionary so all later code can index any frame without null
        /// checks; a count of zero gives an empty array.
        /// </summary>
        public FramesMarkedObjects(int _framesCount)
        {
            framesCount = _framesCount;
            allFramesObjects = new Dictionary<int, ObjectInfo>[_framesCount];
            for (int i = 0; i < _framesCount; ++i)
            {
                allFramesObjects[i] = new Dictionary<int, ObjectInfo>();
            }

            currObjects = new Dictionary<int, ObjectInfo>();
        }
        /// <summary>
        /// Drops all existing markup and rebuilds the array like the constructor; currObjects is
        /// detached again until the next goToFrame.
        /// </summary>
        public void setFramesCount(int _framesCount)
        {
            framesCount = _framesCount;
            allFramesObjects = new Dictionary<int, ObjectInfo>[_framesCount];
            for (int i = 0; i < _framesCount; ++i)
            {
                allFramesObjects[i] = new Dictionary<int, ObjectInfo>();
            }

            currObjects = new Dictionary<int, ObjectInfo>();
        }

        /// <summary>
        /// Also called at the end of the methods that replace entries of allFramesObjects (the
        /// save and load methods), so currObjects never keeps pointing at an old dictionary.
        /// </summary>
        public void goToFrame(int currFrame)
        {
            currentFrame = currFrame;
            // No range check here, so a frame outside 0..framesCount-1 throws
            // IndexOutOfRangeException.
            currObjects = allFramesObjects[currentFrame];
        }

        public int addObject(ObjectInfo objInfo)
        {
            // A new id is taken for every call, so the same ObjectInfo added twice is stored under
            // two ids.
            int id = Id.getId();
            currObjects[id] = objInfo;
            // Objects with an empty label are stored without raising the add event.
            if (addObjectsEvent != null && currObjects[id].label != "")
            {
                addObjectsEvent(this, new ChangeMarkupObjectEventArgs(objInfo.label, currentFrame, currentFrame + 1));
            }
            return id;
        }

        /// <summary>
        /// Removes the id from the current frame only; an unknown id throws KeyNotFoundException on
        /// the label lookup before anything is removed.
        /// </summary>
        public void deleteObject(int ID)
        {
            var oldLabel = currObjects[ID].label;
            currObjects.Remove(ID);

            if (deleteObjectsEvent != null)
            {
                deleteObjectsEvent(this, new ChangeMarkupObjectEventArgs(oldLabel, currentFrame, currentFrame + 1));
            }
        }

        /// <summary>
        /// Removes the id from the unbroken run of frames around the current one. Example: id on
        /// frames 3 to 6, current frame 5, fromFrame 0: the forward scan removes 5 and 6 and stops
        /// at 7, the backward scan removes 4 and 3 and stops at 2, so the event reports 3 to 7.
        /// Frames before fromFrame are left alone.
        /// </summary>
        public void deleteObjectsTimeGroup(int ID, int fromFrame = 0)
        {
            var frame = currentFrame;
            // When the current frame lacks the id, nothing is removed and no event is raised.
            if (!currObjects.ContainsKey(ID))
                return;
            var oldLabel = currObjects[ID].label;
            // Remove returns false on the first frame without the id, which both ends the scan and
            // leaves that frame unchanged.
            while (frame < framesCount && allFramesObjects[frame].Remove(ID))
            {
                frame++;
            }
            var toFrame = frame;

            // The backward scan starts one frame earlier because the forward scan already removed
            // the current frame.
            frame = currentFrame - 1;
            while (frame >= fromFrame && allFramesObjects[frame].Remove(ID))
            {
                frame--;
            }
            var fromZeroFrame = frame + 1;
            

            if (deleteObjectsEvent != null)
            {
                deleteObjectsEvent(this, new ChangeMarkupObjectEventArgs(oldLabel, fromZeroFrame, toFrame));
            }
        }

        /// <summary>
        /// Relabels the same unbroken run of frames that deleteObjectsTimeGroup would remove. An id
        /// of -1 is ignored, and an id missing from the current frame throws on the label lookup.
        /// </summary>
        public void renameObjectsTimeGroup(int ID, string newLabel)
        {
            if (ID == -1)
            {
                return;
            }
            var oldLabel = currObjects[ID].label;
            var frame = currentFrame;
            while (frame < framesCount)
            {
                if (allFramesObjects[frame].ContainsKey(ID))
                {
                    allFramesObjects[frame][ID].label = newLabel;
                    frame++;
                }
                else
                    break;
            }
            var toFrame = frame;

            frame = currentFrame - 1;
            while (frame >= 0)
            {
                if (allFramesObjects[frame].ContainsKey(ID))
                {
                    allFramesObjects[frame][ID].label = newLabel;
                    frame--;
                }
                else
                    break;
            }
            var fromZeroFrame = frame + 1;
            // Delete with the old label and add with the new one over the same range, so a
            // listener sees the label change as a removal plus an addition.
            if (deleteObjectsEvent != null)
            {
                deleteObjectsEvent(this, new ChangeMarkupObjectEventArgs(oldLabel, fromZeroFrame, toFrame));
            }
            if (addObjectsEvent != null)
            {
                addObjectsEvent(this, new ChangeMarkupObjectEventArgs(newLabel, fromZeroFrame, toFrame));
            }
        }

        /// <summary>
        /// Relabels the id on the current frame only; an id not on that frame is ignored without
        /// events.
        /// </summary>
        public void renameObject(int ID, string newLabel)
        {
            if (currObjects.ContainsKey(ID))
            {
                var oldLabel = currObjects[ID].label;
                currObjects[ID].label = newLabel;
                if (deleteObjectsEvent != null)
                {
                    deleteObjectsEvent(this, new ChangeMarkupObjectEventArgs(oldLabel, currentFrame, currentFrame + 1));
                }
                if (addObjectsEvent != null)
                {
                    addObjectsEvent(this, new ChangeMarkupObjectEventArgs(newLabel, currentFrame, currentFrame + 1));
                }
            }
            
        }

        /// <summary>
        /// Writes the start oval on startFrameNumber, then steps every coordinate linearly towards
        /// currFrameOvalCoords, reaching it on frameEnd. Example: start X 10, end X 30, frames 2 to
        /// 6 give a step of 5, so frames 2 to 6 get 10, 15, 20, 25, 30. Entries with the same id on
        /// those frames are overwritten.
        /// </summary>
        public void interpolationOvales(LabelOval ovalLabel, int frameEnd)
        {
            int frameStart = ovalLabel.startFrameNumber;



            allFramesObjects[frameStart][ovalLabel.ovalId] =
                new OvalInfo()
                {
                    ovalChord = new Oval(ovalLabel.startFrameOvalCoords.First, ovalLabel.startFrameOvalCoords.Second, 
                    ovalLabel.startFrameOvalCoords.Width),
                    label = ovalLabel.Label
                };

            // With equal frames the step formulas would divide by zero, so only the start shape is
            // stored.
            if (frameStart == frameEnd)
            {
                if (addObjectsEvent != null)
                {
                    addObjectsEvent(this, new ChangeMarkupObjectEventArgs(ovalLabel.Label, frameStart, frameEnd + 1));
                }
                return;
            }

            float x1_step = (ovalLabel.currFrameOvalCoords.First.X - ovalLabel.startFrameOvalCoords.First.X) / (frameEnd - frameStart);
            float y1_step = (ovalLabel.currFrameOvalCoords.First.Y - ovalLabel.startFrameOvalCoords.First.Y) / (frameEnd - frameStart);
            float x2_step = (ovalLabel.currFrameOvalCoords.Second.X - ovalLabel.startFrameOvalCoords.Second.X) / (frameEnd - frameStart);
            float y2_step = (ovalLabel.currFrameOvalCoords.Second.Y - ovalLabel.startFrameOvalCoords.Second.Y) / (frameEnd - frameStart);
            float width_step = (ovalLabel.currFrameOvalCoords.Width - ovalLabel.startFrameOvalCoords.Width) / (frameEnd - frameStart);

            // The bound is inclusive, so i = 0 writes the start shape again and the last pass
            // writes start + step * (frameEnd - frameStart), which is the end shape up to float
            // rounding.
            for (int i = 0; i <= frameEnd - frameStart; i++)
            {
                var newPoint1 = new PointF(ovalLabel.startFrameOvalCoords.First.X + x1_step * i, ovalLabel.startFrameOvalCoords.First.Y + y1_step * i);
                var newPoint2 = new PointF(ovalLabel.startFrameOvalCoords.Second.X + x2_step * i, ovalLabel.startFrameOvalCoords.Second.Y + y2_step * i);
                var newWidth = ovalLabel.startFrameOvalCoords.Width + width_step * i;

                allFramesObjects[frameStart + i][ovalLabel.ovalId] =
                new OvalInfo()
                {
                    ovalChord = new Oval(newPoint1, newPoint2, newWidth),
                    label = ovalLabel.Label
                };
            }

            if (addObjectsEvent != null)
            {
                addObjectsEvent(this, new ChangeMarkupObjectEventArgs(ovalLabel.Label, frameStart, frameEnd + 1));
            }
        }

        /// <summary>
        /// Same scheme as interpolationOvales for rectangles: each of X, Y, Width and Height gets
        /// its own step, and frame frameStart + i gets start + step * i.
        /// </summary>
        public void interpolationRectangles(LabelRectangle rectLabel, int frameEnd)
        {
            int frameStart = rectLabel.startFrameNumber;

            var newRectInfo =
            new RectangleInfo()
            {
                rectCoords = rectLabel.startFrameRectCoords,
                label = rectLabel.Label
            };
            // Negative X or Y is raised to 0 while Width and Height stay as given.
            if (newRectInfo.rectCoords.X < 0)
            {
                newRectInfo.rectCoords.X = 0;
            }
            if (newRectInfo.rectCoords.Y < 0)
            {
                newRectInfo.rectCoords.Y = 0;
            }
            allFramesObjects[frameStart][rectLabel.rectId] = newRectInfo;
            if (frameStart == frameEnd)
            {
                if (addObjectsEvent != null)
                {
                    addObjectsEvent(this, new ChangeMarkupObjectEventArgs(rectLabel.Label, frameStart, frameEnd + 1));
                }
                return;
            }

            float newX_step = (rectLabel.currFrameRectCoords.X - rectLabel.startFrameRectCoords.X) / (frameEnd - frameStart);
            float newY_step = (rectLabel.currFrameRectCoords.Y - rectLabel.startFrameRectCoords.Y) / (frameEnd - frameStart);
            float newWidth_step = (rectLabel.currFrameRectCoords.Width - rectLabel.startFrameRectCoords.Width) / (frameEnd - frameStart);
            float newHeight_step = (rectLabel.currFrameRectCoords.Height - rectLabel.startFrameRectCoords.Height) / (frameEnd - frameStart);

            for (int i = 0; i <= frameEnd - frameStart; i++)
            {
                var newRect = new RectangleF(rectLabel.startFrameRectCoords.X + newX_step * i, rectLabel.startFrameRectCoords.Y + newY_step * i,
                                rectLabel.startFrameRectCoords.Width + newWidth_step * i, rectLabel.startFrameRectCoords.Height + newHeight_step * i);

                allFramesObjects[frameStart + i][rectLabel.rectId] =
                new RectangleInfo()
                {
                    rectCoords = newRect,
                    label = rectLabel.Label
                };
            }

            if (addObjectsEvent != null)
            {
                addObjectsEvent(this, new ChangeMarkupObjectEventArgs(rectLabel.Label, frameStart, frameEnd + 1));
            }
        }

        /// <summary>
        /// Each of the ten face points is interpolated on its own, using the same start + step * i
        /// rule as the other shapes.
        /// </summary>
        public void interpolationFaces(LabelFace faceLabel, int frameEnd)
        {
            int frameStart = faceLabel.startFrameNumber;

            allFramesObjects[frameStart][faceLabel.rectId] =
            new FaceInfo()
            {
                faceCoords = (PointF[])faceLabel.startFrameRectCoords.Clone(),
                label = faceLabel.Label
            };

            if (frameStart == frameEnd)
            {
                if (addObjectsEvent != null)
                {
                    addObjectsEvent(this, new ChangeMarkupObjectEventArgs(faceLabel.Label, frameStart, frameEnd + 1));
                }
                return;
            }

            for (int i = 0; i <= frameEnd - frameStart; i++)
            {
                // A new array per frame keeps frames from sharing point storage; both coordinate
                // arrays of the label must hold at least ten points.
                var newPointsF = new PointF[10];

                for (int k = 0; k < 10; k++)
                {
                    var newX_step = (faceLabel.currFrameRectCoords[k].X - faceLabel.startFrameRectCoords[k].X) / (frameEnd - frameStart);
                    var newY_step = (faceLabel.currFrameRectCoords[k].Y - faceLabel.startFrameRectCoords[k].Y) / (frameEnd - frameStart);
                    newPointsF[k].X = faceLabel.startFrameRectCoords[k].X + newX_step * i;
                    newPointsF[k].Y = faceLabel.startFrameRectCoords[k].Y + newY_step * i;
                }
                
                allFramesObjects[frameStart + i][faceLabel.rectId] =
                new FaceInfo()
                {
                    faceCoords = newPointsF,
                    label = faceLabel.Label
                };
            }

            if (addObjectsEvent != null)
            {
                addObjectsEvent(this, new ChangeMarkupObjectEventArgs(faceLabel.Label, frameStart, frameEnd + 1));
            }
        }

        public ObjectInfo getObject(int Id)
        {
            // Throws KeyNotFoundException when the id is not on the current frame.
            return currObjects[Id];
        }

        public RectangleInfo getRectangle(int rectId)
        {
            // The type test comes before the cast, so an id of another shape type throws the
            // general Exception below instead of an InvalidCastException; a missing id still
            // throws KeyNotFoundException.
            if (currObjects[rectId].GetObjectType()==MarkupType.Rectangle)
            {
                return (RectangleInfo) currObjects[rectId];
            }

            throw new Exception("No rectangle with given id " + rectId.ToString());
        }

        public OvalInfo getOvals(int ovalId)
        {
            // Same pattern as getRectangle, for ovals.
            if (currObjects[ovalId].GetObjectType() == MarkupType.Oval)
            {
                return (OvalInfo)currObjects[ovalId];
            }

            throw new Exception("No rectangle with given id " + ovalId.ToString());
        }

        public FaceInfo getFace(int faceId)
        {
            // Same pattern as getRectangle, for faces.
            if (currObjects[faceId].GetObjectType() == MarkupType.Face)
            {
                return (FaceInfo)currObjects[faceId];
            }

            throw new Exception("No face with given id " + faceId.ToString());
        }

        public PolygonInfo getPolygon(int polygonId)
        {
            // Same pattern as getRectangle, for polygons.
            if (currObjects[polygonId].GetObjectType() == MarkupType.Polygon)
            {
                return (PolygonInfo)currObjects[polygonId];
            }

            throw new Exception("No polygon with given id " + polygonId.ToString());
        }

        /// <summary>
        /// Returns the live current-frame dictionary, so a caller changing it bypasses the
        /// add/delete events.
        /// </summary>
        public Dictionary<int, ObjectInfo> getObjects()
        {
            return currObjects;
        }

        /// <summary>
        /// Builds a new dictionary on each call, so adding or removing keys in the result does not
        /// change the frame.
        /// </summary>
        public Dictionary<int, RectangleInfo> getRectangles()
        {
            var rectangles = new Dictionary<int, RectangleInfo>();

            foreach (var obj in currObjects)
            {
                if (obj.Value.GetObjectType() == MarkupType.Rectangle)
                {
                    rectangles.Add(obj.Key, (RectangleInfo)obj.Value);
                }
            }

            return rectangles;
        }

        public Dictionary<int, OvalInfo> getOvals()
        {
            var ovals = new Dictionary<int, OvalInfo>();

            foreach (var obj in currObjects)
            {
                if (obj.Value.GetObjectType() == MarkupType.Oval)
                {
                    ovals.Add(obj.Key, (OvalInfo)obj.Value);
                }
            }

            return ovals;
        }

        public Dictionary<int, FaceInfo> getFaces()
        {
            var faces = new Dictionary<int, FaceInfo>();

            foreach (var obj in currObjects)
            {
                if (obj.Value.GetObjectType() == MarkupType.Face)
                {
                    faces.Add(obj.Key, (FaceInfo)obj.Value);
                }
            }

            return faces;
        }

        public Dictionary<int, PolygonInfo> getPolygons()
        {
            var polys = new Dictionary<int, PolygonInfo>();

            foreach (var obj in currObjects)
            {
                if (obj.Value.GetObjectType() == MarkupType.Polygon)
                {
                    polys.Add(obj.Key, (PolygonInfo)obj.Value);
                }
            }

            return polys;
        }

        /// <summary>
        /// Same filter applied to any frame dictionary, so readFromSingleFile can read draw indices
        /// on a frame that is not the current one.
        /// </summary>
        public Dictionary<int, PolygonInfo> getPolygons(Dictionary<int, ObjectInfo> another)
        {
            var polys = new Dictionary<int, PolygonInfo>();

            foreach (var obj in another)
            {
                if (obj.Value.GetObjectType() == MarkupType.Polygon)
                {
                    polys.Add(obj.Key, (PolygonInfo)obj.Value);
                }
            }

            return polys;
        }

        /// <summary>
        /// OrderBy is a stable sort, so reversing first means polygons that share a DrawIndex come
        /// out in the reverse of their order in the frame; the result is filled in that sorted
        /// order.
        /// </summary>
        public Dictionary<int, PolygonInfo> getPolygonsSortByDrawIndex_KeyIsId()
        {
            var polys = getPolygons()
                            .Reverse()
                            .OrderBy(x => x.Value.DrawIndex)
                            .ToDictionary(pair => pair.Key, pair => pair.Value);
            return polys;
        }

        /// <summary>
        /// Keyed by DrawIndex instead of id, so two polygons with the same DrawIndex on the frame
        /// make Add throw ArgumentException.
        /// </summary>
        public Dictionary<int, PolygonInfo> getPolygonsSortByDrawIndex_KeyIsDrawIndex()
        {
            var ids = new Dictionary<int, PolygonInfo>();

            foreach (var obj in currObjects)
            {
                if (obj.Value.GetObjectType() == MarkupType.Polygon)
                {
                    var poly = (PolygonInfo)obj.Value;
                    ids.Add(poly.DrawIndex, poly);
                }
            }

            var polys = ids.Reverse()
                            .OrderBy(x => x.Value.DrawIndex)
                            .ToDictionary(pair => pair.Key, pair => pair.Value);
            return polys;
        }

        public void writeToSingleFile(string[] framesFileNames, string outFileName, string movieInfo, MarkupType objectType, bool skipFramesWithoutRects = true)
        {
            // Rebuilds each frame's dictionary from a SortedDictionary so its entries are inserted
            // in ascending id order.
            for (int i = 0; i < allFramesObjects.Count() - 1; ++i)
            {
                var sortFrame = new SortedDictionary<int, ObjectInfo>(allFramesObjects[i]);
                allFramesObjects[i] = sortFrame.ToDictionary(z => z.Key, y => y.Value);
            }

            // Per frame, rectangles go through a size filter and a duplicate filter, while other
            // object types are kept unchanged.
            for (int i = 0; i < allFramesObjects.Count() - 1; ++i)
            {
                var newRectsDict = new Dictionary<int, RectangleInfo>();
                var restObjectsDuct = new Dictionary<int, ObjectInfo>();

                foreach (var item in allFramesObjects[i])
                {
                    if (item.Value.GetObjectType() == MarkupType.Rectangle)
                    {
                        var curr = (RectangleInfo)item.Value;
                        // Both sides must exceed 5; a 5 by 40 rectangle is dropped.
                        if (curr.rectCoords.Width > 5 && curr.rectCoords.Height > 5)
                            newRectsDict.Add(item.Key, curr);
                        else
                            Console.WriteLine(string.Format("Found Small Rect on {0} frame - Deleted", i));
                    }
                    else
                    {
                        restObjectsDuct.Add(item.Key, item.Value);
                    }
                }

                var remIds = new List<int>();
                foreach (var id in newRectsDict.Keys)
                {
                    // A rectangle already marked for removal is not used as a reference, so it
                    // cannot cause other rectangles to be removed.
                    if (remIds.Contains(id))
                        continue;

                    var rectInfo1 = newRectsDict[id];
                    foreach (var id2 in newRectsDict.Keys)
                    {
                        if (id == id2)
                            continue;

                        var rectInfo2 = newRectsDict[id2];
                        var inter = RectangleF.Intersect(rectInfo1.rectCoords, rectInfo2.rectCoords);

                        // Overlap is measured against the first rectangle's area only. Example: a
                        // 10 by 10 first rectangle with a 9 by 10 intersection gives 90 / 100 =
                        // 0.9, so the second is removed; a disjoint pair gives an empty
                        // intersection and 0.
                        var areaInterDivRect = inter.Width * inter.Height / (rectInfo1.rectCoords.Width * rectInfo1.rectCoords.Height);
                        if (areaInterDivRect >= 0.85)
                        {
                            remIds.Add(id2);
                        }

                    }
                }

                foreach (var remId in remIds)
                {
                    newRectsDict.Remove(remId);
                    Console.WriteLine(String.Format("Found Dubicate Rect on {0} frame - delete", i));
                }

                // The frame is refilled with other objects first, then the surviving rectangles,
                // which sets the order they are written in.
                allFramesObjects[i].Clear();
                foreach (var item in restObjectsDuct)
                {
                    allFramesObjects[i].Add(item.Key, item.Value);
                }
                foreach (var item in newRectsDict)
                {
                    allFramesObjects[i].Add(item.Key, item.Value);
                }
            }
            // The frame dictionaries were replaced, so currObjects is pointed at the new one for
            // the current frame.
            goToFrame(currentFrame);

            using (var sw = new StreamWriter(outFileName))
            {
                sw.WriteLine("{0}", movieInfo);
                for (int i = 0; i < framesCount; ++i)
                {
                    // The test counts objects of every type, so a frame with objects only of
                    // another type still gets its header line with no object lines under it.
                    if (allFramesObjects[i].Count() > 0 || !skipFramesWithoutRects)
                    {
                        var frameFileName = Path.GetFileName(framesFileNames[i]);
                        sw.WriteLine("Frame_name: " + frameFileName + " Frame_number: " + i.ToString());

                        foreach (var item in allFramesObjects[i])
                        {
                            if (item.Value.GetObjectType() == objectType)
                            {
                                sw.WriteLine(item.Value.ToString(item.Key));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each object of objectType, loads its frame image, clips the object's bounding
        /// rectangle to the image, and saves the crop under a name built from the frame's file
        /// name. The image is loaded again for every object on a frame.
        /// </summary>
        public void saveCroppedImages(string[] framesFileNames, string outFolderName, MarkupType objectType)
        {
            for (int i = 0; i < framesCount; ++i)
            {
                if (allFramesObjects[i].Count() > 0)
                {
                    foreach (var item in allFramesObjects[i])
                    {
                        if (item.Value.GetObjectType() == objectType)
                        {
                            RectangleF r = item.Value.GetBoundingRectangle();
                            var outFileName = FileName.GetUnique(outFolderName + "//" + Path.GetFileNameWithoutExtension(framesFileNames[i]) + ".jpg");

                            Image loadedImage = ImageLoader.load(framesFileNames[i]);
                            // Copying into a new Bitmap allows the loaded image to be disposed at
                            // once.
                            System.Drawing.Bitmap image = new System.Drawing.Bitmap(loadedImage);
                            loadedImage.Dispose();

                            // Clipping keeps a box that extends past the image edges within the
                            // bitmap that Clone is given.
                            r.Intersect(new System.Drawing.RectangleF(0, 0, image.Width, image.Height));

                            Bitmap CroppedImage = image.Clone(r, image.PixelFormat);

                            CroppedImage.Save(outFileName);
                            CroppedImage.Dispose();
                            image.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each object of objectType, copies the whole frame image into a folder named after
        /// the object's label and writes a text file holding that one object's line.
        /// </summary>
        public void saveFullImagesWithMarkup(string[] framesFileNames, string outFolderName, MarkupType objectType)
        {
            for (int i = 0; i < framesCount; ++i)
            {
                if (allFramesObjects[i].Count() > 0)
                {
                    foreach (var item in allFramesObjects[i])
                    {
                        if (item.Value.GetObjectType() == objectType)
                        {
                            var curOutFolderName = outFolderName + "//" + item.Value.label;
                            System.IO.Directory.CreateDirectory(curOutFolderName);

                            Image loadedImage = ImageLoader.load(framesFileNames[i]);
                            System.Drawing.Bitmap image = new System.Drawing.Bitmap(loadedImage);
                            loadedImage.Dispose();

                            var outImageName = FileName.GetUnique(curOutFolderName + "//" + Path.GetFileName(framesFileNames[i]));
                            image.Save(outImageName);
                            image.Dispose();
                            // The text name comes from the saved image's name, so each image and
                            // its text file share one base name.
                            var outFileName = curOutFolderName + "//" + Path.GetFileNameWithoutExtension(outImageName) + ".txt";
                            using (var sw = new StreamWriter(outFileName))
                            {
                                sw.WriteLine(item.Value.ToString(item.Key));
                            }
                        }
                    }
                }
            }
        }

        // rectId - unique through all file
        public void writeToSingleFile(string[] framesFileNames, int rectId, string outFileName, string movieInfo)
        {

            using (var sw = new StreamWriter(outFileName))
            {
                // movieInfo becomes the first line, before any frame block.
                sw.WriteLine(movieInfo);

                // Finds the unbroken run of frames holding rectId around the current frame.
                // Example: id on frames 4 to 8, current frame 6: the end goes 6 to 9 and the start
                // goes 5 to 3, then +1 gives 4, so frames 4 to 8 are written. If the current frame
                // lacks the id, only a run ending at the frame before it can be written.
                int startframeNum = currentFrame - 1;
                int endframeNum = currentFrame;

                while (endframeNum < framesCount && allFramesObjects[endframeNum].ContainsKey(rectId))
                {
                    endframeNum++;
                }
                while (startframeNum >= 0 && allFramesObjects[startframeNum].ContainsKey(rectId))
                {
                    startframeNum--;
                }
                startframeNum++;

                for (int frameNum = startframeNum; frameNum < endframeNum; ++frameNum)
                {
                    if (allFramesObjects[frameNum].Count() > 0)
                    {
                        var frameFileName = Path.GetFileName(framesFileNames[frameNum]);
                        sw.WriteLine("Frame_name: " + frameFileName + " Frame_number: " + frameNum.ToString());

                        var item = allFramesObjects[frameNum][rectId];
                        sw.WriteLine(item.ToString(rectId));
                    }

                }
            }
        }

        /// <summary>
        /// Writes one text file next to each frame image, with the same base name, containing that
        /// frame's objects of objectType.
        /// </summary>
        public void writeToMultipleFiles(string[] framesFileNames, MarkupType objectType, bool finalSave = false)
        {
            int to;
            if (finalSave)
            {
                // A final save covers every frame, so frames without objects also get an empty
                // file.
                to = allFramesObjects.Count() - 1;
            }
            else
            { 
                // Otherwise writing stops at the last frame holding any object; when every frame
                // is empty the index is -1 and no file is written.
                to = allFramesObjects.ToList().FindLastIndex(i => i.Count > 0);
            }
            for (int i = 0; i <= to; ++i)
            {
                string outFileName = Path.GetDirectoryName(framesFileNames[i]) + "//" + Path.GetFileNameWithoutExtension(framesFileNames[i]) + ".txt";

                using (var sw = new StreamWriter(outFileName))
                {
                    foreach (var item in allFramesObjects[i])
                    {
                        if (item.Value.GetObjectType() == objectType)
                        {
                            sw.WriteLine(item.Value.ToString(item.Key));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Frame header lines become ["Frame_name", name, "Frame_number", number]. Example:
        /// "Frame_name: a.jpg Frame_number: 12" splits into ["a.jpg", "12"], then the two inserts
        /// give ["Frame_name", "a.jpg", "Frame_number", "12"]. A header without a number gives
        /// ["Frame_name", "a.jpg"].
        /// </summary>
        public static string[] ProcessFrameNameLine(string line)
        {
            if (line.Contains("Frame_name:"))
            {
                var isInitStrings = new string[] { "Frame_name: ", " Frame_number: " };
                var initSubstrings = line.Split(isInitStrings, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (line.Contains("Frame_number"))
                {
                    initSubstrings.Insert(1, "Frame_number");
                }
                else
                {
                    // Костыль, если номер кадра отсутствует: убираем пробел в конце имени
                    var str = initSubstrings[0];
                    if (str.EndsWith(" "))
                    {
                        initSubstrings[0] = str.Remove(str.Count() - 1);
                    }
                }
                initSubstrings.Insert(0, "Frame_name");
                return initSubstrings.ToArray();
            }

            // Other lines are split on whitespace runs, colons, semicolons and brackets, keeping
            // empty pieces; "Poly_id: 5" gives ["Poly_id", "", "5"], which is why callers read the
            // id at index 2.
            var substrings = Regex.Split(line, "\\s+|:|;|\\[|\\]");
            return substrings;
        }

        /// <summary>
        /// Loads a single-file markup. A header line picks the frame by exact file-name match, and
        /// each following line is tried as rectangle, face and oval, then as a polygon or polygon
        /// part; any other line throws. With clearFirst false the loaded entries are added to the
        /// existing markup.
        /// </summary>
        public void readFromSingleFile(string[] framesFileNames, string markupFileName, string movieInfo, bool clearFirst = true)
        {
            PolygonInfo.ResetLastId(); // для стрима

            if (clearFirst)
            for (int i = 0; i < framesCount; ++i)
            {
                allFramesObjects[i].Clear();
            }
            var framesShortNamesList = framesFileNames.Select(i => Path.GetFileName(i)).ToList();

            using (var sr = new StreamReader(markupFileName))
            {
                // The file's first line is read and not used.
                var movieM = sr.ReadLine();
                // A file holding nothing after the first line leaves the frames as they are.
                if (sr.Peek() < 0) return;
                var s = sr.ReadLine();
                var substrings = ProcessFrameNameLine(s);
                if (substrings[0] != "Frame_name")
                {
                    throw new SystemException("Incorrect format of markup file");
                }
                // An unknown first frame name is not reported, but its -1 index still makes the
                // object lines under it be skipped.
                int currentFrameNumber = framesShortNamesList.FindIndex(i => i == substrings[1]);

                // Counts lines after the first one and is used only in the error message.
                int lineIndex = 1;
                // Remembers the id given to the last merged polygon so the rootPoly lines after it
                // reach that polygon.
                int mergedPolygonId = -1;
                while (sr.Peek() >= 0)
                {
                    s = sr.ReadLine();
                    substrings = ProcessFrameNameLine(s);

                    if (substrings[0] == "Frame_name")
                    {
                        currentFrameNumber = framesShortNamesList.FindIndex(i => i == substrings[1]);
                        if (currentFrameNumber == -1)
                        {
                            Console.WriteLine("Not found Frame path: " + substrings[1] + " in load folder");
                        }
                        lineIndex++;
                        continue;
                    }

                    // Object lines under an unknown frame name are dropped until the next header.
                    if (currentFrameNumber == -1) continue;

                    RectangleInfo rectInfo = new RectangleInfo();
                    // The first Load that accepts the line wins, so the order rectangle, face,
                    // oval decides how a line is read.
                    if (rectInfo.Load(substrings))
                    {
                        int rectId;
                        // When the id text does not parse, TryParse leaves 0; Add throws if the
                        // frame already holds that id.
                        int.TryParse(substrings[2], out rectId);
                        allFramesObjects[currentFrameNumber].Add(rectId, rectInfo);
                        Id.incrementId(rectId);
                        lineIndex++;
                        continue;
                    }

                    FaceInfo faceInfo = new FaceInfo();
                    if (faceInfo.Load(substrings))
                    {
                        int faceId;
                        int.TryParse(substrings[2], out faceId);
                        allFramesObjects[currentFrameNumber].Add(faceId, faceInfo);
                        Id.incrementId(faceId);
                        lineIndex++;
                        continue;
                    }

                    OvalInfo ovalInfo = new OvalInfo();
                    if (ovalInfo.Load(substrings))
                    {
                        int ovalId;
                        int.TryParse(substrings[2], out ovalId);
                        allFramesObjects[currentFrameNumber].Add(ovalId, ovalInfo);
                        Id.incrementId(ovalId);
                        lineIndex++;
                        continue;
                    }

                    if (substrings[0] == "Poly_id")
                    {
                        PolygonInfo polygonInfo = new PolygonInfo();
                        if (polygonInfo.Load(substrings))
                        {
                            int polygonId;
                            int.TryParse(substrings[2], out polygonId);
                            // When merging, polygons take a new id, so they do not clash with ids
                            // already on the frame.
                            if (!clearFirst)
                            {
                                var newid = Id.getId();
                                Console.WriteLine(String.Format("get_id: {0}", newid));
                                // It is drawn after the polygons already on its frame.
                                polygonInfo.DrawIndex = getPolygons(allFramesObjects[currentFrameNumber]).Values.Select(p => p.DrawIndex).DefaultIfEmpty(-1).Max() + 1;
                                allFramesObjects[currentFrameNumber].Add(newid, polygonInfo);
                                mergedPolygonId = newid;
                            }
                            else
                            {
                                allFramesObjects[currentFrameNumber].Add(polygonId, polygonInfo);
                                Id.incrementId(polygonId);
                            }
                        }
                        lineIndex++;
                        continue;
                    }
                    if (substrings[0] == "rootPoly_id")
                    {
                        int polygonId;
                        int.TryParse(substrings[2], out polygonId);
                        // A rootPoly line adds to a polygon loaded earlier under the same id on
                        // this frame (when merging, the fresh id that polygon took) and throws when
                        // that polygon is absent.
                        allFramesObjects[currentFrameNumber][clearFirst ? polygonId : mergedPolygonId].Load(substrings);
                    }
                    else
                    {
                        // lineIndex and the raw text locate the line in the error message.
                        throw new SystemException(String.Format("Incorrect line:{0} in frames rectangles \nfile: {1} Text:{2} {3}", lineIndex, markupFileName, s, substrings[0]));
                    }

                    lineIndex++;
                }
            }

            // Each frame is rebuilt in ascending id order, which replaces the dictionaries, so
            // goToFrame then refreshes currObjects.
            for (int i = 0; i < allFramesObjects.Count(); ++i)
            {
                var sortFrame = new SortedDictionary<int, ObjectInfo>(allFramesObjects[i]);
                allFramesObjects[i] = sortFrame.ToDictionary(z => z.Key, y => y.Value);
            }
            goToFrame(currentFrame);
        }

        /// <summary>
        /// Reads the text file next to each frame image, skipping frames without one; only
        /// rectangle and face lines are accepted, and any other line throws. The frames are cleared
        /// in place, so currObjects stays valid without a goToFrame call.
        /// </summary>
        public void readFromMultipleFiles(string[] framesFileNames)
        {
            for (int i = 0; i < framesCount; ++i)
            {
                allFramesObjects[i].Clear();
            }

            // Indexes frames by position in framesFileNames, so the list must follow the same
            // frame order as allFramesObjects.
            for (int i = 0; i < framesFileNames.Count(); ++i)
            {
                string inFileName = Path.GetDirectoryName(framesFileNames[i]) + "//" + Path.GetFileNameWithoutExtension(framesFileNames[i]) + ".txt";

                if (!File.Exists(inFileName)) continue;
                using (var sr = new StreamReader(inFileName))
                {
                    while (sr.Peek() >= 0)
                    {
                        var s = sr.ReadLine();
                        var substrings = ProcessFrameNameLine(s);
                        RectangleInfo rectInfo = new RectangleInfo();
                        if (rectInfo.Load(substrings))
                        {
                            int rectId;
                            int.TryParse(substrings[2], out rectId);
                            allFramesObjects[i].Add(rectId, rectInfo);
                            Id.incrementId(rectId);
                        }
                        else
                        {
                            FaceInfo faceInfo = new FaceInfo();
                            if (faceInfo.Load(substrings))
                            {
                                int faceId;
                                int.TryParse(substrings[2], out faceId);
                                allFramesObjects[i].Add(faceId, faceInfo);
                                Id.incrementId(faceId);
                            }
                            else
                            {
                                throw new SystemException("Incorrect format of markup file");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the labels from all frames into a set, so a label used on many frames appears
        /// once.
        /// </summary>
        public HashSet<string> getAllLabels()
        {
            HashSet<string> labels = new HashSet<string>();
            for (int i = 0; i < allFramesObjects.Count(); ++i)
            {
                var listLabels = allFramesObjects[i].Select(p => p.Value.label).ToList();
                foreach (string fr in listLabels) labels.Add(fr);
            }
            return labels;
        }
    }
}
