/*
 * Draws static text in its bounds with the configured font, brush, alignment and trimming, and
 * takes no part in mouse handling. In title mode it also draws a 15-pixel 3D line at the left
 * edge, starts the text 16 pixels in, and draws a second line from the end of the text to the
 * right edge, all at the vertical middle. getStandardTitleLabel builds such a title label, 16
 * pixels high, in the bold standard font.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System.Drawing;

namespace pelrora.CustomControls
{
    internal class CustomLabelControl : CustomControl
    {
        private static readonly Font TITLE_FONT = GH_FontServer.StandardBold;

        private const float TITLE_LEFT_LINE_WIDTH = 15;

        private const float TITLE_LINE_WIDTH = 1.4f;

        /// <summary>
        /// Starts with an empty text; the other constructor sets the text directly.
        /// </summary>
        public CustomLabelControl(string name, int widthPx, int heightPx) : base(name, widthPx, heightPx)
        {
        }

        public CustomLabelControl(string name, int widthPx, int heightPx, string text) : base(name, widthPx, heightPx)
        {
            this.text = text;
        }

        /// <summary>
        /// A width of 0 is passed because the title setter turns on fillParent.
        /// </summary>
        internal static CustomLabelControl getStandardTitleLabel(string name, string text)
        {
            var label = new CustomLabelControl(name, 0, 16, text);

            label.title = true;

            // use a bold font
            label.font = TITLE_FONT;

            return label;
        }

        public string text { get; set; } = string.Empty;

        public Font font { get; set; } = GH_FontServer.Standard;

        public Brush brush { get; set; } = Brushes.Black;

        public StringAlignment horizontalAlign { get; set; } = StringAlignment.Center;

        public StringAlignment verticalAlign { get; set; } = StringAlignment.Center;

        /// <summary>
        /// Defaults to StringTrimming.None, the enum's zero value.
        /// </summary>
        public StringTrimming trimming { get; set; }

        public bool title
        {
            get
            {
                return m_title;
            }
            set
            {
                // Turning title off leaves fillParent as it was.
                m_title = value;

                // always fill the parent (otherwise this will look odd)
                if (value)
                {
                    fillParent = true;
                }
            }
        }

        /// <summary>
        /// Mouse downs return Ignore and moves return false, so this control never handles input.
        /// </summary>
        protected override GH_ObjectResponse controlMouseDown(GH_CanvasMouseEvent e)
        {
            return GH_ObjectResponse.Ignore;
        }

        protected override bool controlMouseMove(GH_CanvasMouseEvent e)
        {
            return false;
        }

        internal override void render(Graphics graphics)
        {
            // draw underlines if we're a title
            var bounds = actualBounds;

            Font usedFont = font;

            if (m_title)
            {
                // resize to fit text
                float stringWidth = graphics.MeasureString(text, CustomControlGraphics.adjustFontScale(usedFont)).Width;

                // begin drawing flanking lines on either sides of the text
                PointF leftFlankStart = new PointF(actualBounds.Left, actualBounds.Top + (actualBounds.Height / 2));
                // The left line has a fixed length and leaves one pixel before the text, which
                // starts at 16.
                PointF leftFlankEnd = new PointF(actualBounds.Left + TITLE_LEFT_LINE_WIDTH, actualBounds.Top + (actualBounds.Height / 2));

                CustomControlGraphics.draw3DLine(graphics, TITLE_LINE_WIDTH, leftFlankStart, leftFlankEnd);

                // adjust the bounds of the text
                bounds.X += 16;
                // With the control at X = 0 and 200 wide and text 50 wide, the text spans 16 to 67
                // and the right line runs from 67 to 200.
                bounds.Width = stringWidth + 1;

                // begin the right flanking line
                PointF rightFlankStart = new PointF(bounds.Right, actualBounds.Top + (actualBounds.Height / 2));
                PointF rightFlankEnd = new PointF(actualBounds.Right, actualBounds.Top + (actualBounds.Height / 2));

                CustomControlGraphics.draw3DLine(graphics, TITLE_LINE_WIDTH, rightFlankStart, rightFlankEnd);

                // The width above was measured with the font property, but the text is drawn with
                // TITLE_FONT; getStandardTitleLabel makes the two the same.
                usedFont = TITLE_FONT;
            }

            StringFormat format = new StringFormat();

            format.Alignment = horizontalAlign;
            format.LineAlignment = verticalAlign;
            format.Trimming = trimming;

            // Scaled through CustomControlGraphics.adjustFontScale, the same way as the
            // measurement above.
            var scaledFont = CustomControlGraphics.adjustFontScale(usedFont);

            graphics.DrawString(text, scaledFont, brush, bounds, format);
        }

        private bool m_title;
    }
}
