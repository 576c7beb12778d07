/*
 * Draws a fixed-size button as a Grasshopper text capsule in the black palette. It reports mouse
 * presses on it as handled and ignores mouse moves. The name and pixel size go to the
 * CustomControl base, which also supplies actualBounds for drawing.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using System.Drawing;

namespace pelrora.CustomControls
{
    class CustomButtonControl : CustomControl
    {
        public string text { get; set; } = string.Empty;

        public Font font { get; set; } = new Font(FontFamily.GenericSansSerif, 8.75f, FontStyle.Bold);


        public CustomButtonControl(string name, int widthPx, int heightPx) : base(name, widthPx, heightPx)
        {
        }

        internal override void render(Graphics graphics)
        {
            var rect = this.actualBounds;
            var capsuleRec = actualBounds;
            // RectangleF.Inflate(-1.5, 1.5) makes the text box 3 px narrower and 3 px taller than
            // the capsule box, 1.5 px on each side.
            capsuleRec.Inflate(-1.5f, 1.5f);
            // The trailing arguments are the capsule's corner radius of 2 and a highlight of 0.
            var capsule = GH_Capsule.CreateTextCapsule(rect, capsuleRec, GH_Palette.Black, text, CustomControlGraphics.adjustFontScale(font), 2, 0);

            // The three false flags draw the capsule as not selected, not locked and not hidden.
            capsule.Render(graphics, false, false, false);
            // A new capsule is built on every render, so it is disposed straight after drawing.
            capsule.Dispose();
        }

        protected override GH_ObjectResponse controlMouseDown(GH_CanvasMouseEvent e)
        {
            // Every press on the button is reported as handled, and no other action is taken here.
            return GH_ObjectResponse.Handled;
        }

        protected override bool controlMouseMove(GH_CanvasMouseEvent e)
        {
            return false;
        }
    }
}
