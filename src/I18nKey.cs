/*
 * Holds one text key: its name, the tag whose text it shows, its layout values and the language it
 * was read for. I18n.GetKeys builds these from a keys XML file, and SaveKeysXML writes the same
 * fields back.
 */
using UnityEngine;

[System.Serializable]
public class I18nKey
{
    public string m_KeyName;
    public string m_TagName;

    public float m_CharacterSize;
    public float m_CharacterSpacing;
    public float m_LineSpacing;

    public I18n.Language m_Language;

    /// <summary>
    /// These defaults (1, 1, 1.1) match the ones I18n.GetKeys uses when a key element lacks those
    /// attributes.
    /// </summary>
    public I18nKey(string keyName, string m_TagName) : this(keyName, m_TagName, 1, 1, 1.1F) { }
    /// <summary>
    /// Needs a selected language. I18n.GetSelectedLanguage returns null when PlayerPrefs hold no
    /// matching language.
    /// </summary>
    public I18nKey(string keyName, string tagName, float characterSize, float characterSpacing, float lineSpacing) : this(
        keyName, 
        tagName, 
        characterSize, 
        characterSpacing, 
        lineSpacing,
        I18n.GetSelectedLanguage.m_Language,
        I18n.GetSelectedLanguage.m_Locale)
    {

    }

    public I18nKey(string keyName, string tagName, float characterSize, float characterSpacing, float lineSpacing, string language, string locale)
    {
        m_KeyName           = keyName;
        m_TagName           = tagName;

        m_CharacterSize     = characterSize;
        m_CharacterSpacing  = characterSpacing;
        m_LineSpacing       = lineSpacing;

        // A new Language object is made for each key, so I18n compares languages by name and
        // locale, not by reference.
        m_Language          = new I18n.Language(language, locale);
    }

    public override string ToString()
    {
        return ("[" + m_KeyName + " = {" + m_TagName + ", " + m_CharacterSize + ", " + m_CharacterSpacing + ", " + m_LineSpacing + "}]");
    }
}
