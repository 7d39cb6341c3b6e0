/*
 * Thin wrappers over PCLSaver and PCLCrypto. Load<T> returns defaultValue for a missing or empty
 * entry and parses non-string types from JSON, so a value must be loaded as the same type it was
 * saved as. Encrypt and Decrypt use the same fixed appKey, so text only decrypts through this
 * class.
 */
using System.Text;
using Melvibex.PCLController;

namespace OtakusRoom
{
	// Saved values and the app's own encryption: strings are kept raw, other values as JSON.
	public static class PCLHelper
	{
		static readonly byte[] appKey = Encoding.UTF8.GetBytes("OtakusRoom.AppKey.2015.Melvibex!");

		public static string Load(string key)
		{
			return PCLSaver.Load(key);
		}

		public static T Load<T>(string key, T defaultValue = default(T))
		{
			string text = PCLSaver.Load(key);
			if (string.IsNullOrEmpty(text))
				return defaultValue;
			// Casting through object is what lets the stored string come back as the generic T.
			if (typeof(T) == typeof(string))
				return (T)(object)text;
			return JsonHelper.ToJsonObject<T>(text);
		}

		public static void Save(string key, object value)
		{
			// Anything that is not a string, null included, goes through JsonHelper.ToJsonString.
			PCLSaver.Save(key, value as string ?? JsonHelper.ToJsonString(value));
		}

		public static string LoadFromBackup(string key)
		{
			return PCLSaver.LoadFromBackup(key);
		}

		public static void SaveToBackup(string key, string value)
		{
			PCLSaver.SaveToBackup(key, value);
		}

		public static string Encrypt(string text)
		{
			return PCLCrypto.Encrypt(text, appKey);
		}

		public static string Decrypt(string text)
		{
			return PCLCrypto.Decrypt(text, appKey);
		}
	}
}
