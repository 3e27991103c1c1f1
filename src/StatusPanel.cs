/*
 * A persistent singleton that shows the player's gold. The label changes only when UpdateStatus
 * copies DataManager.PlayerDB.gold as text.
 */
using UnityEngine;

public class StatusPanel : MonoBehaviour
{
	private static StatusPanel Instance = null;

	public static StatusPanel instance {
		get {
			if(null == Instance) {
				Instance = FindObjectOfType(typeof(StatusPanel)) as StatusPanel;
				if(null == Instance) {
					Instance = new GameObject("StatusPanel").AddComponent<StatusPanel>();
				}
			}
			return Instance;
		}		
	}

	public UILabel _goldLabel;
	void Start()
	{
		
		// A StatusPanel from a later scene destroys itself, so the first panel and its label
		// remain.
		if(Instance != null && Instance != this) {
			Destroy(this.gameObject);
		}
		else {
			Instance = FindObjectOfType(typeof(StatusPanel)) as StatusPanel;
			if(null == Instance) {
				Instance = new GameObject("StatusPanel").AddComponent<StatusPanel>();
			}
			DontDestroyOnLoad(this.gameObject);
		}
	}

	public void UpdateStatus()
	{
		_goldLabel.text = DataManager.PlayerDB.gold.ToString();
	}
}
