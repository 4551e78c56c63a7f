/*
 * Declares a three-state setting with fixed integer values 0 to 2.
 */
namespace App.Options
{
    internal enum Mode
    {
        /// <summary>
        /// Zero makes Disabled the default of any uninitialized Mode.
        /// </summary>
        Disabled = 0,
        Enabled = 1,
        Automatic = 2,
    }
}
