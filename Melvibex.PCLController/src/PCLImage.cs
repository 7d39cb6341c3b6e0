/*
 * Static facade that forwards image-size queries to the IPCLImage installed by MakeReal:
 * asynchronously for a remote URL, synchronously for a local path.
 */
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
    public interface IPCLImage
    {
        Task<int[]> GetRemoteImageSize(string url);

        int[] GetImageSize(string path);
    }

    public static class PCLImage
    {
        static IPCLImage real;

        public static void MakeReal(IPCLImage concrete)
        {
            real = concrete;
        }

        public static Task<int[]> GetRemoteImageSize(string url)
        {
            return real.GetRemoteImageSize(url);
        }

        /// <summary>
        /// Throws NullReferenceException if MakeReal has not run.
        /// </summary>
        public static int[] GetImageSize(string path)
        {
            return real.GetImageSize(path);
        }
    }
}
