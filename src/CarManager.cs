/*
 * Vehicle component holding four wheel colliders; Start shifts its Rigidbody's center of mass, and
 * Initialize stores cameras, an arrow object and a PlayManager supplied by the caller.
 */
using UnityEngine;

public class CarManager : MonoBehaviour
{
    // 바퀴
    public WheelCollider _flWheel;
    public WheelCollider _frWheel;
    public WheelCollider _rlWheel;
    public WheelCollider _rrWheel;                                                                                                  
    public Transform _centerOfMass;

    // 컴포넌트
    Rigidbody rigidBody;
    Camera[] _camera;
    GameObject _arrow;
    PlayManager _playManager;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();

		// Rigidbody.centerOfMass is in local space, so this matches the marker only if the marker
		// is a direct child.
		rigidBody.centerOfMass = _centerOfMass.localPosition;
    }

    public void Initialize(Camera[] camera, GameObject arrow, PlayManager playManager)
    {
        _camera = camera;
        _arrow = arrow;
        _playManager = playManager;
    }
}
