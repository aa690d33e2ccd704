/*
 * Changes the label to the next info string on only some enables: the second enable, then every
 * fourth after that, wrapping through the list.
 */
using UnityEngine;

public class scrInformationRotator : MonoBehaviour {

    private int changeText = 3;
	
	public SpriteText label;
	
	public string[] infoStrings;
	
	private int index;
	
    void OnDisable()
    {
        if (changeText == 0)
        {
            // Once the counter reaches 0, disabling resets it to 4, so three more enables pass
            // before the next change.
            changeText = 4;
        }
    }

	void OnEnable () {
		
        if (changeText > 0)
        {
            changeText--;

            if (changeText == 1)
            {
                if (index < infoStrings.Length)
                {
                    label.Text = infoStrings[index];
                    index++;
                    if (index >= infoStrings.Length)
                    {
                        index = 0;
                    }
                }
            }
        }
		
	}
}
