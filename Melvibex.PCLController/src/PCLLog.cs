/*
 * Holds a one-bit non-blocking flag and a logging facade. BitLocker's TryEnter atomically flips
 * its flag from 0 to 1 and reports success. Exit, also run by Dispose, clears the flag without
 * checking who set it. PCLLogger forwards text to the installed IPCLLogger and silently drops it
 * when none is installed.
 */
using System;
using Newtonsoft.Json;

namespace Melvibex.PCLController
{
    public class BitLocker : IDisposable
    {
        int locker = 0;

        public BitLocker()
        {
        }

        public void Dispose()
        {
            Exit();
        }

        public bool TryEnter()
        {
            if (System.Threading.Interlocked.CompareExchange(ref locker, 1, 0) == 0)
            {
                return true;
            }
            return false;
        }

        public void Exit()
        {
            locker = 0;
        }

        public bool Locked
        {
            get
            {
                return (locker == 1);
            }
        }
    }

    public interface IPCLLogger
    {
        void WriteLog(string text);
    }

    public static class PCLLogger
    {
        static IPCLLogger real;

        public static void MakeReal(IPCLLogger concrete)
        {
            real = concrete;
        }

        public static void WriteLog(string text)
        {
            if (real != null)
                real.WriteLog(text);
        }
    }
}
