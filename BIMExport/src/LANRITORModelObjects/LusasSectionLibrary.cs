/*
 * Builds a static cache of library sections by walking three levels of CSV files. A top file lists
 * countries, each with the relative path of a group file. Each group file lists categories, each
 * with the path of a category file. Each category file lists section types with a shape code and
 * dimension columns. For each type row, getAssociatedParametricSection turns the shape code and
 * dimensions into a parametric section in metres, or null for codes it does not convert. load
 * finds the top file and switches the thread to the invariant culture while reading; the query
 * methods then narrow by country, category and type, and need a successful load first.
 */
using BIMExport.Common;
using BIMExport.Common.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace BIMExport.LANRITORModelObjects
{
    public static class LusasSectionLibrary
    {
        public const string LIB_FILENAME = "SectionLibraries.lsv";

        /// <summary>
        /// Null until a load succeeds. A reload that throws keeps the previous list, because the
        /// assignment is skipped.
        /// </summary>
        private static List<LANRITORLibrarySection> m_librarySections;
        public static IReadOnlyList<LANRITORLibrarySection> LibrarySections { get { return m_librarySections; } }
        private static bool m_isLoaded = false;
        /// <summary>
        /// Collects distinct shape codes found in the library that have no case in
        /// getAssociatedParametricSection. Nothing here clears it, so it keeps growing across
        /// reloads.
        /// </summary>
        private static List<int> m_leftovers = new List<int>();

        public static bool load(string filePath = "", bool forceReload = false)
        {
            // When sections are already cached, this returns true without reading files, unless
            // forceReload is set.
            if (m_isLoaded && !forceReload)
            {
                return true;
            }

            var filename = filePath;
            if (string.IsNullOrEmpty(filePath))
            {
                filename = getInstalledSectionLibraryFile();
            }

            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                return false;

            // The parsers in getAssociatedParametricSection call int.TryParse and double.TryParse
            // without a culture argument. The caller's culture is therefore saved here and the
            // invariant culture used while reading, so dimension text is not interpreted with the
            // machine's own number format.
            var previousCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                m_librarySections = loadSectionsFromLibrary(filename);
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs after both the normal path and the catch's return false, so the caller's
                // culture is restored either way.
                Thread.CurrentThread.CurrentCulture = previousCulture;
            }
            return true;
        }

        public static HashSet<string> getSectionCountries()
        {
            return m_librarySections.Select(s => s.country).ToHashSet();
        }

        public static HashSet<string> getCategoriesFor(string country)
        {
            return m_librarySections.Where(s => s.country == country).Select(s => s.category).ToHashSet();
        }

        public static HashSet<string> getTypesFor(string country, string category)
        {
            return m_librarySections.Where(s => s.country == country).Where(s => s.category == category).Select(s => s.type).ToHashSet();
        }

        /// <summary>
        /// Returns the first row in file order that matches all three keys, or null when nothing is
        /// loaded or nothing matches. The returned section's parametric shape may itself be null
        /// for shape codes that are not converted.
        /// </summary>
        public static LANRITORLibrarySection getSectionWith(string country, string category, string type)
        {
            if ( m_librarySections == null)
            {
                return null;
            }
            return m_librarySections.Where(a => a.country == country).Where(a => a.category == category).Where(a => a.type == type).FirstOrDefault();
        }
        
        private static List<LANRITORLibrarySection> loadSectionsFromLibrary(string sectionLibraryFile)
        {
            List<LANRITORLibrarySection> sections = new List<LANRITORLibrarySection>();

            // Group and category paths are resolved against the folder holding the top file, not
            // against the file that names them.
            string parentDirectory = Path.GetDirectoryName(sectionLibraryFile);

            CsvParser csv = new CsvParser(sectionLibraryFile);
            
            var skipGroupFile = true;
            foreach (var topLineFields in csv.getNextLineFields())
            {
                if (topLineFields == null || topLineFields.Length == 0)
                    continue;
                // The first non-empty row of each file is a header and is skipped. The same flag
                // pattern repeats for the group and category files below.
                if (skipGroupFile) { skipGroupFile = false; continue; }

                var country = topLineFields[0];
                // The second field must hold a relative path with a backslash. For example,
                // "Folder\Name" becomes parentDirectory/Folder/Name.lsv. A row lacking a second
                // field or a backslash throws, which makes load return false.
                var path = topLineFields[1].Split('\\');

                string groupFilename = Path.Combine(parentDirectory,path[0], path[1]+".lsv");

                CsvParser csvGroup;
                // If a parser cannot be created for a listed group file, that country is skipped
                // and the walk continues with the next top-level row.
                try
                {
                    csvGroup = new CsvParser(groupFilename);
                }
                catch
                {
                    continue;
                }

                var skipCategoryFile = true;
                foreach (var groupLineFields in csvGroup.getNextLineFields())
                {
                    if (groupLineFields == null || groupLineFields.Length == 0)
                        continue;
                    if (skipCategoryFile) { skipCategoryFile = false; continue; }
                    
                    var category = groupLineFields[0];
                    var subpath = groupLineFields[1].Split('\\');

                    // Category paths use the same "Folder\Name" form and are also resolved from
                    // the top file's folder.
                    string categoryFilename = Path.Combine(parentDirectory, subpath[0], subpath[1] + ".lsv");

                    CsvParser csvSection;
                    try
                    {
                        // An unopenable category file skips only that category; the rest of the
                        // group file is still read.
                        csvSection = new CsvParser(categoryFilename);
                    }
                    catch
                    {
                        continue;
                    }

                    var skipRowOfLabels = true;
                    foreach (var sectionLineFields in csvSection.getNextLineFields())
                    {
                        if (sectionLineFields == null || sectionLineFields.Length == 0)
                            continue;
                        if (skipRowOfLabels) { skipRowOfLabels = false; continue; }

                        // Column 0 is the section type name and column 1 the integer shape code.
                        // The columns after that are the dimensions read by
                        // getAssociatedParametricSection.
                        var type = sectionLineFields[0];

                        // A row with fewer than two fields stops reading of the whole category
                        // file, not just that row.
                        if (sectionLineFields.Length < 2)
                            break;

                        var assoc = getAssociatedParametricSection(sectionLineFields);
                        
                        // Every type row is stored even when assoc is null, so getTypesFor also
                        // lists types whose shape could not be converted.
                        sections.Add(new LANRITORLibrarySection("",country, category, type, assoc));
                    }

                }

            }
            // Set only after all three levels have been read. An exception anywhere skips this
            // line, so the next load retries.
            m_isLoaded = true;

            return sections;
        }
        
        private static string getInstalledSectionLibraryFile()
        {
            if (LusasInstallation.existsValidInstalledLUSASPath())
            {
                var path = LusasInstallation.tryGetLatestLusasInstallationPath();
                if (string.IsNullOrEmpty(path))
                    return string.Empty;

                string programsDir;
                // The match on "x86" is case-insensitive and picks the "Programs (x86)" folder.
                if (path.ToLower().Contains("x86"))
                {
                    programsDir = "Programs (x86)";
                }
                else
                {
                    programsDir = "Programs";
                }

                // Unlike the material lookup, this combines from the parent folder of the
                // installation path. An installation path "...\Base\Install" yields
                // "...\Base\Programs\scripts\sections\SectionLibraries.lsv".
                return Path.Combine(Path.GetDirectoryName(path), programsDir, "scripts", "sections", LIB_FILENAME);
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps one category-file row to a parametric section. Column 1 is cast to ShapeCode, and
        /// each converted shape reads its dimensions from column 2 onward in a fixed order per
        /// shape. Lengths go through cm2m and taper slopes through slope2deg. Dimension text that
        /// fails to parse becomes 0. A row with fewer columns than its shape reads throws, which
        /// load reports as false.
        /// </summary>
        private static LANRITORParametricSection getAssociatedParametricSection(string[] data)
        {
            int val;
            // A shape code that is not an integer gives no parametric section; the caller still
            // stores the type row.
            if (!int.TryParse(data[1], out val))
                return null;

            // The cast accepts any integer, so codes without a named member fall through to the
            // default case.
            ShapeCode sc = (ShapeCode)val;
            switch (sc)
            {
                //Lusas ShapeCode.ZInclinedLipped
                case ShapeCode.ZInclinedLipped:
                    // Shapes that return null, such as this one, are still listed in the library
                    // but carry no parametric geometry.
                    return null;
                //Lusas ShapeCode.ILipped
                case ShapeCode.ILipped:
                    return null;
                //Lusas ShapeCode.INormal
                case ShapeCode.INormal:
                    double _D1;
                    // Parsing uses the current culture, which load sets to the invariant culture
                    // while reading, so dimensions use a dot decimal separator on every machine.
                    double.TryParse(data[2], out _D1);
                    double _B1;
                    double.TryParse(data[3], out _B1);
                    double _B1_1;
                    double.TryParse(data[4], out _B1_1);
                    double _D1_1;
                    double.TryParse(data[5], out _D1_1);
                    double _T1;
                    double.TryParse(data[6], out _T1);
                    // Columns 2 to 6 are read as D, B, B1, D1 and T and passed in that order, each
                    // multiplied by 0.01. A depth of 30.5 therefore becomes 0.305.
                    return new LANRITORParametricSectionI("",
                        cm2m(_D1),
                        cm2m(_B1),
                        cm2m(_B1_1),
                        cm2m(_D1_1),
                        cm2m(_T1));
                //Lusas ShapeCode.IUnequal
                case ShapeCode.IUnequal:
                    double _D5;
                    double.TryParse(data[2], out _D5);
                    double _B5;
                    double.TryParse(data[3], out _B5);
                    double _B1_5;
                    double.TryParse(data[4], out _B1_5);
                    double _B2_5;
                    double.TryParse(data[5], out _B2_5);
                    double _D1_5;
                    double.TryParse(data[6], out _D1_5);
                    double _D2_5;
                    double.TryParse(data[7], out _D2_5);
                    double _T5;
                    double.TryParse(data[8], out _T5);
    
                    // Seven columns, 2 to 8, are passed in the order they are read, and all are
                    // lengths scaled by cm2m.
                    return new LANRITORParametricSectionIUnequal("",
                        cm2m(_D5),
                        cm2m(_B5),
                        cm2m(_B1_5),
                        cm2m(_B2_5),
                        cm2m(_D1_5),
                        cm2m(_D2_5),
                        cm2m(_T5));
                //Lusas ShapeCode.ITapered
                case ShapeCode.ITapered:
                    double _D6;
                    double.TryParse(data[2], out _D6);
                    double _B6;
                    double.TryParse(data[3], out _B6);
                    double _B1_6;
                    double.TryParse(data[4], out _B1_6);
                    double _B2_6;
                    double.TryParse(data[5], out _B2_6);
                    double _D1_6;
                    double.TryParse(data[6], out _D1_6);
                    double _D2_6;
                    double.TryParse(data[7], out _D2_6);
                    double angl6;
                    double.TryParse(data[8], out angl6);
                    // Columns 2 to 7 are lengths. Column 8 is a slope, so it goes through
                    // slope2deg instead of cm2m; a slope of 0 becomes 90.
                    return new LANRITORParametricSectionITapered("",
                        cm2m(_D6),
                        cm2m(_B6),
                        cm2m(_B1_6),
                        cm2m(_B2_6),
                        cm2m(_D1_6),
                        cm2m(_D2_6),
                        slope2deg(angl6));
                //Lusas ShapeCode.ITaperedK
                case ShapeCode.ITaperedK:
                    return null;
                //Lusas ShapeCode.CNormal, ShapeCode.CNormal12
                case ShapeCode.CNormal:
                // Both channel codes share this mapping, so they produce the same section type
                // from the same columns.
                case ShapeCode.CNormal12:
                    double _D7;
                    double.TryParse(data[2], out _D7);
                    double _B7;
                    double.TryParse(data[3], out _B7);
                    double _B1_7;
                    double.TryParse(data[4], out _B1_7);
                    double _D1_7;
                    double.TryParse(data[5], out _D1_7);
                    double _T7;
                    double.TryParse(data[6], out _T7);

                    return new LANRITORParametricSectionC("",
                        cm2m(_D7),
                        cm2m(_B7),
                        cm2m(_B1_7),
                        cm2m(_D1_7),
                        cm2m(_T7));
                //Lusas ShapeCode.CTaperedK
                case ShapeCode.CTaperedK:
                    return null;
                //Lusas ShapeCode.LNormal
                case ShapeCode.LNormal:
                    return null;
                //Lusas ShapeCode.CircularSolid
                case ShapeCode.CircularSolid:
                    double diam11;
                    double.TryParse(data[2], out diam11);
                    // The solid circle reads only column 2 as its diameter.
                    return new LANRITORParametricSectionCircularSolid("",
                        cm2m(diam11));
                //Lusas ShapeCode.CircularHollow
                case ShapeCode.CircularHollow:
                    double diam10;
                    double.TryParse(data[2], out diam10);
                    double thickness10;
                    double.TryParse(data[3], out thickness10);
                    // The hollow circle reads its diameter from column 2 and its thickness from
                    // column 3.
                    return new LANRITORParametricSectionCircularHollow("",
                        cm2m(diam10),
                        cm2m(thickness10));
                //Lusas ShapeCode.RectangularSolid
                case ShapeCode.RectangularSolid:
                    double H9;
                    double.TryParse(data[2], out H9);
                    double W9;
                    double.TryParse(data[3], out W9);
                    // Column 2 is read as the height and column 3 as the width, passed in that
                    // order.
                    return new LANRITORParametricSectionRectangularSolid("",
                        cm2m(H9),
                        cm2m(W9));
                //Lusas ShapeCode.RectangularHollow
                case ShapeCode.RectangularHollow:
                    return null;
                //Lusas ShapeCode.TNormal
                case ShapeCode.TNormal:
                    double _D13;
                    double.TryParse(data[2], out _D13);
                    double _B13;
                    double.TryParse(data[3], out _B13);
                    double _B1_13;
                    double.TryParse(data[4], out _B1_13);
                    double _D1_13;
                    double.TryParse(data[5], out _D1_13);
                    double _T13;
                    double.TryParse(data[6], out _T13);
                    return new LANRITORParametricSectionT("",
                        cm2m(_D13),
                        cm2m(_B13),
                        cm2m(_B1_13),
                        cm2m(_D1_13),
                        cm2m(_T13));
                //Lusas ShapeCode.CTapered
                case ShapeCode.CTapered:
                    double _D17;
                    double.TryParse(data[2], out _D17);
                    double _B17;
                    double.TryParse(data[3], out _B17);
                    double _B1_17;
                    double.TryParse(data[4], out _B1_17);
                    double _D1_17;
                    double.TryParse(data[5], out _D1_17);
                    double _T17;
                    double.TryParse(data[6], out _T17);
                    double _Tf17;
                    double.TryParse(data[7], out _Tf17);
                    double angl17;
                    double.TryParse(data[8], out angl17);
                    return new LANRITORParametricSectionCTapered("",
                        cm2m(_D17),
                        cm2m(_B17),
                        cm2m(_B1_17),
                        cm2m(_D1_17),
                        cm2m(_T17),
                        cm2m(_Tf17),
                        slope2deg(angl17));
                //Lusas ShapeCode.LExternalRadius
                case ShapeCode.LExternalRadius:
                    double _d18;
                    double.TryParse(data[2], out _d18);
                    double _b18;
                    double.TryParse(data[3], out _b18);
                    double _t18;
                    double.TryParse(data[4], out _t18);
                    double _r118;
                    double.TryParse(data[5], out _r118);
                    // Four lengths from columns 2 to 5, including the radius, are all scaled by
                    // cm2m.
                    return new LANRITORParametricSectionLExternalRadius("",
                        cm2m(_d18),
                        cm2m(_b18),
                        cm2m(_t18),
                        cm2m(_r118));
                //Lusas ShapeCode.CExternalRadius
                case ShapeCode.CExternalRadius:
                    double _D19;
                    double.TryParse(data[2], out _D19);
                    double _B19;
                    double.TryParse(data[3], out _B19);
                    double _B119;
                    double.TryParse(data[4], out _B119);
                    double _R19;
                    double.TryParse(data[5], out _R19);
                    // Columns 2 to 5 are read as D, B, B1 and R and passed in that order.
                    return new LANRITORParametricSectionCExternalRadius("",
                        cm2m(_D19),
                        cm2m(_B19),
                        cm2m(_B119),
                        cm2m(_R19));
                //Lusas ShapeCode.CUnequal
                case ShapeCode.CUnequal:
                    double _D20;
                    double.TryParse(data[2], out _D20);
                    double _B20;
                    double.TryParse(data[3], out _B20);
                    double _B1_20;
                    double.TryParse(data[4], out _B1_20);
                    double _T20;
                    double.TryParse(data[5], out _T20);
                    double _Tf20;
                    double.TryParse(data[6], out _Tf20);
                    // Columns 2 to 6 are read as D, B, B1, T and Tf and passed in that order.
                    return new LANRITORParametricSectionCUnequal("",
                        cm2m(_D20),
                        cm2m(_B20),
                        cm2m(_B1_20),
                        cm2m(_T20),
                        cm2m(_Tf20));
                //Lusas ShapeCode.CLipped
                case ShapeCode.CLipped:
                    double _D21;
                    double.TryParse(data[2], out _D21);
                    double _B21;
                    double.TryParse(data[3], out _B21);
                    double _Bf21;
                    double.TryParse(data[4], out _Bf21);
                    double _B1_21;
                    double.TryParse(data[5], out _B1_21);
                    double _Tf21;
                    double.TryParse(data[6], out _Tf21);
                    // Columns 4 and 5 are read as Bf and B1 but passed as B1 then Bf, so the
                    // argument order differs from the column order.
                    return new LANRITORParametricSectionCLipped("",
                        cm2m(_D21),
                        cm2m(_B21),
                        cm2m(_B1_21),
                        cm2m(_Bf21),
                        cm2m(_Tf21));
                //Lusas ShapeCode.Hat
                case ShapeCode.Hat:
                    double _H22;
                    double.TryParse(data[2], out _H22);
                    double _W22;
                    double.TryParse(data[3], out _W22);
                    double _w122;
                    double.TryParse(data[4], out _w122);
                    double _h122;
                    double.TryParse(data[5], out _h122);
                    double _t22;
                    double.TryParse(data[6], out _t22);
                    // Columns are read as H, W, w1, h1 and t, and the constructor receives h1
                    // before w1.
                    return new LANRITORParametricSectionHat("",
                        cm2m(_H22),
                        cm2m(_W22),
                        cm2m(_h122),
                        cm2m(_w122),
                        cm2m(_t22));
                //Lusas ShapeCode.ZNormal
                case ShapeCode.ZNormal:
                    double _D27;
                    double.TryParse(data[2], out _D27);
                    double _B27;
                    double.TryParse(data[3], out _B27);
                    double _B1_27;
                    double.TryParse(data[4], out _B1_27);
                    double _D1_27;
                    double.TryParse(data[5], out _D1_27);
                    double _T27;
                    double.TryParse(data[6], out _T27);
                    // Columns 2 to 6 are read as D, B, B1, D1 and T. The constructor receives B1
                    // first, then D, B, D1 and T.
                    return new LANRITORParametricSectionZ("",
                        cm2m(_B1_27), //ordered wrong
                        cm2m(_D27),
                        cm2m(_B27),
                        cm2m(_D1_27),
                        cm2m(_T27));
                //Lusas ShapeCode.ZLipped
                case ShapeCode.ZLipped:
                    double _D30;
                    double.TryParse(data[2], out _D30);
                    double _B30;
                    double.TryParse(data[3], out _B30);
                    double _Bf30;
                    double.TryParse(data[4], out _Bf30);
                    double _B1_30;
                    double.TryParse(data[5], out _B1_30);
                    double _D1_30;
                    double.TryParse(data[6], out _D1_30);
                    double _T30;
                    double.TryParse(data[7], out _T30);
                    // Six columns are read as D, B, Bf, B1, D1 and T. The constructor receives
                    // them as Bf, D, B, D1, B1 and T.
                    return new LANRITORParametricSectionZLipped("",
                        cm2m(_Bf30),//ordered wrong
                        cm2m(_D30),
                        cm2m(_B30),
                        cm2m(_D1_30),
                        cm2m(_B1_30),
                        cm2m(_T30));
                //Lusas ShapeCode.HexagonalSolid
                case ShapeCode.HexagonalSolid:
                    double _D33;
                    double.TryParse(data[2], out _D33);
                    return new LANRITORParametricSectionHexagonSolid("", _D33); //same units
                //Lusas ShapeCode.HexagonalHollow
                case ShapeCode.HexagonalHollow:
                    double _D34;
                    double.TryParse(data[2], out _D34);
                    double _T34;
                    double.TryParse(data[3], out _T34);
                    // As with the solid hexagon, diameter and thickness are passed unscaled,
                    // whereas most other shapes pass through cm2m.
                    return new LANRITORParametricSectionHexagonHollow("", _D34, _T34);
                //Lusas ShapeCode.OctagonalSolid
                case ShapeCode.OctagonalSolid:
                    double _D35;
                    double.TryParse(data[2], out _D35);
                    // The diameter is also passed as read, without cm2m scaling.
                    return new LANRITORParametricSectionOctagonSolid("", _D35);
                //Lusas ShapeCode.EllipticalHollow
                case ShapeCode.EllipticalHollow:
                    double _D36;
                    double.TryParse(data[2], out _D36);
                    double _B36;
                    double.TryParse(data[3], out _B36);
                    double _T36;
                    double.TryParse(data[4], out _T36);
                    // Columns are read as D, B and T, and B is passed first, ahead of D.
                    return new LANRITORParametricSectionEllipticalHollow("",
                        cm2m(_B36),//ordered wrong
                        cm2m(_D36),
                        cm2m(_T36));
                default:
                    // Each unconverted code is recorded once, however many rows use it.
                    if (!m_leftovers.Contains(val))
                        m_leftovers.Add(val);
                    return null;
            }
        }

        /// <summary>
        /// Converts centimetres to metres, so 12.7 becomes 0.127.
        /// </summary>
        private static double cm2m(double val) { return val * 0.01; }

        //from American SECTIONS (mks).lsv
        private static double slope2deg(double m)
        {
            // Turns a slope into an angle in degrees and adds 90. A slope of 0 gives 90, a slope
            // of 1 gives 135, and a slope of -1 gives 45.
            return (Math.Atan(m) * 180 / Math.PI) + 90;
        }


    }
}
