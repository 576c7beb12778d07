using System;
using System.Drawing;
using System.Windows.Forms;

namespace BIMExport.UI
{
    /// <summary>
    /// The window of the host application, given by its handle, as the owner of the export's
    /// dialogs.
    /// </summary>
    public class ExternalApplicationWindow : IWin32Window
    {
        private readonly IntPtr m_handle;

        public ExternalApplicationWindow(IntPtr handle)
        {
            m_handle = handle;
        }

        public IntPtr Handle => m_handle;

        /// <summary>
        /// Places the form in the middle of the host window, or of the screen when the host window
        /// is not known.
        /// </summary>
        public void centerWinform(Form form)
        {
            Rectangle bounds = Control.FromHandle(m_handle)?.Bounds ?? Screen.PrimaryScreen.WorkingArea;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(bounds.X + (bounds.Width - form.Width) / 2, bounds.Y + (bounds.Height - form.Height) / 2);
        }

        public void setFormToShowOnTop(Form form)
        {
            form.TopMost = true;
        }
    }
}
