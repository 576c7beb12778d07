/*
 * Decides whether a COMException means a busy or an unavailable RPC server, using the HRESULT in
 * ErrorCode or, failing that, the same code written as hex in the message text.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;


namespace BIMExport.ModellerLink
{
    public static class COMExceptions
    {
        private const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010A);
        private const int RPC_E_SERVER_UNAVAILABLE = unchecked((int)0x800706BA);

        public static bool isServerBusyException(System.Runtime.InteropServices.COMException ex)
        {
            // Either test alone is enough, so a wrapped exception whose message contains the code
            // still counts as busy.
            return ex.ErrorCode == RPC_E_SERVERCALL_RETRYLATER || ex.Message.Contains("0x8001010A");
        }

        public static bool isServerUnavailableException(System.Runtime.InteropServices.COMException ex)
        {
            return ex.ErrorCode == RPC_E_SERVER_UNAVAILABLE || ex.Message.Contains("0x800706BA");
        }
    }
}
