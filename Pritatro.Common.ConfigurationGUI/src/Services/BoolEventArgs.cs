using System;
using System.Runtime.Serialization;

namespace Pritatro.Common.ConfigurationGUI.Services
{
    /// <summary>
    /// EventArgs for bool
    /// </summary>
    public class BoolEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool IsConnected { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolEventArgs"/> class.
        /// </summary>
        /// <param name="isConnected">if set to <c>true</c> [is connected].</param>
        public BoolEventArgs(bool isConnected)
        {
            // True means the connection is up, so a single event type can report both connecting
            // and disconnecting.
            IsConnected = isConnected;
        }
    }
}
