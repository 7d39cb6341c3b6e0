/*
 * Static facade over a platform IPCLSaver that stores and reads string values by key in three
 * separate places: plain storage, backup storage and keychain. MakeReal must be called first,
 * since every method forwards straight to the implementation. The implementation decides where
 * each store lives and what Load returns for an unknown key.
 */
namespace Melvibex.PCLController
{
    public interface IPCLSaver
    {
        void Save(string key, string value);

        string Load(string key);

        void SaveToBackup(string key, string value);

        string LoadFromBackup(string key);

        string LoadFromKeychain(string key);

        void SaveToKeychain(string key, string value);
    }

    public static class PCLSaver
    {
        static IPCLSaver real;

        /// <summary>
        /// A later call replaces the earlier implementation.
        /// </summary>
        public static void MakeReal(IPCLSaver saver)
        {
            real = saver;
        }

        public static void Save(string key, string value)
        {
            real.Save(key, value);
        }

        public static string Load(string key)
        {
            return real.Load(key);
        }

        public static void SaveToBackup(string key, string value)
        {
            real.SaveToBackup(key, value);
        }

        public static string LoadFromBackup(string key)
        {
            return real.LoadFromBackup(key);
        }

        public static string LoadFromKeychain(string key)
        {
            return real.LoadFromKeychain(key);
        }

        public static void SaveToKeychain(string key, string value)
        {
            real.SaveToKeychain(key, value);
        }
    }
}
