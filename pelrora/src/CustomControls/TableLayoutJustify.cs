/*
 * Three horizontal alignment options for content in a table layout.
 */
using System.Windows.Forms;

namespace pelrora.CustomControls
{
    enum TableLayoutJustify
    {
        Left,
        Center,
        Right
    }
}
