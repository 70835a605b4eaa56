using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DaldaFen.AldaRex.Tools.Locale
{
    /// <summary>
    /// The texts of the current UI language, read from Locale/&lt;language&gt;.txt under the
    /// application folder ("key=text" lines); a key without a text there keeps its default.
    /// </summary>
    public class OmnipresentLanguageDictionary
    {
        static readonly Lazy<OmnipresentLanguageDictionary> _current = new Lazy<OmnipresentLanguageDictionary>(
            () => new OmnipresentLanguageDictionary(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Locale", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".txt")));

        public static OmnipresentLanguageDictionary Current => _current.Value;

        public OmnipresentLanguageDictionary(string filePath)
        {
            var texts = new Dictionary<string, string>();
            if (File.Exists(filePath))
            {
                foreach (var line in File.ReadAllLines(filePath))
                {
                    int separator = line.IndexOf('=');
                    if (separator > 0)
                        texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
                }
            }
            LocaleTagProvider = new LocaleTagProvider(texts);
        }

        public LocaleTagProvider LocaleTagProvider { get; }
    }

    public class LocaleTagProvider
    {
        readonly Dictionary<string, string> _texts;

        public LocaleTagProvider(Dictionary<string, string> texts)
        {
            _texts = texts;
        }

        /// <summary>
        /// Takes "key|default text" and returns the key's text in the current language, else the
        /// default text.
        /// </summary>
        public string GetCommandString(string command)
        {
            string[] parts = command.Split(new[] { '|' }, 2);
            string text;
            if (_texts.TryGetValue(parts[0], out text))
                return text;
            return parts.Length > 1 ? parts[1] : parts[0];
        }
    }
}
