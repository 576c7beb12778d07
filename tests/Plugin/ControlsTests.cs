/*
 * Clicks the components' own canvas controls and checks the new setting in the component's output
 * or its saved chunk. Private control fields are reached by reflection, and clicks are aimed at
 * the centres of their actualBounds. The theory writes one setting into a saved chunk and reads it
 * into a new instance. It then saves again to check that the value survives, choosing the
 * GH_LooseChunk setter and getter by the value's type.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using pelrora.Goos;
using Xunit;
using static Tests.Plugin.Host;

namespace Tests.Plugin
{
    /// <summary>
    /// The components' own controls, clicked on the canvas, and their settings saved and read back.
    /// </summary>
    public class ControlsTests : Host.Test
    {
        /// <summary>
        /// Throws when the field is absent, because GetField then returns null; the names must
        /// match the components' private fields.
        /// </summary>
        private static object field(object owner, string name) => owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        private static RectangleF bounds(object control) => (RectangleF)control.GetType().GetProperty("actualBounds").GetValue(control);

        private static PointF centre(RectangleF r) => new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);

        private static GH_LooseChunk saved(IGH_Component component)
        {
            // A new chunk per call, so each reading reflects only what the component writes now.
            var archive = new GH_LooseChunk(component.Name);
            component.Write(archive);
            return archive;
        }

        [Fact]
        public void ClicksOnCheckboxRadioSliderAndDropdownChangeTheSettingAndSolveAgain()
        {
            newDocument();
            var analysis = place("AnalysisComponent");
            set(analysis, 0, "Static");
            set(analysis, 1, "Dead");
            document.NewSolution(true);
            // A new analysis component does not start as the base analysis.
            Assert.False(((AnalysisGoo)output(analysis).Single()).Value.isBase);
            // Each click comes right after a render, so the control's actualBounds match what is
            // drawn on the canvas.
            Instances.ActiveCanvas.RenderToBitmap().Dispose();
            Instances.ActiveCanvas.Click(centre(bounds(field(analysis, "m_chkBaseAnalysis"))));
            // No NewSolution call follows the click, so the changed output shows the click itself
            // solved the component again.
            Assert.True(((AnalysisGoo)output(analysis).Single()).Value.isBase);

            var section = place("ParametricSectionComponent");
            set(section, 1, 0.1, 0.2);
            Instances.ActiveCanvas.RenderToBitmap().Dispose();
            var list = field(section, "m_typeList");
            Instances.ActiveCanvas.Click(centre(bounds(list)));
            // Rendering again after opening the list gives the dropdown items their bounds.
            Instances.ActiveCanvas.RenderToBitmap().Dispose();
            var items = (RectangleF[])field(list, "m_dropdownItemsBounds");
            // The second item is expected to be CExternalRadius, whose dimensions show as "B, D,
            // t, r".
            Instances.ActiveCanvas.Click(centre(items[1]));
            Assert.Equal("CExternalRadius", saved(section).GetString("SectionType"));
            Assert.Equal("B, D, t, r", section.Message);

            var export = place("ExportComponent");
            Instances.ActiveCanvas.RenderToBitmap().Dispose();
            Instances.ActiveCanvas.Click(centre(bounds(field(export, "m_radioLvb"))));
            // The LVB radio button stores mode 1.
            Assert.Equal(1, saved(export).GetInt32("Stored_Mode"));

            var preview = place("ModelPreviewComponent");
            Instances.ActiveCanvas.RenderToBitmap().Dispose();
            var slider = bounds(field(preview, "m_valueSlider"));
            // One pixel inside the right end puts the slider at its top, which is expected to
            // store a scale of 3.0, compared to one decimal.
            Instances.ActiveCanvas.Click(new PointF(slider.Right - 1, slider.Y + slider.Height / 2));
            Assert.Equal(3.0, saved(preview).GetDouble("Stored_Scale"), 1);
        }

        [Theory]
        [InlineData("AnalysisComponent", "Stored_IsBaseAnalysis", true)]
        [InlineData("SupportComponent", "Stored_FixedConditions", new byte[] { 1, 0, 1, 0, 0, 1 })]
        [InlineData("LineMeshReleasesComponent", "ReleasesEnd", new byte[] { 0, 0, 0, 1, 1, 0 })]
        [InlineData("ModelComponent", "Stored_Units", "kN,mm,kt,s,C")]
        [InlineData("LineMeshComponent", "Stored_MeshType", "ThinBeam")]
        [InlineData("SurfaceMeshComponent", "Stored_MeshShape", "Triangle")]
        [InlineData("ModelPreviewComponent", "Stored_Scale", 2.5)]
        [InlineData("ExportComponent", "Stored_Mode", 1)]
        [InlineData("ParametricSectionComponent", "SectionType", "T")]
        public void SettingsOfTheControlsAreSavedAndReadBack(string componentName, string key, object value)
        {
            newDocument();
            var archive = saved(place(componentName));
            // The value's runtime type picks the setter, e.g. true → SetBoolean, a byte[] →
            // SetByteArray, 2.5 → SetDouble, 1 → SetInt32, anything else → SetString.
            var setter = typeof(GH_LooseChunk).GetMethod("Set" + (value is bool ? "Boolean" : value is byte[] ? "ByteArray" : value is double ? "Double" : value is int ? "Int32" : "String"), new[] { typeof(string), value.GetType() });
            // Writing over the key in a fresh component's chunk keeps every other key at its
            // default.
            setter.Invoke(archive, new[] { key, value });

            var reopened = place(componentName);
            reopened.Read(archive);

            // "SetByteArray" becomes "GetByteArray" and so on, so the reading matches the type
            // written.
            var getter = typeof(GH_LooseChunk).GetMethod(setter.Name.Replace("Set", "Get"), new[] { typeof(string) });
            Assert.Equal(value, getter.Invoke(saved(reopened), new object[] { key }));
        }
    }
}
