using Core;
using Microsoft.Win32;

namespace IXVANOR {
    /// <summary>
    /// Class that saves application settings in the registry
    /// </summary>
    public static class Register {
        /// <summary>
        /// Kept beside BASE_CU_PATH; the methods below build paths from StringTable entries instead
        /// of these constants.
        /// </summary>
        public const string BASE_LM_PATH = "SOFTWARE\\IXVANOR Solutions\\";
        public const string BASE_CU_PATH = @"Software\IXVANOR Solutions\";

        /// <summary>
        /// Removes a register value on a CurrentUser base key
        /// </summary>
        /// <param name="key">Key containing the value</param>
        /// <param name="value">Value name</param>
        /// <returns>If the operation was successful</returns>
        public static bool RemoveOnCu(string key, string value) {
            // A null or empty value name is refused here rather than passed to DeleteValue.
            if (string.IsNullOrEmpty(value)) {
                return false;
            }

            // Opened writable, because DeleteValue throws on a read-only handle.
            RegistryKey regKey = RegistryHandler(key, true);

            if (regKey == null) {
                return false;
            }

            // Any failure, such as a missing value or no access, is reported as false instead of
            // thrown.
            try {
                regKey.DeleteValue(value);
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Checks if a register key exists on a CurrentUser base key
        /// </summary>
        /// <param name="key">Key to look for</param>
        /// <returns>If the key exists</returns>
        public static bool ExistsOnCu(string key)
            => string.IsNullOrEmpty(key)
                ? false
                : RegistryHandler(key) != null;

        /// <summary>
        /// CreateSubKey also opens a key that already exists, so calling this twice is harmless.
        /// </summary>
        public static bool CreateOnCu(string key) {
            return key is null
                ? false
                : Registry.CurrentUser.CreateSubKey(StringTable.Decode(1) + key) != null;
        }

        /// <summary>
        /// Gets the registry key based on the given subKey
        /// </summary>
        /// <param name="subKey">SubKey for the registry</param>
        /// <param name="writable">If the value for the subkey is writable</param>
        /// <returns>RegistryKey object</returns>
        static RegistryKey RegistryHandler(string subKey, bool writable = false) {
            // Null is turned away before the path is joined, and any exception from OpenSubKey
            // also yields null, so callers only ever test for null.
            if (subKey == null) {
                return null;
            }

            try {
                return Registry.CurrentUser.OpenSubKey(StringTable.Decode(1) + subKey, writable);
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Loads a string value from the CurrentUser base key
        /// </summary>
        /// <param name="subKey">SubKey to search the key on</param>
        /// <param name="name">Name of value on the key</param>
        /// <returns>Returns the value or null if couldn't
        /// be loaded</returns>
        public static string LoadOnCu(string subKey, string name) {
            // A missing key or a missing value both come back as null; the handle is disposed
            // either way.
            using (var regKey = RegistryHandler(subKey)) {
                return regKey == null ? null : regKey.GetValue(name)?.ToString();
            }
        }

        /// <summary>
        /// Loads a string value from the LocalMachine base key
        /// </summary>
        /// <param name="subKey">SubKey to search the key on</param>
        /// <param name="key">Key on the subKey to get value from</param>
        /// <returns>The key</returns>
        public static string LoadOnLm(string subKey, string key) {
            // A null subKey gives an empty string, while a missing key or value gives null, so
            // callers have to handle both.
            if (subKey == null) {
                return string.Empty;
            }

            string completeSubKey = StringTable.Decode(48) + subKey;

            using (var regKey = Registry.LocalMachine.OpenSubKey(completeSubKey, false)) {
                return regKey?.GetValue(key)?.ToString();
            }
        }

        /// <summary>
        /// Saves a subKey with a key and value
        /// </summary>
        /// <param name="subKey">SubKey where to save</param>
        /// <param name="key">Key of where to save</param>
        /// <param name="value">Value to save</param>
        /// <returns>If the operation was successful</returns>
        public static bool SaveOnCu(string subKey, string key, string value) {
            // A null value is stored as an empty string, never skipped.
            if (subKey == null) {
                return false;
            }

            if (value == null) {
                value = string.Empty;
            }

            // The key is created first because RegistryHandler only opens existing keys.
            if (!ExistsOnCu(subKey)) {
                CreateOnCu(subKey);
            }

            using (var regKey = RegistryHandler(subKey, true)) {
                // Returns true even when the key could not be opened and nothing was written.
                regKey?.SetValue(key, value);
                return true;
            }
        }

        /// <summary>
        /// Booleans are stored as one of two StringTable strings, never as a registry DWORD.
        /// </summary>
        public static bool SaveOnCu(string subKey, string key, bool value)
            => SaveOnCu(subKey, key,
                        value == false
                            ? StringTable.Decode(95)
                            : StringTable.Decode(98));

        /// <summary>
        /// Saves a subKey with a key and value
        /// </summary>
        /// <param name="subKey">SubKey where to save</param>
        /// <param name="key">Key of where to save</param>
        /// <param name="value">Value to save</param>
        /// <returns>If the operation was successful</returns>
        public static bool SaveOnLm(string subKey, string key, string value) {
            if (subKey == null) {
                return false;
            }

            if (value == null) {
                value = string.Empty;
            }

            // The LocalMachine key is never created here; writing normally needs elevated rights.
            using (var regKey = Registry.LocalMachine.OpenSubKey(StringTable.Decode(48) + subKey, true)) {
                // A missing key counts as success, so true does not prove the value was saved.
                if (regKey == null) {
                    return true;
                }

                regKey.SetValue(key, value);
                return true;
            }
        }
    }
}
