/*
 * Keeps the coin balance in PlayerPrefs under the coinsAvailable key and mirrors it in a static
 * cache and in the label registered by Start. Coins are added, spent, or granted by pack index,
 * and coinPackCounts and coinPackIap are looked up with the same index. The private handlers log
 * each result and clear inProgress and coinPackIndex. A successful purchase credits the pack at
 * coinPackIndex only when the reported id matches pid.
 */
using UnityEngine;

public class scrShopFramework : MonoBehaviour
{
	public SpriteText coinLabel;
	public UIPanelManager shopFront;
	public UIPanel coinPanel;
	
	public static string coinsAvailable = "coins.avail.beta01";
	public static string coinsLifetime = "coins.life.beta01";
	/// <summary>
	/// These fields are static, so every instance and the static methods share one cached balance
	/// and one label.
	/// </summary>
	private static int _coinsAvailable = 0;
	private static SpriteText _coinLabel;
	/// <summary>
	/// Coin amount for each pack; index i pairs with the id suffix at the same index in
	/// coinPackIap.
	/// </summary>
	private static int[] coinPackCounts = { 100000, 250000, 750000, 2000000, 5000000, 15000000 };
	private static string[] coinPackIap = { ".01", ".02", ".03", ".04", ".05", ".06" };
	
	private bool inProgress = false;
	private int coinPackIndex = -1;
	private string pid = string.Empty;

	
	public void BuyCoins(int iapIndex)
	{
		// An index outside 0 to 5 throws IndexOutOfRangeException here.
		string buypid = "siegecraft.coinpack" + coinPackIap [iapIndex];
		BuyIAP (buypid, iapIndex);
	}
	
	void Start()
	{
		_coinsAvailable = PlayerPrefs.GetInt(coinsAvailable, 0);

		if (coinLabel != null) {
			_coinLabel = coinLabel;
			coinLabel.Text = string.Empty + _coinsAvailable;
		}
	}
	
	public static void AddCoins(int addCount)
	{
		// The stored balance is reread first, so the addition starts from the saved value rather
		// than the cache.
		_coinsAvailable = PlayerPrefs.GetInt(coinsAvailable, 0);
		_coinsAvailable += addCount;
		PlayerPrefs.SetInt(coinsAvailable, _coinsAvailable);
		
		if (_coinLabel != null) {
			_coinLabel.Text = string.Empty + _coinsAvailable;
		}
	}
	
	private void BuyIAP(string iapPid, int index)
	{
		// Off iPhone, the pack's coins are credited at once; on iPhone, this method changes
		// nothing.
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			coinPackIndex = index;
			_coinsAvailable += coinPackCounts [coinPackIndex];
			PlayerPrefs.SetInt(coinsAvailable, _coinsAvailable);
			if (_coinLabel != null)
			{
				_coinLabel.Text = string.Empty + _coinsAvailable;
			}
		}
	}
	
	public bool UseCoins(int count) 
	{
		// Example: with 300 stored, a count of 500 gives -200, so nothing is saved and the method
		// returns false; a count of 300 leaves 0 and succeeds.
		int newTotal = PlayerPrefs.GetInt(coinsAvailable, 0) - count;
		if(newTotal >= 0) {
			PlayerPrefs.SetInt(coinsAvailable, newTotal);
			_coinsAvailable = newTotal;
			
			if (_coinLabel != null) {
				_coinLabel.Text = string.Empty + _coinsAvailable;
			}
		}
		
		return (newTotal >= 0);
	}
	
	public void ButtonPressedDelegate(string text)
	{
		if (text == "Yes")
		{
			shopFront.BringIn(coinPanel);
		}

	}
	
	public static int GetCoinsAvailable() 
	{
		// The balance is reloaded only when the cached value is negative; otherwise the cache is
		// returned as is.
		if (_coinsAvailable < 0) {
			_coinsAvailable = PlayerPrefs.GetInt(coinsAvailable, 0);
		}
		
		return _coinsAvailable;
	}
	
	void OnEnable() {
	}
	
	
	void OnDisable() {
	}

	
	private void productListRequestFailed(string error) {
		Debug.Log("productListRequestFailed: " + error);
		inProgress = false;
		coinPackIndex = -1;
	}
	
	
	private void receiptValidationSuccessful() {
		Debug.Log("receipt validation successful");
	}
	
	
	private void receiptValidationFailed(string error) {
		Debug.Log("receipt validation failed with error: " + error);
	}
	
	
	private void receiptValidationRawResponseReceived(string response) {
		Debug.Log("receipt validation raw response: " + response);
	}
	
	private void purchaseFailed(string error) {
		Debug.Log("purchase failed with error: " + error);
		inProgress = false;
		coinPackIndex = -1;
	}
	
	
	private void purchaseCancelled(string error) {
		Debug.Log("purchase cancelled with error: " + error);
		inProgress = false;
		coinPackIndex = -1;
	}
	
	
	private void purchaseSuccessful(string productIdentifier, string receipt, int quantity) {
		Debug.Log("purchased product: " + productIdentifier + ", quantity: " + quantity);
		
		// Coins are credited only when the reported id equals pid, and coinPackIndex must still
		// hold a valid pack index at that point.
		if (pid == productIdentifier)
		{
			_coinsAvailable += coinPackCounts [coinPackIndex];
			PlayerPrefs.SetInt(coinsAvailable, _coinsAvailable);
			PlayerPrefs.Save();
			
			if (_coinLabel != null) {
				_coinLabel.Text = string.Empty + _coinsAvailable;
			}
		}
		inProgress = false;
		coinPackIndex = -1;
	}
	
	
	private void restoreTransactionsFailed(string error) {
		Debug.Log("restoreTransactionsFailed: " + error);
		inProgress = false;
		coinPackIndex = -1;
	}
	
	
	private void restoreTransactionsFinished() {
		Debug.Log("restoreTransactionsFinished");
		inProgress = false;
		coinPackIndex = -1;
	}
}
