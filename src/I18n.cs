using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

[ExecuteInEditMode]
public class I18n : MonoBehaviour
{
    public const string RESOURCES_FOLDER    = "Assets/Resources/";
    public const string XML_PATH            = "I18n/XML/";
    public const string XML_EXTENSION       = ".xml";
    public const string KEYS_FILE_NAME_PREFIX = "i18n_";
    public const string TAGS_FILE_NAME_PREFIX = "i18n_strings_";

    public const string NULL_TAG_STRING     = "I18N_NULL_TAG";
    public const string NULL_KEY_STRING     = "I18N_NULL_KEY";
    public const string NULL_LANGUAGE_STRING = "I18N_NULL_LANG";

    [System.Serializable]
    public class Language
    {
        public string m_Language;
        public string m_Locale;

        public Language(string language, string locale)
        {
            m_Language  = language;
            m_Locale    = locale;
        }

        public override string ToString()
        {
            return (m_Language + " (" + m_Locale + ")");
        }
    }

    [HideInInspector] public Language    m_Language;
    /// <summary>
    /// Cached selected language; once set it is returned without rereading PlayerPrefs, so a later
    /// change to the stored prefs is not seen in this session.
    /// </summary>
    private static Language m_StaticLanguage;
    /// <summary>
    /// Single cache holding the keys of the last language read. While playing, GetKeys returns it
    /// when that language is asked for, as long as it holds at least one key.
    /// </summary>
    private static List<I18nKey> m_Keys;
    private static Language m_KeysLanguage;
    private static List<I18nTag> m_Tags;
    private static Language m_TagsLanguage;

    // Make constructor private
    private I18n() { }

    /// <summary>
    /// Lazily resolved singleton. The private constructor does not stop AddComponent from creating
    /// instances, so any I18n already in the scene is the one found first.
    /// </summary>
    private static I18n instance = null;
    public static I18n Instance
    {
        get
        {
            // Uses a scene search first, so an I18n placed by hand in a scene takes priority over
            // creating one on the "Persistent" object.
            if ((I18n.instance == null))
            {
                // Search for existing instance.
                instance = (I18n) FindObjectOfType(typeof(I18n));

                // Create new instance if one doesn't already exist.
                if ((I18n.instance == null))
                {
                // Need to create a new game object to attach the singleton to.
                    var persistentObject = GameObject.Find("Persistent");

                    GameObject singletonObject;
                    // Reuses an existing "Persistent" object so the component joins whatever else
                    // lives there instead of adding a second root.
                    if (persistentObject == null)
                        singletonObject = new GameObject("Persistent");
                    else
                        singletonObject = persistentObject;

                    singletonObject.AddComponent(typeof (I18n));
                    instance = singletonObject.GetComponent<I18n>();
                }
            }

            return I18n.instance;
        }
    }

    public static Language GetSelectedLanguage
    {
        get
        {
            // The cache is filled only when the stored pair matches an entry in Languages. On
            // failure null is returned and every later call repeats the lookup and the warning.
            if (m_StaticLanguage != null)
            {
                return m_StaticLanguage;
            }
            else
            {
                if (PlayerPrefs.HasKey("i18nppLanguage") && PlayerPrefs.HasKey("i18nppLocale"))
                {
                    string language = PlayerPrefs.GetString("i18nppLanguage");
                    string locale   = PlayerPrefs.GetString("i18nppLocale");

                    // In a player build Languages holds only the instance's m_Language, so the
                    // stored pair must match that one language or null is returned.
                    List<Language> langs = Languages;
                    foreach (Language l in langs)
                    {
                        if (l.m_Language == language && l.m_Locale == locale)
                        {
                            m_StaticLanguage = l;
                            return l;
                        }
                    }

                    Debug.LogWarning("No language found for specified PlayerPrefs values " + language + " (" + locale + ")!");
                    return null;
                }
                else
                {
                    Debug.LogWarning("No language saved in PlayerPrefs! Please run the game once from the preMainMenu scene to fix this issue!");
                    return null;
                }
            }
        }
    }

    public static List<Language> Languages
    {
        get { return GetCurrentLanguages(); }
    }

	// Use this for initialization
	void Awake()
	{
		// Keeps the object across scene loads, so the PlayerPrefs written below stay in step with
		// one component for the whole session.
		GameObject.DontDestroyOnLoad(this.gameObject);
		UpdatePlayerPrefs();
	}
	
