/*
 * Holds two independently settable values; LabelsOccurenceDisplayTrackBar uses Pair<int, int> as a
 * frame span and changes its ends in place.
 */
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MarkedMarkup
{
    public class Pair<T, U>
    {
        public Pair()
        {
        }

        public Pair(T first, U second)
        {
            First = first;
            Second = second;
        }

        public T First { get; set; }
        public U Second { get; set; }
    };

}
