/*
 * Builds one small model through the model library's own API and checks the script that
 * LANRITORWriter produces for it, line by line. The same model also feeds the export-process
 * tests. The other tests extend it with a tapered girder, a quoted title and group name, and two
 * tendon profiles. They check where section indices, doubled quotes and the tendon geometry lines
 * land. Scripts are split on both CRLF and LF, so the checks do not depend on the platform's line
 * ending.
 */
using System;
using System.IO;
using System.Linq;
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORWrite;
using Xunit;

namespace Tests.Export
{
    public class WriterTests
    {
        /// <summary>
        /// Points default to z = 0, so the members lie in the XY plane unless a height is given.
        /// </summary>
        private static LANRITORPoint p(double x, double y, double z = 0) => new LANRITORPoint(x, y, z);

        /// <summary>
        /// A model built with the library's own calls: units, an analysis with a loadcase, a line
        /// member on a line and one on an arc, a surface member, a material, a support and a load.
        /// </summary>
        internal static LANRITORModelData buildModel()
        {
            // The unit set kNmtsC is written as "kN,m,t,s,C" by setModelUnits.
            var model = new LANRITORModelData(LANRITORUnitSet.kNmtsC);
            model.addAnalysis("Static");
            model.addLoadcase("Dead", "Static");
            model.setBaseAnalysis("Static");

            // A modulus of 210e6 is written as the plain integer 210000000, with no exponent.
            var steel = new LANRITORIsotropicMaterial("Steel", 210e6, 0.3, 7.85);
            var beam = model.createLineMember(new LANRITORLine(p(0, 0), p(10, 0)));
            beam.assignMaterial(steel);
            // The arc runs from (10,0) to (0,0) about centre (5,0) with radius 5 and normal +z;
            // turning counterclockwise about +z, it passes through (5,5,0), the point the script
            // checks.
            var arcMember = model.createLineMember(new LANRITORArc(p(10, 0), p(0, 0), p(5, 0), 5, new Vector3d(0, 0, 1)));
            arcMember.assignMaterial(steel);
            var slab = model.createSurfaceMember(LANRITORPlanarSurface.fromPoints(new[] { p(0, 0, 3), p(4, 0, 3), p(4, 4, 3), p(0, 4, 3) }));

            // All six degrees of freedom are fixed; the name "Fixed" is what
            // createSupportStructural receives.
            var fixedSupport = new LANRITORSupport(Enumerable.Repeat(SupportState.Fixed, 6).ToArray(), null, "Fixed");
            beam.assignSupport(new LANRITORSupportAssignmentLine(fixedSupport, "Static", beam.curve));
            var pointLoad = new LANRITORConcentratedPointLoad(new double[] { 0, 0, -10, 0, 0, 0 }, "Point load");
            var loadPoint = model.createPointMember(p(2, 2, 3));
            loadPoint.assignLoad(new LANRITORLoadAssignmentPoint(pointLoad, "Dead", p(2, 2, 3)));
            return model;
        }

