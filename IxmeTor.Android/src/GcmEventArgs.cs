using System;

namespace IxmeTor.Android
{
    /// <summary>
    /// Result of a GCM registration; the id is null when the registration failed.
    /// </summary>
    public class GcmEventArgs : EventArgs
    {
        public string RegisterationId { get; set; }
    }
}
