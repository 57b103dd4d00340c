using System;

namespace App.Classes.Kit
{
    /// <summary>
    /// Per-device store of string values under caller-chosen keys. Each key holds one value, and
    /// writing again replaces it.
    /// </summary>
    public interface IKeyChainService
    {
        /// <summary>
        /// Returns true if it's set, otherwise false
        /// </summary>
        /// <param name="key">User defined key to be able to retrieve the value</param>
        /// <param name="value">Value to be written</param>
        bool SetValue(string key, string value);

        /// <summary>
        /// Returns the value or null if not found
        /// </summary>
        /// <param name="key">User defined key to be able to retrieve the value</param>
        String GetValue(string key);

        /// <summary>
        /// Removes a key from the device returning true if it was removed successfully or false otherwise
        /// </summary>
        /// <param name="key">User defined key</param>
        bool RemoveValue(string key);
    }
}
