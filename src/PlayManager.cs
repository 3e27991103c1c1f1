/*
 * Controls the player on foot and in a car, along with the hp meter, the fuel gauge and the
 * triggers that end or advance the round. Update runs only while MapManager reports play. In a
 * car, for any choice but the bike, it hands control to CarSystem. Otherwise it moves the
 * CharacterController using the deltaMove and deltaRot values stored by OnMove and OnRotate.
 * OnBtnGetIn switches modes: it hides or shows the character, toggles the controller and moves the
 * cameras between car and player. CarInitialize must run before the get-in button is used, because
 * both branches of OnBtnGetIn use the car's AudioSource.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PlayManager : MonoBehaviour
{
    public MapManager _mapManager;

    public GameObject _btnRun;
    public GameObject _btnGetIn;
    public UIProgressBar _hpProgressBar;
    public UILabel _hpLabel;
    public GameObject _character;
    /// <summary>
    /// NPCMove also reads this to decide whether a Car collider counts as the player.
    /// </summary>
    public bool _isGetIn;

    public GameObject _fuelGageObject;
    public GameObject _fuelGageBar;

    private CharacterController chcr;
    private Animator _animator;

    private Vector2 deltaMove;
    private Vector2 deltaRot;
    private bool _isRun;

    public ObscuredFloat speed = 6;
    public ObscuredFloat runSpeed = 10;
    public ObscuredFloat gravity = 20;
    public ObscuredFloat rotSpeed = 100;

    public ObscuredFloat maxHp = 100;
    public ObscuredFloat hp = 100;

    public ObscuredFloat maxFuel = 60;
    private ObscuredFloat curFuel;

    public CarManager _carManager;
    public float carPower = 1000.0f;
    public float carMaxSpeed = 40;

    private AudioSource _carAudio;
    
    void Start()
    {
        chcr = GetComponent<CharacterController>();
        _animator = GetComponentInChildren<Animator>();

        // The run button works while held: onPress passes true on press and false on release.
        UIEventListener.Get(_btnRun).onPress = OnBtnRun;
        UIEventListener.Get(_btnGetIn).onPress = GlobalEnum.OnBtnPress;

        UIEventListener.Get(_btnGetIn).onClick = OnBtnGetIn;

        // hp starts at 0, which makes the on-foot branch of Update report a progress value of 1
        // and hide the bar.
        hp = 0;

        curFuel = maxFuel;

        // Both stay hidden until a Car trigger or entering the car reveals them.
        _btnGetIn.SetActive(false);
        _fuelGageObject.SetActive(false);
    }

    public void CarInitialize()
    {
        _carAudio = _carManager.GetComponent<AudioSource>();
    }

    private float currentSpeed;

    void Update()
    {
        var progressValue = 0f;

        if (_mapManager.IsPlay())
        {
            // The bike is excluded, so with a bike the on-foot branch runs even while _isGetIn is
            // true.
            if (DataManager.PlayerDB.choiceCar != (int)GlobalEnum.CAR_TYPE.BIKE && _isGetIn)
            {
                CarSystem();
            }
            else
            {
                _animator.SetFloat("Speed_f", Mathf.Abs(deltaMove.y));
                Vector3 forward = transform.TransformDirection(Vector3.forward);

                if (!_isRun)
                {
                    chcr.SimpleMove(forward * deltaMove.y * speed);

                    // Walking drains hp by 20 per second down to 0, where it is clamped and the
                    // progress value becomes 1.
                    if (this.hp > 0)
                    {
                        hp -= Time.deltaTime * 20;
                        // Example: with maxHp 100 and hp 40, progressValue is 0.6 and the label
                        // shows 60.
                        progressValue = 1 - (hp / maxHp);
                    }
                    else
                    {
                        hp = 0;
                        progressValue = 1 - (hp / maxHp);
                    }
                }
                else
                {
                    chcr.SimpleMove(forward * deltaMove.y * runSpeed);
                    // Running refills hp by 30 per second; at maxHp running is switched off, the
                    // button scale is reset, and progressValue stays 0.
                    if (hp < maxHp)
                    {
                        hp += Time.deltaTime * 30;
                        progressValue = 1 - (hp / maxHp);
                    }
                    else
                    {
                        _isRun = false;
                        _btnRun.transform.localScale = new Vector3(1, 1, 1);
                    }
                }

                if (Mathf.Abs(deltaRot.x) > 0.1f)
                {
                    // Yaw changes by deltaRot.x * deltaTime * rotSpeed: x = 1 at 50 fps with
                    // rotSpeed 100 turns 2 degrees per frame. Values within 0.1 are ignored.
                    transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 
                                                             transform.localEulerAngles.y + deltaRot.x * Time.deltaTime * rotSpeed,
                                                             transform.localEulerAngles.z);
                }
                
                // Input is used up each frame, so callers must keep sending OnMove and OnRotate.
                // Only this branch clears it, so in the car the last values stay until they are
                // replaced.
                deltaMove = Vector2.zero;
                deltaRot = Vector2.zero;

                // A value of 1 means hp is 0, so the bar is hidden; any other value shows the bar,
                // and the label shows maxHp minus hp, both cut to integers.
                if (progressValue != 1f)
                { 
                   if (!this._hpProgressBar.gameObject.activeSelf)
                       this._hpProgressBar.gameObject.SetActive(true);

                    this._hpProgressBar.value = progressValue;
                    this._hpLabel.text = ((int)maxHp - (int)hp).ToString();
                }
                else
                {
                    if (this._hpProgressBar.gameObject.activeSelf)
                        this._hpProgressBar.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            _animator.SetFloat("Speed_f", 0f);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Water"))
        {
            Debug.Log("물에 빠짐");
            _mapManager._step = GlobalEnum.GAME_STEP.END;
            _mapManager._endPanel.gameObject.SetActive(true);
            _mapManager._endPanel.Initialize(false, 0, 0, 0);
        }
        else if (col.CompareTag("Target"))
        {
            _mapManager.InTarget(true);
            // Only PLAY moves to IN_TARGET, so steps such as END or FINISH are not overwritten.
            if (_mapManager._step == GlobalEnum.GAME_STEP.PLAY)
            {
                _mapManager._step = GlobalEnum.GAME_STEP.IN_TARGET;
            }
        }
        else if (col.CompareTag("Car"))
        {
            _btnGetIn.SetActive(true);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Target"))
        {
            _mapManager.InTarget(false);
            if (_mapManager._step != GlobalEnum.GAME_STEP.FINISH)
            {
                _mapManager._step = GlobalEnum.GAME_STEP.PLAY;
            }
        }
        else if (col.CompareTag("Car"))
        {
            // While the player is in the car the button stays visible, because it is also the way
            // out.
            if (!_isGetIn)
            {
                _btnGetIn.SetActive(false);
            }
        }
    }

    public void OnMove(Vector2 delta)
    {
        deltaMove = delta;
    }

    public void OnRotate(Vector2 rot)
    {
        deltaRot = rot;
    }

    void OnBtnSpawn(GameObject btnObj)
    {
    }

    void OnBtnGetIn(GameObject btnObj)
    {
        if (!_isGetIn)
        {
            _isGetIn = true;
            _character.SetActive(false);
            // Disabled so it does not fight the position CarSystem copies from the car each frame.
            chcr.enabled = false;
            _btnRun.SetActive(false);
            _fuelGageObject.SetActive(true);
            _carAudio.Play();

            for (int i = 0; i < _mapManager._camera.Length; i++)
            {
                _mapManager._camera[i].transform.parent = _carManager.transform;
                // Each camera sits 6.2 ahead on the car's local z, turned 180 degrees to look back
                // along it.
                _mapManager._camera[i].transform.localPosition = new Vector3(0, 5.7f, 6.2f);
                _mapManager._camera[i].transform.localEulerAngles = new Vector3(27, -180, 0);
            }
        }
        else
        {
            _isGetIn = false;
            // The player reappears 2 units along the parent-space z axis from the car, whichever
            // way the car faces.
            this.gameObject.transform.localPosition = new Vector3(_carManager.transform.localPosition.x
                                                             , _carManager.transform.localPosition.y
                                                             , _carManager.transform.localPosition.z + 2.0f);
            _character.SetActive(true);
            chcr.enabled = true;
            _btnRun.SetActive(true);
            _fuelGageObject.SetActive(false);
            _carAudio.Stop();

            for (int i = 0; i < _mapManager._camera.Length; i++)
            {
                _mapManager._camera[i].transform.parent = this.transform;
                _mapManager._camera[i].transform.localPosition = new Vector3(0, 5.7f, -4.6f);
                _mapManager._camera[i].transform.localEulerAngles = new Vector3(27, 0, 0);
            }
        }
    }

    void OnBtnRun(GameObject btnObj, bool on)
    {
        if (hp >= 0)
        {
            _isRun = on;
        }

        if (on)
        {
            btnObj.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
        }
        else
        {
            btnObj.transform.localScale = new Vector3(1, 1, 1);            
        }
    }

    void CarSystem()
    {
        if (curFuel > 0)
        {
            if (Mathf.Abs(deltaMove.y) > 0.1)
            {
                // Fuel burns at |deltaMove.y| per second, so full input empties the default 60 in
                // 60 seconds. The needle moves only while fuel is burning.
                curFuel -= Mathf.Abs(deltaMove.y) * Time.deltaTime;

                // Maps fuel linearly to a needle angle: full (60) gives 25 degrees, half gives 90,
                // empty gives 155.
                var carGage = ((-130 / maxFuel) * curFuel ) + 155;

                _fuelGageBar.transform.localEulerAngles = new Vector3(0, 0, carGage);
            }

            // The hidden player object rides along with the car.
            this.gameObject.transform.localPosition = _carManager.transform.localPosition;
            

            // 6.28 * radius is the wheel's circumference, and times rpm gives distance per minute;
            // * 60 / 1000 turns that into km/h when units are metres. Example: radius 0.4 and rpm
            // 300 give 45.216, rounded to 45.
            currentSpeed = 6.28f * _carManager._rlWheel.radius * _carManager._rlWheel.rpm * 60 / 1000;
            currentSpeed = Mathf.Round(currentSpeed);
            // Pitch rises from 1 at rest to 2 at carMaxSpeed: 20 out of 40 gives 1.5.
            _carAudio.pitch = Mathf.Abs(currentSpeed) / carMaxSpeed + 1;

            // Steering ignores input within 0.3 and maps full input to 40 degrees on both front
            // wheels.
            if (Mathf.Abs(deltaRot.x) > 0.3f)
            {
                _carManager._flWheel.steerAngle = 40 * deltaRot.x;
                _carManager._frWheel.steerAngle = 40 * deltaRot.x;
            }
            else
            {
                _carManager._flWheel.steerAngle = 0;
                _carManager._frWheel.steerAngle = 0;
            }

            // Any drive input releases the rear brakes; torque is applied opposite in sign to
            // deltaMove.y.
            if (deltaMove.y != 0)
            {
                _carManager._rlWheel.brakeTorque = 0;
                _carManager._rrWheel.brakeTorque = 0;

                // Torque is allowed from just above -carMaxSpeed up to below half of carMaxSpeed;
                // with 40 that is -40 to 20, and outside that range the rear wheels get zero
                // torque.
                if (currentSpeed <= 0 && currentSpeed > -carMaxSpeed)
                {
                    _carManager._rlWheel.motorTorque = carPower * -deltaMove.y;
                    _carManager._rrWheel.motorTorque = carPower * -deltaMove.y;
                }
                else if (currentSpeed >= 0 && currentSpeed < carMaxSpeed * 0.5f)
                {
                    _carManager._rlWheel.motorTorque = carPower * -deltaMove.y;
                    _carManager._rrWheel.motorTorque = carPower * -deltaMove.y;
                }
                else
                {
                    _carManager._rlWheel.motorTorque = 0;
                    _carManager._rrWheel.motorTorque = 0;
                }
            }
            else
            {
                // With no input the rear wheels brake at carPower, while motorTorque keeps its
                // last value.
                _carManager._rlWheel.brakeTorque = carPower;
                _carManager._rrWheel.brakeTorque = carPower;
            }

            //휠 동작 제어
            if (Mathf.Abs(deltaRot.x) > 0.3f)
            {
                // The wheel transforms are turned by the same angle as steerAngle, so the wheels
                // visibly steer.
                _carManager._flWheel.transform.localEulerAngles = new Vector3(0, 40 * deltaRot.x, 0);
                _carManager._frWheel.transform.localEulerAngles = new Vector3(0, 40 * deltaRot.x, 0);
            }
            else
            {
                _carManager._flWheel.transform.localEulerAngles = new Vector3(0, 0, 0);
                _carManager._frWheel.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }
        else
        {
            // Without fuel, all four wheels brake at 10000, and steering and drive input are
            // ignored.
            _carManager._rlWheel.brakeTorque = 10000;
            _carManager._rrWheel.brakeTorque = 10000;
            _carManager._flWheel.brakeTorque = 10000;
            _carManager._frWheel.brakeTorque = 10000;
        }
    }
}