        [Fact]
        public void ModelIsWrittenAsScriptAndFile()
        {
            // The new-model settings make the script start by creating a database at the given
            // .mdl path.
            var writer = new LANRITORWriter(LANRITORWriterSettings.getDefaultNewModelSettings("/tmp/bridge.mdl"));
            var script = writer.getLANRITORForModel(buildModel());
            // Splitting on CRLF before LF keeps a CRLF ending from leaving a stray empty line.
            var lines = script.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            Assert.Contains("call database.setModelUnits(\"kN,m,t,s,C\")", lines);
            Assert.Contains("set analysis = database.createAnalysisStructural(\"Static\", false, \"Nonlinear and transient\")", lines);
            Assert.Contains("set loadcase = database.createLoadcase(\"Dead\", \"Static\")", lines);
            Assert.Contains("call geometryData.setCreateMethod(\"straight\")", lines);
            Assert.Contains("call geometryData.addCoords(10, 0, 0)", lines);
            Assert.Contains("call geometryData.setCreateMethod(\"arc\")", lines);
            Assert.Contains("call geometryData.addCoords(5, 5, 0)", lines);
            Assert.Contains(lines, l => l.Contains("surfaceLines.createSurface(geometryData)"));
            Assert.Contains(lines, l => l.Contains("database.createIsotropicMaterial(\"Steel\",210000000, 0.3, 7.85)"));
            Assert.Contains(lines, l => l.Contains("database.createSupportStructural(\"Fixed\")"));
            Assert.Contains(lines, l => l.Contains("\"Point load\""));
            Assert.Contains("call assignment.setAnalysis(\"Static\")", lines);
            Assert.Contains(lines, l => l.StartsWith("call newDatabase(\"Structural\", \"/tmp/bridge.mdl\")"));

            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lvb");
            // The file holds the script exactly as given, with nothing added, so reading it back
            // yields the same string.
            Assert.True(writer.writeLANRITORToFile(script, path));
            Assert.Equal(script, File.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void TaperedLibrarySectionsAndQuotedNamesAreWrittenInTheirPlaces()
        {
            var model = buildModel();
            model.title = "Bridge \"A\"";
            var girder = model.createLineMember(new LANRITORLine(p(0, 6), p(10, 6)));
            // The start section is "610x229" and the end section "533x210", which the assertions
            // below expect in sections 0 and 1.
            girder.assignGeometricAttribute(new LANRITORGeometricLine("Girder", new LANRITORLibrarySection("Deep", "UK", "Beams", "610x229", null), new LANRITORLibrarySection("Shallow", "UK", "Beams", "533x210", null)));
            girder.addToGroup("Deck \"north\"");
            var lines = new LANRITORWriter(LANRITORWriterSettings.getDefaultNewModelSettings("/tmp/bridge.mdl")).getLANRITORForModel(model)
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            // The start section fills section 0 and the end section section 1.
            Assert.Contains(lines, l => l.EndsWith(".setFromLibrary(\"UK\", \"Beams\", \"610x229\", 0, 0, 0)"));
            // Only the last argument differs from the start section's call: 1 marks the end of the
            // taper.
            Assert.Contains(lines, l => l.EndsWith(".setFromLibrary(\"UK\", \"Beams\", \"533x210\", 0, 0, 1)"));
            // A double quote in a name is doubled, so the script string does not end early.
            Assert.Contains("call database.setModelTitle(\"Bridge \"\"A\"\"\")", lines);
            Assert.Contains(lines, l => l.EndsWith(" = database.createEmptyGroup(\"Deck \"\"north\"\"\")"));
        }

        [Fact]
        public void TendonProfileIsBuiltFromALineOfItsCurve()
        {
            var model = buildModel();
            // A straight profile at height 3.9 along y = 3 gives three geometry lines: the create
            // method and two coordinates.
            model.addToModel(new LANRITORTendonProfile("T1", new LANRITORLine(p(0, 3, 3.9), p(8, 3, 3.9))));
            // About +y, the arc from (10,0,2) to (0,0,2) around centre (5,0,2) dips to z = 2 − 5 =
            // −3, so its middle point is (5,0,−3).
            model.addToModel(new LANRITORTendonProfile("T2", new LANRITORArc(p(10, 0, 2), p(0, 0, 2), p(5, 0, 2), 5, new Vector3d(0, 1, 0))));
            // The script-only settings take no path here; tendon lines do not depend on one.
            var lines = new LANRITORWriter(LANRITORWriterSettings.getDefaultOnlyLvbSettings(null)).getLANRITORForModel(model)
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).ToList();

            // Each profile creates its tendon line from its own coordinates just before reading its ID.
            var reads = Enumerable.Range(0, lines.Count).Where(i => lines[i] == "tendonLineid = tendonLine.getID()").ToList();
            // Exactly one ID read per profile, so an extra or missing tendon line would fail here.
            Assert.Equal(2, reads.Count);
            // The four lines just before the first read are the straight create method, the start,
            // the end and the createLine call.
            Assert.Equal(new[] { "call geometryData.setCreateMethod(\"straight\")", "call geometryData.addCoords(0, 3, 3.9)", "call geometryData.addCoords(8, 3, 3.9)",
                "set tendonLine = database.createLine(geometryData).getObjects(\"line\")(0)" }, lines.GetRange(reads[0] - 4, 4));
            // For an arc, five lines precede the read, with its three points in the order start,
            // middle, end.
            Assert.Equal(new[] { "call geometryData.setCreateMethod(\"arc\")", "call geometryData.addCoords(10, 0, 2)", "call geometryData.addCoords(5, 0, -3)",
                "call geometryData.addCoords(0, 0, 2)", "set tendonLine = database.createLine(geometryData).getObjects(\"line\")(0)" }, lines.GetRange(reads[1] - 5, 5));
        }
    }
}
