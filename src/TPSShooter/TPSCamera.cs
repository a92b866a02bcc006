/*
 * Drives a third-person camera rig: the root follows a target, a pivot turns by stored yaw and
 * pitch, and a camera container sits behind the pivot, pulled in by a sphere cast when walls are
 * in the way. Start subscribes to the player's scope, stance and fire events. Stance changes ease
 * the pivot's height by coroutine, firing kicks the yaw and pitch targets and rolls the camera,
 * and scope toggles move the container and narrow the field of view. LateUpdate picks on-foot or
 * car mode while the player is alive, and SetCarTransform must have been called before any driving
 * frame. In edit mode it only snaps to the target.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// ExecuteInEditMode makes LateUpdate run in the editor, which is why it checks
    /// Application.isPlaying first.
    /// </summary>
    [ExecuteInEditMode]
    public class TPSCamera : MonoBehaviour
    {
        [Header("- Target -")]
        [SerializeField] private Transform _target;

        [Header("- Components of Camera Rig -")]
        [SerializeField] private Transform _pivot;
        [SerializeField] private Transform _cameraContainer;
        [SerializeField] private Transform _cameraTransform;

        [Header(" - Settings -")]
        [SerializeField] private int _desiredFrameRate = 60;
        [SerializeField] private PlayerCameraSettings _playerCameraSettings;
        [SerializeField] private CarCameraSettings _carCameraSettings;

        public InputController _inputController;
        private PlayerBehaviour _playerBehaviour;
        private Camera _mainCamera;
        /// <summary>
        /// Set only by the scope events, and only when the current weapon's scope is available.
        /// </summary>
        private bool _isScopeActivated;
        private Vector3 _startPivotLocalPosition;
        private Vector3 _startCamContainerLocalPosition;
        /// <summary>
        /// Marks that car mode has run: RotateCarPivot sets it on the first driving frame and
        /// RotatePivot clears it on the first frame back on foot, so each mode takes over the
        /// other's angles once.
        /// </summary>
        private bool _playerWasSitInCar;
        /// <summary>
        /// Target yaw (X) and pitch (Y) in degrees for on-foot mode; input, recoil and the stance
        /// clamps all act on these, and the pivot eases toward them.
        /// </summary>
        private float _newX, _newY;
        private float _rotationDamping = 20;
        /// <summary>
        /// Smoothed Euler angles, assigned directly to the pivot while scoped and kept tracking
        /// otherwise, so turning the scope on does not start from a stale angle.
        /// </summary>
        private Vector3 _currentPivotRotationEuler;
        private Transform _carTransform;
        /// <summary>
        /// Seconds since the last rotation input while driving.
        /// </summary>
        private float _lastTouchDuration;
        private float _lastCarRotation;
        private float _carNewX, _carNewY;
        private float _pivotUpdatePositionSpeed = .1f;
        /// <summary>
        /// True while the car camera auto-follows the car, which selects the slower damping.
        /// </summary>
        private bool _carInputNotTouched;
        private Vector3 _desiredPivotPosition;
        /// <summary>
        /// Resting roll, 0 by default, that recoil kicks away from and ShakeBack returns to.
        /// </summary>
        private float _cameraLocalRotationZ;
        private float _shakeSpeedBack = 3;

        private void OnValidate()
        {
            if (_cameraTransform != null && _cameraTransform.GetComponent<Camera>() == null)
            {
                Debug.LogError("TPS Camera: Camera has to have Camera component.");
                _cameraTransform = null;
            }
        }

        void Start()
        {
            Application.targetFrameRate = _desiredFrameRate;

            if (!GameObject.FindWithTag("Input"))
                Debug.LogError("TPSCameraBehaviour: no inputController found in the game.");

            _inputController = GameObject.FindWithTag("Input").GetComponent<InputController>();

            if (!GameObject.FindWithTag("Player"))
                Debug.LogError("TPSCameraBehaviour: no playerBehaviour found in the game.");

            _playerBehaviour = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();

            _playerBehaviour.OnScopeActivatedEvent += OnScopeActivated;
            _playerBehaviour.OnScopeDisactivatedEvent += OnScopeDisactivated;

            _playerBehaviour.OnStandEvent += PlayerStand;
            _playerBehaviour.OnCrouchEvent += PlayerCrouch;
            _playerBehaviour.OnSwimEvent += PlayerSwim;

            _playerBehaviour.OnGunFireEvent += Recoil;
            
            // Seeding yaw from the pivot keeps the first frame from swinging to yaw 0; pitch
            // starts at 0.
            _newX = _pivot.transform.eulerAngles.y;
            // These starting offsets are the rest poses that stance changes, wall checks and scope
            // exit return to.
            _startPivotLocalPosition = _pivot.localPosition;
            _startCamContainerLocalPosition = _cameraContainer.localPosition;
            _mainCamera = _cameraTransform.GetComponent<Camera>();
        }

        private void PlayerSwim()
        {
            UpdatePivotLocalPosition(_startPivotLocalPosition + _playerCameraSettings.SwimPivotPositionOffset);
        }

        void LateUpdate()
        {
            if (!Application.isPlaying)
            {
                transform.position = _target.position;
                transform.rotation = _target.rotation;
                return;
            }

            // While the player is dead nothing is updated, so the camera stays where it was.
            if (_playerBehaviour.IsAlive)
            {
                if (_playerBehaviour.IsDrivingCar)
                    UpdateCarCamera();
                else
                    UpdatePlayerCamera();

                ChangeFieldOfView();
            }
        }

        private void UpdatePlayerCamera()
        {
            transform.position = _target.position;
            RotatePivot();
            RotateTarget();

            // While scoped the container sits at the scope position, so the wall pull-in is
            // skipped.
            if (!_isScopeActivated)
                CheckWall(_playerCameraSettings.WallLayers);
        }

        private void RotatePivot()
        {
            // First on-foot frame after driving: take the yaw the car camera left on the pivot and
            // restore the pivot's local position, which car mode moved in world space.
            if (_playerWasSitInCar)
            {
                _newX = _pivot.eulerAngles.y;
                _playerWasSitInCar = false;
                _pivot.localPosition = _startPivotLocalPosition;
            }

            _newX = _newX + _inputController.HorizontalRotationVar;
            // Subtracting vertical input makes positive input raise the view, since a negative X
            // angle tilts up in Unity.
            _newY = _newY - _inputController.VerticalRotationVar;

            // Stance picks the pitch range, with crouching checked before swimming; with the stand
            // defaults, a pitch of 80 is clamped to 70.
            if (_playerBehaviour.IsCrouching)
            {
                _newY = Mathf.Clamp(_newY, _playerCameraSettings.CrouchMinAngle, _playerCameraSettings.CrouchMaxAngle);
            }
            else if (_playerBehaviour.isSwimming)
            {
                _newY = Mathf.Clamp(_newY, _playerCameraSettings.SwimMinAngle, _playerCameraSettings.SwimMaxAngle);
            }
            else
            {
                _newY = Mathf.Clamp(_newY, _playerCameraSettings.StandMinAngle, _playerCameraSettings.StandMaxAngle);
            }

            if (_isScopeActivated)
            {
                // With t = 14 × deltaTime, about 0.23 at 60 fps, each frame covers roughly a
                // quarter of the remaining angle; while scoped this Euler lerp drives the pivot
                // directly.
                _currentPivotRotationEuler = Vector3.Lerp(_currentPivotRotationEuler, new Vector3(_newY, _newX, 0f),
                    14 * Time.deltaTime);
                _pivot.eulerAngles = _currentPivotRotationEuler;
            }
            else
            {
                // Not scoped, the pivot slerps as a quaternion, which takes the short way round,
                // and the Euler copy is still advanced alongside it.
                _pivot.rotation = Quaternion.Slerp(_pivot.rotation, Quaternion.Euler(new Vector3(_newY, _newX, 0)),
                    Time.deltaTime * 14);
                _currentPivotRotationEuler = Vector3.Lerp(_currentPivotRotationEuler, new Vector3(_newY, _newX),
                    14 * Time.deltaTime);
            }
        }

        /// <summary>
        /// Turns the target to the pivot's yaw while keeping its own pitch and roll, so the
        /// character faces where the camera looks.
        /// </summary>
        private void RotateTarget()
        {
            _target.transform.eulerAngles = new Vector3(_target.transform.eulerAngles.x,
                _pivot.eulerAngles.y, _target.transform.eulerAngles.z);
        }

        public void SetCarTransform(Transform carTransform)
        {
            _carTransform = carTransform;
        }

        private void UpdateCarCamera()
        {
            RotateCarPivot();
            // Places the pivot DistanceToCar behind the car along the pivot's current forward (4
            // units by default), so the camera orbits the car as the pivot turns.
            _pivot.position = _carTransform.position - _pivot.forward * _carCameraSettings.DistanceToCar;
            CheckWall(_carCameraSettings.WallLayers);
        }

        private void RotateCarPivot()
        {
            // First driving frame: start from the on-foot angles and set the idle timer to twice
            // MinTouchTime (3 s with the default 1.5), so auto-follow runs at once.
            if (!_playerWasSitInCar)
            {
                _playerWasSitInCar = true;
                _lastTouchDuration = _carCameraSettings.MinTouchTime * 2;
                _carInputNotTouched = false;
                _carNewX = _newX;
                _carNewY = _newY;
            }

            // Any rotation input moves the car angles, clamps pitch to CarPitchMinMax (-15 to 45
            // by default) and restarts the idle timer.
            if (_inputController.HorizontalRotationVar != 0 || _inputController.VerticalRotationVar != 0)
            {
                _carNewX = _carNewX + _inputController.HorizontalRotationVar;
                _carNewY = _carNewY - _inputController.VerticalRotationVar;
                _carNewY = Mathf.Clamp(_carNewY, _carCameraSettings.CarPitchMinMax.x, _carCameraSettings.CarPitchMinMax.y);

                _lastTouchDuration = 0;
                _carInputNotTouched = false;
            }

            // After MinTouchTime seconds without input, the camera aims along the car's heading at
            // NormalCarPitch.
            if (_lastTouchDuration > _carCameraSettings.MinTouchTime)
            {
                _carNewX = _carTransform.eulerAngles.y;
                _carNewY = _carCameraSettings.NormalCarPitch;
                _carInputNotTouched = true;
                _lastCarRotation = _carTransform.eulerAngles.y;
            }
            else
            {
                // While the view is player-controlled, the car's yaw change since the last frame
                // is added so the chosen angle stays relative to the car; a turn from 90 to 95
                // degrees adds 5.
                _carNewX = _carNewX + (_carTransform.eulerAngles.y - _lastCarRotation);
                _lastCarRotation = _carTransform.eulerAngles.y;
                _lastTouchDuration = _lastTouchDuration + Time.deltaTime;
            }

            if (_carInputNotTouched)
            {
                // Auto-follow uses a fifth of the damping, t = deltaTime × 4 instead of × 20, for
                // a gentler swing behind the car.
                _pivot.rotation = Quaternion.Slerp(_pivot.rotation, Quaternion.Euler(new Vector3(_carNewY, _carNewX)),
                    Time.deltaTime * _rotationDamping / 5);
            }
            else
            {
                _pivot.rotation = Quaternion.Slerp(_pivot.rotation, Quaternion.Euler(new Vector3(_carNewY, _carNewX)),
                    Time.deltaTime * _rotationDamping);
            }
        }

        /// <summary>
        /// The cast aims at the container's current position but spans the full resting distance,
        /// so a pulled-in camera still notices when the wall clears.
        /// </summary>
        private void CheckWall(LayerMask wallLayers)
        {

            RaycastHit hit;

            Vector3 start = _pivot.position;
            Vector3 dir = _cameraContainer.position - start;
            float dist = Mathf.Abs(_startCamContainerLocalPosition.z);

            if (Physics.SphereCast(start, 0.1f, dir, out hit, dist, wallLayers))
            {
                Vector3 normalizedDirection = dir.normalized;
                // On a hit, the container is placed at the sphere's contact distance along the
                // ray.
                Vector3 hitPos = start + normalizedDirection * hit.distance;
                _cameraContainer.position = hitPos;
            }
            else
            {
                // t = deltaTime × 100 reaches 1 at 100 fps or lower, and Lerp clamps t, so at
                // those rates the container snaps back in one frame.
                Vector3 localPos = Vector3.Lerp(_cameraContainer.localPosition, _startCamContainerLocalPosition,
                    Time.deltaTime * 100);
                _cameraContainer.localPosition = localPos;
            }
        }

        /// <summary>
        /// Runs in both modes: eases toward the weapon's scope field of view at ZoomSpeedIn while
        /// scoped, and back to the normal value at ZoomSpeedOut otherwise.
        /// </summary>
        private void ChangeFieldOfView()
        {
            if (_isScopeActivated)
            {
                float aimingFieldOfView = Mathf.Lerp(_mainCamera.fieldOfView,
                    _playerBehaviour.CurrentWeaponBehaviour.ScopeSettings.FieldOfView, Time.deltaTime * _playerCameraSettings.ZoomSpeedIn);
                _mainCamera.fieldOfView = aimingFieldOfView;
            }
            else
            {
                float normalFieldOfView = Mathf.Lerp(_mainCamera.fieldOfView,
                    _playerCameraSettings.NormalFieldOfView, Time.deltaTime * _playerCameraSettings.ZoomSpeedOut);
                _mainCamera.fieldOfView = normalFieldOfView;
            }
        }

        private void PlayerCrouch()
        {
            UpdatePivotLocalPosition(_startPivotLocalPosition + _playerCameraSettings.CrouchPivotPositionOffset);
        }

        private void PlayerStand()
        {
            UpdatePivotLocalPosition(_startPivotLocalPosition);
        }

        /// <summary>
        /// Each stance change starts another coroutine, but all of them read the same desired
        /// position, so the latest target wins.
        /// </summary>
        private void UpdatePivotLocalPosition(Vector3 newPosition)
        {
            _desiredPivotPosition = newPosition;
            StartCoroutine(UpdatePivotPosition());
        }

        IEnumerator UpdatePivotPosition()
        {
            // The fixed t of 0.1 per frame ignores frame time; moving 0.4 units takes about 57
            // frames to come within 0.001, after which the position is snapped.
            while (Vector3.Distance(_pivot.localPosition, _desiredPivotPosition) > .001f)
            {
                _pivot.localPosition = Vector3.Lerp(_pivot.localPosition, _desiredPivotPosition,
                    _pivotUpdatePositionSpeed);
                yield return null;
            }

            _pivot.localPosition = _desiredPivotPosition;
        }

        /// <summary>
        /// Changes only the on-foot targets, which RotatePivot then eases toward: pitch rises by a
        /// random amount between the weapon's Y deviations, and yaw shifts by up to
        /// ±DeviationAlongX.
        /// </summary>
        private void Recoil()
        {
            _newY -= UnityEngine.Random.Range(_playerBehaviour.CurrentWeaponBehaviour.MinDeviationAlongY,
                _playerBehaviour.CurrentWeaponBehaviour.MaxDeviationAlongY);
            _newX += UnityEngine.Random.Range(-_playerBehaviour.CurrentWeaponBehaviour.DeviationAlongX,
                _playerBehaviour.CurrentWeaponBehaviour.DeviationAlongX);

            float shakeForce = _playerBehaviour.CurrentWeaponBehaviour.ShakeForce;
            // The integer Range returns 0 to 9, so 6 to 9 rolls one way (40%) and 0 to 5 the other
            // (60%).
            if (UnityEngine.Random.Range(0, 10) > 5)
            {
                _cameraTransform.localEulerAngles = new Vector3(_cameraTransform.localEulerAngles.x,
                    _cameraTransform.localEulerAngles.y, _cameraLocalRotationZ + shakeForce);
            }
            else
            {
                _cameraTransform.localEulerAngles = new Vector3(_cameraTransform.localEulerAngles.x,
                    _cameraTransform.localEulerAngles.y, _cameraLocalRotationZ - shakeForce);
            }
            StartCoroutine(ShakeBack());
        }

        IEnumerator ShakeBack()
        {
            // Eases the roll back at t = 3 × deltaTime per frame until it is within 0.005 degrees,
            // then sets it exactly; DeltaAngle handles the 0/360 wrap.
            while (Mathf.Abs(Mathf.DeltaAngle(_cameraTransform.localEulerAngles.z, _cameraLocalRotationZ)) >= 0.005f)
            {
                _cameraTransform.localRotation = Quaternion.Lerp(_cameraTransform.localRotation,
                    Quaternion.Euler(_cameraTransform.localEulerAngles.x, _cameraTransform.localEulerAngles.y,
                        _cameraLocalRotationZ), Time.deltaTime * _shakeSpeedBack);
                yield return null;
            }

            _cameraTransform.localEulerAngles = new Vector3(_cameraTransform.localEulerAngles.x,
                _cameraTransform.localEulerAngles.y, _cameraLocalRotationZ);
        }

        private void OnScopeActivated()
        {
            // Without a scope on the current weapon the event is ignored, and the normal view and
            // field of view stay.
            if (_playerBehaviour.CurrentWeaponBehaviour.ScopeSettings.IsScopeAvailable)
            {
                _isScopeActivated = true;
                // Rotation is applied at once, while position is eased by the coroutine.
                _cameraContainer.transform.localRotation =
                    _playerBehaviour.CurrentWeaponBehaviour.ScopeSettings.CameraPosition.localRotation;

                StartCoroutine(SetAimingCameraPosition());
            }
        }

        IEnumerator SetAimingCameraPosition()
        {
            // The target position is read once, when the coroutine starts.
            var cameraAimingLocalPosition =
                _playerBehaviour.CurrentWeaponBehaviour.ScopeSettings.CameraPosition.localPosition;

            while (Vector3.Distance(_cameraContainer.transform.localPosition, cameraAimingLocalPosition) > 0.01f)
            {
                // Stops if the scope was turned off meanwhile, so it does not fight the reset in
                // OnScopeDisactivated.
                if (!_isScopeActivated) yield break;
                _cameraContainer.transform.localPosition = Vector3.Lerp(
                    _cameraContainer.transform.localPosition, cameraAimingLocalPosition, Time.deltaTime * 20);
                yield return null;
            }

            _cameraContainer.transform.localPosition = cameraAimingLocalPosition;
        }

        private void OnScopeDisactivated()
        {
            if (_playerBehaviour.CurrentWeaponBehaviour.ScopeSettings.IsScopeAvailable)
            {
                _isScopeActivated = false;
                // Leaving the scope snaps the container back to its rest pose instead of easing.
                _cameraContainer.transform.localPosition = _startCamContainerLocalPosition;
                _cameraContainer.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }

        /// <summary>
        /// Inspector settings for on-foot mode: angles are pitch limits in degrees, offsets are
        /// added to the pivot's starting local position, and zoom speeds multiply deltaTime in the
        /// field-of-view lerp.
        /// </summary>
        [Serializable]
        public class PlayerCameraSettings
        {
            [Header("- Camera Options -")]
            [SerializeField] private LayerMask _wallLayers;
            [SerializeField] private float _normalFieldOfView = 60f;

            [Header("- Stand settings -")]
            [SerializeField] private float _standMinAngle = -30f;
            [SerializeField] private float _standMaxAngle = 70f;

            [Header("- Crouch settings -")]
            [SerializeField] private float _crouchMinAngle = -30f;
            [SerializeField] private float _crouchMaxAngle = 55f;
            [SerializeField] private Vector3 _crouchPivotPositionOffset = new Vector3(0f, -.4f, 0f);

            [Header("- Swim settings -")]
            [SerializeField] private float _swimMinAngle;
            [SerializeField] private float _swimMaxAngle = 55f;
            [SerializeField] private Vector3 _swimPivotPositionOffset = new Vector3(0f, -.4f, 0f);

            [Header("- Zoom -")]
            [SerializeField] private float _zoomSpeedIn = 10;
            [SerializeField] private float _zoomSpeedOut = 20;

            public LayerMask WallLayers => _wallLayers;
            public float NormalFieldOfView => _normalFieldOfView;
            public float StandMinAngle => _standMinAngle;
            public float StandMaxAngle => _standMaxAngle;
            public float CrouchMinAngle => _crouchMinAngle;
            public float CrouchMaxAngle => _crouchMaxAngle;
            public float SwimMinAngle => _swimMinAngle;
            public float SwimMaxAngle => _swimMaxAngle;
            public Vector3 CrouchPivotPositionOffset => _crouchPivotPositionOffset;
            public Vector3 SwimPivotPositionOffset => _swimPivotPositionOffset;
            public float ZoomSpeedIn => _zoomSpeedIn;
            public float ZoomSpeedOut => _zoomSpeedOut;
        }

        /// <summary>
        /// Inspector settings for car mode: distance behind the car, seconds without input before
        /// auto-follow, a pitch clamp with x as minimum and y as maximum, and the auto-follow
        /// pitch.
        /// </summary>
        [Serializable]
        public class CarCameraSettings
        {
            [SerializeField] private LayerMask _wallLayers;

            [SerializeField] private float _distanceToCar = 4f;
            [SerializeField] private float _minTouchTime = 1.5f;
            [SerializeField] private Vector2 _carPitchMinMax = new Vector2(-15f, 45f);
            [SerializeField] private float _normalCarPitch = 30f;

            public float DistanceToCar => _distanceToCar;
            public float MinTouchTime => _minTouchTime;
            public Vector2 CarPitchMinMax => _carPitchMinMax;
            public float NormalCarPitch => _normalCarPitch;
            public LayerMask WallLayers => _wallLayers;
        }
    }
}
