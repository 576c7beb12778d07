using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using pelrora.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace pelrora.CustomControls
{
    /// <summary>
    /// Lays custom controls out in rows of weighted columns below the component's box.
    /// </summary>
    internal class TableLayoutControl : IDisposable
    {
        private const float PADDING = 4;

        private class Row
        {
            public double[] weights;
            public CustomControl[] controls;
            public TableLayoutJustify[] justify;
        }

        private readonly CustomControlsAttributes m_owner;
        private readonly List<Row> m_rows = new List<Row>();

        internal TableLayoutControl(CustomControlsAttributes owner)
        {
            m_owner = owner;
        }

        internal IEnumerable<CustomControl> controls => m_rows.SelectMany(r => r.controls).Where(c => c != null);

        /// <summary>
        /// Adds a row of the given number of columns; the weights set their widths (equal without
        /// weights).
        /// </summary>
        public void addRow(int cols = 1, params double[] weights)
        {
            m_rows.Add(new Row
            {
                weights = weights.Length == cols ? weights : Enumerable.Repeat(1.0, cols).ToArray(),
                controls = new CustomControl[cols],
                justify = new TableLayoutJustify[cols]
            });
        }

        public void addControl(int row, int col, CustomControl control, TableLayoutJustify justify = TableLayoutJustify.Center)
        {
            m_rows[row].controls[col] = control;
            m_rows[row].justify[col] = justify;
            control.owner = m_owner;
            control.RenderRequested += m_owner.handleRenderRequest;
            control.LayoutRequested += m_owner.handleLayoutRequest;
        }

        /// <summary>
        /// Places the controls from the top of the area down; returns the height they take.
        /// </summary>
        internal float layout(float x, float y, float width)
        {
            float top = y + PADDING;
            foreach (var row in m_rows)
            {
                float rowHeight = row.controls.Where(c => c != null).Select(c => c.height).DefaultIfEmpty(0).Max();
                float cellX = x + PADDING;
                double weightSum = row.weights.Sum();
                for (int col = 0; col < row.controls.Length; col++)
                {
                    float cellWidth = (float)((width - 2 * PADDING) * row.weights[col] / weightSum);
                    var control = row.controls[col];
                    if (control != null)
                    {
                        float controlY = top + (rowHeight - control.height) / 2;
                        if (control.fillParent)
                        {
                            control.setBounds(new RectangleF(cellX, controlY, cellWidth, control.height));
                        }
                        else
                        {
                            float offset = row.justify[col] == TableLayoutJustify.Left ? 0
                                : row.justify[col] == TableLayoutJustify.Right ? cellWidth - control.width
                                : (cellWidth - control.width) / 2;
                            control.move(cellX + offset, controlY);
                        }
                    }
                    cellX += cellWidth;
                }
                top += rowHeight + PADDING;
            }
            return top - y;
        }

        public void Dispose()
        {
            foreach (var control in controls)
            {
                if (CustomControlsAttributes.activeControl == control) control.deactivate();
                control.RenderRequested -= m_owner.handleRenderRequest;
                control.LayoutRequested -= m_owner.handleLayoutRequest;
            }
            m_rows.Clear();
        }
    }

    /// <summary>
    /// Component attributes with a table of custom controls under the component's box. Mouse
    /// events and tooltips go to the control under the mouse, or first to the active control (an
    /// open dropdown list).
    /// </summary>
    internal class CustomControlsAttributes : GH_ComponentAttributes
    {
        /// <summary>
        /// The control that has the focus, such as an open dropdown list; null if none.
        /// </summary>
        internal static CustomControl activeControl { get; set; }

        private static CustomControl s_tooltipOverride;

        public CustomControlsAttributes(IGH_Component owner) : base(owner)
        {
            layoutControl = new TableLayoutControl(this);
        }

        internal TableLayoutControl layoutControl { get; }

        /// <summary>
        /// A control that shows a tooltip of its own; the attributes leave the tooltip to it.
        /// </summary>
        internal static void beginOverrideTooltip(CustomControl control)
        {
            s_tooltipOverride = control;
        }

        internal static void endOverrideTooltip()
        {
            s_tooltipOverride = null;
        }

        internal void handleRenderRequest(object sender, EventArgs e)
        {
            Owner.forceRender();
        }

        internal void handleLayoutRequest(object sender, EventArgs e)
        {
            ExpireLayout();
        }

        protected override void Layout()
        {
            base.Layout();
            var box = Bounds;
            box.Height += layoutControl.layout(box.X, box.Bottom, box.Width);
            Bounds = box;
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);
            if (channel == GH_CanvasChannel.Objects)
            {
                foreach (var control in layoutControl.controls.Where(c => c != activeControl))
                {
                    control.render(graphics);
                }
            }
            // The active control is drawn last, over everything, so an open list is not hidden.
            else if (channel == GH_CanvasChannel.Overlay && activeControl != null && activeControl.owner == this)
            {
                activeControl.render(graphics);
            }
        }

        private CustomControl controlAt(PointF location)
        {
            if (activeControl != null && activeControl.owner == this) return activeControl;
            return layoutControl.controls.FirstOrDefault(c => c.locationInBounds(location));
        }

        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            var control = controlAt(e.CanvasLocation);
            var response = control?.handleMouseDown(e) ?? GH_ObjectResponse.Ignore;
            return response == GH_ObjectResponse.Ignore ? base.RespondToMouseDown(sender, e) : response;
        }

        public override GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            var control = controlAt(e.CanvasLocation);
            var response = control?.handleMouseUp(e) ?? GH_ObjectResponse.Ignore;
            return response == GH_ObjectResponse.Ignore ? base.RespondToMouseUp(sender, e) : response;
        }

        public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            var control = controlAt(e.CanvasLocation);
            if (control == null) return base.RespondToMouseMove(sender, e);
            if (s_tooltipOverride == null && control.tooltip != null && control.locationInBounds(e.CanvasLocation))
            {
                GH_Tooltip.AssignTooltipFields(control.tooltip.title, control.tooltip.description, null, null, null);
            }
            return control.handleMouseMove(e) ? GH_ObjectResponse.Handled : base.RespondToMouseMove(sender, e);
        }
    }
}
