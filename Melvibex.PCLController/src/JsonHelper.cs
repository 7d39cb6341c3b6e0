/*
 * Extension methods over Newtonsoft.Json that turn objects into JSON text and parse text back,
 * converting any parse failure into an empty result instead of an exception.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Melvibex.PCLController
{
    public static class JsonHelper
    {
        public static string ToJsonString(this object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// When deserialization throws, this returns default(T): null for reference types, zero for
        /// numbers.
        /// </summary>
        public static T ToJsonObject<T>(this string str)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(str);
            }
            catch(Exception) {}

            return default(T);
        }

        /// <summary>
        /// Returns null on any exception, so callers can't tell bad JSON from a null result.
        /// </summary>
        public static object ToJsonObject(this string str, Type type)
        {
            try
            {
                return JsonConvert.DeserializeObject(str, type);
            }
            catch (Exception e) {}

            return null;
        }

        /// <summary>
        /// Null when the text is not a JSON array.
        /// </summary>
        public static JArray ToJsonArray(this string str)
        {
            try
            {
                return JArray.Parse(str);
            }
            catch (Exception e) {}

            return null;
        }
    }
}
