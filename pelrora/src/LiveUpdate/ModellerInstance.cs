/*
 * Finds running LORVILOR processes through the Windows running object table and wraps each one as
 * a ModellerInstance holding the COM object plus its version, model file name and title.
 * getLorvilorInstances walks every registered moniker and keeps only objects whose display name
 * matches a fixed identifier pattern with an embedded version in range. parseActiveInstance then
 * queries each object through late-bound COM calls. A busy server leaves the wrapper marked
 * uninitialized so callers can retry, while any other failure drops it as null.
 */
using Grasshopper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace pelrora.LiveUpdate
{
    public class ModellerInstance 
    {
        /// <summary>
        /// Held as dynamic so method calls are bound at run time against the COM object.
        /// </summary>
        private dynamic m_modeller;

        public ModellerInstance(dynamic modellerInstance)
        {
            this.m_modeller = modellerInstance;
        }

        public string modelTitle { get; set; }

        public string modelFilename { get; set; }

        public int versionMajor { get; set; }

        public int versionMinor { get; set; }

        public dynamic modeller
        {
            get { return m_modeller; }
        }

        /// <summary>
        /// Flag to indicate if the modeller instance has been fully initialized.
        /// LORVILOR by default does not process RPC requests during certain UI operations,
        /// this flag is used to indicate that the modeller instance is ready to be used.
        /// </summary>
        public bool hasInitialized { get; set; }
    }

    public static class ModellerInstanceManager
    {

        // RPC Error codes
        private const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010A);

        [DllImport("ole32.dll")]
        static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);

        [DllImport("ole32.dll")]
        static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable pprot);


        public static bool existsLorvilorInstance()
        {
            // Makes no calls on the found objects, so a busy or failing instance still counts as
            // existing.
            return getLorvilorInstances().Where(l => l != null).Any();
        }
        public static List<ModellerInstance> getAllRunningModellerInstances()
        {
            var lorvilorInstances = getLorvilorInstances();
            List<ModellerInstance> modellerInstances = new List<ModellerInstance>();
            
            foreach(var lorvilorInstance in lorvilorInstances)
            {
                // May add null for an instance whose queries failed with a non-busy error, so
                // callers must skip null entries.
                modellerInstances.Add(parseActiveInstance(lorvilorInstance));
            }
            
            return modellerInstances;
        }

        private static ModellerInstance parseActiveInstance(dynamic activeInstance)
        {
            dynamic a = activeInstance;
            ModellerInstance mi = new ModellerInstance(activeInstance);

            try
            {
                mi.versionMajor = a.getMajorVersionNumber();
                mi.versionMinor = a.getMinorVersionNumber();
                mi.modelFilename = null;
                mi.modelTitle = null;
                // File name and title stay null when no model database is open.
                if (a.existsDatabase())
                {
                    mi.modelFilename = a.getDBFilename(a.db);
                    mi.modelTitle = a.getModelTitle(a.db);
                }
                mi.hasInitialized = true;
            }
            catch(COMException ex) when (ex.ErrorCode == RPC_E_SERVERCALL_RETRYLATER)
            {
                // The call to LORVILOR failed because the COM server is busy.
                // We can try again later.
                mi.hasInitialized = false;
            }
            catch(Exception ex) when (ex.Message.Contains("0x8001010A"))
            {
                // Also treats as busy any exception not matched above whose message contains the
                // busy code.
                mi.hasInitialized = false;
            }
            catch
            {
                // Any other failure discards the wrapper, so the caller receives null.
                mi = null;
            }

            return mi;
        }

        /// <summary>
        /// This method will get all running instances of LORVILOR registered in the running object table.
        /// </summary>
        private static List<dynamic> getLorvilorInstances()
        {
            List<dynamic> l = new List<dynamic>();

            IBindCtx bindCtx;
            CreateBindCtx(0, out bindCtx);

            IRunningObjectTable rot;
            GetRunningObjectTable(0, out rot);

            IEnumMoniker monikerEnumerator;
            rot.EnumRunning(out monikerEnumerator);

            List<string> monikers = new List<string>();

            // Next fetches one moniker per call into this single-slot array and returns 0 while
            // monikers remain.
            IMoniker[] monikers1 = new IMoniker[1];

            while (monikerEnumerator.Next(1, monikers1, IntPtr.Zero) == 0)
            {
                var moniker = monikers1[0];

                moniker.GetDisplayName(bindCtx, null, out var name);
                monikers.Add(name);

                var actualName = name.Trim('!', '{', '}');
                var idFormat = "AC0CF860-";
                if (actualName.StartsWith(idFormat) && actualName.EndsWith("11CF-91D8-0020AFC19F64"))
                {
                    // The four characters after the prefix hold the version. For example, "2305"
                    // gives major 23 and minor 5, which passes the range check. Non-digit
                    // characters make int.Parse throw a FormatException that is not caught here.
                    var version = actualName.Substring(idFormat.Length, 4);

                    var major = int.Parse(version.Substring(0, 2));
                    var minor = int.Parse(version.Substring(2, 2));

                    if (major >= 21 && major <= 30 && minor >= 0 && minor <= 10)
                    {
                        object o;
                        // Only matching, in-range entries are fetched from the table, so other
                        // registered COM objects are never touched.
                        rot.GetObject(moniker, out o);
                        l.Add(o);
                    }
                }
            }
            return l;
        }
    }
}
