using System.Collections.Specialized;
using System.Configuration;

namespace SysaRia.Properties
{
    /// <summary>
    /// The user settings of the program. They have no default values: Program.Main creates each
    /// collection on the first run and saves it.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The settings of the current user
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Saved solutions; Program.Main creates the collection
        /// </summary>
        [UserScopedSetting]
        public StringCollection SavedSolutions
        {
            get { return (StringCollection)this["SavedSolutions"]; }
            set { this["SavedSolutions"] = value; }
        }

        /// <summary>
        /// Values of the saved patients joined with '|', at the same index as their IDs
        /// </summary>
        [UserScopedSetting]
        public StringCollection PatientsData
        {
            get { return (StringCollection)this["PatientsData"]; }
            set { this["PatientsData"] = value; }
        }

        /// <summary>
        /// IDs of the saved patients: surname and year of birth
        /// </summary>
        [UserScopedSetting]
        public StringCollection PatientsIDs
        {
            get { return (StringCollection)this["PatientsIDs"]; }
            set { this["PatientsIDs"] = value; }
        }

        /// <summary>
        /// Visibility flags of the 16 NRAS results table columns
        /// </summary>
        [UserScopedSetting]
        public StringCollection resultsTableSettingsNRAS
        {
            get { return (StringCollection)this["resultsTableSettingsNRAS"]; }
            set { this["resultsTableSettingsNRAS"] = value; }
        }
    }
}
