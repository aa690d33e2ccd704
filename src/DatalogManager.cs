using UnityEngine;

/// <summary>
/// The Datalog Manager manages any datalog screens in the game. (For example, it's used in ControllerButtonChoiceManager.cs for the Unlockables menu.)
/// DatalogItems should be added as children of DatalogManager.
/// </summary>
public class DatalogManager : MonoBehaviour
{
    /// <summary>
    /// All DatalogItems that are children of this object
    /// </summary>
    public DatalogItem[] items;
    
    /// <summary>
    /// The default DatalogItem that is shown when the menu is opened.
    /// </summary>
    public DatalogItem defaultItem;

    /// <summary>
    /// Name of selected item is shown through this object.
    /// </summary>
    public SpriteText itemName;

    /// <summary>
    /// Description of selected item is shown through this object.
    /// </summary>
    public SpriteText itemDescription;
    
    /// <summary>
    /// Current item mesh that we're displaying
    /// </summary>
    public GameObject itemMesh;

    /// <summary>
    /// Currently selected DatalogItem.
    /// </summary>
    protected DatalogItem selectedItem;

    /// <summary>
    /// Animation component for the currently displayed object.
    /// </summary>
    protected Animation currAnim;

    /// <summary>
    /// Index of the last played animation
    /// </summary>
    protected int currAnimIndex;

    protected float animTicker;

    /// <summary>
    /// Reference to scrTimeKeeper object
    /// </summary>
    protected scrTimeKeeper sTK;

    /// <summary>
    /// An AudioSource for datalogs to playback voice over clips.
    /// </summary>
    public AudioSource voiceOverPlayer = null;

    public float spinFactor = 30;

    void Awake()
    {
        selectedItem = null;
        
        // get the DatalogItems that are children of this object.
        items = GetComponentsInChildren<DatalogItem>();

        // disable all of the highlight boxes
        foreach (DatalogItem item in items)
        {
            // Every item must have a selectionHighlight; alpha 0 hides it without deactivating it.
            item.selectionHighlight.SetColor(new Color(1, 1, 1, 0));
        }

        // Each animation holds for 5 seconds before the next one crossfades in, even if it is
        // still playing.
        animTicker = 5.0f;

        sTK = scrTimeKeeper.Instance;

        itemName.Text = string.Empty;
        itemDescription.Text = string.Empty;
    }

    void Update()
    {
        if (selectedItem == null)
        {
            // if no item is currently selected, select the default item.
            SelectItem(defaultItem);
        }

        if (selectedItem != null && selectedItem.skinButton != null && selectedItem.skinLoader != null)
        {
            // if some alternate skins exist then let's give the player a chance to see them
            if (selectedItem.skinLoader.NumberSkinsAvailable() > 1)
            {
                selectedItem.skinButton.SetActiveRecursively(true);
            }
            else
            {
                Vector3 pos = selectedItem.skinButton.transform.localPosition;
                // Items with only one skin get their button pushed far along Z instead of
                // deactivated, which keeps it out of view.
                pos.z = 100000.0f;
                selectedItem.skinButton.transform.localPosition = pos;
            }
        }
        

        if (currAnim != null && selectedItem != null)
        {
            if (!currAnim.isPlaying && selectedItem.animations.Length > 0)
            {
                PlayNextAnimation();
            }

            animTicker -= sTK.f_deltaTime;
            if (animTicker < 0.0f)
            {
                PlayNextAnimation();
            }
        }
    }

    void PlayNextAnimation()
    {
        if (currAnim != null && selectedItem.animations.Length > 0)
        {
            animTicker = 5.0f;
            // currAnimIndex wraps to 0 after the last clip, so with three clips the order repeats
            // 0, 1, 2, 0.
            currAnim.CrossFade(selectedItem.animations[currAnimIndex], 0.5f);

            currAnimIndex++;
            if (currAnimIndex >= selectedItem.animations.Length)
            {
                currAnimIndex = 0;
            }
        }
    }

    /// <summary>
    /// Select the DatalogItem to be displayed.
    /// </summary>
    /// <param name="item">DatalogItem to be selected.</param>
    public void SelectItem(DatalogItem item)
    {
        if (selectedItem != null)
        {
            if (selectedItem.skinButton != null)
            {
                selectedItem.skinButton.SetActiveRecursively(false);
            }


            // remove the highlight box from the currently selected item.
            selectedItem.selectionHighlight.SetColor(new Color(1, 1, 1, 0));

            // deactivate the display object for the currently selected item.
            if (selectedItem.keepCached)
            {                
                // This move must mirror the -30000 in the selection path; an unmatched move leaves
                // the object offset.
                selectedItem.displayObject.transform.Translate(30000.0f, 0.0f, 0.0f);
            }
            else
            {
                selectedItem.displayObject.SetActiveRecursively(false);
            }

            currAnim = null;

            voiceOverPlayer.Stop();
        }

        selectedItem = item;

        // set description texts
        itemName.Text = item.longName;
        itemDescription.Text = item.longDescription;

        // The "weapon" layer must exist; NameToLayer returns -1 for an unknown name.
        item.displayObject.layer = LayerMask.NameToLayer("weapon");
        
        // make the display object for this item visible.
        if (item.keepCached)
        {
            item.displayObject.transform.Translate(-30000.0f, 0.0f, 0.0f);
        }
        else
        {
            item.displayObject.SetActiveRecursively(true);
        }

        itemMesh = item.displayObject;

        // add the highlight box for this item
        selectedItem.selectionHighlight.SetColor(new Color(1, 1, 1, 1));

        currAnim = item.displayObject.GetComponentInChildren<Animation>();
        currAnimIndex = 0;


        // show the skin button if alternate skins exist
        if (selectedItem.skinButton != null && selectedItem.skinLoader != null && selectedItem.skinLoader.NumberSkinsAvailable() > 1)
        {
            selectedItem.skinButton.SetActiveRecursively(true);
        }


        // start the playback of any voice overs (unless globally muted)
        if (selectedItem.voiceOverClip != null && PlayerPrefs.GetFloat("volumeSfx", 0.5f) > 0.0f)
        {
            voiceOverPlayer.PlayOneShot(selectedItem.voiceOverClip);
        }
    }

    private void DeselectItem()
    {
        if (selectedItem != null)
        {
            if (selectedItem.skinButton != null)
            {
                selectedItem.skinButton.SetActiveRecursively(false);
            }


            // remove the highlight box from the currently selected item.
            selectedItem.selectionHighlight.SetColor(new Color(1, 1, 1, 0));

            // deactivate the display object for the currently selected item.
            if (selectedItem.keepCached)
            {
                selectedItem.displayObject.transform.Translate(30000.0f, 0.0f, 0.0f);
            }
            else
            {
                selectedItem.displayObject.SetActiveRecursively(false);
            }

            selectedItem = null;

            currAnim = null;

            voiceOverPlayer.Stop();
        }

        // Deselecting also returns the menu to the datalog main screen, if a
        // ControllerButtonChoiceManager is in the scene.
        ControllerButtonChoiceManager m_ButtonChoiceManager = (ControllerButtonChoiceManager)FindObjectOfType(typeof(ControllerButtonChoiceManager));
        if (m_ButtonChoiceManager != null)
        {
            m_ButtonChoiceManager.SwitchToDatalogMain();
        }
    }
}
