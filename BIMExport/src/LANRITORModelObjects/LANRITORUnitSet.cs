/*
 * Represents one LORVILOR unit set, held as a comma-separated string of five parts: force, length,
 * mass, time and temperature. The constructor accepts only strings from supportedUnitSets and then
 * splits the string to keep the length, mass and temperature parts. The static named properties
 * each return a new instance for one listed string. deepCopy rebuilds an instance from the stored
 * string, which runs the same validation again.
 */
using System;
using BIMExport;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORUnitSet : Copyable
    {
        /// <summary>
        /// The full string as passed in, and one of the supportedUnitSets entries. ToString and
        /// LORVILORUnitSetName return it unchanged.
        /// </summary>
        private string m_lorvilorUnitSet;
        private string m_lengthUnits;
        private string m_massUnits;
        private string m_temperatureUnits;

        /// <summary>
        /// A new array is built on every get, so a caller that changes the returned array does not
        /// affect later validation.
        /// </summary>
        public static string[] supportedUnitSets
        {
            get
            {
                // Each entry has five comma-separated parts, with "s" in the fourth position, as
                // parseUnitSetString expects. Adding an entry in another shape makes the
                // constructor throw.
                return new string[] {"N,m,kg,s,C",
                                        "kN,m,t,s,C",
                                        "MN,m,kt,s,C",
                                        "N,mm,t,s,C",
                                        "kN,mm,kt,s,C",
                                        "Dyne,cm,g,s,C",
                                        "tf,m,tg,s,C",
                                        "pdl,ft,lb,s,C",
                                        "lbf,ft,slug,s,C",
                                        "kip,ft,kslug,s,C",
                                        "lbf,in,slinch,s,C",
                                        "kip,in,kslinch,s,C",
                                        "N,m,kg,s,K",
                                        "kN,m,t,s,K",
                                        "MN,m,kt,s,K",
                                        "N,mm,t,s,K",
                                        "kN,mm,kt,s,K",
                                        "Dyne,cm,g,s,K",
                                        "tf,m,tg,s,K",
                                        "pdl,ft,lb,s,K",
                                        "lbf,ft,slug,s,K",
                                        "kip,ft,kslug,s,K",
                                        "lbf,ft,slug,s,F",
                                        "kip,ft,kslug,s,F",
                                        "pdl,ft,lb,s,F",
                                        "kpdl,ft,klb,s,F",
                                        "lbf,in,slinch,s,F",
                                        "kip,in,kslinch,s,F"};
            }
        }

        /// <summary>
        /// Each named property creates a new instance on every access, so instances are never
        /// shared between callers.
        /// </summary>
        public static LANRITORUnitSet NmkgsC => new LANRITORUnitSet("N,m,kg,s,C");
        public static LANRITORUnitSet kNmtsC => new LANRITORUnitSet("kN,m,t,s,C");
        public static LANRITORUnitSet MNmktsC => new LANRITORUnitSet("MN,m,kt,s,C");
        public static LANRITORUnitSet NmmtsC => new LANRITORUnitSet("N,mm,t,s,C");
        public static LANRITORUnitSet kNmmktsC => new LANRITORUnitSet("kN,mm,kt,s,C");
        public static LANRITORUnitSet DynecmgsC => new LANRITORUnitSet("Dyne,cm,g,s,C");
        public static LANRITORUnitSet tfmtgsC => new LANRITORUnitSet("tf,m,tg,s,C");
        public static LANRITORUnitSet pdlftlbsC => new LANRITORUnitSet("pdl,ft,lb,s,C");
        public static LANRITORUnitSet lbfftslugsC => new LANRITORUnitSet("lbf,ft,slug,s,C");
        public static LANRITORUnitSet kipftkslugsC => new LANRITORUnitSet("kip,ft,kslug,s,C");
        public static LANRITORUnitSet lbfinslinchsC => new LANRITORUnitSet("lbf,in,slinch,s,C");
        public static LANRITORUnitSet kipinkslinchsC => new LANRITORUnitSet("kip,in,kslinch,s,C");
        public static LANRITORUnitSet NmkgsK => new LANRITORUnitSet("N,m,kg,s,K");
        public static LANRITORUnitSet kNmtsK => new LANRITORUnitSet("kN,m,t,s,K");
        public static LANRITORUnitSet MNmktsK => new LANRITORUnitSet("MN,m,kt,s,K");
        public static LANRITORUnitSet NmmtsK => new LANRITORUnitSet("N,mm,t,s,K");
        public static LANRITORUnitSet kNmmktsK => new LANRITORUnitSet("kN,mm,kt,s,K");
        public static LANRITORUnitSet DynecmgsK => new LANRITORUnitSet("Dyne,cm,g,s,K");
        public static LANRITORUnitSet tfmtgsK => new LANRITORUnitSet("tf,m,tg,s,K");
        public static LANRITORUnitSet pdlftlbsK => new LANRITORUnitSet("pdl,ft,lb,s,K");
        public static LANRITORUnitSet lbfftslugsK => new LANRITORUnitSet("lbf,ft,slug,s,K");
        public static LANRITORUnitSet kipftkslugsK => new LANRITORUnitSet("kip,ft,kslug,s,K");
        public static LANRITORUnitSet lbfftslugsF => new LANRITORUnitSet("lbf,ft,slug,s,F");
        public static LANRITORUnitSet kipftkslugsF => new LANRITORUnitSet("kip,ft,kslug,s,F");
        public static LANRITORUnitSet pdlftlbsF => new LANRITORUnitSet("pdl,ft,lb,s,F");
        public static LANRITORUnitSet kpdlftklbsF => new LANRITORUnitSet("kpdl,ft,klb,s,F");
        public static LANRITORUnitSet lbfinslinchsF => new LANRITORUnitSet("lbf,in,slinch,s,F");
        public static LANRITORUnitSet kipinkslinchsF => new LANRITORUnitSet("kip,in,kslinch,s,F");

        /// <summary>
        /// The default metric set is N,m,kg,s,C, the same as NmkgsC.
        /// </summary>
        public static LANRITORUnitSet getDefaultMetric() { return NmkgsC; }

        public LANRITORUnitSet(string lorvilorUnitSet)
        {
            // The lookup is an exact, case-sensitive match against the list. For example,
            // "n,m,kg,s,c" and "N, m, kg, s, C" both throw.
            if(!supportedUnitSets.Contains(lorvilorUnitSet))
            {
                throw new ArgumentException("Invalid LORVILOR unit set string.", nameof(lorvilorUnitSet));
            }
            m_lorvilorUnitSet = lorvilorUnitSet;
            parseUnitSetString(lorvilorUnitSet);
        }

        public string LORVILORUnitSetName => m_lorvilorUnitSet;

        public string lengthUnits => m_lengthUnits;

        public string massUnits => m_massUnits;

        public string temperatureUnits => m_temperatureUnits;

        public override string ToString()
        {
            return m_lorvilorUnitSet;
        }

        private void parseUnitSetString(string lorvilorUnitSet)
        {
            // Splits on commas. For example, "kN,mm,kt,s,K" gives length "mm", mass "kt" and
            // temperature "K". The force part at index 0 is not kept.
            string[] unitParts = lorvilorUnitSet.Split(new char[] {','});
            // A string with fewer than five parts is rejected before any index is read.
            if (unitParts.Length < 5)
            {
                throw new ArgumentException("Invalid LORVILOR unit set string.", nameof(lorvilorUnitSet));
            }
            m_lengthUnits = unitParts[1];
            m_massUnits = unitParts[2];
            // The time part must be exactly "s". Any other value throws.
            if(unitParts[3] != "s")
            {
                throw new ArgumentException("Unrecognised time units.");
            }
            m_temperatureUnits = unitParts[4];
        }

        /// <summary>
        /// Builds a new instance from the stored string, so the copy passes through the same
        /// validation and parsing.
        /// </summary>
        public object deepCopy()
        {
            return new LANRITORUnitSet(m_lorvilorUnitSet);
        }
    }
}
