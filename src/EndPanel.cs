/*
 * Shows the round result: on a win, Initialize fills the stat labels, adds a computed gold reward
 * to the player data and saves it, while a defeat only shows its panel; the close button loads the
 * Camp scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class EndPanel : MonoBehaviour 
{

	public GameObject		_btnClose;
	public UILabel			_caughtLabel;
	public UILabel			_timeLabel;
	public UILabel			_distanceLabel;
	public UILabel			_coinLabel;

	public GameObject 		_winPanel;
	public GameObject 		_defeatPanel;

	void Start()
	{
		UIEventListener.Get(_btnClose).onClick = OnBtnClose;
	}

	public void Initialize(bool isWin, int second = 0, int caughtCnt = 0, float distance = 0)
	{
		if(isWin)
		{
			_winPanel.SetActive(true);

			_timeLabel.text = (second / 60).ToString("00") + " : " + (second % 60).ToString("00");
			_caughtLabel.text = caughtCnt.ToString();
			int calculDistance = (int)(distance * 0.1);
			_distanceLabel.text = calculDistance.ToString() + "Km";
			// Faster runs, fewer catches and longer distances pay more: 120 s, 2 caught and
			// distance 350 give 35 Km and _rewardGold + 60 - 20 + 350.
			ObscuredInt reward = DataManager.inGameDB._rewardGold + (180 - second) - caughtCnt * 10 + calculDistance * 10;
			_coinLabel.text = reward.ToString();

			DataManager.PlayerDB.gold += reward;
			DataManager.PlayerDB.Save();
		}
		else
		{
			_defeatPanel.SetActive(true);
		}
	}

	void OnBtnClose(GameObject btnObj)
	{
		Application.LoadLevelAsync("Camp");
	}
}
