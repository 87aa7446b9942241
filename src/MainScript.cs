/*
 * Drives the menu screens and the vehicle shop, keeping money and unlock flags in PlayerPrefs.
 * Start gives each vehicle an AvailableItem_ flag, with only index 0 unlocked by default, loads
 * the saved money and shows the first vehicle. BtnLeft and BtnRight move index with wraparound and
 * show one vehicle at a time. Each move refreshes the buy panel, and StartGame passes index to
 * GameScript.
 */
using UnityEngine;

public class MainScript : MonoBehaviour 
{
	public static MainScript Instance;

	[Header("Containers")]
	public GameObject selectCont;
	public GameObject gameCont;
	public GameObject endGameCont;

	[Header("Money")]
	public UILabel labelMoney;
	int _money;
	public int money
	{
		get
		{
			return _money;
		}
		set
		{
			_money = value;
			labelMoney.text = money.ToString();
			// Every assignment, including the load in Start, rewrites both the label and the saved
			// value.
			PlayerPrefs.SetInt("MONEY", money);
		}
	}

	[Header("SelectItems")]
	public GameObject[] items;
	public GameObject select3d;

	[Header("Shop")]
	public int index;
	public GameObject winLock;
	public UIButton btnBuy;
	public UILabel labelCost;
	public int[] costs;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		ShowAds();
		if(costs.Length != items.Length)
		{
			Debug.LogError("a ne ohuel li ti chasom ?");
		}

		for(int i = 0; i < items.Length; i++)
		{
			// Only missing keys are seeded, so earlier purchases survive restarts.
			if(!PlayerPrefs.HasKey("AvailableItem_" + i))
			{
				PlayerPrefs.SetInt("AvailableItem_" + i, (i == 0) ? 1 : 0);
			}
		}

		OpenSelect();

		money = PlayerPrefs.GetInt("MONEY", 0);
		foreach(GameObject gi in items)
		{
			gi.SetActive(false);
		}
		items[0].SetActive(true);
		UpdateShop();
	}

	public void BtnLeft()
	{
		items[index].SetActive(false);
		if(index == 0)
		{
			index = items.Length - 1;
		}
		else
		{
			index--;
		}
		items[index].SetActive(true);
		UpdateShop();
	}

	public void BtnRight()
	{
		items[index].SetActive(false);
		if(index == items.Length - 1)
		{
			index = 0;
		}
		else
		{
			index++;
		}
		items[index].SetActive(true);
		UpdateShop();
	}

	public void UpdateShop()
	{
		if(PlayerPrefs.GetInt("AvailableItem_" + index) == 0)
		{
			winLock.SetActive(true);
			labelCost.text = costs[index].ToString();
			// Buying is enabled only for a locked vehicle the player can afford. For example,
			// money 250 against a cost of 300 disables it.
			btnBuy.isEnabled = (money >= costs[index]);
		}
		else
		{
			winLock.SetActive(false);
			labelCost.text = "null";
			btnBuy.isEnabled = false;
		}
	}

	public void BtnBuy()
	{
		// Relies on UpdateShop having enabled the button only when money covers the cost.
		money -= costs[index];
		PlayerPrefs.SetInt("AvailableItem_" + index, 1);
		UpdateShop();
	}

	public void OpenSelect()
	{
		selectCont.SetActive(true);
		gameCont.SetActive(false);
		endGameCont.SetActive(false);
	}

	public void OpenGame()
	{
		selectCont.SetActive(false);
		gameCont.SetActive(true);
		endGameCont.SetActive(false);
	}

	public void OpenEnd()
	{
		selectCont.SetActive(false);
		gameCont.SetActive(false);
		endGameCont.SetActive(true);
	}

	public void ShowAds()
	{
		UnityEngine.Advertisements.Advertisement.Show();
	}

	public void StartGame()
	{
		OpenGame();
		select3d.SetActive(false);
		GameScript.Instance.StartGame(index);
	}
}
