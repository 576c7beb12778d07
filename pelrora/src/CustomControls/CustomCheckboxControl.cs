/*
 * Draws a 14 by 14 box that toggles a boolean on left click and reports every assignment through
 * ValueChanged. The value setter and the click handler both go through setValue, so the event
 * fires even when the value does not change. A click also asks the host to redraw through
 * requestRender.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using pelrora.Common;
using pelrora.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pelrora.CustomControls
{
    internal class CustomCheckboxControl : CustomControl
    {
        public event EventHandler ValueChanged;

        public CustomCheckboxControl(string name) : base(name, 14, 14)
        {
        }

        public bool value
        {
            get
            {
                return m_value;
            }
            set
            {
                setValue(value);
            }
        }

        internal override void render(Graphics graphics)
        {
            var bounds = actualBounds;

            var blackBorderPen = new Pen(Brushes.Black, 1);

            CustomControlGraphics.drawFilledRectangleWithBorder(graphics, bounds, Brushes.White, blackBorderPen, 0.8f);

            if (value)
            {
                // Shrinking one pixel on each side keeps the check mark inside the border, so a 14
                // by 14 box draws a 12 by 12 image.
                bounds.Inflate(-1, -1);
                graphics.DrawImage(Resources.check_mark_2, bounds);
            }
        }

        protected override GH_ObjectResponse controlMouseDown(GH_CanvasMouseEvent e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Toggles from the stored field. The base handleMouseDown raises Clicked after
                // this handler returns, for the same left click.
                setValue(!m_value);

                requestRender(this, EventArgs.Empty);

                return GH_ObjectResponse.Handled;
            }

            return GH_ObjectResponse.Ignore;
        }

        protected override bool controlMouseMove(GH_CanvasMouseEvent e)
        {
            return false;
        }

        private void setValue(bool value)
        {
            m_value = value;

            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool m_value;
    }
}
