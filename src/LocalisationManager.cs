/*
 * Loads a language's key=value text file from Resources into a static table and serves localised
 * strings by key. The table loads lazily on the first GetText or SetLanguage call while it is
 * empty; only the debug setter reloads a filled table.
 */
using System.Collections;
using System.Text;
using System.IO;
using UnityEngine;

public static class LocalisationManager
{
    private static readonly string m_localisedTextFolder = @"Localisation";
    /// <summary>
    /// Shared by all callers. Empty means not yet loaded or the load failed, and in that case every
    /// GetText call retries the load.
    /// </summary>
    private static Hashtable m_textTable = new Hashtable();

    public static void SetLanguage()
    {
        if (m_textTable.Count == 0)
        {
            LoadLanguage(OnlineService.GetLanguage());
        }
    }

    public static void DEBUGONLY_SetLanguage(OnlineService.Languages DEBUGONLY_language)
    {
        LoadLanguage(DEBUGONLY_language);
    }

    public static string GetText(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }

        if (m_textTable.Count == 0)
        {
            LoadLanguage(OnlineService.GetLanguage());
        }

        // Lookups are upper-cased but stored keys stay as written, so only keys written in upper
        // case in the file can be found.
        string upperKey = key.ToUpper();

        if (m_textTable.ContainsKey(upperKey))
        {
            string text = (string)m_textTable[upperKey];

            if (UtilsText.CompareStrings(text, " +"))
            {
                text = text.Replace(" +", "+");
            }

            return text;
        }

        // An unknown key comes back unchanged, so a missing entry shows the key itself.
        return key;
    }

    private static bool LoadLanguage(OnlineService.Languages currentLanguage)
    {
        // The path is Localisation/ followed by the language enum name, loaded from a Resources
        // folder.
        string path = string.Format("{0}/{1}", m_localisedTextFolder, currentLanguage.ToString());

        TextAsset txtAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;

        if (txtAsset == null)
        {
            Debug.LogError(string.Format("{0} failed to load file {1}. File not found.", typeof(LocalisationManager).Name, path));
            return false;
        }

        // The old table is cleared only after the new file is found, so a failed load keeps the
        // previous language.
        m_textTable.Clear();

        string lastKey = null;

        using (StringReader reader = new StringReader(txtAsset.text))
        {
            string line = reader.ReadLine();

            while (line != null)
            {
                // A line with exactly one '=' starts a new entry. A line with no '=' is appended,
                // with no separator, to the previous entry's value. A line with two or more '=' is
                // skipped.
                string[] tokens = line.Split(new char[] { '=' });

                if (tokens.Length != 2)
                {
                    if (tokens.Length == 1 && string.IsNullOrEmpty(lastKey) == false)
                    {
                        StringBuilder b = new StringBuilder((string)m_textTable[lastKey]);
                        b.Append(tokens[0]);
                        m_textTable[lastKey] = b.ToString();
                    }
                    line = reader.ReadLine();
                    continue;
                }

                // Hashtable.Add throws on a key already present, so a duplicate key in the file
                // ends the load with an exception.
                m_textTable.Add(tokens[0], tokens[1].Replace(UtilsText.m_space, " ").Replace(UtilsText.m_line, UtilsText.m_newLine));
                lastKey = tokens[0];
                line = reader.ReadLine();
            }
        }
        return true;
    }
}
