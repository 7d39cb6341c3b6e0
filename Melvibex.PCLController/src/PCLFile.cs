/*
 * Static facade over a platform IPCLFile that performs file and directory operations and returns
 * the standard folder paths. MakeReal installs the implementation and must be called before any
 * other member, since each method forwards to it directly. The three folder getters differ: they
 * query the implementation once and then return the cached path.
 */
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Melvibex.PCLController
{
    public interface IPCLFile
    {
        Task CopyAsync(string src, string dest);

        void WriteAllBytes(string path, byte[] bytes);
        void DeleteFile(string path);
        void CreateDirectory(string path);
        bool FileExists(string path);
        bool DirectoryExists(string path);
        List<string> GetDirectories(string path);

        List<string> GetFiles(string path);
        IEnumerable<string> EnumerateFiles(string path);
        void DeleteDirectory(string path);
        string GetDocumentFolder();
        string GetLibraryFolder();
        string GetDownloadFolder();
        Stream OpenRead(string path);
        Stream CreateFile(string path);
        void MoveFile(string src, string to);
        byte[] ReadAllBytes(string path);
    }

    public static class PCLFile
    {
        static IPCLFile real;
        /// <summary>
        /// Lazy caches for the folder getters. MakeReal does not clear them, so a path fetched
        /// before swapping implementations stays in use.
        /// </summary>
        static string documentFolder;
        static string libraryFolder;
        static string downloadFolder;

        public static void MakeReal(IPCLFile concrete)
        {
            real = concrete;
        }

        /// <summary>
        /// Returns the implementation's task as is; the caller awaits it.
        /// </summary>
        public static Task CopyAsync(string src, string dest)
        {
            return real.CopyAsync(src, dest);
        }

        public static void WriteAllBytes(string path, byte[] bytes)
        {
            real.WriteAllBytes(path, bytes);
        }

        public static void DeleteFile(string path)
        {
            real.DeleteFile(path);
        }

        public static void CreateDirectory(string path)
        {
            real.CreateDirectory(path);
        }

        public static bool FileExists(string path)
        {
            return real.FileExists(path);
        }

        public static bool DirectoryExists(string path)
        {
            return real.DirectoryExists(path);
        }

        public static List<string> GetDirectories(string path)
        {
            return real.GetDirectories(path);
        }

        /// <summary>
        /// GetFiles returns a list while EnumerateFiles returns a sequence; both come straight from
        /// the implementation.
        /// </summary>
        public static List<string> GetFiles(string path)
        {
            return real.GetFiles(path);
        }

        /// <summary>
        /// Passes the sequence through; whether it is lazy depends on the implementation.
        /// </summary>
        public static IEnumerable<string> EnumerateFiles(string path)
        {
            return real.EnumerateFiles(path);
        }

        public static void DeleteDirectory(string path)
        {
            real.DeleteDirectory(path);
        }

        /// <summary>
        /// A null answer from the implementation is not cached, so the next call asks again; a
        /// non-null path is fetched only once.
        /// </summary>
        public static string GetDocumentFolder()
        {
            if (documentFolder == null)
                documentFolder = real.GetDocumentFolder();
            return documentFolder;
        }

        /// <summary>
        /// Same caching rule as GetDocumentFolder.
        /// </summary>
        public static string GetLibraryFolder()
        {
            if (libraryFolder == null)
                libraryFolder = real.GetLibraryFolder();
            return libraryFolder;
        }

        /// <summary>
        /// Same caching rule as GetDocumentFolder.
        /// </summary>
        public static string GetDownloadFolder()
        {
            if (downloadFolder == null)
                downloadFolder = real.GetDownloadFolder();
            return downloadFolder;
        }

        public static Stream OpenRead(string path)
        {
            return real.OpenRead(path);
        }

        public static Stream CreateFile(string path)
        {
            return real.CreateFile(path);
        }

        public static void MoveFile(string src, string to)
        {
            real.MoveFile(src, to);
        }

        public static byte[] ReadAllBytes(string path)
        {
            return real.ReadAllBytes(path);
        }
    }
}
