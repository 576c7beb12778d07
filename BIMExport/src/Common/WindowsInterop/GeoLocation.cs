/*
 * Maps the user's Windows home location to a coarse region label. GetUserGeoID with the nation
 * class returns the id of the user's location, which is cast to Enums.GeoID and matched in a
 * switch. Any id without a matching case yields "(None)". LocationFriendlyName asks GetGeoInfo for
 * that location's display name in the user's default language.
 */
using BIMExport.Common;
using System.Runtime.InteropServices;
using System.Text;

namespace BIMExport.Common.WindowsInterop
{
    public static class GeoLocation
    {
        /// <summary>
        /// Named after the Windows SYSGEOCLASS and SYSGEOTYPE values that the geo functions take.
        /// </summary>
        const int GEOCLASS_NATION = 16,
            GEO_NATION = 1,
            GEO_LATITUDE = 2,
            GEO_LONGITUDE = 3,
            GEO_ISO2 = 4,
            GEO_ISO3 = 5,
            GEO_RFC1766 = 6,
            GEO_LCID = 7,
            GEO_FRIENDLYNAME = 8,
            GEO_OFFICIALNAME = 9,
            GEO_TIMEZONES = 10,
            GEO_OFFICIALLANGUAGES = 11;

        [DllImport("kernel32.dll")]
        static extern int GetUserGeoID(int geoId);

        [DllImport("kernel32.dll")]
        static extern int GetGeoInfo(int geoid, int GeoType, StringBuilder lpGeoData, int cchData, int langid);

        [DllImport("kernel32.dll")]
        static extern int GetUserDefaultLCID();

        /// <summary>
        /// Several countries share a label: Taiwan and Hong Kong SAR return "China", and every
        /// listed European country returns "Europe" except the United Kingdom, which has its own
        /// "UK".
        /// </summary>
        public static string getRegionFromLocale()
        {
            // The integer is cast directly, so a case matches only when the enum member's numeric
            // value equals the id Windows returns.
            switch ((Enums.GeoID)LocationGeoID())
            {
                // Africa
                case Enums.GeoID.SouthAfrica:
                    return "South Africa";

                // Asia
                case Enums.GeoID.India:
                    return "India";
                case Enums.GeoID.China:
                    return "China";
                case Enums.GeoID.Taiwan:
                    return "China";
                case Enums.GeoID.HongKongSAR:
                    return "China";

                // Europe
                case Enums.GeoID.CzechRepublic:
                    return "Europe";
                case Enums.GeoID.Denmark:
                    return "Europe";
                case Enums.GeoID.Netherlands:
                    return "Europe";
                case Enums.GeoID.Belgium:
                    return "Europe";
                case Enums.GeoID.Ireland:
                    return "Europe";
                case Enums.GeoID.Finland:
                    return "Europe";
                case Enums.GeoID.France:
                    return "Europe";
                case Enums.GeoID.Germany:
                    return "Europe";
                case Enums.GeoID.Austria:
                    return "Europe";
                case Enums.GeoID.Greece:
                    return "Europe";
                case Enums.GeoID.Hungary:
                    return "Europe";
                case Enums.GeoID.Italy:
                    return "Europe";
                case Enums.GeoID.Poland:
                    return "Europe";
                case Enums.GeoID.Norway:
                    return "Europe";
                case Enums.GeoID.Portugal:
                    return "Europe";
                case Enums.GeoID.Romania:
                    return "Europe";
                case Enums.GeoID.Spain:
                    return "Europe";
                case Enums.GeoID.Sweden:
                    return "Europe";
                case Enums.GeoID.Ukraine:
                    return "Europe";

                case Enums.GeoID.UnitedStates:
                    return "USA";
                case Enums.GeoID.UnitedKingdom:
                    return "UK";

                case Enums.GeoID.Australia:
                    return "Australia";
                case Enums.GeoID.Canada:
                    return "Canada";
                case Enums.GeoID.NewZealand:
                    return "New Zealand";

                // Asia
                case Enums.GeoID.Japan:
                    return "Japan";
                case Enums.GeoID.Korea:
                    return "Korea";

                // Default for all other countries of the world
                default:
                    return "(None)";
            }
        }

        static string LocationFriendlyName()
        {
            int id = LocationGeoID();
            int langid = (int)GetUserDefaultLCID();

            // The return value of GetGeoInfo is ignored; the result is whatever was written into
            // this 50-character buffer.
            StringBuilder sb = new StringBuilder(50);

            GetGeoInfo(id, GEO_FRIENDLYNAME, sb, sb.Capacity, langid);
            return sb.ToString();
        }

        /// <summary>
        /// Passing the nation class makes the id identify a country or region rather than a smaller
        /// area.
        /// </summary>
        static int LocationGeoID()
        {
            return GetUserGeoID(GEOCLASS_NATION);
        }
    }


}
