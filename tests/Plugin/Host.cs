using System.IO;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Tests.Plugin
{
    /// <summary>
    /// The host's part, as the example does it: the plug-in loaded once through the component
    /// server, and a new document on a canvas for each test.
    /// </summary>
    internal static class Host
    {
        private static GH_ComponentServer s_server;

        internal static GH_ComponentServer server
        {
            get
            {
                if (s_server == null)
                {
                    Instances.ComponentServer.LoadExternalAssembly(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "pelrora.gha"));
                    s_server = Instances.ComponentServer;
                }
                return s_server;
            }
        }

        internal static GH_Document newDocument()
        {
            var document = new GH_Document();
            Instances.ActiveCanvas = new GH_Canvas { Document = document };
            return document;
        }
    }
}
