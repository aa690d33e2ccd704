/*
 * Gift types set in the inspector. FindGift returns the first non-null entry whose GameObject name
 * matches, or null.
 */
using UnityEngine;

public class UPGiftList : MonoBehaviour {
	
	public UPGiftInfo[] gifts;
	
	public UPGiftInfo FindGift(string name) {
		for (int i=0; i<gifts.Length; i++) {
			if (gifts[i] != null && gifts[i].name == name) {
				return gifts[i];
			}
		}
		return null;
	}
}
