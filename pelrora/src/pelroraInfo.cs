/*
 * Tells Grasshopper the plug-in's name, icon, description, author and id. Grasshopper keys the
 * plug-in by Id, so the id must not change between builds.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace pelrora
{
    /// <summary>
    /// Describes the plug-in to Grasshopper, which reads it before the plug-in's components.
    /// </summary>
    public class pelroraInfo : GH_AssemblyInfo
    {
        public override string Name => "pelrora";

        public override Bitmap Icon => Properties.Resources.model;

        public override string Description => "Builds a structural analysis model from Grasshopper geometry and exports it as a script for LORVILOR.";

        public override Guid Id => new Guid("7d5c2a41-93e8-4c1b-b0f6-2e8a9d4c6b13");

        public override string AuthorName => "pelrora";

        public override string AuthorContact => string.Empty;

        /// <summary>
        /// Reads the version from the assembly at run time, so it follows the build's version
        /// attribute.
        /// </summary>
        public override string Version => typeof(pelroraInfo).Assembly.GetName().Version.ToString();
    }
}
