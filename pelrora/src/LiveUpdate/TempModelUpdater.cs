/*
 * Declares two small data types for model updates: event arguments carrying a text description of
 * an operation, and settings with flags for merging after linking and for starting a new model.
 */
using System;
using System.Reflection;
using Microsoft.CSharp.RuntimeBinder;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;

using Rhino.FileIO;
using pelrora.Common;
using BHoM.Structural.Properties;
using System.Windows.Forms;
using Rhino.Geometry;
using pelrora.DataModels;
using BIMExport;
using BIMExport.ModellerLink;
using Newtonsoft.Json;
using LUSAS.Structural.Enums;
using BIMExport.ModellerLink.NewParamTypes;
using Rhino;
using LUSAS.Structural.Criteria;
using BIMExport.Geometry;
using Rhino.DocObjects;
using Rhino.Commands;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.DataModels.Criteria;

namespace pelrora.LiveUpdate
{
    public class ModelUpdaterOperationEventArgs : EventArgs
    {
        #region Fields

        public string description { get; set; }

        #endregion
    }
    public class ModelUpdateSettings
    {
        #region Fields

        public bool mergeAfterLink { get; set; }
        /// <summary>
        /// Defaults to false unless a caller sets it; mergeAfterLink has no initializer and also
        /// starts as false.
        /// </summary>
        public bool newModel { get; set; } = false;

        #endregion
    }
}
