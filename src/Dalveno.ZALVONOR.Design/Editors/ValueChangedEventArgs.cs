using System;

namespace Dalveno.ZALVONOR.Editors
{
    /// <summary>
    /// Provides data for the ValueChanged event of the editors
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Construction is internal, so only this assembly raises the event. NewValue is null
        /// unless supplied.
        /// </summary>
        internal ValueChangedEventArgs(string newValue = null)
            : base()
        {
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the new property value (serialized in JSON format)
        /// </summary>
        public string NewValue { get; private set; }
    }
}
