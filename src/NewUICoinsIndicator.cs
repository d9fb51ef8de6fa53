/*
 * Coroutine that waits delay seconds, then raises a coin count one step at a time up to target,
 * pausing between steps and showing each new value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewUICoinsIndicator : MonoBehaviour {
    
    public Text textNumbersCoins;

    private const float TIME_PRO_COINS = 4f;

    public IEnumerator SetTextCoinsProgressively (int current, int target, int delay) {
        yield return new WaitForSeconds (delay);

        int aux = current - target;
        float realTime = aux / TIME_PRO_COINS;

        while(current < target){
            current++;

            yield return new WaitForSeconds (realTime);

            textNumbersCoins.text = current.ToString ();
        }
    }
}
