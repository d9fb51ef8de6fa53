/*
 * Keeps a working coin balance for the active child or student and writes it back to
 * ChildrenManager, with DataManager.schoolMode choosing currentStudent or currentOpenChild in
 * every method that reads or writes the stored balance. AddCoinsByActivity draws a random award
 * plus extraCoins, AddCoinsWonDirectly applies a coinsWonByPlay already set, and AddCoinsFromWorld
 * and RemoveCoins reload the stored balance before changing it. Most paths then save through
 * DataManager and refresh the main coin indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coins : MonoBehaviour
{

	

	public int coins;           

	public int coinsNew;

	public int coinsWonByPlay;

	public int coinsWonByBonusTime;

	public int extraCoins;

	public int coinsTotalWon;

	

	public int currentAmount;

	public int targetAmount;

	

	/// <summary>
	/// Reloads the stored balance first, so the cached field is replaced rather than trusted; n
	/// also adds to coinsAccumulated, which ChildrenManager then reviews. extraCoins is zeroed so
	/// it is not added to a later award.
	/// </summary>
	public void AddCoinsFromWorld (int n)
	{
		Debug.Log ("<coins><child> = AddCoinsFromWorld(): " + (n).ToString ());
		if(DataManager.schoolMode) {
			coins = ChildrenManager.instance.currentStudent.coins;
		} else {
			coins = ChildrenManager.instance.currentOpenChild.coins;
		}
		Debug.Log ("<coins><child> - current coins: " + coins.ToString ());
		coins += n;
		Debug.Log ("<coins><child> - new total coins: " + coins.ToString ());
		if(DataManager.schoolMode) {
			ChildrenManager.instance.currentStudent.coins = coins;
		} else {
			ChildrenManager.instance.currentOpenChild.coins = coins;
		}
		ViewManager.instance.uIMain.coinsIndicator.RefreshCoins ();
		ChildrenManager.instance.coinsAccumulated += n;
		ChildrenManager.instance.ReviewCoinsAccumulated ();
		extraCoins = 0;
	}

	/// <summary>
	/// Starts from the cached coins field, so that field must already match the stored balance.
	/// coinsTotalWon is reset here and ends equal to coinsWonByPlay; for example, a balance of 40
	/// with 10 won gives coins 50, currentAmount 40 and targetAmount 10.
	/// </summary>
	public void AddCoinsWonDirectly ()
	{
		Debug.LogWarning ("<coins><child> = AddCoinsWonDirectly " + (coinsWonByPlay).ToString ());
		coinsTotalWon = 0;
		currentAmount = coins;
		coins += coinsWonByPlay;
		targetAmount = coinsWonByPlay;
		Debug.LogWarning ("<coins><child> - CW: " + coinsWonByPlay.ToString () + " NTC: " + coins.ToString () + " OLDC: " + (coins - coinsWonByPlay).ToString () + " TA: " + (targetAmount).ToString ());
		coinsTotalWon += coinsWonByPlay;
		if(DataManager.schoolMode) {
			ChildrenManager.instance.currentStudent.coins = coins;
		} else {
			ChildrenManager.instance.currentOpenChild.coins = coins;
		}
		DataManager.instance.SaveOpenUserData ();
		ViewManager.instance.uIMain.coinsIndicator.RefreshCoins ();
		extraCoins = 0;
	}

	public int GetRandomCoins ()
	{
        // The integer overload of Random.Range excludes its upper bound, so the result is from 6
        // to 14.
        return (Random.Range (6, 15));
	}

	public void AddCoinsByActivity ()
	{
		Debug.LogWarning ("<coins><child> = AddCoinsByActivity CTW: " + (coinsTotalWon).ToString ());
		coinsNew = 0;
        coinsNew = GetRandomCoins();
		// For example, a draw of 9 with extraCoins 3 adds 12 to both coins and coinsTotalWon.
		coinsWonByPlay = coinsNew + extraCoins;
		coins += coinsWonByPlay;
		targetAmount = coinsWonByPlay;
		Debug.Log ("<coins><child> - coinsWonByPlay: " + (coinsWonByPlay).ToString () + " coins: " + coins.ToString () + " (coins - coinsWonByPlay): " + (coins - coinsWonByPlay).ToString () + " targetAmount: " + (targetAmount).ToString () + " coinsNew: " + (coinsNew).ToString () + " extraCoins: " + (extraCoins).ToString ());
		coinsTotalWon += coinsWonByPlay;
		if(DataManager.schoolMode) {
			ChildrenManager.instance.currentStudent.coins = coins;
		} else {
			ChildrenManager.instance.currentOpenChild.coins = coins;
		}
		DataManager.instance.SaveOpenUserData ();
		ViewManager.instance.uIMain.coinsIndicator.RefreshCoins ();
	}

	public void SetBonusCoinsChallenge ()
	{
		// The 5 bonus coins go only into the stored balance; the coins field itself is not
		// increased.
		coinsWonByBonusTime = 5;
		coinsTotalWon += coinsWonByBonusTime;
		Debug.LogWarning ("<coins><child> = SetBonusCoinsChallenge() CWBT: " + (coinsWonByBonusTime).ToString () + " CTW: " + (coinsTotalWon).ToString ());
		if(DataManager.schoolMode) {
			ChildrenManager.instance.currentStudent.coins = coins + coinsWonByBonusTime;
		} else {
			ChildrenManager.instance.currentOpenChild.coins = coins + coinsWonByBonusTime;
		}
		DataManager.instance.SaveOpenUserData ();
		DataManager.instance.SaveUserLogs ();
	}

	public void RemoveCoins(int coinsToRemove){        
        // When API.disconnect is set, the balance is left unchanged but the save below still runs.
        // The result can go below zero if coinsToRemove exceeds the balance.
        if (!API.disconnect)
        {
            if (DataManager.schoolMode)
            {
                coins = ChildrenManager.instance.currentStudent.coins;
            }
            else
            {
                coins = ChildrenManager.instance.currentOpenChild.coins;
            }
            int num = coins - coinsToRemove;
            coins = num;
            Debug.Log("<coins><child> = RemoveCoins: " + coinsToRemove.ToString() + " coins remain: " + num.ToString());
            if (DataManager.schoolMode)
            {
                ChildrenManager.instance.currentStudent.coins = coins;
            }
            else
            {
                ChildrenManager.instance.currentOpenChild.coins = coins;
            }
        }
        DataManager.instance.SaveOpenUserData();		
	}

	/// <summary>
	/// Zeroes only the per-round awards; coins, extraCoins and coinsTotalWon keep their values.
	/// </summary>
	public void Clear ()
	{
		coinsWonByPlay = 0;
		coinsWonByBonusTime = 0;
		coinsNew = 0;
	}
}

/// <summary>
/// Serializable pairing of a child id with a coin count.
/// </summary>
[System.Serializable]
public class CoinsWon{
	public int childId;
	public int coins;
}