	// Update is called once per frame
	void Update()
	{
		// In edit mode Awake alone does not guarantee the prefs exist, so they are rewritten only
		// when either key is missing and are never overwritten.
		if (!Application.isPlaying)
		{
			if (!PlayerPrefs.HasKey("i18nppLanguage") || !PlayerPrefs.HasKey("i18nppLocale"))
			{
                UpdatePlayerPrefs();
            }
        }
    }

    /// <summary>
    /// Needs m_Language set in the inspector; with it null this throws. Both prefs are written so
    /// GetSelectedLanguage finds the pair it checks for.
    /// </summary>
    private void UpdatePlayerPrefs()
    {
        PlayerPrefs.SetString("i18nppLanguage", m_Language.m_Language);
        PlayerPrefs.SetString("i18nppLocale", m_Language.m_Locale);
    }

    /// <summary>
    /// Save the current TAGS and KEYS XML asset - this also updates the other languages current KEY details.
    /// </summary>
    /// <param name="languageToSave">Currently selected language in the editor</param>
    /// <param name="tagsToSave">Tags to save for the current language</param>
    /// <param name="keysToSave">Keys to save for the current language</param>
    public static void SaveXML(Language languageToSave, List<I18nTag> tagsToSave, List<I18nKey> keysToSave)
    {
        // Order matters here. Tags are written first, then every other language gets only the new
        // tag names, and the edited language gets full key details last.
        SaveTagsXML(tagsToSave, languageToSave);

        List<Language> languages = Languages;

        foreach (Language lang in languages)
        {
            // Need to update each language KEYS (Without updating the details, because this way we don't
            // need to edit every language if one key needs to be modified)
            if (lang == languageToSave || (lang.m_Language == languageToSave.m_Language && lang.m_Locale == languageToSave.m_Locale))
                continue;

            SaveKeyDetailsOnly(lang, keysToSave);
        }

        // Save keys (Involves saving all Language KEYS with updated details)
        SaveKeysXML(keysToSave, languageToSave);
    }

    /// <summary>
    /// Save XML without updating details
    /// </summary>
    /// <param name="language">language to update</param>
    /// <param name="updatedKeys">updated keys list</param>
    private static void SaveKeyDetailsOnly(Language language, List<I18nKey> updatedKeys)
    {
        List<I18nKey> currentKeys = GetKeys(language);

        // The loop below pairs keys by index, so both lists must hold the same keys in the same
        // order. If updatedKeys is shorter this throws; if it is longer the extra keys are
        // dropped.
        if (updatedKeys.Count != currentKeys.Count)
        {
            Debug.LogError("Current saved keys is different size to newly udpated keys!!!");
        }

        for (int i = 0; i < currentKeys.Count; i++)
        {
            // Copies only the tag name, so each language keeps its own size and spacing values for
            // the key.
            currentKeys[i].m_TagName     = updatedKeys[i].m_TagName;
        }

        SaveKeysXML(currentKeys, language);
    }

    /// <summary>
    /// Saves a TAGS xml file for each langauge. This includes all the tag strings.
    /// This data is mostly modified when the TAGS window is open and when some commands have been executed.
    /// </summary>
    /// <param name="tagData">Currently selected langauge tag data</param>
    /// <param name="language">Current langauge</param>
    private static void SaveTagsXML(List<I18nTag> tagData, Language language)
    {
        // File name is keyed by locale alone; two languages sharing a locale overwrite each
        // other's file. File.Create truncates any existing file.
        XmlTextWriter x = new XmlTextWriter(File.Create(RESOURCES_FOLDER + XML_PATH + TAGS_FILE_NAME_PREFIX + language.m_Locale + XML_EXTENSION), System.Text.UnicodeEncoding.Unicode);
        x.WriteStartDocument();
        x.WriteWhitespace("\n");
        x.WriteStartElement("Tags");
        x.WriteAttributeString("Language", language.m_Language);
        x.WriteAttributeString("Locale", language.m_Locale);
        foreach (I18nTag i18nTag in tagData)
        {
            x.WriteWhitespace("\n\t");
            x.WriteStartElement("Tag");
            x.WriteAttributeString("TagName", i18nTag.m_TagName);
            // WriteValue escapes markup characters, so the reader's ReadString gets the original
            // text back.
            x.WriteValue(i18nTag.m_Text);
            x.WriteEndElement();
        }
        x.WriteWhitespace("\n");
        x.WriteEndElement();
        x.WriteEndDocument();
        x.Close();
    }

