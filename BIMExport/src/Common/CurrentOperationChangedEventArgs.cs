/*
 * Event data that carries the name of the operation now in progress.
 */
using System;

namespace BIMExport.Common
{
    public class CurrentOperationChangedEventArgs : EventArgs
    {
        public string currentOperation { get; set;}
    }
}
