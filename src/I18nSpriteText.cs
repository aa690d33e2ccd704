/*
 * Shows a localised string on the SpriteText beside it, together with the character size,
 * character spacing and line spacing stored on its key. On wake, and whenever the key is replaced,
 * the key is re-read from the keys list by name. Its tag text is then written to the SpriteText.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
[ExecuteInEditMode]
public class I18nSpriteText : MonoBehaviour {

    public SpriteText m_SpriteText;
    public I18nKey m_I18nKey;
    public I18n.Language m_CurrentLanguage;

    private int m_CurrentCoroutineIndex;

    /// <summary>
    /// ExecuteInEditMode means this also runs in the editor, so the text refreshes outside play
    /// mode too.
    /// </summary>
    void Awake()
    {
        UpdateSpriteText();
    }

    /// <summary>
    /// Updates the SPRITE TEXT on all I18nSpriteText objects
    /// </summary>
    /// 
    public void UpdateSpriteText()
    {
        if (m_SpriteText == null)
        {
            m_SpriteText = GetComponent<SpriteText>();
        }

        if (m_SpriteText != null && m_I18nKey != null)
        {
            string ret = string.Empty;
            I18nKey key = null;

            // In play mode the key is matched in the selected language; in the editor it is
            // matched in m_CurrentLanguage.
            if (Application.isPlaying)
            {
                // Returns the key passed in when the language has no keys, and null when no key
                // has this name.
                key = I18n.GetUpdatedI18nKey(m_I18nKey);

                if (key == null)
                {
                    ret = I18n.NULL_KEY_STRING;
                    Debug.LogError("I18n Key not configured for SpriteText!", this.gameObject);
                }
                else
                {
                    m_I18nKey = key;
                    ret = I18n.GetI18nStringFromKey(m_I18nKey);
                }
            }
            else
            {
                key = I18n.GetUpdatedI18nKey(m_I18nKey, m_CurrentLanguage);

                if (key == null)
                {
                    ret = I18n.NULL_KEY_STRING;
                    Debug.LogError("I18n Key not configured for SpriteText!", this.gameObject);
                }
                else
                {
                    m_I18nKey = key;
                    ret = I18n.GetI18nStringFromKey(m_I18nKey);
                }
            }

            // The tag lookup returns this value when no tag has the key's tag name or the tags
            // file cannot be read.
            if (ret == I18n.NULL_TAG_STRING)
            {
                Debug.LogError("TAG Not configured for this SpriteText!", this.gameObject);
            }

            m_SpriteText.Text = ret;

            // Layout values are copied only when a key was found; otherwise the text shows
            // NULL_KEY_STRING and the old layout stays.
            if (key != null)
            {
                m_SpriteText.characterSize      = m_I18nKey.m_CharacterSize;
                m_SpriteText.characterSpacing   = m_I18nKey.m_CharacterSpacing;
                m_SpriteText.lineSpacing        = m_I18nKey.m_LineSpacing;

                // The Set calls are made only in play mode.
                if (Application.isPlaying)
                {
                    // Dynamically sets the character size and line spacing
                    m_SpriteText.SetCharacterSize(m_I18nKey.m_CharacterSize);
                    m_SpriteText.SetLineSpacing(m_I18nKey.m_LineSpacing);
                }
            }
        }
    }

    public void UpdateI18nKey(I18nKey newI18nKey)
    {
        m_I18nKey = newI18nKey;
        UpdateSpriteText();
    }
}
