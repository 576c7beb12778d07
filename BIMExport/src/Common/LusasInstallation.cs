/*
 * Locates and launches the installed modeller. The version selector executable is found through
 * the Windows file-association API for the "Lusas.VersionSelector" class. It is then either
 * started with an .mdl or .elvb file, or run with -latestDir to print the newest installation
 * folder, from which lusas_m.exe is started with caller-supplied arguments. Failure to resolve the
 * association surfaces as InstalledLUSASPathNotFound. The configured scripting language for a
 * given version is read from the current user's registry options.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace BIMExport.Common
{
    public static class LusasInstallation
    {
        public class InstalledLUSASPathNotFound : Exception { public InstalledLUSASPathNotFound() : base() { } }

        public enum LANRITORScriptingLanguage { VBscript = 0, Python = 1 }
        public static LANRITORScriptingLanguage getConfiguredScriptingLanguage(int versionMajor, int versionMinor)
        {
            // Example: version 21.1 gives a key path ending in "Modeller 21.1\Options".
            var registryRoot = string.Format("HKEY_CURRENT_USER\\Software\\PrideRen\\LUSAS Modeller {0}.{1}\\Options", versionMajor, versionMinor);
            try
            {
                // Registry.GetValue returns the VBscript default when the value is missing, and
                // null when the key doesn't exist; Convert.ToInt32(null) gives 0, which is also
                // VBscript.
                return (LANRITORScriptingLanguage)Convert.ToInt32(Microsoft.Win32.Registry.GetValue(registryRoot, "ScriptingLanguage", (int)LANRITORScriptingLanguage.VBscript));
            }
            catch { Logging.OperationLog.addMessage("Failed to get scripting language from " + registryRoot + ". Defaulting to VBscript."); return LANRITORScriptingLanguage.VBscript; }
        }

        /// <summary>
        /// False both when the association can't be resolved and when the resolved executable is
        /// not on disk.
        /// </summary>
        public static bool existsValidInstalledLUSASPath()
        {
            try
            {
                if (!File.Exists(getLUSASVersionSelectorPath())) { return false; }
            }
            catch (InstalledLUSASPathNotFound) { return false; }
            return true;
        }

        public static string getLUSASVersionSelectorPath()
        {
            // Any failure in the lookup, including a non-success return code, becomes
            // InstalledLUSASPathNotFound, so callers only need to catch that one type.
            try { return Shlwapi.GetAssocQueryString(Shlwapi.AssocStr.Executable, "Lusas.VersionSelector"); }
            catch { throw new LusasInstallation.InstalledLUSASPathNotFound(); }
        }

        public static Process startLusasWithFile(string filename)
        {
            // The extension check is case-sensitive, so "model.MDL" is rejected.
            if (!filename.EndsWith(".mdl") && !filename.EndsWith(".elvb"))
            {
                throw new RestrictedByLANRITORException("Only supported files are .elvb and .mdl files.");
            }
            Process process = new Process();
            process.StartInfo.FileName = getLUSASVersionSelectorPath();
            // The file name is quoted so that a path containing spaces reaches the selector as one
            // argument.
            process.StartInfo.Arguments = "\"" + filename + "\"";
            process.StartInfo.UseShellExecute = false;
            process.Start();
            return process;
        }

        public static string tryGetLatestLusasInstallationPath()
        {
            string selector;
            // The not-found exception propagates unchanged; only a selector path that does not
            // exist on disk turns into a null result.
            try { selector = getLUSASVersionSelectorPath(); } catch (InstalledLUSASPathNotFound)
            {
                throw;
            }
            if (!File.Exists(selector)) { return null; }
            // Version selector can be used to look up installation path to the most recent LUSAS modle #
            var p = Process.Start(
                new ProcessStartInfo
                {
                    FileName = selector,
                    Arguments = "-latestDir",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                });
            using (p)
            {
                // Standard output is read to the end before WaitForExit, so the child cannot block
                // on a full output pipe while this process waits for it. The text is returned
                // without the trailing newline that the selector prints.
                string installationPath = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return installationPath.Trim();
            }
        }

        public static Process tryRunLatestLusasM(params string[] arguments)
        {
            // Prefers a "Programs (x86)" subfolder over "Programs" when both exist, and throws
            // DirectoryNotFoundException when neither does.
            var latestpath = tryGetLatestLusasInstallationPath();
            // path will be to root of installation. Typically, we need the 'Programs' subfolder
            if (Directory.Exists(Path.Combine(latestpath, "Programs (x86)"))) { latestpath = Path.Combine(latestpath, "Programs (x86)"); }
            else if (Directory.Exists(Path.Combine(latestpath, "Programs"))) { latestpath = Path.Combine(latestpath, "Programs"); }
            else { throw new DirectoryNotFoundException("Could not locate Programs directory in Lusas installation path."); }
            string exePath = Path.Combine(latestpath, "lusas_m.exe");
            if (!File.Exists(exePath)) { throw new FileNotFoundException("Lusas_m.exe could not be found in the installation directory."); }
            Process process = new Process();
            process.StartInfo.FileName = exePath;
            // Arguments are joined with single spaces and no quoting, so an argument that contains
            // a space is seen as two arguments by the started program.
            process.StartInfo.Arguments = string.Join(" ", arguments); // should be a space delimited list of the arguments from lusas m manual
            process.StartInfo.UseShellExecute = false;
            process.Start();
            return process;
        }

        /// <summary>
        /// Wraps AssocQueryString from Shlwapi.dll, the Windows function that looks up strings
        /// registered for a file association or ProgID.
        /// </summary>
        static class Shlwapi
        {
            [DllImport("Shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
            static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string pszExtra, [Out] StringBuilder pszOut, ref uint pcchOut);

            /// <summary>
            /// Uses the two-call pattern. The first call passes a null buffer and only asks for the
            /// required length, reporting success as 1 (S_FALSE). The second call fills a buffer of
            /// that size and reports success as 0 (S_OK). Any other code throws
            /// InvalidOperationException.
            /// </summary>
            public static string GetAssocQueryString(AssocStr association, string extension)
            {
                uint length = 0;
                uint uiRet = AssocQueryString(AssocF.None, association, extension, null, null, ref length);
                if (uiRet != 1) { throw new InvalidOperationException($"Could not determine associated string, unable to get the required buffer length. Error code: {uiRet}"); }
                // The length reported by the first call includes the terminating null character.
                var sb = new StringBuilder((int)length);
                uiRet = AssocQueryString(AssocF.None, association, extension, null, sb, ref length);
                if (uiRet != 0) { throw new InvalidOperationException($"Could not determine associated string. Error code: {uiRet}"); }
                return sb.ToString();
            }

            // ReSharper disable UnusedMember.Local

            public enum AssocF : uint
            {
                None = 0,
                Init_NoRemapCLSID = 0x1,
                Init_ByExeName = 0x2,
                Open_ByExeName = 0x2,
                Init_DefaultToStar = 0x4,
                Init_DefaultToFolder = 0x8,
                NoUserSettings = 0x10,
                NoTruncate = 0x20,
                Verify = 0x40,
                RemapRunDll = 0x80,
                NoFixUps = 0x100,
                IgnoreBaseClass = 0x200,
                Init_IgnoreUnknown = 0x400,
                Init_FixedProgId = 0x800,
                IsProtocol = 0x1000,
                InitForFile = 0x2000
            }

            /// <summary>
            /// Members start at 1 and count up by one, matching the native ASSOCSTR numbering, so
            /// the Executable value passed above is 2.
            /// </summary>
            public enum AssocStr
            {
                Command = 1,
                Executable,
                FriendlyDocName,
                FriendlyAppName,
                NoOpen,
                ShellNewValue,
                DDECommand,
                DDEIfExec,
                DDEApplication,
                DDETopic,
                InfoTip,
                QuickTip,
                TileInfo,
                ContentType,
                DefaultIcon,
                ShellExtension,
                DropTarget,
                DelegateExecute,
                SupportedUriProtocols,
                ProgID,
                AppID,
                AppPublisher,
                AppIconReference,
                Max
            }
            // ReSharper restore UnusedMember.Local
        }
    }
}
