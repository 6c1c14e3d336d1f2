/*
 * Carries a label and a start and end frame, set once in the constructor, as event data for a
 * change to a markup object.
 */
using System;

namespace MarkedMarkup
{
    public class ChangeMarkupObjectEventArgs : EventArgs
    {
        public ChangeMarkupObjectEventArgs(string label, int startFrame, int endFrame)
        {
            Label = label;
            start_frame = startFrame;
            end_frame = endFrame;
        }

        public string Label { get; private set; }

        public int start_frame { get; private set; }
        public int end_frame { get; private set; }
    }
}
