/*
 * Grasshopper component that builds a LANRITORSupport from a name, translational and rotational
 * spring vectors, and six canvas checkboxes that mark degrees of freedom as fixed. For each degree
 * of freedom, in the order Tx, Ty, Tz, Rx, Ry, Rz, a positive spring gives Spring; otherwise a
 * ticked checkbox gives Fixed, and anything else gives Free. Checkbox states live in the controls
 * created by CreateAttributes. Write stores them as bytes, Read restores them, and toggling a
 * checkbox forces a new solution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIMExport.Common.Enums;
using BIMExport.LANRITORModelObjects;
using Grasshopper;
using Grasshopper.Kernel;
using pelrora.Common;
using pelrora.CustomControls;
using pelrora.Goos;
using Rhino.Geometry;

namespace pelrora.Components;

public class SupportComponent : GH_Component
{
    public static readonly string COMPONENT_LONG_NAME = "Support";

    /// <summary>
    /// Key under which Write and Read exchange the checkbox states.
    /// </summary>
    private readonly string STORED_CONDITIONS = "Stored_FixedConditions";

    /// <summary>
    /// Filled by CreateAttributes in the Tx to Rz order that SolveInstance and the serialization
    /// both rely on.
    /// </summary>
    private CustomCheckboxControl[] m_checkboxes = new CustomCheckboxControl[6];

    private new CustomControlsAttributes attributes => m_attributes as CustomControlsAttributes;

    public override GH_Exposure Exposure => GH_Exposure.primary;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.support;

    public override Guid ComponentGuid => new("ff263e5c-a5e5-4a34-9ce6-b7bd68bfdac2");

    public SupportComponent()
        : base(COMPONENT_LONG_NAME, "Supp", "Define a support.", "LORVILOR", "2.Attributes")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter("Name", "Name", "Support name.");
        // A default of zero means no spring, so an unconnected input leaves that freedom to the
        // checkboxes.
        pManager.AddVectorParameter("Trans. springs", "TrSpr", "Translational springs (uX,uY,uZ). Any positive value will override any fixed conditions set for a given degree of freedom.", GH_ParamAccess.item, new Vector3d(0, 0, 0));
        pManager.AddVectorParameter("Rot. springs", "RotSpr", "Rotational springs (thX,thY,thZ). Any positive value will override any fixed conditions set for a given degree of freedom.", GH_ParamAccess.item, new Vector3d(0, 0, 0));
        pManager[0].Optional = true;
        pManager[1].Optional = true;
        pManager[2].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddParameter(new Parameters.SupportParameter(), "Support", "Sup", "Defines a LORVILOR support.");
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // These defaults persist when an input yields nothing, so an empty name and zero springs
        // are used.
        string name = "";
        Vector3d springsTranslation = new();
        Vector3d springsRotation = new();
        DA.GetData(0, ref name);
        DA.GetData(1, ref springsTranslation);
        DA.GetData(2, ref springsRotation);
        // Index order matches the checkboxes: translations at 0 to 2, rotations at 3 to 5.
        double[] springValues =
        {
            springsTranslation.X, springsTranslation.Y, springsTranslation.Z,
            springsRotation.X, springsRotation.Y, springsRotation.Z
        };
        bool[] fixedConditions = getCheckboxValues();
        // The error is reported but the solve continues; a negative value is not above zero, so it
        // falls through to the checkbox test and is still passed to LANRITORSupport.
        if (springValues.Any(v => v < 0))
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Negative spring values are not allowed.");
        }

        var states = new SupportState[6];
        // For example, TrSpr (0, 5, 0) with Tx and Ty ticked gives Tx Fixed, Ty Spring and Tz
        // Free.
        for (var i = 0; i < 6; i++)
        {
            if (springValues[i] > 0)
            {
                states[i] = SupportState.Spring;
            }
            else if (fixedConditions[i])
            {
                states[i] = SupportState.Fixed;
            }
            else
            {
                states[i] = SupportState.Free;
            }
        }

        LANRITORSupport support = new(states, springValues, name);
        DA.SetData(0, new SupportGoo(support));
    }

    public override void AddedToDocument(GH_Document document)
    {
        if (Instances.ActiveCanvas != null)
        {
            // The scale factor is set only when a canvas is active, and before the base
            // registration.
            CustomControlGraphics.initScaleFactor(Instances.ActiveCanvas);
        }

        base.AddedToDocument(document);
    }

    public override void RemovedFromDocument(GH_Document document)
    {
        // Releases the custom control layout built in CreateAttributes.
        attributes.layoutControl.Dispose();
        base.RemovedFromDocument(document);
    }

    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
        // Each checkbox becomes 1 or 0; for example, only Tz ticked gives bytes 0,0,1,0,0,0.
        var fixedConditions = getCheckboxValues()
            .Select(c => Convert.ToByte(c ? 1 : 0))
            .ToArray();
        writer.SetByteArray(STORED_CONDITIONS, fixedConditions);
        return base.Write(writer);
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
        // Any failure while reading or applying the array, including a file saved without the key,
        // leaves the checkboxes as they are and still lets base.Read run.
        try
        {
            byte[] fixedConditions = reader.GetByteArray(STORED_CONDITIONS);
            updateControls(fixedConditions);
        }
        catch
        {
            // no fixed conds were saved
        }

        return base.Read(reader);
    }

    private void updateControls(byte[] fixedConditions)
    {
        // Indexes m_checkboxes by the stored array length, so it needs CreateAttributes to have
        // filled the controls; any non-zero byte counts as ticked.
        for (var i = 0; i < fixedConditions.Length; i++)
        {
            m_checkboxes[i].value = fixedConditions[i] != 0;
        }
    }

    public override void CreateAttributes()
    {
        m_attributes = new CustomControlsAttributes(this);
        //---- Conditions menu ----//
        attributes.layoutControl.addRow(1);
        // Row 0 holds the title, row 1 the six labels and row 2 the checkboxes, so label i sits
        // above checkbox i; each addRow argument equals the number of cells filled in that row.
        var titleConditions = CustomLabelControl.getStandardTitleLabel("lblConditions", "Conditions");
        titleConditions.tooltip = new("Conditions menu", "Settings for the support conditions.");
        attributes.layoutControl.addControl(0, 0, titleConditions, TableLayoutJustify.Center);
        attributes.layoutControl.addRow(6);

        List<string> dofLabels = new() { "Tx", "Ty", "Tz", "Rx", "Ry", "Rz" };

        for (var i = 0; i < dofLabels.Count; i++)
        {
            var label = new CustomLabelControl($"lbl{dofLabels[i]}", 24, 20, dofLabels[i])
            {
                horizontalAlign = System.Drawing.StringAlignment.Center,
                tooltip = new($"{dofLabels[i]} checkbox", $"Fix {dofLabels[i]} for the support.")
            };
            attributes.layoutControl.addControl(1, i, label, TableLayoutJustify.Center);
        }

        attributes.layoutControl.addRow(6);
        for (var i = 0; i < 6; i++)
        {
            var checkbox = new CustomCheckboxControl($"chk{dofLabels[i]}")
            {
                tooltip = new($"{dofLabels[i]} checkbox", $"Fix {dofLabels[i]} for the support.")
            };
            // Every toggle hands the component to Extensions.forceSolution, so the output is
            // recomputed from the new conditions.
            checkbox.ValueChanged += supportConditionsValueChanged;
            attributes.layoutControl.addControl(2, i, checkbox, TableLayoutJustify.Center);
            m_checkboxes[i] = checkbox;
        }
    }

    private void supportConditionsValueChanged(object sender, EventArgs e)
    {
        Extensions.forceSolution(this);
    }

    private bool[] getCheckboxValues()
    {
        // Always returns six values, read in the same order the checkboxes were stored.
        var conditions = new bool[6];
        for (var i = 0; i < m_checkboxes.Length; i++)
        {
            conditions[i] = m_checkboxes[i].value;
        }

        return conditions;
    }
}
