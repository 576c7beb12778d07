/*
 * Exception type that adds nothing beyond the two base constructors.
 */
using System;

namespace BIMExport.Common
{
    public class RestrictedByLANRITORException : Exception
    {
        public RestrictedByLANRITORException() : base() { }
        public RestrictedByLANRITORException(string message) : base(message) { }
    }
}
