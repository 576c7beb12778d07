using Grasshopper.GUI;
using pelrora.Common;
using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;

namespace pelrora.CustomControls
{
    public class CustomControlToolip
    {
        public CustomControlToolip(string title, string description)
        {
            this.title = title;
            this.description = description;
        }

        /// <summary>
        /// The tooltip's title
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// The tooltip's description
        /// </summary>
        public string description { get; set; }
    }

    internal abstract class CustomControl
    {
        public event EventHandler<GH_CanvasMouseEvent> Clicked;
        public event EventHandler RenderRequested;
        public event EventHandler LayoutRequested;

        /// <summary>
        /// The initial size is also the initial actual bounds, at (0, 0), until the control is
        /// moved or laid out.
        /// </summary>
        protected CustomControl(string name, float widthPx, float heightPx)
        {
            m_size = new RectangleF(0, 0, widthPx, heightPx);
            m_actualBounds = m_size;
            m_name = name;
        }

        // abstract
        internal abstract void render(Graphics graphics);
        protected abstract GH_ObjectResponse controlMouseDown(GH_CanvasMouseEvent e);
        protected abstract bool controlMouseMove(GH_CanvasMouseEvent e);

        /// <summary>
        /// The control's name; set in the constructor
        /// </summary>
        public string name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// The control's initial size; coordinates are relative to the parent; (0, 0) is top left of the parent
        /// </summary>
        public RectangleF size
        {
            get { return m_size; }
        }

        /// <summary>
        /// The control's height
        /// </summary>
        public float height
        {
            get { return size.Height; }
            set
            {
                // Changing height or width resets the origin to (0, 0); the actual bounds are not
                // updated until the next move.
                m_size = new RectangleF(0, 0, size.Width, value);
            }
        }

        /// <summary>
        /// The control's width
        /// </summary>
        public float width
        {
            get { return size.Width; }
            set
            {
                m_size = new RectangleF(0, 0, value, size.Height);
            }
        }

        /// <summary>
        /// The control's actual bounds (ie. billboarded and stacked 
        /// in respect of its parent), relative to the component
        /// </summary>
        public RectangleF actualBounds
        {
            get { return m_actualBounds; }
        }

        /// <summary>
        /// The control's bounds if in the expanded state
        /// </summary>
        public virtual RectangleF extendedBounds
        {
            get { return actualBounds; }
        }

        /// <summary>
        /// The control's parent, or null if root
        /// </summary>
        public CustomControl parent { get; set; }

        /// <summary>
        /// A flag denoting whether the control should ignore its height/width 
        /// and simply fill its parent
        /// </summary>
        public bool fillParent { get; set; }

        /// <summary>
        /// Optional tag that can be used to associate meta with this control
        /// </summary>
        public Object tag { get; set; }

        /// <summary>
        /// Optional tooltip
        /// </summary>
        public CustomControlToolip tooltip { get; set; }

        /// <summary>
        /// Identication number for debugging
        /// </summary>
        internal int id { get; set; }

        /// <summary>
        /// The owner this component is associated with
        /// </summary>
        internal CustomControlsAttributes owner { get; set; }

        /// <summary>
        /// Sets the final bounds directly, for example when a layout has already computed a stacked
        /// or filled position.
        /// </summary>
        internal void setBounds(RectangleF bounds)
        {
            m_actualBounds = bounds;
        }

        /// <summary>
        /// Move the control to a new x/y coordinate; location will be relative to parent
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        internal void move(float x, float y)
        {
            m_actualBounds = size;
            m_actualBounds.X += x;
            m_actualBounds.Y += y;
        }

        protected virtual GH_ObjectResponse controlMouseUp(GH_CanvasMouseEvent e)
        {
            return GH_ObjectResponse.Ignore;
        }

        internal GH_ObjectResponse handleMouseUp(GH_CanvasMouseEvent e)
        {
            return controlMouseUp(e);
        }
        
        /// <summary>
        /// The subclass handles the click first; Clicked fires afterwards for every left click,
        /// whatever response the subclass returned.
        /// </summary>
        internal GH_ObjectResponse handleMouseDown(GH_CanvasMouseEvent e)
        {
            var response = controlMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                Clicked?.Invoke(this, e);
            }

            return response;
        }

        internal bool handleMouseMove(GH_CanvasMouseEvent e)
        {
            return controlMouseMove(e);
        }

        protected void requestRender(object sender, EventArgs e)
        {
            RenderRequested?.Invoke(sender, e);
        }

        protected void requestLayout(object sender, EventArgs e)
        {
            LayoutRequested?.Invoke(sender, e);
        }

        internal virtual bool locationInBounds(PointF canvasLocation)
        {
            return actualBounds.Contains(canvasLocation);
        }

        /// <summary>
        /// Only one control can be active at a time: the previous one is deactivated before this
        /// one takes its place.
        /// </summary>
        internal virtual void activate()
        {
            CustomControlsAttributes.activeControl?.deactivate();
            CustomControlsAttributes.activeControl = this;
            
            // Requires owner and owner.Owner to be set, otherwise this dereference throws.
            CustomControlsAttributes.activeControl.owner.Owner.bringToFront();
        }

        /// <summary>
        /// Only clears the shared slot; overrides do their own cleanup before calling this.
        /// </summary>
        internal virtual void deactivate()
        {
            CustomControlsAttributes.activeControl = null;
        }

        private RectangleF m_size;
        private RectangleF m_actualBounds;
        private string m_name;
    }
}
