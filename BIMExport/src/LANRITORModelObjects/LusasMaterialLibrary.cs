/*
 * Reads the material library CSV into a static list of library materials and answers narrowing
 * lookups over it: material types, then regions for a type, then standards, then grades, then one
 * material. load finds the file from the given path or from the installed location, and replaces
 * the cached list only when parsing finishes. Each data row between the start and end markers
 * yields one entry per semicolon-separated region, and those entries share one isotropic material.
 * The query methods other than getMaterialWith need a successful load first, because the list
 * starts out null.
 */
using BIMExport.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    public static class LusasMaterialLibrary
    {
        public const string LIB_FILENAME = "materials.lsv";

        /// <summary>
        /// Null until a load succeeds. A reload that throws keeps the previous list, because the
        /// assignment in load is skipped when parsing throws.
        /// </summary>
        private static List<LANRITORLibraryMaterial> m_libraryMaterials;
        public static IReadOnlyList<LANRITORLibraryMaterial> LibraryMaterials { get { return m_libraryMaterials; } }
        /// <summary>
        /// Set by loadMaterialsFromLibrary only after the whole file is read. A parse that throws
        /// leaves it unchanged, so the next call tries again.
        /// </summary>
        private static bool m_isLoaded;

        public static bool load(string filePath = "", bool forceReload = false)
        {
            // When a list is already cached, this returns without reading any file. forceReload
            // bypasses the check, for example to read a different library file.
            if (m_isLoaded && !forceReload)
            {
                return true;
            }

            var filename = filePath;
            if (string.IsNullOrEmpty(filePath))
            {
                filename = getInstalledMaterialLibraryFile();
            }
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                return false;

            // Any exception during parsing becomes a false result, including the one raised for a
            // row with fewer than four fields.
            try
            {
                m_libraryMaterials = loadMaterialsFromLibrary(filename);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static HashSet<string> getMaterialTypes()
        {
            return m_libraryMaterials.Select(m => m.type).ToHashSet();
        }

        public static HashSet<string> getRegionsFor(string materialType)
        {
            return m_libraryMaterials.Where(m => m.type == materialType).Select(m => m.region).ToHashSet();
        }

        public static HashSet<string> getStandardsFor(string materialType, string region)
        {
            // Rows whose region is "(None)" match every region. A standard listed without a region
            // therefore appears under whichever region the caller asks for.
            return m_libraryMaterials.Where(a => a.type == materialType).Where(a => a.region == region || a.region == "(None)").Select(m => m.standard).ToHashSet();
        }

        public static HashSet<string> getGradesFor(string materialType, string region, string standard)
        {
            return m_libraryMaterials.Where(a => a.type == materialType).Where(a => a.region == region || a.region == "(None)").Where(a => a.standard == standard).Select(m => m.grade).ToHashSet();
        }

        /// <summary>
        /// Uses the same filters as getGradesFor plus a grade match. If several rows match, such as
        /// one for the requested region and one for "(None)", the first in file order is returned.
        /// Returns null when nothing is loaded or nothing matches.
        /// </summary>
        public static LANRITORLibraryMaterial getMaterialWith(string materialType, string region, string standard, string grade)
        {
            if(m_libraryMaterials == null)
            {
                return null;
            }
            return m_libraryMaterials.Where(a => a.type == materialType).Where(a => a.region == region || a.region == "(None)").Where(a => a.standard == standard).Where(a => a.grade == grade).FirstOrDefault();
        }

        private static List<LANRITORLibraryMaterial> loadMaterialsFromLibrary(string materialLibraryFile)
        {
            List<LANRITORLibraryMaterial> materals = new List<LANRITORLibraryMaterial>();

            CsvParser csv = new CsvParser(materialLibraryFile);

            // Only rows between the START_MATERIAL_DEFINITIONS and END_MATERIAL_DEFINITIONS tag
            // rows are materials. The continue statements skip the marker rows themselves.
            var active = false;
            foreach (var lineFields in csv.getNextLineFields())
            {
                if (lineFields == null || lineFields.Length == 0)
                    continue;

                var tag = lineFields[0];
                switch (tag)
                {
                    case "START_MATERIAL_DEFINITIONS":
                        active = true;
                        continue;
                    case "END_MATERIAL_DEFINITIONS":
                        active = false;
                        continue;
                    default:
                        break;
                }
                
                // Inside the block, a row whose first field is "Material" or empty is not a
                // definition and is skipped.
                if (active && tag != "Material" && !string.IsNullOrEmpty(tag))
                {
                    materals.AddRange(createMaterialsFromCSVLine(lineFields));
                }

            }
            m_isLoaded = true;

            return materals;
        }

        /// <summary>
        /// This is an iterator, so the field-count check and its exception run only when AddRange
        /// enumerates it, which happens inside load's try block.
        /// </summary>
        private static IEnumerable<LANRITORLibraryMaterial> createMaterialsFromCSVLine(string[] lineFields)
        {
            var success = true;
            if (lineFields.Length < 4)
                throw new Exception("Material definition in material library is invalid.");

            var material = lineFields[0];
            var regions = lineFields[1];
            var standard = lineFields[2];
            var grade = lineFields[3];

            double E;
            double Nu;
            double _alpha;
            double density;
            // The single & evaluates every TryParse even after one fails, so all four outputs are
            // assigned, and success stays true only if all four parse. With the invariant culture
            // and thousands allowed, "2,100,000" reads as 2100000.
            success = success & double.TryParse(lineFields[4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out E);
            success = success & double.TryParse(lineFields[5], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out Nu);
            success = success & double.TryParse(lineFields[6], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _alpha);
            success = success & double.TryParse(lineFields[7], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out density);
            
            LANRITORIsotropicMaterial associatedMaterial = null;
            // If any of the four values fails to parse, the library rows are still produced, but
            // they carry no associated isotropic material.
            if (success)
            {
                associatedMaterial = new LANRITORIsotropicMaterial("", E, Nu, density, _alpha);
            }

            // A regions field of "A; B" yields two entries with regions "A" and "B", and both
            // reference the same associatedMaterial object.
            foreach (var region in regions.Split(';'))
                yield return new LANRITORLibraryMaterial("", material, region.Trim(), standard, grade, associatedMaterial);
        }

        private static string getInstalledMaterialLibraryFile()
        {
            if (LusasInstallation.existsValidInstalledLUSASPath())
            {
                var path = LusasInstallation.tryGetLatestLusasInstallationPath();
                if (string.IsNullOrEmpty(path))
                    return string.Empty;

                string programsDir;
                // The match is case-insensitive, so an installation path containing "X86" also
                // selects the "Programs (x86)" folder.
                if (path.ToLower().Contains("x86"))
                {
                    programsDir = "Programs (x86)";
                }
                else
                {
                    programsDir = "Programs";
                }
                
                return Path.Combine(path, programsDir , "scripts", "materials", LIB_FILENAME);
            }

            return string.Empty;
        }

    }
}
