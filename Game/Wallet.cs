/*
 * Keeps the coin balance as a singleton. The balance is loaded from PlayerPrefs coins at start,
 * and on each change it is shown on the label and saved back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wallet : MonoBehaviour {
	public Text moneyLabel;

	public static Wallet Instance;
	private int money;

	private void Start(){
		Instance = this;
		money = PlayerPrefs.GetInt("coins", 0);
		moneyLabel.text = money.ToString("N0");
	}

	public void Pay(int cost){
		// A payment larger than the balance is ignored; for example, 50 coins cannot pay 80.
		if(money - cost >= 0){
			money -= cost;
			moneyLabel.text = money.ToString("N0");
			PlayerPrefs.SetInt("coins", money);
		}
	}

	public bool HasValue(int value){
		if(money - value >= 0)
			return true;

		return false;
	}

	public int getBalance(){
		return money;
	}

	public void Receive(int value){
		// The label and the saved value are updated together with the balance.
		money += value;
		moneyLabel.text = money.ToString("N0");
		PlayerPrefs.SetInt("coins", money);
	}
}
