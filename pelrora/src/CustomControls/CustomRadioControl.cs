/*
 * Draws a 14 by 14 radio button and raises ValueChanged with the new state on every assignment. A
 * left click only ever turns the button on. Clicking an already selected button reports the click
 * as handled and changes nothing, so switching it off goes through the value setter.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pelrora.CustomControls
{
    /// <summary>
    /// Carries the state after the change to ValueChanged handlers.
    /// </summary>
    public class CustomRadioValueChangedEventArgs : EventArgs
    {
        public CustomRadioValueChangedEventArgs(bool value)
        {
            this.value = value;
        }

        public bool value { get; private set; }
    }

    internal class CustomRadioControl : CustomControl
    {
        public event EventHandler<CustomRadioValueChangedEventArgs> ValueChanged;

        public CustomRadioControl(string name) : base(name, 14, 14)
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

            graphics.DrawEllipse(blackBorderPen, bounds.X, bounds.Y, bounds.Width, bounds.Height);

            // The 14-pixel box gives a 13-pixel white fill inside the outline. When selected, a
            // further 2 pixels per side gives a 9-pixel black dot.
            bounds.Inflate(-0.5f, -0.5f);

            var fillBrush = new SolidBrush(Color.White);

            graphics.FillEllipse(fillBrush, bounds);

            if (value)
            {
                bounds.Inflate(-2f, -2f);

                var blackBrush = new SolidBrush(Color.Black);

                graphics.FillEllipse(blackBrush, bounds);
            }
        }

        protected override GH_ObjectResponse controlMouseDown(GH_CanvasMouseEvent e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!value)
                {
                    // Raises ValueChanged before the redraw request; the base handleMouseDown
                    // raises Clicked after this handler returns.
                    setValue(true);

                    requestRender(this, EventArgs.Empty);
                }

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
            // Assigning the same value again still raises the event.
            m_value = value;

            ValueChanged?.Invoke(this, new CustomRadioValueChangedEventArgs(value = m_value));
        }

        private bool m_value;
    }
}