    /// <summary>
    /// Saves a KEYS xml for each language. This includes all the keys and all keys details.
    /// This data is mostly modified when the KEYS window is open and when some commands have been
    /// executed.
    /// </summary>
    /// <param name="keyData">Currently selected language key data</param>
    /// <param name="language">Current language</param>
    private static void SaveKeysXML(List<I18nKey> keyData, Language language)
    {
        // Writes through the project path, not Resources, so in a player build where that folder
        // does not exist this throws.
        XmlTextWriter x = new XmlTextWriter(File.Create(RESOURCES_FOLDER + XML_PATH + KEYS_FILE_NAME_PREFIX + language.m_Locale + XML_EXTENSION), System.Text.UnicodeEncoding.Unicode);
        x.WriteStartDocument();
        x.WriteWhitespace("\n");
        x.WriteStartElement("Keys");
        x.WriteAttributeString("Language", language.m_Language);
        x.WriteAttributeString("Locale", language.m_Locale);
        foreach (I18nKey i18nKey in keyData)
        {
            x.WriteWhitespace("\n\t");
            x.WriteStartElement("Key");
            x.WriteAttributeString("KeyName", i18nKey.m_KeyName);
            x.WriteAttributeString("Tag", i18nKey.m_TagName);
            // Written and read with a decimal point whatever the machine's culture.
            x.WriteAttributeString("CharacterSize", i18nKey.m_CharacterSize.ToString(CultureInfo.InvariantCulture));
            x.WriteAttributeString("CharacterSpacing", i18nKey.m_CharacterSpacing.ToString(CultureInfo.InvariantCulture));
            x.WriteAttributeString("LineSpacing", i18nKey.m_LineSpacing.ToString(CultureInfo.InvariantCulture));
            x.WriteEndElement();
        }
        x.WriteWhitespace("\n");
        x.WriteEndElement();
        x.WriteEndDocument();
        x.Close();
    }


    /// <summary>
    /// Get the updated I18nKey to check details are the same as the last updated keys
    /// </summary>
    /// <param name="currentI18nKey">The key to check details on</param>
    /// <returns></returns>
    public static I18nKey GetUpdatedI18nKey(I18nKey currentI18nKey)
    {
        return GetUpdatedI18nKey(currentI18nKey, GetSelectedLanguage);
    }

    /// <summary>
    /// Get the updated I18nkey to check details are the same as the last updated keys
    /// </summary>
    /// <param name="currentI18nKey">The key to check details on</param>
    /// <param name="language">The language to check the key against (Usually current EDITOR language)</param>
    /// <returns></returns>
    public static I18nKey GetUpdatedI18nKey(I18nKey currentI18nKey, Language language)
    {
        // An empty or missing keys file returns the input key unchanged; a non-empty list with no
        // match returns null. Callers treat null as "unconfigured".
        List<I18nKey> keys = GetKeys(language);

        if (keys == null || keys.Count == 0)
        {
            Debug.LogWarning("Keys is null / empty!");
            return currentI18nKey;
        }

        foreach (I18nKey k in keys)
        {
            if (k.m_KeyName == currentI18nKey.m_KeyName)
            {
                return k;
            }
        }

        return null;
    }

    public static bool KeyExists(string keyString)
    {
        return KeyExists(keyString, GetSelectedLanguage);
    }

    public static bool KeyExists(string keyString, Language language)
    {
        List<I18nKey> keys = GetKeys(language);

        foreach (I18nKey k in keys)
        {
            if (keyString == k.m_KeyName)
                return true;
        }

        return false;
    }

    public static bool TagExists(string tagString)
    {
        return TagExists(tagString, GetSelectedLanguage);
    }

