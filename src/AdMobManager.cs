/*
 * Keeps one persistent component that initializes Unity Ads and shows an ad on request. Callers
 * such as PlayPanel set _showOpt.resultCallback before calling ShowAdMob, so the ad result is
 * passed back to them.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdMobManager : MonoBehaviour
{
	private static AdMobManager Instance = null;

	public static AdMobManager instance {
		get {
			if(null == Instance) {
				// Uses a component already in the scene first, and creates a new GameObject only
				// when none exists.
				Instance = FindObjectOfType(typeof(AdMobManager)) as AdMobManager;
				if(null == Instance) {
					Instance = new GameObject("AdMobManager").AddComponent<AdMobManager>();
				}
			}
			return Instance;
		}		
	}
	public bool androidBackBtn = false;
	public bool freeCoin = false;
	public ShowOptions _showOpt = new ShowOptions();

	void Awake()
	{
	
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
		// A later copy destroys its own GameObject, so only the first copy survives scene loads.
		if(Instance != null && Instance != this) {
			Destroy(this.gameObject);
		}
		else {
			Instance = FindObjectOfType(typeof(AdMobManager)) as AdMobManager;
			if(null == Instance) {
				Instance = new GameObject("AdMobManager").AddComponent<AdMobManager>();
			}
			DontDestroyOnLoad(this.gameObject);
		}
    }

	public void ShowAdMob()
	{
		androidBackBtn = true;
        Advertisement.Show(null, _showOpt);
	}

}
