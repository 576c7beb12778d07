/*
 * Finds running modeller applications by walking the COM Running Object Table, then asks each one
 * for its version and open model. getLusasInstances enumerates monikers, keeps display names that
 * match the modeller patterns and wraps each bound object. getAllRunningModellerInstances passes
 * every wrapper through parseActiveInstanceInfo, which fills in details, flags a busy server or
 * drops the entry. existsLusasInstance relies on the table scan alone. Progress goes to the
 * optional logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using BIMExport.Logging;
using System.Linq.Expressions;

namespace BIMExport.ModellerLink
{
    public static class ModellerInstanceManager
    {
        private const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010A);

        /// <summary>
        /// These native calls supply the bind context and the Running Object Table that
        /// getLusasInstances walks.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);
        [DllImport("ole32.dll")]
        private static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable pprot);

        public static bool existsLusasInstance(Logger logger = null)
        {
            // Makes no calls on the servers themselves, so it answers even when a modeller is
            // busy.
            return getLusasInstances(logger).Where(l => l != null).Any();
        }

        public static List<ModellerInstance> getAllRunningModellerInstances(Logger logger = null)
        {
            List<ModellerInstance> activeInstances = getLusasInstances(logger);
            List<ModellerInstance> instances = new List<ModellerInstance>();
            // Parse basic user information (e.g. filename, title)
            foreach (ModellerInstance instance in activeInstances)
            {
                // The result may be null for an instance that failed with a non-busy error, so the
                // list can hold nulls and the logged count includes them.
                instances.Add(parseActiveInstanceInfo(instance, logger));
            }
            logger?.appendLineWithTimestamp($"{typeof(ModellerInstanceManager).Name}: Extracted information for {instances.Count} LUSAS instances.");
            return instances;
        }

        private static ModellerInstance parseActiveInstanceInfo(ModellerInstance activeInstance, Logger logger = null)
        {
            // The calls are late-bound, so these method names are resolved against the COM object
            // only at run time.
            dynamic instance = activeInstance.modeller;
            try
            {
                activeInstance.versionMajor     = instance.getMajorVersionNumber();
                activeInstance.versionMinor     = instance.getMinorVersionNumber();
                // The instance is changed in place. Clearing both fields means one with no open
                // database reports null rather than values left from an earlier parse.
                activeInstance.modelFilename = null;
                activeInstance.modelTitle    = null;
                if (instance.existsDatabase())
                {
                    activeInstance.modelFilename = instance.db().getDBFilename();
                    activeInstance.modelTitle    = instance.db().getModelTitle();
                }
                activeInstance.hasInitialized = true;
            }
            catch (COMException ex) when (COMExceptions.isServerBusyException(ex))
            {
                // A busy server keeps its entry, with hasInitialized false. Fields assigned before
                // the throw keep what they were given.
                logger?.appendLineWithTimestamp($"{typeof(ModellerInstanceManager).Name}: Exception occured while getting Modeller instance info (\"{ex.Message}\")");
                activeInstance.hasInitialized = false;
            }
            catch (Exception ex)
            {
                logger?.appendLineWithTimestamp($"{typeof(ModellerInstanceManager).Name}: Exception occured while getting Modeller instance info (\"{ex.Message}\")");
                // Any other failure, including a COMException that is not a busy error, drops the
                // instance by returning null.
                activeInstance = null;
            }
            return activeInstance;
        }

        private static List<ModellerInstance> getLusasInstances(Logger logger = null)
        {
            List<ModellerInstance> instances = new List<ModellerInstance>();

            // First, find all running instances of the required server
            IBindCtx bindContext;
            CreateBindCtx(0, out bindContext);

            IRunningObjectTable runningObjectTable;
            GetRunningObjectTable(0, out runningObjectTable);

            IEnumMoniker enumeratedMonikers;
            runningObjectTable.EnumRunning(out enumeratedMonikers);

            IMoniker[] moniker = new IMoniker[1];
            // Next returns 0 while it fetched the one moniker asked for, so the loop stops at the
            // end of the table.
            while (enumeratedMonikers.Next(1, moniker, IntPtr.Zero) == 0)
            {
                var currentMoniker = moniker[0];

                string displayName;
                currentMoniker.GetDisplayName(bindContext, null, out displayName);

                // Trim only strips matching characters at the ends, so '!{BF1D…EC}.IFModeller'
                // becomes 'BF1D…EC}.IFModeller' and keeps its suffix.
                string id = displayName.Trim(new char[]{'!', '{', '}'});

                // eg.
                //Running Object (s): 
                //    1. '!{33E27481-59A7-45D2-89CD-A649B8258B49}'
                //    2. '!{BF1D6CCE-B7D0-4EB4-8103-0087E9FA41EC}.IFModeller'
                //    3. '!{C2215921-091F-11D3-ADD3-0060082E7F71}'
                //    4. '!{AC0CF860-1105-11CF-91D8-0020AFC19F64}'

                // Exclude the model and the session
                if (id.EndsWith(".IFModeller"))
                {
                    object runningObject;
                    runningObjectTable.GetObject(currentMoniker, out runningObject);
                    // Entries registered with the .IFModeller suffix are marked as allowing a
                    // unique connection.
                    instances.Add(new ModellerInstance(runningObject, canConnectUnique: true));
                }
                else
                {
                    const string ModellerFingerPrefix = "AC0CF860-";
                    if (id.StartsWith(ModellerFingerPrefix) && id.EndsWith("11CF-91D8-0020AFC19F64"))
                    {
                        // The four characters after the prefix hold two major and two minor
                        // version digits. Int32.Parse throws if they are not digits, and nothing
                        // here catches that.
                        string majorMinorVersionPart = id.Substring(ModellerFingerPrefix.Length, 4);
                        int majorVersion = Int32.Parse(majorMinorVersionPart.Substring(0, 2));
                        int minorVersion = Int32.Parse(majorMinorVersionPart.Substring(2, 2));
                        // Only major 21 with minor 0 to 10 is accepted. For example, 2105 gives 21
                        // and 5 and passes, while 1105 gives major 11 and is skipped.
                        bool isSupportedModellerId = majorVersion >= 21 && majorVersion <= 21 && minorVersion >= 0 && minorVersion <= 10;
                        if (isSupportedModellerId)
                        {
                            object runningObject;
                            runningObjectTable.GetObject(currentMoniker, out runningObject);
                            // These versioned class-id entries are marked as not allowing a unique
                            // connection.
                            instances.Add(new ModellerInstance(runningObject, canConnectUnique: false));
                        }
                    }
                }
            }
            logger?.appendLineWithTimestamp($"{typeof(ModellerInstanceManager).Name}: ROT yielded {instances.Count} LUSAS instances.");
            return instances;
        }
    }
}
