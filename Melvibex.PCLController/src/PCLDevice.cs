/*
 * Static facade over a platform IPCLDevice that reports OS, version, model and locale details.
 * MakeReal must run first; it also asks IsPad once and caches the answer, while every other call
 * is forwarded each time.
 */
namespace Melvibex.PCLController
{
    public interface IPCLDevice
    {
        int GetOSType();

        string GetClientVersion();

        string GetModelName();

        string GetLanguage();

        string GetLocale();

        string GetCountry();

        bool IsPad();
    }

    public static class PCLDevice
    {
        static IPCLDevice real;
        /// <summary>
        /// Captured in MakeReal; later changes from the implementation are not seen.
        /// </summary>
        static bool _isPad;

        public static void MakeReal(IPCLDevice concrete)
        {
            real = concrete;
            _isPad = real.IsPad();
        }

        public static int GetOSType()
        {
            return real.GetOSType();
        }

        public static string GetClientVersion()
        {
            return real.GetClientVersion();
        }

        public static string GetModelName()
        {
            return real.GetModelName();
        }

        public static string GetLanguage()
        {
            return real.GetLanguage();
        }

        public static string GetCountry()
        {
            return real.GetCountry();
        }

        public static string GetLocale()
        {
            return real.GetLocale();
        }

        /// <summary>
        /// Maps the language to a code page; e.g. language zh with country CN gives 936, and zh
        /// elsewhere gives 950. Any unlisted language gives 0.
        /// </summary>
        public static int GetCodePage()
        {
            string language = real.GetLanguage();
            if (language == "ko")
                return 949;
            else if (language == "ja")
                return 932;
            else if (language == "zh")
                return (real.GetCountry() == "CN") ? 936 : 950;
            return 0;
        }

        public static bool IsPad()
        {
            return _isPad;
        }
    }
}
