using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pelrora.CustomControls
{
    /// <summary>
    /// A horizontal slider between min and max: a click or a drag on its track sets the value, which
    /// it shows beside the knob.
    /// </summary>
    internal class CustomValueSliderControl : CustomControl
    {
        private const float KNOB_WIDTH = 6;

        public event EventHandler ValueChanged;

        public CustomValueSliderControl(string name, float widthPx, float heightPx) : base(name, widthPx, heightPx)
        {
        }

        public double min { get; set; } = 0;

        public double max { get; set; } = 1;

        /// <summary>
        /// Raises ValueChanged on every assignment, as the checkbox does.
        /// </summary>
        public double value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private float knobX => actualBounds.X + (float)((Math.Max(min, Math.Min(max, value)) - min) / (max - min)) * (actualBounds.Width - KNOB_WIDTH);

        internal override void render(Graphics graphics)
        {
            float middle = actualBounds.Y + actualBounds.Height / 2;
            graphics.DrawLine(CustomControlGraphics.BLACK_BORDER_STANDARD, actualBounds.X, middle, actualBounds.Right, middle);
            var knob = new RectangleF(knobX, actualBounds.Y + 2, KNOB_WIDTH, actualBounds.Height - 4);
            CustomControlGraphics.drawFilledRectangleWithBorder(graphics, knob, Brushes.White, CustomControlGraphics.BLACK_BORDER_STANDARD, 0);
            graphics.DrawString(value.ToString("0.00"), CustomControlGraphics.adjustFontScale(GH_FontServer.Standard), Brushes.Black,
                knob.Right + 2 < actualBounds.Right - 24 ? knob.Right + 2 : knob.X - 26, actualBounds.Y);
        }

        private void setFromLocation(PointF location)
        {
            double fraction = (location.X - actualBounds.X - KNOB_WIDTH / 2) / (actualBounds.Width - KNOB_WIDTH);
            value = min + Math.Max(0, Math.Min(1, fraction)) * (max - min);
            requestRender(this, EventArgs.Empty);
        }

        protected override GH_ObjectResponse controlMouseDown(GH_CanvasMouseEvent e)
        {
            if (e.Button != MouseButtons.Left) return GH_ObjectResponse.Ignore;
            m_dragging = true;
            setFromLocation(e.CanvasLocation);
            return GH_ObjectResponse.Capture;
        }

        protected override bool controlMouseMove(GH_CanvasMouseEvent e)
        {
            if (!m_dragging) return false;
            setFromLocation(e.CanvasLocation);
            return true;
        }

        protected override GH_ObjectResponse controlMouseUp(GH_CanvasMouseEvent e)
        {
            if (!m_dragging) return GH_ObjectResponse.Ignore;
            m_dragging = false;
            return GH_ObjectResponse.Release;
        }

        private double m_value;
        private bool m_dragging;
    }
}
