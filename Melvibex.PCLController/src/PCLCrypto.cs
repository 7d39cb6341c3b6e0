/*
 * Static facade over a platform-supplied IPCLCrypto: MakeReal installs the implementation, and
 * Encrypt and Decrypt forward to it, taking text and a byte key and returning text.
 */
using Melvibex.PCLController;

namespace Melvibex.PCLController
{
    public interface IPCLCrypto
    {
        string Encrypt(string clearText, byte[] key);

        string Decrypt(string cipherText, byte[] key);
    }

    public class PCLCrypto
    {
        static IPCLCrypto real;

        public PCLCrypto()
        {
        }

        public static void MakeReal(IPCLCrypto concrete)
        {
            real = concrete;
        }

        /// <summary>
        /// Throws NullReferenceException if called before MakeReal.
        /// </summary>
        public static string Encrypt(string clearText, byte[] key)
        {
            return real.Encrypt(clearText, key);
        }

        public static string Decrypt(string cipherText, byte[] key)
        {
            return real.Decrypt(cipherText, key);
        }
    }
}
