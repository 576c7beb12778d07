/*
 * Shows a small WPF progress window on an STA thread of its own, running its own dispatcher loop,
 * so the window keeps repainting while the calling thread is busy. showThreaded closes any earlier
 * window, then builds the content on the new thread: a message block, an optional indeterminate
 * bar and an optional Cancel button. It blocks the caller until the window is shown. The window
 * and its message block live in static fields shared by every call, and setMessage and close reach
 * the window through them on its dispatcher. Closing the window shuts that dispatcher down, which
 * ends the thread.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using BIMExport.Common;

namespace BIMExport.UI
{
    /// <summary>
    /// A WPF progress window on a thread of its own, so that it stays responsive while the export
    /// works on the caller's thread. One window at a time.
    /// </summary>
    public static class OperationProgressWindow
    {
        /// <summary>
        /// Null while no window is open; setMessage and close test this field, not s_message.
        /// </summary>
        private static Window s_window;
        private static TextBlock s_message;

        /// <summary>
        /// Handlers run on the window's thread, not on the thread that called showThreaded.
        /// </summary>
        public static event RoutedEventHandler CancelClicked;

        public static void showThreaded(ExternalApplicationWindow owner, bool showMessage, bool showProgressBar, bool showCancelButton)
        {
            // The earlier window must be gone before the new thread overwrites the shared fields.
            close();
            // Set once the window is shown, so a setMessage or close made right after this method
            // returns finds s_window assigned.
            var shown = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                var panel = new StackPanel { Margin = new Thickness(12) };
                // Always added, even when hidden, so setMessage always has a block to write to;
                // Collapsed takes no space.
                s_message = new TextBlock { Visibility = showMessage ? Visibility.Visible : Visibility.Collapsed, Margin = new Thickness(0, 0, 0, 8) };
                panel.Children.Add(s_message);
                if (showProgressBar) panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 16, Width = 300 });
                if (showCancelButton)
                {
                    var cancel = new Button { Content = "Cancel", HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0), Padding = new Thickness(12, 2, 12, 2) };
                    cancel.Click += (s, e) => CancelClicked?.Invoke(s, e);
                    panel.Children.Add(cancel);
                }
                s_window = new Window { Title = "Progress", Content = panel, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize, WindowStyle = WindowStyle.ToolWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                // The owner is tied through its native handle, which works across threads;
                // CenterOwner then centres on it.
                if (owner != null) new WindowInteropHelper(s_window).Owner = owner.Handle;
                // The dispatcher here is this thread's, so closing ends Dispatcher.Run below and
                // lets the thread finish.
                s_window.Closed += (s, e) => Dispatcher.CurrentDispatcher.InvokeShutdown();
                s_window.Show();
                shown.Set();
                Dispatcher.Run();
            });
            // WPF windows need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive if the window is never closed.
            thread.IsBackground = true;
            thread.Start();
            shown.WaitOne();
        }

        public static void setMessage(object sender, CurrentOperationChangedEventArgs args)
        {
            setMessage(sender, args.currentOperation);
        }

        public static void setMessage(object sender, string message)
        {
            // Invoke waits until the text is set; with no window the call does nothing.
            s_window?.Dispatcher.Invoke(() => s_message.Text = message);
        }

        public static void close()
        {
            // The field is cleared before closing, so calls made from now on see no window; Close
            // itself runs synchronously on the window's thread.
            Window window = s_window;
            s_window = null;
            window?.Dispatcher.Invoke(window.Close);
        }
    }
}
