/*
 * Scrolls a row of text fields leftward through a fixed area as an endless ticker. Each entry
 * becomes a clone of a template SpriteText, and RecalculateNumDuplicatesRequired repeats that set
 * enough times to span the area. Update moves the start left each frame, and PositionTextFields
 * wraps fields that leave the left edge back to the right end. Application messages from
 * GameManager replace the shown entries through OnApplcationMessagesUpdated.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextScroller : MonoBehaviour
{
    public SpriteText m_SpriteTextToClone;

    public List<string> m_TextEntries;

    private Rect3D m_ClippingRectangle;

    public Rect m_ClippingArea = new Rect(9.5f, 5f, 21f, 1.20f);

    /// <summary>
    /// Left end of the strip in local X; it starts one padding right of the clip area's left edge
    /// and decreases every frame.
    /// </summary>
    private float m_StartPosition;

    public float m_Padding = 2;

    private float m_MinXPosition;

    private string m_MOTD;

    private ApplicationMessages m_ShownMessages;

    private int m_NumCopiesOfEachString = 1;

    public float m_ScrollSpeed = 1;

    public GameObject m_DuplicateSpriteTextsParent;

    public bool m_DoClipping = false;

    /// <summary>
    /// Holds one SpriteText per entry, parented to this object; these are reused as the first set
    /// of the repeated strip.
    /// </summary>
    private List<SpriteText> m_OriginalTextFields = new List<SpriteText>();

    private List<SpriteText> m_TextFieldsWithMultiples = new List<SpriteText>();

    // Function dirties TotalWidth and re-calculates it if total textField width changes
    bool m_TotalWidthDirty = true;
    /// <summary>
    /// Sums width plus padding of every field in the strip and caches the result; if any field
    /// still reports a width of zero or less, the flag stays set so the sum is taken again on the
    /// next read.
    /// </summary>
    private float TotalWidthOfAllTextFields
    {
        get
        {
            if(m_TotalWidthDirty)
            {
                m_TotalWidthDirty = false;

                // Recalculate
                m_TotalWidth = 0;
                foreach(SpriteText sprText in m_TextFieldsWithMultiples)
                {
                    m_TotalWidth += sprText.TotalWidth + m_Padding;
                    if(sprText.TotalWidth <= 0)
                    {
                        m_TotalWidthDirty = true;
                    }
                }
            }

            return m_TotalWidth;
        }
    }

    private float m_TotalWidth = -1;

    private float TotalWidthOfSingleTextFieldSet
    {
        get
        {
            float totalWidth = 0;
            foreach(SpriteText sprText in m_OriginalTextFields)
            {
                totalWidth += sprText.TotalWidth + m_Padding;
            }

            return totalWidth;
        }
    }

    private float TotalWidthOfTextArea
    {
        get
        {
            return m_ClippingArea.width;
        }
    }

    void OnEnable()
    {
        if(GameManager.Instance != null)
        {
            GameManager.Instance.ApplicationMessagesUpdatedDelegate += OnApplcationMessagesUpdated;
            if(GameManager.Instance.m_PreviousApplicationMessages != null)
            {
                // Passing the last shown messages as the previous set lets the handler remove
                // those entries before adding the current ones.
                OnApplcationMessagesUpdated(m_ShownMessages, GameManager.Instance.m_PreviousApplicationMessages);
            }
            else
            {
                ServerManager.GetAllApplicationMessagesAsync();
            }
        }
    }

    void OnDisable()
    {
        if(GameManager.Instance != null)
        {
            GameManager.Instance.ApplicationMessagesUpdatedDelegate -= OnApplcationMessagesUpdated;
        }
    }

    // Use this for initialization
    void Start()
    {
        m_SpriteTextToClone.gameObject.SetActive(false);

        m_ClippingRectangle = new Rect3D(m_ClippingArea);

        m_MinXPosition = m_ClippingArea.x;
        m_StartPosition = m_MinXPosition + m_Padding;

        // Entries are added without rebuilding the duplicates, and the single rebuild below covers
        // them all.
        foreach(string sprText in m_TextEntries)
        {
            AddNewTextField(sprText, false);
        }

        RecalculateNumDuplicatesRequired();
    }

    // Update is called once per frame
    void Update()
    {
        if(m_DoClipping)
        {
            foreach(SpriteText sprText in m_TextFieldsWithMultiples)
            {
                sprText.ClippingRect = m_ClippingRectangle;
            }
        }

        m_StartPosition -= Time.deltaTime * m_ScrollSpeed;

        PositionTextFields();
    }

    /// <summary>
    /// Places each field one after another from the start position, each width plus padding apart.
    /// A field whose right end has passed the left edge is pushed right by whole strip widths until
    /// it no longer has, so it reappears behind the last field.
    /// </summary>
    private void PositionTextFields()
    {
        float curPosition = m_StartPosition;
        for(int i = 0; i < m_TextFieldsWithMultiples.Count; i++)
        {
            float xPos = curPosition;

            // If text field is completely off the screen shift it over right by the amount everything needs to move
            while(xPos + m_TextFieldsWithMultiples[i].TotalWidth < m_MinXPosition)
            {
                xPos += TotalWidthOfAllTextFields;
            }

            m_TextFieldsWithMultiples[i].transform.localPosition = new Vector3(xPos, m_TextFieldsWithMultiples[i].transform.localPosition.y, m_TextFieldsWithMultiples[i].transform.localPosition.z);
            curPosition += m_TextFieldsWithMultiples[i].TotalWidth + m_Padding;
        }

        // Once the whole strip has passed the left edge, the start moves right by one strip width;
        // for example, left edge 9.5, strip width 30 and start -21 give -21 + 30 = 9.
        if(m_StartPosition + TotalWidthOfAllTextFields < m_MinXPosition)
        {
            m_StartPosition += TotalWidthOfAllTextFields;
        }
    }

    private void RecalculateNumDuplicatesRequired()
    {
        if(m_OriginalTextFields.Count == 0)
        {
            return;
        }

        // Taken before the rebuild, while the width still reflects the old list.
        float difference = TotalWidthOfAllTextFields - m_StartPosition;

        // Makes the strip at least one and a half times the area width; for example, area width 21
        // and set width 10 give ceil(31.5 / 10) = 4 copies.
        m_NumCopiesOfEachString = Mathf.CeilToInt((TotalWidthOfTextArea * 1.5f) / TotalWidthOfSingleTextFieldSet);
        m_TextFieldsWithMultiples.Clear();
        // Destroy existing ones
        foreach(Transform child in m_DuplicateSpriteTextsParent.transform)
        {
            // Only clones are children of this parent; the originals sit under this object and
            // survive.
            Destroy(child.gameObject);
        }

        int textFieldSetSize = m_OriginalTextFields.Count;
        for(int i = 0; i < m_NumCopiesOfEachString; i++)
        {
            for(int j = 0; j < textFieldSetSize; j++)
            {
                // The first pass reuses the originals, and each later pass clones the template
                // with the same text under the duplicate parent.
                if(i == 0)
                {
                    m_TextFieldsWithMultiples.Add(m_OriginalTextFields[j]);
                }
                else
                {
                    // Create a new sprite text and clip it
                    GameObject newSpriteTextGO = (GameObject)Object.Instantiate(m_SpriteTextToClone.gameObject);
                    newSpriteTextGO.transform.parent = m_DuplicateSpriteTextsParent.transform;
                    newSpriteTextGO.transform.localPosition = Vector3.zero;

                    SpriteText newSpriteText = newSpriteTextGO.GetComponent<SpriteText>();
                    newSpriteText.Text = m_OriginalTextFields[j].Text;
                    newSpriteTextGO.SetActive(true);

                    // The list is filled in order, so i * size + j is always its current end and
                    // this acts as an append.
                    m_TextFieldsWithMultiples.Insert(i * textFieldSetSize + j, newSpriteText);
                }
            }
        }

        // If the width was cached when difference was taken, the same value is read here and the
        // old start is kept; otherwise the start becomes the new width minus that gap.
        m_StartPosition = TotalWidthOfAllTextFields - difference;

        m_TotalWidthDirty = true;
    }

    public void AddNewTextField(string text, bool recalculate = true)
    {
        AddNewTextField(text, m_OriginalTextFields.Count, recalculate);
    }

    public void AddNewTextField(string text, int index, bool recalculate = true)
    {
        AddSpriteText(text, index, recalculate);
    }

    private void AddSpriteText(string text, int index, bool recalculate = true)
    {
        m_TotalWidthDirty = true;
        GameObject newSpriteTextGO = (GameObject)Object.Instantiate(m_SpriteTextToClone.gameObject);
        newSpriteTextGO.transform.parent = this.transform;
        newSpriteTextGO.transform.localPosition = Vector3.zero;

        SpriteText newSpriteText = newSpriteTextGO.GetComponent<SpriteText>();
        newSpriteText.Text = text;
        newSpriteTextGO.SetActive(true);

        m_OriginalTextFields.Insert(index, newSpriteText);

        if(recalculate)
        {
            RecalculateNumDuplicatesRequired();
        }
    }

    public bool RemoveTextField(string text)
    {
        m_TotalWidthDirty = true;
        // Removes only the first original whose text matches, and returns false when none does.
        for(int i = 0; i < m_OriginalTextFields.Count; i++)
        {
            if(m_OriginalTextFields[i].Text == text)
            {
                return RemoveTextField(i);
            }
        }

        return false;
    }

    public bool RemoveTextField(int index)
    {
        m_TotalWidthDirty = true;
        if(index >= 0 && index < m_OriginalTextFields.Count)
        {
            // Hides the field first, because Destroy only takes effect at the end of the frame.
            m_OriginalTextFields[index].Hide(true);
            Destroy(m_OriginalTextFields[index].gameObject);
            m_OriginalTextFields.RemoveAt(index);
            RecalculateNumDuplicatesRequired();
            return true;
        }

        return false;
    }

    private void OnDrawGizmos()
    {
        Vector3 topLeft = new Vector3(m_ClippingArea.xMin, m_ClippingArea.yMax, transform.position.z);
        Vector3 topRight = new Vector3(m_ClippingArea.xMax, m_ClippingArea.yMax, transform.position.z);
        Vector3 bottomLeft = new Vector3(m_ClippingArea.xMin, m_ClippingArea.yMin, transform.position.z);
        Vector3 bottomRight = new Vector3(m_ClippingArea.xMax, m_ClippingArea.yMin, transform.position.z);

        Gizmos.DrawLine(topLeft, topRight);
        Gizmos.DrawLine(topRight, bottomRight);
        Gizmos.DrawLine(bottomRight, bottomLeft);
        Gizmos.DrawLine(bottomLeft, topLeft);
    }

    private void OnApplicationPause(bool didPause)
    {
        if(!didPause)
        {
            ServerManager.GetAllApplicationMessagesAsync();
        }
    }

    private void OnApplcationMessagesUpdated(ApplicationMessages previousMessages, ApplicationMessages newMessages)
    {
        if((object)previousMessages == (object)newMessages)
        {
            return;
        }

        // Skips the rebuild when both sets hold the same non-empty list of strings in the same
        // order.
        if(previousMessages != null && newMessages != null && previousMessages.m_Messages != null && newMessages.m_Messages != null && 
            newMessages.m_Messages.Count > 0 && previousMessages.m_Messages.Count == newMessages.m_Messages.Count)
        {
            bool allMessagesAreTheSame = true;
            for(int i = 0; i < newMessages.m_Messages.Count; i++)
            {
                if(newMessages.m_Messages[i] != previousMessages.m_Messages[i])
                {
                    allMessagesAreTheSame = false;
                    break;
                }
            }

            if(allMessagesAreTheSame)
            {
                return;
            }
        }

        if(previousMessages != null && previousMessages.m_Messages != null)
        {
            // Each previous text removes one matching field, so a message that appears twice
            // removes two fields.
            foreach(string text in previousMessages.m_Messages)
            {
                RemoveTextField(text);
            }
        }
        if(newMessages != null && newMessages.m_Messages != null)
        {
            if(newMessages.m_Messages.Count > 0)
            {
                // Each message is inserted at index 0, so the last ends up first: messages A, B, C
                // become C, B, A ahead of any other entries. Only the last insertion rebuilds the
                // duplicates.
                for(int i = 0; i < newMessages.m_Messages.Count; i++)
                {
                    string text = newMessages.m_Messages[i];
                    bool recalculate = (i == newMessages.m_Messages.Count - 1);
                    AddNewTextField(text, 0, recalculate);
                }
            }
        }
        m_ShownMessages = newMessages;
    }
}
