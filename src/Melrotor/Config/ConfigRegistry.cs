/*
 * Keeps one program's settings as strings in the registry and reads them back through typed
 * getters that fall back to a default. Writes go through the indexer and every getter opens the
 * key afresh, so two instances made with the same name share their values.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Melrotor.Config
{
    /// <summary>
    /// Settings of one program, kept under HKEY_CURRENT_USER\Software\Melrotor\{AppName} so they
    /// survive a restart. Values are stored as text, numbers in invariant culture; a missing or
    /// unreadable value gives the default.
    /// </summary>
    public class ConfigRegistry
    {
        private readonly string KeyName;

        public ConfigRegistry(string AppName)
        {
            KeyName = @"Software\Melrotor\" + AppName;
        }

        public object this[string Key]
        {
            set
            {
                using (RegistryKey K = Registry.CurrentUser.CreateSubKey(KeyName))
                {
                    // Convert.ToString turns null into an empty string, which the number and bool
                    // getters then fail to parse, so they give their defaults.
                    K.SetValue(Key, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
        }

        public string AsString(string Key, string Default)
        {
            // OpenSubKey gives null when nothing has been written yet, and the getter then returns
            // Default.
            using (RegistryKey K = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                object V = K == null ? null : K.GetValue(Key);
                return V == null ? Default : V.ToString();
            }
        }

        public int AsInteger(string Key, int Default)
        {
            int V;
            // For example, a stored "12" gives 12, while "1.5" or an empty value gives Default.
            return int.TryParse(AsString(Key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out V) ? V : Default;
        }

        public double AsDouble(string Key, double Default)
        {
            double V;
            return double.TryParse(AsString(Key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out V) ? V : Default;
        }

        public bool AsBool(string Key, bool Default)
        {
            bool V;
            // bool.TryParse ignores case, so the "True" and "False" that Convert.ToString writes
            // for bools read back.
            return bool.TryParse(AsString(Key, null), out V) ? V : Default;
        }
    }
}
