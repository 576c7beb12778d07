using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pelrora.CustomControls
{
    /// <summary>
    /// A vertical scrollbar over the values 0 to maxValue - largeStep: the first visible item of a
    /// list of maxValue items that shows largeStep of them. Its thumb can be dragged.
    /// </summary>
    internal class CustomVerticalScrollbarControl : CustomControl
    {
        public CustomVerticalScrollbarControl(string name, float widthPx, float heightPx) : base(name, widthPx, heightPx)
        {
        }

        public int largeStep { get; set; } = 1;

        public int maxValue { get; set; }

        public int value
        {
            get { return m_value; }
            set { m_value = Math.Max(0, Math.Min(value, Math.Max(0, maxValue - largeStep))); }
        }

        private RectangleF thumbBounds
        {
            get
            {
                var bounds = actualBounds;
                if (maxValue <= largeStep) return bounds;
                bounds.Height = actualBounds.Height * largeStep / maxValue;
                bounds.Y = actualBounds.Y + (actualBounds.Height - bounds.Height) * value / (maxValue - largeStep);
                return bounds;
            }
        }

        internal override void render(Graphics graphics)
        {
            graphics.FillRectangle(Brushes.LightGray, actualBounds);
            CustomControlGraphics.drawFilledRectangleWithBorder(graphics, thumbBounds, Brushes.Gray, CustomControlGraphics.BLACK_BORDER_STANDARD, 0);
        }

        protected override GH_ObjectResponse controlMouseDown(GH_CanvasMouseEvent e)
        {
            if (e.Button != MouseButtons.Left || !actualBounds.Contains(e.CanvasLocation)) return GH_ObjectResponse.Ignore;
            var thumb = thumbBounds;
            if (thumb.Contains(e.CanvasLocation))
            {
                m_dragOffset = e.CanvasLocation.Y - thumb.Y;
                return GH_ObjectResponse.Handled;
            }
            // A click beside the thumb moves one page towards the click.
            value += e.CanvasLocation.Y < thumb.Y ? -largeStep : largeStep;
            requestRender(this, EventArgs.Empty);
            return GH_ObjectResponse.Handled;
        }

        protected override bool controlMouseMove(GH_CanvasMouseEvent e)
        {
            if (m_dragOffset == null || maxValue <= largeStep) return false;
            float travel = actualBounds.Height - thumbBounds.Height;
            value = (int)Math.Round((e.CanvasLocation.Y - m_dragOffset.Value - actualBounds.Y) / travel * (maxValue - largeStep));
            requestRender(this, EventArgs.Empty);
            return true;
        }

        protected override GH_ObjectResponse controlMouseUp(GH_CanvasMouseEvent e)
        {
            if (m_dragOffset == null) return GH_ObjectResponse.Ignore;
            m_dragOffset = null;
            return GH_ObjectResponse.Handled;
        }

        private int m_value;
        private float? m_dragOffset;
    }
}