    public static bool TagExists(string tagString, Language language)
    {
        List<I18nTag> tags = GetTags(language);

        foreach (I18nTag t in tags)
        {
            if (tagString == t.m_TagName)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Remove key from key list and save
    /// </summary>
    /// <param name="keyToDelete">The key to remove</param>
    public static void DeleteKey(I18nKey keyToDelete)
    {
        List<Language> languages = Languages;
        foreach (Language lang in languages)
        {
            List<I18nKey> currentKeys = GetKeys(lang);

            // Removes only the first match and then rewrites the file even when nothing matched.
            for (int i = 0; i < currentKeys.Count; i++)
            {
                if (currentKeys[i].m_KeyName == keyToDelete.m_KeyName)
                {
                    currentKeys.RemoveAt(i);
                    break;
                }
            }

            // Save to XML
            SaveKeysXML(currentKeys, lang);
        }
    }

    public static void DeleteTag(I18nTag tagToDelete)
    {
        List<Language> languages = Languages;
        foreach (Language lang in languages)
        {
            List<I18nTag> currentTags = GetTags(lang);

            for (int i = 0; i < currentTags.Count; i++)
            {
                if (currentTags[i].m_TagName == tagToDelete.m_TagName)
                {
                    currentTags.RemoveAt(i);
                    break;
                }
            }

            SaveTagsXML(currentTags, lang);
        }
    }

    /// <summary>
    /// languageToAdd is not used. The same key instance is added to every language.
    /// </summary>
    public static void AddNewKey(I18nKey newKey, Language languageToAdd)
    {
        List<Language> languages = Languages;
        foreach (Language lang in languages)
        {
            AddNewKeyToXML(newKey, lang);
        }
    }

    private static void AddNewKeyToXML(I18nKey key, Language language)
    {
        List<I18nKey> keys = GetKeys(language);

        // While playing, GetKeys may return the shared cache, so this Add also changes the cached
        // list.
        keys.Add(key);

        SaveKeysXML(keys, language);
    }

    public static void AddNewTag(I18nTag newTag, Language languageToSave, List<I18nKey> updatedKeysList)
    {
        List<Language> languages = Languages;
        foreach (Language lang in languages)
        {
            AddNewTagToXML(newTag, lang);
            // updatedKeysList must match each language's key count and order; see
            // SaveKeyDetailsOnly.
            SaveKeyDetailsOnly(lang, updatedKeysList);
        }
    }

    private static void AddNewTagToXML(I18nTag tag, Language language)
    {
        List<I18nTag> tags = GetTags(language);

        tags.Add(tag);

        SaveTagsXML(tags, language);
    }
    
    /// <summary>
    /// Add a new language by copying the keys and tags of an existing language.
    /// </summary>
    /// <param name="languageToAdd">The new language to add</param>
    /// <param name="languageToCopy">The existing language whose keys and tags are copied</param>
    public static void AddNewLanguage(Language languageToAdd, Language languageToCopy)
    {
        // With the play-mode cache filled for languageToCopy, GetKeys returns the cached data.
        SaveKeysXML(GetKeys(languageToCopy), languageToAdd);
        SaveTagsXML(GetTags(languageToCopy), languageToAdd);
    }

    public static int GetIndexInKeyList(I18nKey key, Language language)
    {
        return GetIndexInKeyList(key.m_KeyName, language);
    }

    public static int GetIndexInKeyList(string keyString, Language language)
    {
        List<I18nKey> keys = GetKeys(language);

        for (int i = 0; i < keys.Count; i++)
        {
            if (keys[i].m_KeyName == keyString)
            {
                return i;
            }
        }

        Debug.LogError("Could not find matching key for [" + keyString + "] in keys list!");
        // Returns 0 when the key is missing, which cannot be told apart from a real first entry.
        return 0;
    }

    public static int GetIndexInTagList(I18nTag tag, Language language)
    {
        return GetIndexInTagList(tag.m_TagName, language);
    }

    public static int GetIndexInTagList(string tagString, Language language)
    {
        List<I18nTag> tags  = GetTags(language);

        if (tags == null || tags.Count == 0)
        {
            return 0;
        }

        for (int i = 0; i < tags.Count; i++)
        {
            if (tags[i].m_TagName == tagString)
            {
                return i;
            }
        }

        // Returns 0 both when the list is empty and when the name is absent, with no log, unlike
        // the key version.
        return 0;
    }

    public static int GetIndexInLanguagesList(Language language)
    {
        return GetIndexInLanguagesList(language.m_Language, language.m_Locale);
    }

    public static int GetIndexInLanguagesList(string language, string locale)
    {
        List<Language> languages = Languages;

        if (languages == null || languages.Count == 0)
        {
            return 0;
        }

        for (int i = 0; i < languages.Count; i++)
        {
            if (languages[i].m_Language == language && languages[i].m_Locale == locale)
            {
                return i;
            }
        }

        Debug.LogError("Could not find matching language for [" + language + " (" + locale + ")] in languages list!");
        return 0;
    }

    /// <summary>
    /// Get the I18nKey in the current LANGAUGE
    /// </summary>
    /// <param name="keyName">Name of the key</param>
    /// <returns>Corresponding I18nKey in the language saved in local storage</returns>
    public static I18nKey GetI18nKey(string keyName)
    {
        return GetI18nKey(keyName, GetSelectedLanguage);
    }

    /// <summary>
    /// Get the I18nKey from a specified language
    /// </summary>
    /// <param name="keyName">Name of the key to find</param>
    /// <param name="language">Desired language to find the key in</param>
    /// <returns>Corresponding I18nKey in the language passed in as a parameter</returns>
    public static I18nKey GetI18nKey(string keyName, Language language)
    {
        List<I18nKey> keys = GetKeys(language);
        foreach (I18nKey key in keys)
        {
            if (key.m_KeyName == keyName)
            {
                return key;
            }
        }

        return null;
    }

    /// <summary>
    /// Get the I18nTag the current LANGUAGE
    /// </summary>
    /// <param name="tagName">Name of the tag</param>
    /// <returns>Corresponding I18nTag in the language saved in local storage</returns>
    public static I18nTag GetI18nTag(string tagName)
    {
        return GetI18nTag(tagName, GetSelectedLanguage);
    }

    /// <summary>
    /// Get the I18nTag the specified LANGUAGE
    /// </summary>
    /// <param name="tagName">Name of the tag</param>
    /// <param name="language">Desired language to find the tag in</param>
    /// <returns>Corresponding I18nTag in the language passed in as a parameter</returns>
    public static I18nTag GetI18nTag(string tagName, I18n.Language language)
    {
        List<I18nTag> tags = GetTags(language);
        foreach (I18nTag tag in tags)
        {
            if (tag.m_TagName == tagName)
            {
                return tag;
            }
        }

        return null;
    }


    /// <summary>
    /// Gets the @LANGUAGE string value from an I18nKey
    /// </summary>
    /// <param name="key">The I18nKey to lookup</param>
    /// <returns>I18n language string value from LANGAUGE XML file</returns>
    public static string GetI18nStringFromKey(I18nKey key)
    {
        if (key == null)
        {
            return NULL_KEY_STRING;
        }

        return GetI18nStringFromKey(key, GetSelectedLanguage);
    }

    /// <summary>
    /// Gets the @LANGUAGE string value from an I18nKey and Language
    /// </summary>
    /// <param name="key">The I18nKey to lookup</param>
    /// <param name="language">The I18n language to use for lookup</param>
    /// <returns>I18n language string value from passed in XML file</returns>
    public static string GetI18nStringFromKey(I18nKey key, Language language)
    {
        return GetI18nStringFromTag(key.m_TagName, language);
    }

    /// <summary>
    /// Gets the @LANGUAGE string value from an I18nKeyString
    /// </summary>
    /// <param name="keyString">The I18nKeyString to lookup</param>
    /// <returns>I18n language string value from LANGUage XML file</returns>
    public static string GetI18nStringFromKey(string keyString)
    {
        return GetI18nStringFromKey(keyString, GetSelectedLanguage);
    }

    /// <summary>
    /// Gets the @LANGUAGE string value from an I18nKeyString and Language
    /// </summary>
    /// <param name="keyString">The I18nKeyString to lookup</param>
    /// <param name="language">The I18n language to use for lookup</param>
    /// <returns>I18n language string value from passed in XML file</returns>
    public static string GetI18nStringFromKey(string keyString, Language language)
    {
        // Looks the key up in the selected language, not in the language passed in. Only the tag
        // text comes from that language.
        I18nKey key = GetI18nKey(keyString);
        return GetI18nStringFromKey(key, language);
    }

    /// <summary>
    /// Gets the @LANGUAGE string value from an I18nTag, assumed from the language we want TO BE DISPLAYED (local save)
    /// </summary>
    /// <param name="tag">The I18n tag to look up</param>
    /// <returns>The string value in the current I18n local save</returns>
    private static string GetI18nStringFromTag(I18nTag tag)
    {
        return GetI18nStringFromTag(tag, GetSelectedLanguage);
    }

    /// <summary>
    /// Gets the @LANGUAGE string value from an I18nTag and Language
    /// </summary>
    /// <param name="tag">The I18n tag to look up</param>
    /// <param name="language">The I18n language to use for lookup</param>
    /// <returns>I18n language string value from passed in XML file</returns>
    private static string GetI18nStringFromTag(I18nTag tag, Language language)
    {
        if (tag == null)
        {
            return NULL_TAG_STRING;
        }

        if (language == null)
        {
            return NULL_LANGUAGE_STRING;
        }

        // A tag already loaded for the requested language is answered from memory. Otherwise its
        // name is searched for in the other language's file.
        if (tag.m_Language != null && tag.m_Language.m_Language == language.m_Language && tag.m_Language.m_Locale == language.m_Locale)
        {
            return tag.m_Text;
        }
        else
        {
            TextAsset localizationFile = Resources.Load(XML_PATH + TAGS_FILE_NAME_PREFIX + language.m_Locale) as TextAsset;
            if (localizationFile == null)
            {
                return NULL_TAG_STRING;
            }

            string ret = NULL_TAG_STRING;

                XmlTextReader textReader = new XmlTextReader(new StringReader(localizationFile.text));
                // Leaves DTDs and external entities in the file unresolved.
                textReader.XmlResolver = null;
                try
                {
                    // The first Read moves past the XML declaration. The loop then stops at
                    // elements that have attributes, which are the root and Tag entries.
                    textReader.Read();
                    while (textReader.Read())
                    {
                        textReader.MoveToElement();
                        if (textReader.HasAttributes)
                        {
                            if (textReader.Name == "Tag")
                            {
                                string tagName = string.Empty;
                                string tagString = string.Empty;

                                while (textReader.MoveToNextAttribute())
                                {
                                    if (textReader.Name == "TagName")
                                    {
                                        tagName = textReader.Value;
                                    }
                                }

                                // Get string value
                                tagString = textReader.ReadString();

                                if (tagName == tag.m_TagName)
                                {
                                    ret = tagString;
                                    break;
                                }
                            }

                            textReader.MoveToElement();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.LogWarning("Exception caught when trying to read TAGS XML file. Probably empty XML file... Error:\n" + ex.Message);
                }
                textReader.Close();

            return ret;
        }
    }

    /// <summary>
    /// Gets the @LANGUAGE string value from an I18nTagString
    /// </summary>
    /// <param name="tagString">The I18I18nTagStringstring to look up</param>
    /// <returns>The string value in the current I18n local save</returns>
    public static string GetI18nStringFromTag(string tagString)
    {
        return GetI18nStringFromTag(tagString, GetSelectedLanguage);
    }

    /// <summary>
    /// Gets the @LANGUAGE string value from an I18nTagString
    /// </summary>
    /// <param name="tagString">The I18n String to look up, with @LANGUAGE prefix</param>
    /// <param name="language">The I18n language to use for lookup</param>
    /// <returns>The string value in the current I18n local save</returns>
    public static string GetI18nStringFromTag(string tagString, Language language)
    {
        // The tag is found in the selected language first. A tag that exists only in the requested
        // language gives NULL_TAG_STRING.
        I18nTag tag = GetI18nTag(tagString);

        if (tag == null)
        {
            return NULL_TAG_STRING;
        }

        return GetI18nStringFromTag(tag, language);
    }

    /// <summary>
    /// Returns a loaded language localisation document in a List of @KeyDetails built from the document
    /// </summary>
    /// <param name="keyLanguage">The language to return</param>
    /// <returns>A List of @KeyDetails built from the document</returns>
    public static List<I18nKey> GetKeys(Language keyLanguage)
    {
        // While playing, a non-empty cache is returned when it holds this language. An empty file is
        // reparsed on each call because Count is 0.
        if (Application.isPlaying && m_Keys != null && m_Keys.Count > 0 && m_KeysLanguage != null && m_KeysLanguage.m_Locale == keyLanguage.m_Locale)
        {
            return m_Keys;
        }

        List<I18nKey> keys = new List<I18nKey>();

        TextAsset localizationFile = Resources.Load(XML_PATH + KEYS_FILE_NAME_PREFIX + keyLanguage.m_Locale) as TextAsset;
        if (localizationFile == null)
        {
            // Creates an empty file, if none exists yet, so the editor can write to it later. Resources will not see
            // the file until assets are refreshed, and the file is empty, so later reads land in
            // the catch below.
            Debug.LogWarning("Keys text asset is null - creating a new file...");
            if (!File.Exists(RESOURCES_FOLDER + XML_PATH + KEYS_FILE_NAME_PREFIX + keyLanguage.m_Locale + XML_EXTENSION))
            {
                FileStream fs = File.Create(RESOURCES_FOLDER + XML_PATH + KEYS_FILE_NAME_PREFIX + keyLanguage.m_Locale + XML_EXTENSION);
                fs.Close();
            }
            return keys;
        }

        XmlTextReader textReader;
        FileStream fileStream = null;

        // While playing it reads the imported asset, which does not exist as a file in a build. In
        // the editor it reads the file on disk so unimported edits are seen.
        if (Application.isPlaying)
        {
            textReader = new XmlTextReader(new StringReader(localizationFile.text));
        }
        else
        {
            fileStream = File.OpenRead(RESOURCES_FOLDER + XML_PATH + KEYS_FILE_NAME_PREFIX + keyLanguage.m_Locale + XML_EXTENSION);
            textReader = new XmlTextReader(fileStream);
        }
        textReader.XmlResolver = null;

        string xmlLanguage = string.Empty;
        string xmlLocale   = string.Empty;

        try
        {
            textReader.Read();
            while (textReader.Read())
            {
                textReader.MoveToElement();
                if (textReader.HasAttributes)
                {
                    if (textReader.Name == "Keys")
                    {
                        while (textReader.MoveToNextAttribute())
                        {
                            if (textReader.Name == "Language")
                            {
                                xmlLanguage = textReader.Value;
                            }
                            else if (textReader.Name == "Locale")
                            {
                                xmlLocale = textReader.Value;
                            }
                        }
                    }
                    else
                    {
                        string keyName      = string.Empty;
                        string tag          = string.Empty;

                        // Defaults are used when an attribute is missing or unparsable. TryParse
                        // sets the value to 0 on failure, so a malformed number gives 0 rather
                        // than the default.
                        float fontSize      = 1;
                        float fontSpacing   = 1;
                        float lineSpacing   = 1.1f;

                        while (textReader.MoveToNextAttribute())
                        {
                            if (textReader.Name == "KeyName")
                            {
                                keyName = textReader.Value;
                            }
                            else if (textReader.Name == "Tag")
                            {
                                tag = textReader.Value;
                            }
                            else if (textReader.Name == "CharacterSize")
                            {
                                float.TryParse(textReader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
                            }
                            else if (textReader.Name == "CharacterSpacing")
                            {
                                float.TryParse(textReader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out fontSpacing);
                            }
                            else if (textReader.Name == "LineSpacing")
                            {
                                float.TryParse(textReader.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out lineSpacing);
                            }
                        }

                        keys.Add(new I18nKey(keyName, tag, fontSize, fontSpacing, lineSpacing, xmlLanguage, xmlLocale));
                    }

                    textReader.MoveToElement();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("Exception caught when trying to read KEYS XML file. Probably empty XML file... Error:\n" + ex.Message);
        }
        textReader.Close();

        // The cache is overwritten even in edit mode, but it is only read back while playing.
        m_Keys = keys;
        m_KeysLanguage = keyLanguage;

        return keys;
    }

    public static List<I18nTag> GetTags(Language tagLanguage)
    {
        if (Application.isPlaying && m_Tags != null && m_Tags.Count > 0 && m_TagsLanguage != null && m_TagsLanguage.m_Locale == tagLanguage.m_Locale)
        {
            return m_Tags;
        }

        List<I18nTag> tags = new List<I18nTag>();

        TextAsset localizationFile = Resources.Load(XML_PATH + TAGS_FILE_NAME_PREFIX + tagLanguage.m_Locale) as TextAsset;
        if (localizationFile == null)
        {
            Debug.LogWarning("Tags text asset is null - creating a new file...");
            FileStream fs = File.Create(RESOURCES_FOLDER + XML_PATH + TAGS_FILE_NAME_PREFIX + tagLanguage.m_Locale + XML_EXTENSION);
            fs.Close();
            return tags;
        }

        XmlTextReader textReader;
        FileStream fileStream = null;

        if (Application.isPlaying)
        {
            textReader = new XmlTextReader(new StringReader(localizationFile.text));
        }
        else
        {
            fileStream = File.OpenRead(RESOURCES_FOLDER + XML_PATH + TAGS_FILE_NAME_PREFIX + tagLanguage.m_Locale + XML_EXTENSION);
            textReader = new XmlTextReader(fileStream);
        }
        textReader.XmlResolver = null;

        string xmlLanguage = string.Empty;
        string xmlLocale = string.Empty;

        try
        {
            textReader.Read();
            while (textReader.Read())
            {
                textReader.MoveToElement();
                if (textReader.HasAttributes)
                {
                    if (textReader.Name == "Tags")
                    {
                        while (textReader.MoveToNextAttribute())
                        {
                            if (textReader.Name == "Language")
                            {
                                xmlLanguage = textReader.Value;
                            }
                            else if (textReader.Name == "Locale")
                            {
                                xmlLocale = textReader.Value;
                            }
                        }
                    }
                    else
                    {
                        string tagName      = string.Empty;
                        string tagString    = string.Empty;

                        while (textReader.MoveToNextAttribute())
                        {
                            if (textReader.Name == "TagName")
                            {
                                tagName = textReader.Value;
                            }
                        }

                        // Get string value
                        tagString = textReader.ReadString();

                        tags.Add(new I18nTag(tagName, tagString, xmlLanguage, xmlLocale));
                    }

                    textReader.MoveToElement();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("Exception caught when trying to read TAGS XML file. Probably empty XML file... Error:\n" + ex.Message);
        }
        textReader.Close();

        m_Tags = tags;
        m_TagsLanguage = tagLanguage;

        return tags;
    }

    /// <summary>
    /// Opens the language XML files and gets the currently implemented languages
    /// </summary>
    /// <returns>A list of Languages created from the language XML files</returns>
    public static List<Language> GetCurrentLanguages()
    {
        List<Language> languages = new List<Language>();

        // A player build cannot list the Resources folder, so only the inspector language exists
        // there.
        if (Application.isPlaying && !Application.isEditor)
        {
            languages.Add(I18n.Instance.m_Language);
            return languages;
        }
        else
        {
            // The pattern "i18n*" matches both keys and tags files, so each language is seen twice
            // and dropped as a duplicate on the second pass.
            string[] loadedFiles = Directory.GetFiles(RESOURCES_FOLDER + XML_PATH, "i18n*" + XML_EXTENSION);

            foreach (string file in loadedFiles)
            {
                XmlTextReader textReader = new XmlTextReader(File.OpenRead(file));
                textReader.XmlResolver = null;
                try
                {
                    textReader.Read();
                    while (textReader.Read())
                    {
                        textReader.MoveToElement();
                        if (textReader.HasAttributes)
                        {
                            if (textReader.Name == "Keys" || textReader.Name == "Tags")
                            {
                                string xmlLanguage = string.Empty;
                                string xmlLocale = string.Empty;

                                while (textReader.MoveToNextAttribute())
                                {
                                    if (textReader.Name == "Language")
                                    {
                                        xmlLanguage = textReader.Value;
                                    }
                                    else if (textReader.Name == "Locale")
                                    {
                                        xmlLocale = textReader.Value;
                                    }
                                }

                                if (xmlLanguage == string.Empty || xmlLocale == string.Empty)
                                {
                                    // Bad file!
                                    Debug.Log("Language = [" + xmlLanguage + "]. Locale = [" + xmlLocale + "].");
                                }

                                bool alreadyExists = false;
                                foreach (Language l in languages)
                                {
                                    // A language's files are named by its locale, so only one
                                    // already listed under the same locale is skipped.
                                    if (l.m_Locale == xmlLocale)
                                    {
                                        alreadyExists = true;
                                    }
                                }
                                if (!alreadyExists)
                                {
                                    languages.Add(new Language(xmlLanguage, xmlLocale));
                                }

                                // Only the root element carries the language, so the rest of the
                                // file is not read.
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.LogWarning("Exception caught when trying to read XML file for languages, probably empty XML file - [" + file + "]... Error:\n" + ex.Message);
                }
                textReader.Close();
            }
        }

        return languages;
    }
}
