/*
 * Builds a string table from an embedded .strings resource chosen by language and looks localized
 * text up by key. MakeTable must run before GetString finds anything; until then, and for any
 * missing key, GetString returns the key itself. Entries go into one shared static dictionary, so
 * loading a second table keeps earlier keys.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

namespace Melvibex.PCLController
{
    public static class PCLLocal
    {
        public static Dictionary<string, string> localTable = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            string value = key;
            // Falls back to the key, so an untranslated string shows its key.
            if (!localTable.TryGetValue(key, out value))
                value = key;

            return value;
        }

        static string LoadResource(Assembly assembly, string language)
        {
            var resources = assembly.GetManifestResourceNames();
            // The prefix is the first dot-separated part of the first resource name, e.g.
            // App.en.strings gives App. An assembly with no resources throws here.
            var prefix = resources[0].Split('.')[0];
            var resourceName = string.Format("{0}.{1}.strings", prefix, language);

            Stream stream = assembly.GetManifestResourceStream(resourceName);
            // Unknown languages fall back to the en table.
            if (stream == null)
            {
                resourceName = string.Format("{0}.en.strings", prefix);
                stream = assembly.GetManifestResourceStream(resourceName);
            }

            using (stream)
            {
                var bytes = new Byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);

                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
        }

        public static void MakeTable(Assembly assembly, string language)
        {
            var text = LoadResource(assembly, language);

            text = text.Substring(1);
            text = text.Replace("\u2028", Environment.NewLine);

            int i = 0;
            var splitter = new string[] { "\" = \"" };
            var lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            while (i < lines.Length)
            {
                string line = lines[i++];
                if (String.IsNullOrWhiteSpace(line))
                    continue;
                
                // Splits at the first quote-space-equals-space-quote; e.g. the line "ok" = "Fine";
                // gives key "ok and value Fine"; which the trimming below turns into ok and Fine.
                string[] words = line.Split(splitter, 2, StringSplitOptions.RemoveEmptyEntries);;
                if (words == null || words.Length != 2)
                    continue;
                
                string key = words[0];
                string value = words[1];

                if (key.Length < 2 || value.Length < 1)
                {
                    PCLLogger.WriteLog(string.Format("wrong localization key = [{0}]", line));
                    continue;
                }

                key = key.TrimStart('"');

                int idx = value.LastIndexOf(@""";");
                // A value without a closing quote-semicolon continues on the following lines,
                // joined with newlines, until one is found.
                while (idx == -1)
                {
                    value = value + Environment.NewLine + lines[i++];
                    idx = value.LastIndexOf(@""";");
                }
                value = value.Substring(0, idx);

                // The first definition wins; later duplicates are logged and skipped.
                if (localTable.ContainsKey(key))
                {
                    PCLLogger.WriteLog(string.Format("duplicated localization key = [{0}]", line));
                    continue;
                }

                localTable.Add(key, value);
            }
        }
    }
}
