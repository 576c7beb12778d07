// Stand-in for the host program (Grasshopper): the canvas, which draws the document's objects on a
// System.Drawing surface and passes mouse events to them, and the attributes that lay out and draw
// an object; written from the plug-in's calls.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper.GUI.Canvas
{
    public enum GH_ObjectResponse { Ignore, Capture, Release, Handled }
    public enum GH_CanvasChannel { Groups = 0, Wires = 10, Objects = 20, Overlay = 30 }
    public enum GH_Palette { Normal, Hidden, Locked, Warning, Error, Black, White, Grey, Blue, Pink, Brown, Transparent }

    public class GH_Canvas
    {
        private Kernel.IGH_Attributes m_captured;

        public Kernel.GH_Document Document { get; set; }
        /// <summary>The surface being drawn on, while the canvas draws.</summary>
        public Graphics Graphics { get; private set; }
        public Cursor Cursor { get; set; } = Cursors.Default;
        public int RefreshCount { get; private set; }
        /// <summary>
        /// Refresh here only counts calls and draws nothing. Grasshopper's canvas is a Windows
        /// Forms control whose Refresh repaints it.
        /// </summary>
        public void Refresh() => RefreshCount++;

        /// <summary>Lays out and draws every object of the document, channel by channel.</summary>
        public void Render(Graphics graphics)
        {
            Graphics = graphics;
            try
            {
                var attributes = Document.Objects.Select(o => o.Attributes).OfType<GH_Attributes>().ToList();
                attributes.ForEach(a => a.PerformLayout());
                foreach (GH_CanvasChannel channel in Enum.GetValues(typeof(GH_CanvasChannel)))
                    attributes.ForEach(a => a.renderOn(this, graphics, channel));
            }
            finally { Graphics = null; }
        }

        /// <summary>The document drawn on a new bitmap that holds all its objects, with a margin.</summary>
        public Bitmap RenderToBitmap(int margin = 150)
        {
            using (var probe = new Bitmap(1, 1))
            using (var probeGraphics = Graphics.FromImage(probe))
            {
                Graphics = probeGraphics;
                Document.Objects.Select(o => o.Attributes).ToList().ForEach(a => a.PerformLayout());
                Graphics = null;
            }
            var bounds = Document.Objects.Select(o => o.Attributes.Bounds).Aggregate(RectangleF.Union);
            var bitmap = new Bitmap((int)Math.Ceiling(bounds.Right + margin), (int)Math.Ceiling(bounds.Bottom + margin));
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.FromArgb(212, 208, 200));
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                Render(graphics);
            }
            return bitmap;
        }

        private GH_ObjectResponse dispatch(PointF location, MouseButtons button, Func<GH_Attributes, GH_CanvasMouseEvent, GH_ObjectResponse> respond)
        {
            var e = new GH_CanvasMouseEvent(location, button);
            var targets = m_captured != null ? new[] { m_captured } : Document.Objects.Reverse().Select(o => o.Attributes).ToArray();
            foreach (var attributes in targets.OfType<GH_Attributes>())
            {
                var response = respond(attributes, e);
                if (response == GH_ObjectResponse.Ignore) continue;
                m_captured = response == GH_ObjectResponse.Capture ? attributes : null;
                return response;
            }
            return GH_ObjectResponse.Ignore;
        }

        public GH_ObjectResponse MouseDown(PointF canvasLocation, MouseButtons button = MouseButtons.Left) => dispatch(canvasLocation, button, (a, e) => a.RespondToMouseDown(this, e));
        public GH_ObjectResponse MouseUp(PointF canvasLocation, MouseButtons button = MouseButtons.Left) => dispatch(canvasLocation, button, (a, e) => a.RespondToMouseUp(this, e));
        public GH_ObjectResponse MouseMove(PointF canvasLocation) => dispatch(canvasLocation, MouseButtons.None, (a, e) => a.RespondToMouseMove(this, e));

        /// <summary>A click: the button pressed and let go at one place.</summary>
        public void Click(PointF canvasLocation)
        {
            MouseMove(canvasLocation);
            MouseDown(canvasLocation);
            MouseUp(canvasLocation);
        }
    }

    public class GH_Capsule : IDisposable
    {
        private RectangleF m_box, m_textBox;
        private GH_Palette m_palette;
        private string m_text;
        private Font m_font;
        private int m_radius;

        /// <summary>
        /// The radius and highlight arguments are ignored here, and Render draws a square-cornered
        /// box that also ignores locked and hidden. Grasshopper draws rounded, highlighted capsules
        /// shaded by those states.
        /// </summary>
        public static GH_Capsule CreateTextCapsule(RectangleF box, RectangleF textbox, GH_Palette palette, string text, Font font, int radius, int highlight) =>
            new GH_Capsule { m_box = box, m_textBox = textbox, m_palette = palette, m_text = text, m_font = font, m_radius = radius };

        public void Render(Graphics graphics, bool selected, bool locked, bool hidden)
        {
            bool dark = m_palette == GH_Palette.Black;
            using (var fill = new SolidBrush(dark ? Color.FromArgb(40, 40, 40) : Color.FromArgb(200, 200, 200)))
            using (var edge = new Pen(selected ? Color.Green : Color.Black))
            {
                graphics.FillRectangle(fill, m_box);
                graphics.DrawRectangle(edge, m_box.X, m_box.Y, m_box.Width, m_box.Height);
            }
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                graphics.DrawString(m_text, m_font, dark ? Brushes.White : Brushes.Black, m_textBox, format);
        }

        /// <summary>
        /// Dispose is empty here, unlike Grasshopper's capsule, which frees the drawing resources
        /// it built.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Grasshopper.GUI
{
    public class GH_CanvasMouseEvent : EventArgs
    {
        public GH_CanvasMouseEvent(PointF canvasLocation, MouseButtons button) { CanvasLocation = canvasLocation; Button = button; }
        public PointF CanvasLocation { get; }
        public MouseButtons Button { get; }
    }

    /// <summary>The canvas' tooltip: the fields it shows, and whether it is showing.</summary>
    public static class GH_Tooltip
    {
        public static string Title { get; private set; }
        public static string Text { get; private set; }
        public static string Description { get; private set; }
        public static bool Visible { get; private set; }

        public static void AssignTooltipFields(string title, string text, string description, Image icon, Image diagram)
        {
            Title = title; Text = text; Description = description;
        }

        public static void Show(Control owner) => Visible = true;
        public static void Clear() { Visible = false; Title = Text = Description = null; }
    }
}

namespace Grasshopper.Kernel
{
    /// <summary>Where an object is on the canvas and how it is drawn; a plain box with its name and its parameters' names.</summary>
    public abstract class GH_Attributes : IGH_Attributes
    {
        private bool m_layoutExpired = true;
        protected GH_Attributes(IGH_DocumentObject owner) { DocObject = owner; }
        public IGH_DocumentObject DocObject { get; }
        public RectangleF Bounds { get; set; }
        public PointF Pivot { get; set; }
        public bool Selected { get; set; }

        public void ExpireLayout() => m_layoutExpired = true;
        public void PerformLayout() { Layout(); m_layoutExpired = false; }
        /// <summary>
        /// Every object gets a fixed 120 by 40 box at its pivot, whatever it shows. Grasshopper's
        /// base is the generic GH_Attributes&lt;T&gt;, and Grasshopper sizes an object's box from
        /// its content.
        /// </summary>
        protected virtual void Layout() { Bounds = new RectangleF(Pivot, new SizeF(120, 40)); }

        internal void renderOn(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (m_layoutExpired) PerformLayout();
            Render(canvas, graphics, channel);
        }

        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel != GH_CanvasChannel.Objects) return;
            using (var fill = new SolidBrush(Selected ? Color.FromArgb(200, 230, 200) : Color.FromArgb(235, 235, 235)))
                graphics.FillRectangle(fill, Bounds);
            graphics.DrawRectangle(Pens.Black, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
            graphics.DrawString(DocObject.NickName ?? DocObject.Name ?? "", GH_FontServer.StandardBold, Brushes.Black, Bounds.X + 4, Bounds.Y + 4);
        }

        public virtual GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
    }

    public class GH_ComponentAttributes : GH_Attributes
    {
        public GH_ComponentAttributes(IGH_Component owner) : base(owner) { Owner = owner; }
        public IGH_Component Owner { get; }

        /// <summary>A box tall enough for the larger of its input and output lists.</summary>
        protected override void Layout()
        {
            int rows = Math.Max(1, Math.Max(Owner.Params.Input.Count, Owner.Params.Output.Count));
            // The width stays 160 and rows stay 16 units high, whatever the names are.
            // Grasshopper's component layout measures the parameter names and the component's icon
            // or name.
            Bounds = new RectangleF(Pivot, new SizeF(160, 24 + rows * 16));
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);
            if (channel != GH_CanvasChannel.Objects) return;
            for (int i = 0; i < Owner.Params.Input.Count; i++)
                graphics.DrawString(Owner.Params.Input[i].NickName, GH_FontServer.Standard, Brushes.Black, Bounds.X + 4, Bounds.Y + 22 + i * 16);
            for (int i = 0; i < Owner.Params.Output.Count; i++)
                graphics.DrawString(Owner.Params.Output[i].NickName, GH_FontServer.Standard, Brushes.Black, Bounds.X + Bounds.Width / 2 + 4, Bounds.Y + 22 + i * 16);
        }
    }

    public class GH_FloatingParamAttributes : GH_Attributes
    {
        public GH_FloatingParamAttributes(IGH_Param owner) : base(owner) { Owner = owner; }
        public IGH_Param Owner { get; }
    }
}
