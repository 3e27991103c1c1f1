/*
 * Runs one round on the map. Start picks a random target point and a random finish point from the
 * groups chosen in the in-game data, spawns the chosen car and sets the step to READY. NextStep
 * advances the step, and reaching START starts a timer that counts seconds. InTarget reports
 * entering or leaving a zone and arms a ten-second hold. While the step is IN_TARGET, Update
 * drains the hold and then moves the marker to the finish. Reaching the finish shows the win panel
 * with the time, catches and distance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MapManager : MonoBehaviour 
{
	public GameObject[] 	_targetPoint;
	public GameObject[] 	_finishPoint;
	private List<Transform>	_targetPos;
	private List<Transform>	_destinationPos;

	private bool			_targetIn;
	public  UIProgressBar 	_progressBar;

	public  GlobalEnum.GAME_STEP 		_step;

	public  Transform		_arrowTransform;
	public  Vector3 		_target;
	public 	Vector3 		_finish;
	public  EndPanel		_endPanel;
	public  PlayManager		_player;

	public  int				_caughtCnt;
	private int				_second;
	public  Transform		_targetObject;

	public  Camera[]		_camera;
	public 	GameObject 		_arrow;
	private Animation		 _anim;


	private  static  MapManager Instance = null;

	public static MapManager instance
	{
		get
		{
			if (null == Instance)
			{
				Instance = FindObjectOfType(typeof(MapManager)) as MapManager;
				//찾았는데 없으면 생성
				if (null == Instance)
				{
					Instance = new GameObject("MapManager").AddComponent<MapManager>();
				}
			}
			return Instance;
		}
	}

	void Start()
	{
		// The map belongs to its level and is not kept across loads, so a finished map never
		// stands in for the next round's.
		if(Instance == null)
		{
			Instance = FindObjectOfType(typeof(MapManager)) as MapManager;
			if (null == Instance)
			{
				Instance = new GameObject("MapManager").AddComponent<MapManager>();
			}
		}

		_anim = GetComponent<Animation> ();

		// Indices in the in-game data are 1-based. GetComponentsInChildren lists the group's own
		// transform first, so RemoveAt(0) leaves only the child points.
		_targetPos = new List<Transform>(_targetPoint[DataManager.inGameDB._targetIdx - 1].GetComponentsInChildren<Transform>());
		_targetPos.RemoveAt(0);

		_destinationPos = new List<Transform>(_finishPoint[DataManager.inGameDB._destinationIdx - 1].GetComponentsInChildren<Transform>());
		_destinationPos.RemoveAt(0);

		// Random.Range with int bounds excludes the maximum, so any child index can be chosen.
		_finish = _destinationPos[ Random.Range(0, _destinationPos.Count) ].position ;
		_target = _targetPos[ Random.Range(0, _targetPos.Count) ].position ;
		_targetObject.localPosition = _target;

		_progressBar.gameObject.SetActive(false);

		_step = GlobalEnum.GAME_STEP.READY;
		_anim.Play ("Ready");
		// A choiceCar of 0 spawns no car, and a car already set on _player is initialized instead.
		if(DataManager.PlayerDB.choiceCar != 0)
		{
			GameObject car = Instantiate(Resources.Load("Prefab/Car/Car_" + DataManager.PlayerDB.choiceCar)) as GameObject;
			car.transform.localPosition = new Vector3(-21f, 0, 374f);
			car.transform.localEulerAngles = new Vector3(0, -90f, 0);
			CarManager carScript = car.GetComponent<CarManager>();
			_player._carManager = carScript;
			_player.CarInitialize();

			carScript.Initialize(_camera, _arrow, _player);
		}
		else if(_player._carManager != null)
		{
			_player.CarInitialize();
		}

		_caughtCnt = 0;
		_second = 0;
	}

	public void InTarget(bool on)
	{
		_targetIn = on;
		if(_step != GlobalEnum.GAME_STEP.FINISH)
		{
			if(on)
			{
				_progressBar.gameObject.SetActive(true);
				// Entering restarts the full hold and leaving zeroes it, so the ten seconds must
				// be spent inside without a break.
				coolTime = coolTimeMax;
			}
			else
			{
				_progressBar.gameObject.SetActive(false);
				coolTime = 0;
			}
		}
		else
		{
			_progressBar.gameObject.SetActive(false);
			coolTime = 0;
		}
	}

	public void NextStep()
	{
		_step ++;
		if(_step == GlobalEnum.GAME_STEP.START)
		{
			_anim.Play("Start");
			// Timer adds one to _second each second and exits once the step is END, which fixes
			// the time passed to the end panel.
			StartCoroutine("Timer");
		}
	}
	
	IEnumerator Timer()
	{
		while(true)
		{
			if(_step != GlobalEnum.GAME_STEP.END && _step != default(GlobalEnum.GAME_STEP))
			{
				_second ++;
				yield return new WaitForSeconds(1.0f);
			}
			else
			{
				yield break;
			}
		}
	}

	private 	float 			coolTime;
	private 	float 			coolTimeMax = 10;

	// Update is called once per frame
	void Update () 
	{
		_arrowTransform.LookAt(_targetObject.localPosition);

		switch(_step)
		{
			case GlobalEnum.GAME_STEP.PLAY:
			break;

			case GlobalEnum.GAME_STEP.IN_TARGET:
			if(_targetIn)
			{
				if(coolTime > 0)
				{
					coolTime -= Time.deltaTime;
					// Fills the bar from 0 to 1 over the hold: with 4 s left of 10, val is 0.6.
					float val = 1.0f - coolTime/coolTimeMax;
					_progressBar.value = val;
				}
				else
				{
					_targetIn = false;
					// Once the hold completes, the marker moves to the finish, and the arrow then
					// points there.
					_step = GlobalEnum.GAME_STEP.FINISH;
					_targetObject.localPosition = _finish;
				}
			}
			break;

			case GlobalEnum.GAME_STEP.FINISH:
			if(_targetIn)
			{
				_targetIn = false;
				_endPanel.gameObject.SetActive(true);
				// The straight-line distance between the target and the finish is passed, not the
				// distance driven.
				_endPanel.Initialize(true, _second, _caughtCnt, Vector3.Distance(_target, _finish));
				_step = GlobalEnum.GAME_STEP.END;
			}
			break;
		}
		
	}

	public bool IsPlay()
	{
		// Play counts as ongoing in every step except END and DIE, including READY.
		if(_step == GlobalEnum.GAME_STEP.END || _step == GlobalEnum.GAME_STEP.DIE)
			return false;
		
		return true;
	}
}
