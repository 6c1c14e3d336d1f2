using System;

namespace MarkedMarkup
{
    public class ChangeMarkupObjectEventArgs : EventArgs
    {
        /// <summary>
        /// l is the label, and s and e are the first and last frames of the marked object.
        /// </summary>
        public ChangeMarkupObjectEventArgs(string l, int s, int e)
        {
            Label = l;
            start_frame = s;
            end_frame = e;
        }

        public string Label { get; private set; }

        public int start_frame { get; private set; }
        public int end_frame { get; private set; }
    }
}
