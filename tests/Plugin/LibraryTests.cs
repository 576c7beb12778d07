/*
 * Writes small library files under a shared temporary folder, loads them through the libraries'
 * own load calls, then solves the library components and checks the picked entry. Material files
 * are plain CSV between start and end markers. Section files form a chain: a plain top file names
 * a group file per country, and each group names category files in the encoded form. The last test
 * restores a section type as a saved definition would, then checks the dimension count.
 */
using System;
using System.IO;
using System.Linq;
using BIMExport.LANRITORModelObjects;
using pelrora.Goos;
using Xunit;
using static Tests.Plugin.Host;

namespace Tests.Plugin
{
    /// <summary>
    /// The library components, over small library files written in the format the library parser
    /// reads, and the parametric section component.
    /// </summary>
    public class LibraryTests : Host.Test
    {
        /// <summary>
        /// The folder is shared by these tests and is never deleted, so later runs overwrite the
        /// same files.
        /// </summary>
        private static readonly string FOLDER = Path.Combine(Path.GetTempPath(), "pelrora-libraries");

        /// <summary>
        /// The library's encoded form: each character as its code plus 37, in three digits.
        /// </summary>
        private static void writeEncoded(string path, params string[] lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // For example, 'A' (code 65) becomes "102", and every line stays a plain run of
            // digits.
            File.WriteAllLines(path, lines.Select(l => string.Concat(l.Select(c => ((int)c + 37).ToString("000")))));
        }

        [Fact]
        public void LibraryMaterialComponentPicksAMaterialOfTheLibrary()
        {
            Directory.CreateDirectory(FOLDER);
            string file = Path.Combine(FOLDER, "materials.csv");
            // Columns follow the header row, and a region cell can hold several regions separated
            // by ';'.
            File.WriteAllLines(file, new[]
            {
                "START_MATERIAL_DEFINITIONS",
                "Material,Region,Standard,Grade,E,Nu,Alpha,Density",
                "Steel,Europe;UK,EN 10025,S355,210E9,0.3,1.2E-5,7850",
                "Concrete,Europe,EN 1992,C30/37,33E9,0.2,1E-5,2400",
                "END_MATERIAL_DEFINITIONS"
            });
            // The load reports success with true; the component below reads from the loaded
            // library.
            Assert.True(LusasMaterialLibrary.load(file, true));

            newDocument();
            var component = place("LibraryMaterialComponent");
            set(component, 0, "Deck steel");
            document.NewSolution(true);

            Assert.Empty(errors(component));
            var material = (LANRITORLibraryMaterial)((MaterialGoo)output(component).Single()).Value;
            // The expected entry is the Concrete row, so its density (2400) and expansion
            // coefficient (1E-5) come straight from its columns.
            Assert.Equal("Concrete | Europe | EN 1992 | C30/37", material.ToString());
            // The name input becomes the material's name, apart from the library text shown by
            // ToString.
            Assert.Equal("Deck steel", material.name);
            Assert.Equal(2400, material.associatedMaterial.density);
            Assert.Equal(1E-5, material.associatedMaterial.thermalExpansionCoefficient);
        }

        [Fact]
        public void LibrarySectionComponentPicksASectionOfTheLibrary()
        {
            string top = Path.Combine(FOLDER, "sections.csv");
            Directory.CreateDirectory(FOLDER);
            // Each country row points at a group file by a relative path, which is written below
            // as uk/groups.lsv.
            File.WriteAllLines(top, new[] { "Country,Group", "UK,uk\\groups" });
            writeEncoded(Path.Combine(FOLDER, "uk", "groups.lsv"), "Category,File", "Universal beams,ub\\beams");
            writeEncoded(Path.Combine(FOLDER, "ub", "beams.lsv"), "Type,Shape,D,B,tw,tf,r", "UB 305x165x40,5,30.3,16.5,0.6,1.02,0.89");
            Assert.True(LusasSectionLibrary.load(top, true));

            newDocument();
            var component = place("LibrarySectionComponent");
            document.NewSolution(true);

            Assert.Empty(errors(component));
            var section = (LANRITORLibrarySection)((SectionGoo)output(component).Single()).Value;
            Assert.Equal("UK | Universal beams | UB 305x165x40", section.ToString());
            Assert.IsType<LANRITORParametricSectionI>(section.associatedSection);
        }

        [Fact]
        public void ParametricSectionComponentTakesTheDimensionsOfItsType()
        {
            newDocument();
            var component = place("ParametricSectionComponent");
            // The type is restored before the inputs are set, as a saved definition would give it.
            restore(component, "SectionType", "RectangularSolid");
            set(component, 1, 0.3, 0.5);
            document.NewSolution(true);
            Assert.Empty(errors(component));
            Assert.Equal("B, D", component.Message);
            Assert.IsType<LANRITORParametricSectionRectangularSolid>(((SectionGoo)output(component).Single()).Value);

            set(component, 1, 0.3);
            document.NewSolution(true);
            // With one dimension where RectangularSolid needs two, the component reports an error
            // naming the dimensions it takes.
            Assert.Contains("A section of type RectangularSolid takes the dimensions B, D.", errors(component));
        }
    }
}
