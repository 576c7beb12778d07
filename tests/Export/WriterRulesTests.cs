/*
 * Checks rules the LANRITOR writer and its geometry and unit types enforce. Each writer test
 * extends the model from WriterTests.buildModel and writes it with the default only-LVB settings,
 * then searches the script text or the thrown message. The other tests build geometry or unit sets
 * directly. Together they cover loads scoped across analyses or to unknown loadcases, name clashes
 * between attributes, unnamed attributes, copying NURBS surfaces, outlines that do not close, and
 * unit names.
 */
using System;
using System.Collections.Generic;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORWrite;
using Xunit;

namespace Tests.Export
{
    public class WriterRulesTests
    {
        /// <summary>
        /// A new writer is built on each call, so the tests share no writer.
        /// </summary>
        private static LANRITORWriter onlyLvbWriter() => new LANRITORWriter(LANRITORWriterSettings.getDefaultOnlyLvbSettings());

        [Fact]
        public void LoadScopesAcrossAnalysesOrUnknownLoadcasesStopTheWriter()
        {
            var model = WriterTests.buildModel();
            // Wind goes into a Dynamic analysis, so it is not in the same analysis as the Dead
            // loadcase the expected message pairs it with.
            model.addLoadcase("Wind", "Dynamic");
            var member = model.createPointMember(new LANRITORPoint(7, 7, 7));
            var load = new LANRITORConcentratedPointLoad(new double[] { 1, 0, 0, 0, 0, 0 }, "Push");
            member.assignLoad(new LANRITORLoadAssignment(load, new LANRITORLoadcaseAssignmentScopeSpecific("Dead", "Wind")));
            // Missing is never added as a loadcase.
            member.assignLoad(new LANRITORLoadAssignment(load, new LANRITORLoadcaseAssignmentScopeRange("Missing")));

            // Both problems must appear in the one exception message, so the writer reports all of
            // them together rather than stopping at the first.
            var error = Assert.Throws<Exception>(() => onlyLvbWriter().getLANRITORForModel(model));
            Assert.Contains("loadcases Dead,Wind must be in the same analysis", error.Message);
            Assert.Contains("loadcase Missing does not exist", error.Message);
        }

        [Fact]
        public void AttributesOfTheSameNameGetNumberedAndUnnamedOnesTheirKind()
        {
            var model = WriterTests.buildModel();
            var beam = model.createLineMember(new LANRITORLine(new LANRITORPoint(0, 9, 0), new LANRITORPoint(9, 9, 0)));
            // The base model must already hold a material named Steel at 210000000, because both
            // names are expected in the script.
            beam.assignMaterial(new LANRITORIsotropicMaterial("Steel", 200e6, 0.3, 7.85));
            // The support is created without a name, so the script has to give it one of the form
            // Support plus a number.
            beam.assignSupport(new LANRITORSupportAssignmentLine(new LANRITORSupport(new[] { BIMExport.Common.Enums.SupportState.Free, BIMExport.Common.Enums.SupportState.Fixed, BIMExport.Common.Enums.SupportState.Free }), "Static", beam.curve));

            var script = onlyLvbWriter().getLANRITORForModel(model);

            // The material already in the model keeps its name, and the second Steel becomes
            // Steel(1); 200e6 is written as 200000000.
            Assert.Contains("database.createIsotropicMaterial(\"Steel\",210000000", script);
            Assert.Contains("database.createIsotropicMaterial(\"Steel(1)\",200000000", script);
            Assert.Matches("database.createSupportStructural\\(\"Support \\d+\"\\)", script);
            Assert.DoesNotContain("newDatabase", script);
        }

        [Fact]
        public void SurfacesKeepRepeatedKnotsWhenCopiedAndNeedAClosedOutline()
        {
            var corners = new LANRITORNurbsControlPoint[2, 2];
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    corners[i, j] = new LANRITORNurbsControlPoint(new LANRITORPoint(i, j, 0));
            // Degree 1 with 2 control points needs 2 + 1 + 1 = 4 knots, so each end knot appears
            // twice in 0,0,1,1.
            var surface = new LANRITORNurbsSurface(1, 1, new List<double> { 0, 0, 1, 1 }, new List<double> { 0, 0, 1, 1 }, corners, new LANRITORNurbsSurfaceLoop());

            // The copy must keep the repeated knots and not merge equal values.
            var copy = (LANRITORNurbsSurface)surface.deepCopy();
            Assert.Equal(surface.knotsU, copy.knotsU);
            Assert.Equal(surface.knotsV, copy.knotsV);

            // The two lines run from (0,0) through (1,0) to (1,1) and never return to the start,
            // so fromCurves gives null rather than a surface.
            var openOutline = new[] { new LANRITORLine(new LANRITORPoint(0, 0), new LANRITORPoint(1, 0)), new LANRITORLine(new LANRITORPoint(1, 0), new LANRITORPoint(1, 1)) };
            Assert.Null(LANRITORPlanarSurface.fromCurves(openOutline));
        }

        [Fact]
        public void UnitSetsAreTheListedOnesOnly()
        {
            // Fields are read by position: the second is length and the third is mass.
            var unitSet = new LANRITORUnitSet("kN,mm,kt,s,C");
            Assert.Equal("mm", unitSet.lengthUnits);
            Assert.Equal("kt", unitSet.massUnits);
            // A length name outside the listed set is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => new LANRITORUnitSet("kN,furlong,kt,s,C"));
            // Lower-case kn is rejected, so unit names must match exactly, including case.
            Assert.Throws<ArgumentException>(() => new LANRITORUnitSet("kn,mm,kt,s,C"));
        }
    }
}
