/*
 * Drives a NavMeshAgent guard through an idle, chase and arrest cycle. When idle, the guard
 * patrols if _pointObject has child waypoints and otherwise waits where it started. Update steers
 * the agent by _npcStatus, but only while MapManager reports play. The trigger callbacks switch
 * that state: touching the player or the occupied car starts a chase, and leaving beyond a range
 * ends it. During a chase, coming within 3 units of the player ends the round through MapManager's
 * end panel and freezes the guard.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCMove : MonoBehaviour
{
    public GameObject _pointObject;
    public GlobalEnum.NPC_TYPE _npcType;

    private List<Transform> _points;
    private NavMeshAgent _nav;
    private GlobalEnum.NPC_STATUS _npcStatus;
    private int _currentIdx;

    private GameObject _target;
    private Animator _animator;

    private Vector3 _originPos;
    private PlayManager _playManager;

    private float distance;

    public float _searchDistance = 3;
    public float _searchCarDistance = 4;    
    public float _walkSpeed = 2;
    public float _runSpeed = 5;

    void Start()
    {
        _nav = GetComponent<NavMeshAgent>();
        _animator = GetComponentInChildren<Animator>();
        _playManager = MapManager.instance._player;

        if (this._pointObject != null)
        {
            _npcStatus = GlobalEnum.NPC_STATUS.STATUS_MOVE;

            // GetComponentsInChildren returns the parent's own Transform first, so RemoveAt(0)
            // leaves only the waypoints; a parent with three children yields indices 0 to 2.
            _points = new List<Transform>(this._pointObject.GetComponentsInChildren<Transform>());
            _points.RemoveAt(0);
        }
        else
        {
            _npcStatus = GlobalEnum.NPC_STATUS.STATUS_WAIT;

            // Remembered so RETURN can walk the guard back here after a chase ends.
            _originPos = transform.localPosition;
        }
        _currentIdx = 0;
        _target = GameObject.FindGameObjectWithTag("Player");
    }

    void Update()
    {
        if (MapManager.instance.IsPlay())
        {
            // Set before the switch, so it reflects the speed from earlier frames: running at 5
            // gives 0.5, walking at 2 gives 0.2, waiting gives 0.
            _animator.SetFloat("Speed_f", _nav.speed * 0.1f);
            switch (_npcStatus)
            {
                case GlobalEnum.NPC_STATUS.STATUS_WAIT:
                    _nav.speed = 0;
                    break;
                case GlobalEnum.NPC_STATUS.STATUS_RETURN:
                    // Arrival switches to WAIT, which zeroes speed on the next frame; until then
                    // the agent walks at the _walkSpeed set in OnTriggerExit.
                    if (_nav.remainingDistance <= 0.1)
                    {
                        _npcStatus = GlobalEnum.NPC_STATUS.STATUS_WAIT;
                    }
                    _nav.SetDestination(_originPos);
                    break;
                case GlobalEnum.NPC_STATUS.STATUS_MOVE:
                    // Within 0.1 of the waypoint the index advances and wraps, so three waypoints
                    // are visited 0, 1, 2, 0. Speed is not set here: it keeps the agent's
                    // configured value, or _walkSpeed after a chase.
                    if (_nav.remainingDistance <= 0.1)
                    {
                        _currentIdx++;
                        if (_currentIdx >= _points.Count)
                        {
                            _currentIdx = 0;
                        }
                    }
                    _nav.SetDestination(_points[_currentIdx].localPosition);
                    break;
                case GlobalEnum.NPC_STATUS.STATUS_LOCKON:
                    // Distance is measured to the PlayManager, while the agent chases the object
                    // tagged Player found in Start.
                    distance = Vector3.Distance(transform.localPosition, _playManager.transform.localPosition);

                    if (distance < 3)
                    {
                        MapManager.instance._step = GlobalEnum.GAME_STEP.END;
                        MapManager.instance._endPanel.gameObject.SetActive(true);
                        MapManager.instance._endPanel.Initialize(false, 0, 0, 0);

                        Debug.Log("잡힘!");
                        _nav.speed = 0;
                        // ARREST does nothing in later frames, so the guard stays stopped for the
                        // rest of the round.
                        _npcStatus = GlobalEnum.NPC_STATUS.STATUS_ARREST;
                    }
                    _nav.SetDestination(_target.transform.localPosition);
                    break;
                case GlobalEnum.NPC_STATUS.STATUS_ARREST:
                    break;
                default:
                    break;
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        Debug.Log(col.name);
        // && binds tighter than ||: this means the player itself, or a Car collider while the
        // player is inside it. Every entry adds a catch to the count, even during an ongoing
        // chase.
        if (col.CompareTag("Player") || _playManager._isGetIn && col.CompareTag("Car"))
        {
            _nav.speed = _runSpeed;
            MapManager.instance._caughtCnt++;
            _npcStatus = GlobalEnum.NPC_STATUS.STATUS_LOCKON;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Player") || _playManager._isGetIn && col.CompareTag("Car"))
        {
            // Leaving the trigger ends the chase only beyond _searchDistance while walking, or
            // beyond _searchCarDistance while driving. Closer exits keep the lock-on.
            if (Vector3.Distance(this.transform.localPosition, col.gameObject.transform.localPosition) > (_playManager._isGetIn ? _searchCarDistance : _searchDistance))
            {
                Debug.Log("경계 해제");
                _nav.speed = _walkSpeed;
                // Guards with waypoints resume patrol from their current index; guards without
                // waypoints walk back to _originPos.
                if (this._pointObject != null)
                {
                    _npcStatus = GlobalEnum.NPC_STATUS.STATUS_MOVE;
                }
                else
                {
                    _npcStatus = GlobalEnum.NPC_STATUS.STATUS_RETURN;
                }
            }
        }
    }
}
