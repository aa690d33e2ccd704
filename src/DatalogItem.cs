using UnityEngine;

/// <summary>
/// A datalog item is a child of the DatalogManager object. It is a list item that will be displayed when
/// a datalog screen is opened.
/// </summary>
public class DatalogItem : MonoBehaviour
{
    /// <summary>
    /// Short Name is what is displayed in the list.
    /// </summary>
    public string shortNameTag;
    /// <summary>
    /// These properties look up the localised text on every read, so a language change shows on the
    /// next access.
    /// </summary>
    public string shortName { get { return I18n.GetI18nStringFromTag(shortNameTag); } }

    /// <summary>
    /// Long Name is what is displayed above the description.
    /// </summary>
    public string longNameTag;
    public string longName { get { return I18n.GetI18nStringFromTag(longNameTag); } }

    /// <summary>
    /// Long Description is what is displayed below the Long Name.
    /// </summary>
    public string longDescriptionTag;
    public string longDescription { get { return I18n.GetI18nStringFromTag(longDescriptionTag); } }
   
    public GameObject displayObject;
    public PackedSprite selectionHighlight;

    public string[] animations;

    public DatalogManager manager;
    public bool keepCached = false;

    public GameObject skinButton = null;
    public MaterialLoader skinLoader = null;

    public AudioClip voiceOverClip = null;

    void Start()
    {
        // set the name of the UIListItemContainer for this list item.
        UIListItemContainer listItem = transform.parent.GetComponent<UIListItemContainer>();
        if (listItem != null)
        {
            listItem.Text = shortName;
        }

        // disable the display object
        if (keepCached)
        {
            // Cached items stay active and are shown or hidden by moving them 30000 units along X
            // in DatalogManager, instead of being toggled on and off.
            displayObject.SetActiveRecursively(true);
        }
        else
        {
            displayObject.SetActiveRecursively(false);
        }

        if (skinButton != null)
        {
            // The skin button starts hidden; DatalogManager shows it only for the selected item
            // when more than one skin exists.
            skinButton.SetActiveRecursively(false);
        }
    }

    void SelectItem()
    {
        manager.SelectItem(this);
    }
}
