/*
 * Builds a model and feeds it into a model preview component that is configured through stored
 * settings. It then solves the document and records what the preview draws, so the test can
 * compare the draw calls made for two loadcases.
 */
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Xunit;
using static Tests.Plugin.Host;

namespace Tests.Plugin
{
    public class PreviewTests : Host.Test
    {
        private static Rhino.Display.DisplayPipeline previewOf(string loadcase)
        {
            var model = ModelJobTests.buildModel();
            // Single throws unless exactly one component is named Analysis. Its input 1 gets both
            // names, Dead and Live, so either can be passed as loadcase below.
            var analysis = document.Objects.OfType<IGH_Component>().Single(c => c.Name == "Analysis");
            set(analysis, 1, "Dead", "Live");
            var preview = place("ModelPreviewComponent");
            var settings = new GH_LooseChunk("preview");
            settings.SetString("Stored_Analysis", "Static");
            settings.SetString("Stored_Loadcase", loadcase);
            settings.SetBoolean("Stored_PreviewLoads", true);
            settings.SetBoolean("Stored_PreviewSupports", true);
            settings.SetBoolean("Stored_PreviewSections", true);
            settings.SetDouble("Stored_Scale", 1.0);
            // Read takes its settings from the chunk, so the Stored_ keys set the analysis, the
            // loadcase, which items to show and the scale.
            preview.Read(settings);
            wire(model, 0, preview, 0);
            document.NewSolution(true);
            Assert.Empty(errors(preview));

            var args = new GH_PreviewArgs();
            // Wires are drawn before meshes into the same args, so the returned pipeline holds the
            // calls of both passes.
            var previewObject = (IGH_PreviewObject)preview.Params.Output[0];
            previewObject.DrawViewportWires(args);
            previewObject.DrawViewportMeshes(args);
            return args.Display;
        }

        [Fact]
        public void PreviewDrawsSupportsLoadsAndSectionsOfTheChosenLoadcase()
        {
            // Counts the recorded draw calls that have the given colour among their arguments.
            int drawnIn(Rhino.Display.DisplayPipeline pipeline, System.Drawing.Color colour) => pipeline.DrawCalls.Count(c => c.Arguments.Contains(colour));
            var dead = previewOf("Dead");
            var live = previewOf("Live");

            // Loads are drawn in cyan, supports in dark green, sections as breps.
            Assert.True(drawnIn(dead, System.Drawing.Color.Cyan) > 0);
            Assert.Equal(0, drawnIn(live, System.Drawing.Color.Cyan));
            Assert.True(drawnIn(live, System.Drawing.Color.DarkGreen) >= 6);
            Assert.Contains(live.DrawCalls, c => c.Method == "DrawBrepShaded");
        }
    }
}
