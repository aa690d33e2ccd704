/*
 * Holds one tag's name, its translated text and its language. When the language matches,
 * GetI18nStringFromTag returns m_Text without reading the file.
 */
using UnityEngine;

[System.Serializable]
public class I18nTag
{
    public string m_TagName;
    public string m_Text;

    public I18n.Language m_Language;

    public I18nTag(string tagName, string text) : this(tagName, text, I18n.GetSelectedLanguage.m_Language, I18n.GetSelectedLanguage.m_Locale)
    {

   }
   
   public I18nTag(string tagName, string text, string language, string locale)
    {
        m_TagName   = tagName;
        m_Text      = text;

        m_Language  = new I18n.Language(language, locale);
   }
}
