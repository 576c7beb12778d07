/*
 * Grasshopper component that outputs a reference to an existing model attribute, given by name and
 * type plus an optional LANRITOR assignment script, wrapped in a ReferredAttributeGoo. It also
 * adds a canvas button. On click, the button opens a progress window, queries the running modeller
 * instances and polls until exactly one has initialized, then shows ReferAttributeHelper for that
 * instance's modeller. The click path shares the m_connectionCancelled flag with the progress
 * window's cancel handler, and each return from it closes the progress window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BIMExport.ModellerLink;
using BIMExport.UI;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using pelrora.Common;
using pelrora.CustomControls;
using pelrora.Goos;
using pelrora.UI;

namespace pelrora.Components;

public class ReferAttributeComponent : GH_Component
{

    public static readonly string COMPONENT_LONG_NAME = "Refer attribute";

    /// <summary>
    /// Set by progressWindowCancelled and read once per polling pass in helperClicked, which resets
    /// it to false when it returns because of it.
    /// </summary>
    private bool m_connectionCancelled;

    public static readonly string HELPER_BUTTON_TITLE = "Show LORVILOR attributes";

    /// <summary>
    /// Typed view of the base m_attributes; it is null until CreateAttributes assigns a
    /// CustomControlsAttributes.
    /// </summary>
    private new CustomControlsAttributes attributes => m_attributes as CustomControlsAttributes;

    public override GH_Exposure Exposure => GH_Exposure.primary;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.refer_attribute;

    public override Guid ComponentGuid => new("0be06114-a851-45e8-9939-de2164f14bab");

    protected override string HelpDescription
    {
        get
        {
            return base.HelpDescription + "\r\nThis is an advanced component and should be used with caution. Guidelines and examples can be found in the <a href=\"https://vendor.example/user_area/documentation/grasshopper/plugin_for_Grasshopper.pdf\" target=\"_blank\">manual</a> and in the <a href=\"https://vendor.example/products/external_plugins/scripts/index.html\" target=\"_blank\">examples page</a>.";
        }
    }

    public ReferAttributeComponent()
        : base(COMPONENT_LONG_NAME, "RefAttr", "Refers to an attribute in the LORVILOR model. The attribute must be created in the model interactively or using prepended script before being referrable.", "LORVILOR", "5.Advanced")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter("Name", "Name", "Attribute name in LORVILOR.");
        pManager.AddTextParameter("Type", "Type", "Attribute type as recognised internally by LORVILOR (e.g. \"support\", \"geometric\", \"loading\", \"material\", \"mesh\", \"design\" etc). For further clarification please see the LORVILOR Grasshopper manual.");
        pManager.AddTextParameter("AssignLANRITOR", "AsgLANRITOR", "Optional LANRITOR script for the assignment of this attribute." + "This script can be found in LORVILOR in the Text Output(LANRITOR Commands) window upon assigning the attribute. For further clarification please see the LORVILOR Grasshopper manual.");
        // Only the script input is optional; SolveInstance returns without output when Name or
        // Type yields no data.
        pManager[2].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddParameter(new Parameters.CustomAttributeParameter(), "Custom attribute", "CtmAttr", "An attribute existing in the model referred by name and type.");
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        string name = null;
        string type = null;
        string AssignLANRITOR = null;
        // A failed fetch on either required input returns before any validation, whereas an empty
        // string passes the fetch and is reported below.
        if (!DA.GetData(0, ref name))
        {
            return;
        }

        if (!DA.GetData(1, ref type))
        {
            return;
        }

        // The return value is ignored, so a missing script leaves AssignLANRITOR null.
        DA.GetData(2, ref AssignLANRITOR);
        var errorFound = false;
        // Both checks run before deciding, so an empty name and an empty type each add their own
        // error in one solve.
        if (string.IsNullOrEmpty(name))
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Name cannot be empty.");
            errorFound = true;
        }

        if (string.IsNullOrEmpty(type))
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Type cannot be empty.");
            errorFound = true;
        }

        if (!errorFound)
        {
            // Output is set only when both name and type are non-empty; the optional LANRITOR script
            // may stay null.
            DA.SetData(0, new ReferredAttributeGoo(new(name, type, AssignLANRITOR)));
        }
    }

    public override void CreateAttributes()
    {
        m_attributes = new CustomControlsAttributes(this);
        attributes.layoutControl.addRow(1);
        var helperButton = new CustomButtonControl("btnHelper", 60, 22)
        {
            text = HELPER_BUTTON_TITLE,
            fillParent = true,
            tooltip = new CustomControlToolip($"{HELPER_BUTTON_TITLE} button", "Shows a dialog with all attributes in an open LORVILOR model. Requires a running instance of LORVILOR.")
        };
        attributes.layoutControl.addControl(0, 0, helperButton, TableLayoutJustify.Center);
        helperButton.Clicked += helperClicked;
    }

    private void helperClicked(object sender, GH_CanvasMouseEvent e)
    {
        // The window is shown before any connection work, so its cancel button can reach
        // progressWindowCancelled while the polling below runs.
        OperationProgressWindow.showThreaded(new ExternalApplicationWindow(Instances.DocumentEditor.Handle), true, true, true);
        // The handler is removed before it is added, so repeated clicks leave one subscription.
        OperationProgressWindow.CancelClicked -= progressWindowCancelled;
        OperationProgressWindow.CancelClicked += progressWindowCancelled;
        const string message = "Connecting to LORVILOR";
        OperationProgressWindow.setMessage(this, message);
        // With no instance found, the method returns before any query or waiting.
        if (!ModellerInstanceManager.existsLusasInstance())
        {
            showErrorMessageBox("No LORVILOR instance found.");
            OperationProgressWindow.close();
            return;
        }

        // ms accumulates the wall-clock time of every polling pass, including the 100 ms pause,
        // and the loop ends with a timeout once it passes 40000.
        double ms = 0;
        List<ModellerInstance> modellerInstances = new();
        // Each pass re-queries all running instances and repeats while the single instance found
        // has not initialized. If each query takes 300 ms, one pass adds about 400 ms, so roughly
        // 100 passes fit before the 40000 ms limit.
        do
        {
            DateTime start = DateTime.Now;
            Task<List<ModellerInstance>> masterTask = waitMaster();
            // Blocks for at most 30000 ms per query; a query still running after that ends the
            // whole operation rather than retrying.
            Task.WaitAny(Task.Delay(TimeSpan.FromMilliseconds(30000)), masterTask);
            if (!masterTask.IsCompleted)
            {
                showErrorMessageBox("Timeout: could not connect to Modeller via COM. Please make sure LORVILOR is running and try again.");
                OperationProgressWindow.close();
                return;
            }

            modellerInstances = masterTask.Result;

            // Zero or several instances end the operation with a message, so the loop only
            // continues with exactly one.
            if (modellerInstances == null || modellerInstances.Count == 0)
            {
                showErrorMessageBox("No running instance of LORVILOR found.");
                OperationProgressWindow.close();
                return;
            }

            if (modellerInstances.Count > 1)
            {
                showErrorMessageBox("Multiple LORVILOR instances are running. Ensure that only the one you want to be query is running and try again.");
                OperationProgressWindow.close();
                return;
            }

            // The flag is checked once per pass after the query completes, so a cancel pressed
            // during the wait is acted on when that query returns.
            if (m_connectionCancelled)
            {
                m_connectionCancelled = false;
                OperationProgressWindow.close();
                return;
            }

            Thread.Sleep(100);
            ms += DateTime.Now.Subtract(start).TotalMilliseconds;
            if (ms > 40000)
            {
                showErrorMessageBox("Timeout: running instance of LORVILOR is busy. Please close all open dialogs and try again.");
                OperationProgressWindow.close();
                return;
            }
        }
        while (modellerInstances.Count == 1 && (!(modellerInstances.First() is ModellerInstance { hasInitialized: true })));

        // Reached only when the single instance reports hasInitialized true.
        ReferAttributeHelper.show(modellerInstances.First().modeller);

        OperationProgressWindow.close();
    }

    private void showErrorMessageBox(string message)
    {
        MessageBox.Show(message, HELPER_BUTTON_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
    }

    /// <summary>
    /// Runs getAllRunningModellerInstances on a separate task; ConfigureAwait(false) keeps the
    /// continuation off the captured context while helperClicked blocks on the returned task.
    /// </summary>
    internal static async Task<List<ModellerInstance>> waitMaster()
    {
        return await Task<List<ModellerInstance>>
            .Factory
            .StartNew(modellerInstances => ModellerInstanceManager.getAllRunningModellerInstances(), null)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Only updates the message and raises the flag; helperClicked closes the window when it next
    /// reads the flag.
    /// </summary>
    private void progressWindowCancelled(object sender, RoutedEventArgs e)
    {
        OperationProgressWindow.setMessage(this, "Cancelling");
        m_connectionCancelled = true;
    }
}
