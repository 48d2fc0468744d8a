/*
 * Plain value record of an index with a current and next value.
 */
namespace ElveDex.Imaging.Controls
{
    struct ValueColor
    {
        public int index;
        public int value;
        public int nextValue;
    };
}
