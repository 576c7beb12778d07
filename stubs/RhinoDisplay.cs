// Stand-in for the host program (Rhino's RhinoCommon): the display pipeline records what it is
// asked to draw, for a test or the example to read; written from the plug-in's calls.
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.Display
{
    public class DisplayMaterial
    {
        public DisplayMaterial() { }
        public DisplayMaterial(Color diffuse, double transparency = 0) { Diffuse = diffuse; Transparency = transparency; }
        public Color Diffuse { get; set; } = Color.White;
        public double Transparency { get; set; }
    }

    public class RhinoViewport
    {
        /// <summary>Pixels per model unit at a point; the stand-in's view shows one pixel per unit.</summary>
        public bool GetWorldToScreenScale(Point3d pointInFrustum, out double pixelsPerUnit) { pixelsPerUnit = PixelsPerUnit; return true; }
        public double PixelsPerUnit { get; set; } = 1.0;
    }

    /// <summary>One draw call: the method's name and its arguments.</summary>
    public class DrawCall
    {
        internal DrawCall(string method, params object[] arguments) { Method = method; Arguments = arguments; }
        public string Method { get; }
        public object[] Arguments { get; }
    }

    public class DisplayPipeline
    {
        public List<DrawCall> DrawCalls { get; } = new List<DrawCall>();
        public bool IsDynamicDisplay { get; set; }
        public RhinoViewport Viewport { get; } = new RhinoViewport();
        public void DrawLine(Line line, Color color) => DrawCalls.Add(new DrawCall(nameof(DrawLine), line, color));
        public void DrawLine(Line line, Color color, int thickness) => DrawCalls.Add(new DrawCall(nameof(DrawLine), line, color, thickness));
        public void DrawCurve(Curve curve, Color color, int thickness) => DrawCalls.Add(new DrawCall(nameof(DrawCurve), curve, color, thickness));
        public void DrawArc(Arc arc, Color color, int thickness) => DrawCalls.Add(new DrawCall(nameof(DrawArc), arc, color, thickness));
        public void DrawArrowHead(Point3d tip, Vector3d direction, Color color, double screenSize, double worldSize) => DrawCalls.Add(new DrawCall(nameof(DrawArrowHead), tip, direction, color, screenSize, worldSize));
        public void DrawBrepWires(Brep brep, Color color) => DrawCalls.Add(new DrawCall(nameof(DrawBrepWires), brep, color));
        public void DrawBrepShaded(Brep brep, DisplayMaterial material) => DrawCalls.Add(new DrawCall(nameof(DrawBrepShaded), brep, material));
        public void Draw2dText(string text, Color color, Point3d worldPosition, bool middleJustified, int height) => DrawCalls.Add(new DrawCall(nameof(Draw2dText), text, color, worldPosition, middleJustified, height));
    }
}
