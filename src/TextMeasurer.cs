using System.Drawing;
using System.Windows.Forms;

namespace Cysaren.Shell.TextMetrics
{
    /// <summary>
    /// Measures the width that a text needs on a button.
    /// </summary>
    public static class TextMeasurer
    {
        // the button's borders and the space left and right of its text
        private const int ButtonPadding = 10;

        /// <summary>Returns the width of a button that fits p_Text in p_Font.</summary>
        public static int MeasureWidth(string p_Text, Font p_Font)
        {
            return TextRenderer.MeasureText(p_Text, p_Font).Width + ButtonPadding;
        }
    }
}
