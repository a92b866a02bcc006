/*
 * Drives a third-person shooter player each frame from an input controller: it reads input,
 * updates movement, jump, crouch, gravity and swimming state, fires and reloads the current
 * weapon, throws grenades and switches weapons, and mirrors every state into Animator parameters.
 * Update runs UpdatePlayerActions in a fixed order and then recomputes a noise level, while
 * LateUpdate recomputes aiming and bends the spine after the animation pose is applied. The
 * boolean state flags (_isReloading, _isThrowingGrenade, _isScoping, _isCrouching,
 * _jumpingTriggered, isSwimming, _isDrivingCar) are shared by all actions and gate one another,
 * for example reloading blocks running, scoping, grenades and weapon changes. Several private
 * methods such as FinishedReloading, StartJumping and GrenadeThrown have no caller in this class
 * and end the states that the actions start. The unlocked weapon list is read from PrefsStateSaver
 * in Awake and drives next/previous weapon switching.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace TPSShooter
{
    /// <summary>
    /// Manages all player actions. Shooting, movement, reload, throw, etc.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(CharacterController))]
    [RequireComponent(typeof(FootstepSounds))]
    public class PlayerBehaviour : MonoBehaviour
    {
        /// <summary> Raised on gun fire. </summary>
        public delegate void OnGunFire();

        /// <summary> Raised on activating scope. </summary>
        public delegate void OnScopeActivated();

        /// <summary> Raised on deactivating scope. </summary>
        public delegate void OnScopeDisactivated();

        /// <summary> Raised on crouch. </summary>
        public delegate void OnCrouch();

        /// <summary> Raised on stand. </summary>
        public delegate void OnStand();

        /// <summary> Raised on swim. </summary>
        public delegate void OnSwim();

        /// <summary> Raised on die. </summary>
        public delegate void OnDied();


        /// <summary>
        /// Holds the Animator parameter names the player writes to; each string has to match a
        /// parameter in the Animator controller, or the SetBool, SetFloat and SetTrigger calls
        /// reach nothing.
        /// </summary>
        [Serializable]
        public class AnimationParameters
        {
            [SerializeField]
            private string _verticalMovementFloat = "Forward";
            public string VerticalMovementFloat
            {
                get { return _verticalMovementFloat; }
            }

            [SerializeField]
            private string _horizontalMovementFloat = "Strafe";
            public string HorizontalMovementFloat
            {
                get { return _horizontalMovementFloat; }
            }

            [SerializeField]
            private string _runBool = "IsRun";
            public string RunBool
            {
                get { return _runBool; }
            }

            [SerializeField]
            private string _aimingBool = "IsAiming";
            public string AimingBool
            {
                get { return _aimingBool; }
            }

            [SerializeField]
            private string _reloadTrigger = "Reload";
            public string ReloadTrigger
            {
                get { return _reloadTrigger; }
            }

            [SerializeField]
            private string _jumpBool = "IsJumping";
            public string JumpBool
            {
                get { return _jumpBool; }
            }

            [SerializeField]
            private string _groundedBool = "IsGrounded";
            public string GroundedBool
            {
                get { return _groundedBool; }
            }

            [SerializeField]
            private string _crouchBool = "IsCrouch";
            public string CrouchBool
            {
                get { return _crouchBool; }
            }

            [SerializeField]
            private string _standGrenadeTrigger = "StandGrenade";
            public string StandGrenadeTrigger
            {
                get { return _standGrenadeTrigger; }
            }

            [SerializeField]
            private string _standThrowGrenadeTrigger = "ThrowGrenade";
            public string StandThrowGrenadeTrigger
            {
                get { return _standThrowGrenadeTrigger; }
            }

            [SerializeField]
            private string _carBool = "InCar";
            public string CarBool
            {
                get { return _carBool; }
            }

            [SerializeField]
            private string _dieTrigger = "Died";
            public string DieTrigger
            {
                get { return _dieTrigger; }
            }
        }

        /// <summary>
        /// Groups the weapon objects, HUD text, grenade spawn points and skin; CurrentWeapon is the
        /// one member rewritten at runtime, by SetCurrentWeapon.
        /// </summary>
        [Serializable]
        public class PlayerWeaponSettings
        {
            [Header("Weapons")]
            [SerializeField]
            private GameObject[] _allWeapons;
            public GameObject[] AllWeapons
            {
                get { return _allWeapons; }
            }

            [SerializeField]
            private GameObject _currentWeapon;
            public GameObject CurrentWeapon
            {
                get { return _currentWeapon; }
                set { _currentWeapon = value; }
            }

            [SerializeField]
            private Text _bulletCountText;
            public Text BulletCountText
            {
                get { return _bulletCountText; }
            }

            [Header("Grenade")]
            [SerializeField]
            private GameObject _grenadePrefab;
            public GameObject GrenadePrefab
            {
                get { return _grenadePrefab; }
            }

            [SerializeField]
            private Transform _grenadePosition;
            public Transform GrenadePosition
            {
                get { return _grenadePosition; }
            }

            [SerializeField]
            private Transform _grenadeArmParent;
            public Transform GrenadeArmParent
            {
                get { return _grenadeArmParent; }
            }

            [Header("Skin")]
            [SerializeField]
            private GameObject _skin;
            public GameObject Skin
            {
                get { return _skin; }
            }
        }

        /// <summary>
        /// Holds the player's one-shot clips and the AudioSource they share, so each new clip cuts
        /// off the one before it.
        /// </summary>
        [Serializable]
        public class PlayerSounds
        {
            [Header("- Audio source -")]
            [Tooltip("This AudioSource is not an AudioSource that is used by footsteps.")]
            [SerializeField]
            private AudioSource _audioSource;

            [Header("- Jump audio clips -")]
            [SerializeField]
            private AudioClip _jumpSound;
            public AudioClip JumpSound
            {
                get { return _jumpSound; }
            }

            [SerializeField]
            private AudioClip _landSound;
            public AudioClip LandSound
            {
                get { return _landSound; }
            }

            [Header("- Zoom audio clips -")]
            [SerializeField]
            private AudioClip _zoomInSound;
            public AudioClip ZoomInSound
            {
                get { return _zoomInSound; }
            }

            [SerializeField]
            private AudioClip _zoomOutSound;
            public AudioClip ZoomOutSound
            {
                get { return _zoomOutSound; }
            }

            [Header("- Change weapon sound -")]
            [SerializeField]
            private AudioClip _changeWeaponSound;
            public AudioClip ChangeWeaponSound
            {
                get { return _changeWeaponSound; }
            }

            [SerializeField]
            private AudioClip _reloadWeaponSound;
            public AudioClip ReloadWeaponSound
            {
                get { return _reloadWeaponSound; }
            }

            /// <summary>
            /// A null clip is logged and skipped; otherwise the clip replaces whatever the shared
            /// source holds, and Play restarts it from the beginning.
            /// </summary>
            public void PlaySound(AudioClip clip)
            {
                if (clip == null)
                {
                    Debug.LogError("PlayerBehaviour: Sound is not settuped.");
                    return;
                }

                _audioSource.clip = clip;
                _audioSource.Play();
            }
        }

        /// <summary>
        /// Capsule shape used while crouching; Stand restores the height and center saved in Awake.
        /// </summary>
        [Serializable]
        public class PlayerCrouchSettings
        {
            [SerializeField]
            private float _characterHeightCrouching = 1.2f;
            public float CharacterHeightCrouching
            {
                get { return _characterHeightCrouching; }
            }

            /// <summary>
            /// The center y is half the crouch height (0.6 = 1.2 / 2), so the capsule bottom stays
            /// at the feet: 0.6 - 0.6 = 0.
            /// </summary>
            [SerializeField]
            private Vector3 _characterCenterCrouching = new Vector3(0.0f, 0.6f, 0.0f);
            public Vector3 CharacterCenterCrouching
            {
                get { return _characterCenterCrouching; }
            }
        }

        /// <summary>
        /// Spine bone and look target used by PositionSpine while aiming.
        /// </summary>
        [Serializable]
        public class PlayerIKSettings
        {
            [SerializeField]
            private Transform _lookAt;
            public Transform LookAt
            {
                get { return _lookAt; }
            }

            [SerializeField]
            private Transform _spine;
            public Transform Spine
            {
                get { return _spine; }
            }

            /// <summary>
            /// Euler offsets applied after the spine is turned toward LookAt; the aiming variant is
            /// used only while scoping.
            /// </summary>
            [SerializeField]
            private Vector3 _spineRotation;
            public Vector3 SpineRotation
            {
                get { return _spineRotation; }
            }

            [SerializeField]
            private Vector3 _spineRotationAiming;
            public Vector3 SpineRotationAiming
            {
                get { return _spineRotationAiming; }
            }
        }

        /// <summary>
        /// Ground detection mask plus jump and air-movement tuning used by IsGrounded, ApplyGravity
        /// and JumpingAirControl.
        /// </summary>
        [Serializable]
        public class PlayerMovementSettings
        {
            /// <summary>
            /// IsGrounded's sphere cast hits only these layers, so ground on other layers leaves
            /// the player airborne.
            /// </summary>
            [SerializeField]
            private LayerMask _groundLayers;
            public LayerMask GroundLayers
            {
                get { return _groundLayers; }
            }

            [SerializeField]
            private float _airSpeed = 3.0f;
            public float AirSpeed
            {
                get { return _airSpeed; }
            }

            [SerializeField]
            private float _jumpSpeed = 8.0f;
            public float JumpSpeed
            {
                get { return _jumpSpeed; }
            }

            /// <summary>
            /// Seconds for which ApplyGravity pushes upward at JumpSpeed; with the defaults 8
            /// units/s for 0.25 s gives about 2 units of climb.
            /// </summary>
            [SerializeField]
            private float _jumpTime = 0.25f;
            public float JumpTime
            {
                get { return _jumpTime; }
            }
        }

        [SerializeField]
        private AnimationParameters _animationsParameters;

        [SerializeField]
        private PlayerWeaponSettings _weaponSettings;

        [SerializeField]
        private PlayerSounds _sounds;

        [SerializeField]
        private PlayerIKSettings _ikSettings;

        [SerializeField]
        private PlayerCrouchSettings _crouchSettings;

        [SerializeField]
        private PlayerMovementSettings _movementSettings;

        /// <summary>
        /// Found through the object tagged "Input" in Awake and read by every action each frame.
        /// </summary>
        public InputController _inputController;
        private CharacterController _characterController;
        private Animator _animator;
        /// <summary>
        /// Rate for smoothing input into _forward and _strafe; multiplied by deltaTime, so at 60
        /// fps each frame moves about a quarter of the way to the input.
        /// </summary>
        private readonly float _movementLerpSpeed = 15.0f;

        /// <summary>
        /// Standing capsule shape captured in Awake before any crouch, so Stand can undo Crouch.
        /// </summary>
        private float _characterControllerInitialHeight;
        private Vector3 _characterControllerInitialCenter;

        private bool _isRunning;
        public bool IsRunning
        {
            get { return _isRunning; }
        }

        private bool _isJumping;
        public bool IsJumping
        {
            get { return _isJumping; }
        }

        private bool _isGrounded = false;

        private bool _isCrouching;
        public bool IsCrouching
        {
            get { return _isCrouching; }
        }

        private bool _isAiming;

        private bool _isReloading;

        private bool _isScoping;

        private bool _isThrowingGrenade;
        public bool IsThrowingGrenade
        {
            get { return _isThrowingGrenade; }
        }

        private bool _isDrivingCar;
        public bool IsDrivingCar
        {
            get { return _isDrivingCar; }
        }

        public bool IsScoping
        {
            get { return _isScoping; }
        }

        /// <summary>
        /// Noise level recomputed by UpdatePlayerNoise each frame the player is alive and on foot,
        /// and exposed for other components.
        /// </summary>
        private float _noise;
        public float Noise
        {
            get { return _noise; }
        }

        private bool _isAlive = true;
        public bool IsAlive
        {
            get { return _isAlive; }
        }

        public PlayerWeaponSettings WeaponSettings
        {
            get { return _weaponSettings; }
        }

        public event OnScopeActivated OnScopeActivatedEvent;
        public event OnScopeDisactivated OnScopeDisactivatedEvent;
        public event OnStand OnStandEvent;
        public event OnCrouch OnCrouchEvent;
        public event OnSwim OnSwimEvent;
        public event OnGunFire OnGunFireEvent;
        public event OnDied OnDiedEvent;

        private PlayerWeapon _currentWeaponBehaviour;
        public PlayerWeapon CurrentWeaponBehaviour
        {
            get { return _currentWeaponBehaviour; }
        }
        /// <summary>
        /// Restores saved stats: the bullet count goes to the weapon that is current at call time,
        /// so weapon selection has to happen first; the HUD texts are then refreshed.
        /// </summary>
        public void SetUpPlayerStats(float health, int weaponIndex, int bulletCount, int grenades)
        {
            _currentWeaponBehaviour.SetBulletCount(bulletCount);
            GetComponent<PlayerHP>().SetUpHP(health);
            grenadeCount = grenades;
            UpdateBulletsCountText();
            UpdateGrenadeCountText();
        }

        private int _currentWeaponIndex;
        PrefsStateSaver prefsStateSaver;
        public bool gameOver = false;

        [SerializeField]
        private AudioSource swimmingAudioSource;
        private string[] unlockedGuns;
        private int[] unlockedGunsInt;
        private int _currentUnlockedGunIndex;
        [SerializeField]
        int grenadeCount;
        public bool isSwimming;

        public Text grenadeCountText;
        /// <summary>
        /// Adds to the grenade stock and refreshes the count text; no cap is applied.
        /// </summary>
        public void PlayerAddGrenade(int amount)
        {
            grenadeCount += amount;
            UpdateGrenadeCountText();
        }

        public void PlayerAddAmmo(int ammoCount)
        {
            _currentWeaponBehaviour.AddBullets(ammoCount);
            UpdateBulletsCountText();
        }

        public void PlayerAddHealth(int playerHealth)
        {
            GetComponent<PlayerHP>().AddHp(playerHealth);
        }


        /// <summary>
        /// Reverses Die: stops firing input, clears the dead flag, fires the "Continue" animator
        /// trigger, turns the CharacterController back on, adds health and shows the health UI
        /// again.
        /// </summary>
        public void ContinuePlayer(int health)
        {
            _inputController.StopFiring();
            _isAlive = true;
            _animator.SetTrigger("Continue");
            _characterController.enabled = true;
            _isAiming = true;
            _animator.SetBool(_animationsParameters.AimingBool, true);
            PlayerAddHealth(health);
            GetComponent<PlayerHP>().ReShowUI();
        }

        /// <summary>
        /// Builds the sorted list of unlocked weapon indices, shows only the saved current weapon,
        /// checks the tag and layer setup, caches components and subscribes to vehicle events.
        /// </summary>
        private void Awake()
        {
            {
                // The unlocked list is a ';'-separated string of weapon indices; the array gets
                // one slot per split piece and slot 0 always holds weapon 0.
                prefsStateSaver = new PrefsStateSaver();
                unlockedGuns = prefsStateSaver.GetPrefsUnlockedGuns().Split(';');
                _currentWeaponIndex = prefsStateSaver.GetPrefsCurGun();
                unlockedGunsInt = new int[unlockedGuns.Length];
                unlockedGunsInt[0] = 0;

                // Non-empty pieces fill slots from 1 onward. For example "3;1;" splits into "3",
                // "1" and an empty piece, giving {0,3,1}, which the sort turns into {0,1,3}.
                int i = 1;
                foreach (string gun in unlockedGuns)
                {
                    if(gun != "")
                    {
                        unlockedGunsInt[i] = int.Parse(gun);
                        i++;
                    }
                }
                // Sorting makes next/previous switching walk the weapons in index order.
                Array.Sort(unlockedGunsInt);
                // Finds the saved weapon's position in the sorted list; the loop does not stop
                // early, so a duplicate index resolves to its last slot, and a weapon absent from
                // the list leaves the position at 0.
                for (int g = 0; g < unlockedGunsInt.Length; g++)
                {
                    if (unlockedGunsInt[g] == _currentWeaponIndex)
                    {
                        _currentUnlockedGunIndex = g;
                    }
                }
            }

            // Make sure no weapon is active in the scene
            for (int i = 0; i < _weaponSettings.AllWeapons.Length; i++)
            {
                _weaponSettings.AllWeapons[i].SetActive(false);
            }

            // Set up initial weapon
            SetCurrentWeapon(_currentWeaponIndex);

            if (!gameObject.tag.Equals("Player"))
            {
                Debug.LogError("PlayerBehaviour: Player has to be tagged as Player.");
            }

            if (!LayerMask.LayerToName(gameObject.layer).Equals("Player"))
            {
                Debug.LogError("PlayerBehaviour: Player has to be layered as Player.");
            }

            if (!GameObject.FindWithTag("Input"))
            {
                Debug.LogError("Player: did not find InputController in the game.");
            }
            _inputController = GameObject.FindWithTag("Input").GetComponent<InputController>();
            _characterController = GetComponent<CharacterController>();
            _animator = GetComponent<Animator>();

            // Saved before any crouch so Stand can restore the exact standing capsule.
            _characterControllerInitialHeight = _characterController.height;
            _characterControllerInitialCenter = _characterController.center;

            //set playerAbility
            PlayerVehicleAbility vehicleAbility = GetComponent<PlayerVehicleAbility>();
            // Vehicle handling is optional; without PlayerVehicleAbility the car handlers are
            // never subscribed and _isDrivingCar stays false.
            if (vehicleAbility != null)
            {
                vehicleAbility.OnPlayerGetInCarEvent += GetInCar;
                vehicleAbility.OnPlayerGetOutCarEvent += GetOutCar;
            }
        }

        /// <summary>
        /// Dead or driving players skip all actions, so the noise value keeps its last computed
        /// value during those states.
        /// </summary>
        private void Update()
        {
            if (_isAlive && !_isDrivingCar)
            {
                UpdatePlayerActions();
                UpdatePlayerNoise();
            }
        }

        /// <summary>
        /// Runs after the Animator has posed the skeleton, so the spine rotation from PositionSpine
        /// overrides the animated pose for this frame.
        /// </summary>
        private void LateUpdate()
        {
            // Aiming is recomputed every frame from the other states, so values set elsewhere,
            // such as in ContinuePlayer, only last until the next LateUpdate.
            _isAiming = CanAim();
            _animator.SetBool(_animationsParameters.AimingBool, _isAiming);
            if (_isAiming)
            {
                PositionSpine();
            }
        }

        /// <summary>
        /// While not swimming, pins the left hand to the weapon's LeftHandIk transform, and
        /// releases it during reload and grenade throw so those animations can move the hand; while
        /// swimming the weights are left as they were.
        /// </summary>
        private void OnAnimatorIK(int layerIndex)
        {
            if (!isSwimming)
            {
                if (!_isReloading && !_isThrowingGrenade)
                {
                    _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
                    _animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1f);
                    _animator.SetIKPosition(AvatarIKGoal.LeftHand, CurrentWeaponBehaviour.LeftHandIk.position);
                    _animator.SetIKRotation(AvatarIKGoal.LeftHand, CurrentWeaponBehaviour.LeftHandIk.rotation);
                }
                else
                {
                    _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0f);
                    _animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0f);
                }
            }
        }

        /// <summary>
        /// Updates the player actions with the help of the input controller.
        /// </summary>
        private void UpdatePlayerActions()
        {
            // Order matters: grounding is read first so later steps use this frame's value, jump
            // input sets _jumpingTriggered before ApplyGravity reads it, and AirControlAction uses
            // _forward and _strafe from the previous frame because WalkAction updates them
            // afterwards.
            GroundedAction();
            JumpAction();
            AirControlAction();
            WalkAction();
            RunAction();
            CrouchAction();
            ApplyGravity();
            ShootAction();
            ReloadAction();
            ScopeAction();
            ChangeWeaponAction();
            GrenadeAction();
        }
        /// <summary>
        /// Performs the grounded action.
        /// </summary>
        private void GroundedAction()
        {
            // IsGrounded can also start or stop swimming as a side effect of the surface it hits.
            _isGrounded = IsGrounded();
            _animator.SetBool(_animationsParameters.GroundedBool, _isGrounded);
        }


        /// <summary>
        /// Smoothed movement input, shared by WalkAction, RunAction, AirControlAction and the
        /// animator blend values.
        /// </summary>
        float _forward = 0;
        float _strafe = 0;
        /// <summary>
        /// Performs the air control action if the player is on jumping mode.
        /// </summary>
        private void AirControlAction()
        {
            // Crouching is excluded, so a crouched player in the air gets no horizontal air
            // control.
            if (!_isGrounded && !_isCrouching) // In the air
            {
                JumpingAirControl(_forward, _strafe);
            }
        }

        /// <summary>
        /// Performs the walk action and update the movement variables.
        /// </summary>
        private void WalkAction()
        {
            //Smooth values to animation.
            _forward = Mathf.Lerp(_forward, _inputController.VerticalMovementVar, _movementLerpSpeed * Time.deltaTime);
            _strafe = Mathf.Lerp(_strafe, _inputController.HorizontalMovementVar, _movementLerpSpeed * Time.deltaTime);

            //Update animator movement
            _animator.SetFloat(_animationsParameters.VerticalMovementFloat, _forward);
            _animator.SetFloat(_animationsParameters.HorizontalMovementFloat, _strafe);
        }

        /// <summary>
        /// Performs the run action if the input controller says so.
        /// </summary>
        private void RunAction()
        {
            // _forward is the smoothed value, so running starts only once it passes 0.3: from rest
            // with full forward input at 60 fps it reads 0.25 then about 0.44, so running begins
            // on the second frame. Any of reloading, grenade, firing, jumping, crouching or
            // scoping cancels it.
            if (_inputController.IsRun && _forward > 0.3f && !_isReloading && !_isThrowingGrenade && !_inputController.IsFirePressed && !_isJumping && !_isCrouching && !_isScoping)
            {
                _isRunning = true;
            }
            else
            {
                _isRunning = false;
            }
            _animator.SetBool(_animationsParameters.RunBool, _isRunning);
        }

        Vector3 _movementControl;


        /// <summary>
        /// Gravity tuning: 50 is the downward speed applied while grounded to keep the capsule on
        /// the floor, 1.2 is the starting fall speed on leaving the ground, and 9.81 is added per
        /// second of falling.
        /// </summary>
        float _gravityModifier = 9.81f;
        float _baseGravity = 50.0f;
        float _resetGravityValue = 1.2f;


        /// <summary>
        /// Marks that the fall speed has already been reset for the current airborne spell, so the
        /// reset to 1.2 happens once per takeoff.
        /// </summary>
        bool _resetGravity = false;
        float _gravity;


        /// <summary>
        /// Performs the jump action if required by the input controller.
        /// </summary>
        private void JumpAction()
        {
            // The jump bool is written every frame from _isJumping, not from the button, so the
            // animator follows whatever sets _isJumping.
            if (_inputController.IsJumpPressed)
            {
                Jump();
            }
            _animator.SetBool(_animationsParameters.JumpBool, _isJumping);
        }

        /// <summary>
        /// Performs the jump depending on the current player state.
        /// </summary>
        private void Jump()
        {
            // Jump while crouched only stands the player up; a second press is needed to jump.
            if (_isCrouching)
            {
                Stand();
                return;
            }
            if (_isScoping)
            {
                ScopeOff();
            }
            CharacterControllerJump();
        }

        bool _jumpingTriggered;
        /// <summary>
        /// Ignored while a jump is already rising and while airborne; on the ground it plays the
        /// jump sound and keeps _jumpingTriggered set for JumpTime, which is what makes
        /// ApplyGravity push upward.
        /// </summary>
        private void CharacterControllerJump()
        {
             if(_jumpingTriggered)
            {
                return;
            }

            if (_isGrounded)
            {
                _sounds.PlaySound(_sounds.JumpSound);
                _jumpingTriggered = true;
                StartCoroutine(StopJump());
            }
        }

        /// <summary>
        /// Stop jumping by the character after the jump time.
        /// </summary>
        /// <returns></returns>
        private IEnumerator StopJump()
        {
            // Until this wait ends, ApplyGravity moves the player up at JumpSpeed instead of down.
            yield return new WaitForSeconds(_movementSettings.JumpTime);
            _jumpingTriggered = false;
        }


        /// <summary>
        /// Sets the flag JumpAction copies into the animator and RunAction uses to block running.
        /// </summary>
        private void StartJumping()
        {
            _isJumping = true;
        }

        private void FinishedJumping()
        {
            _isJumping = false;
        }

        private void LandSound()
        {
            _sounds.PlaySound(_sounds.LandSound);
        }

        /// <summary>
        /// Performs the crouch action if required by the input controller.
        /// </summary>
        private void CrouchAction()
        {
            // The crouch button toggles: a press while crouched stands up, otherwise it crouches.
            if (_inputController.IsCrouchPressed)
            {
                // Stand up pressing crouch button.
                if (_isCrouching)
                {
                    Stand();
                    return;
                }

                // Crouch.
                Crouch();
            }
        }

        /// <summary>
        /// Crouch, update animator, shape the character controller and call the crouch event.
        /// </summary>
        private void Crouch()
        {
            // Changing the capsule moves its bottom relative to the transform only through center
            // and height together, so both are set.
            _isCrouching = true;
            _animator.SetBool(_animationsParameters.CrouchBool, _isCrouching);
            _characterController.center = _crouchSettings.CharacterCenterCrouching;
            _characterController.height = _crouchSettings.CharacterHeightCrouching;

            if (OnCrouchEvent != null)
            {
                OnCrouchEvent();
            }
        }

        /// <summary>
        /// Stand up, update animator, shape the character controller and call the stand event.
        /// </summary>
        private void Stand()
        {
            // Restores the standing shape saved in Awake; no check is made for room above the
            // crouched capsule.
            _isCrouching = false;
            _animator.SetBool(_animationsParameters.CrouchBool, _isCrouching);
            _characterController.center = _characterControllerInitialCenter;
            _characterController.height = _characterControllerInitialHeight;

            if (OnStandEvent != null)
            {
                OnStandEvent();
            }
        }

        private void ShootAction()
        {
            // With an empty magazine and fire held, the weapon plays its empty-gun sound instead
            // of firing; swimming and grenade throwing block both branches.
            if (!isSwimming && _inputController.IsFirePressed && !_isThrowingGrenade && CurrentWeaponBehaviour.CanShoot && CurrentWeaponBehaviour.BulletsInMag > 0)
            {
                Shoot();
            }
            else if (!isSwimming && _inputController.IsFirePressed && !_isThrowingGrenade && CurrentWeaponBehaviour.CanShoot && CurrentWeaponBehaviour.BulletsInMag == 0)
            {
                CurrentWeaponBehaviour.PlayIdleGunSound();
            }
            // Once fire is released on an empty magazine the weapon's _canIdleShoot flag is set
            // again.
            if(!_inputController.IsFirePressed && CurrentWeaponBehaviour.BulletsInMag == 0)
            {
                CurrentWeaponBehaviour._canIdleShoot = true;
            }
        }

        private void Shoot()
        {
            // A zero target from the input controller means no target was provided, so the shot
            // goes toward the IK look-at point instead.
            if (_inputController.PositionWhereToFire == Vector3.zero)
            {
                CurrentWeaponBehaviour.Fire(_ikSettings.LookAt.position);
            }
            else
            {
                CurrentWeaponBehaviour.Fire(_inputController.PositionWhereToFire);
            }

            UpdateBulletsCountText();

            if (OnGunFireEvent != null)
            {
                OnGunFireEvent();
            }
        }

        private void ReloadAction()
        {
            if (_inputController.IsReloadPressed && !_isReloading && !_isThrowingGrenade && CurrentWeaponBehaviour.CanReload)
            {
                // Reload is skipped when the magazine is already full or the reserve is empty.
                if (CurrentWeaponBehaviour.BulletsInMag == CurrentWeaponBehaviour.MagCapacity || CurrentWeaponBehaviour.BulletsAmount <= 0)
                {
                    return;
                }

                Reload();
            }
        }

        private void Reload()
        {
            // _isReloading stays true until FinishedReloading runs, and meanwhile blocks running,
            // aiming, scoping, grenades and weapon changes.
            _isReloading = true;
            _animator.SetTrigger(_animationsParameters.ReloadTrigger);
            _sounds.PlaySound(_sounds.ReloadWeaponSound);
            _currentWeaponBehaviour.Reload();

            if (_isScoping)
            {
                ScopeOff();
            }
        }

        private void FinishedReloading()
        {
            _currentWeaponBehaviour.ReloadFinished();
            _isReloading = false;
            UpdateBulletsCountText();
        }

        private void UpdateBulletsCountText()
        {
            // Shows the reserve count first and the magazine second, for example 90 in reserve and
            // 30 loaded displays "90/30".
            _weaponSettings.BulletCountText.text = string.Format("{0}/{1}", _currentWeaponBehaviour.BulletsAmount, _currentWeaponBehaviour.BulletsInMag);
        }

        void UpdateGrenadeCountText()
        {
            grenadeCountText.text = grenadeCount.ToString();
        }

        /// <summary>
        /// Performs the scope action if the player is allowed to do so.
        /// </summary>
        private void ScopeAction()
        {
            // The scope button toggles; it has no effect while swimming, reloading, throwing a
            // grenade or when the current weapon has no scope.
            if (!isSwimming && _inputController.IsScopeActivatedPressed && CurrentWeaponBehaviour.ScopeSettings.IsScopeAvailable && !_isReloading && !_isThrowingGrenade)
            {
                // Deactivate scoping pressing a second time.
                if (_isScoping)
                {
                    ScopeOff();
                    return;
                }

                ScopeOn();
            }
        }

        /// <summary>
        /// Activates the scope.
        /// </summary>
        private void ScopeOn()
        {
            // Listeners are told before _isScoping changes, so they still see the unscoped state.
            if (OnScopeActivatedEvent != null)
            {
                OnScopeActivatedEvent();
            }

            _isScoping = true;
            _currentWeaponBehaviour.ScopeActive();

            // Weapons with custom scope hands hide the player skin while scoped; ScopeOff shows it
            // again.
            if (CurrentWeaponBehaviour.ScopeSettings.UseCustomHands)
            {
                _weaponSettings.Skin.SetActive(false);
            }

            _sounds.PlaySound(_sounds.ZoomInSound);
        }

        /// <summary>
        /// Desactivates the scope.
        /// </summary>
        private void ScopeOff()
        {
            if (OnScopeDisactivatedEvent != null)
            {
                OnScopeDisactivatedEvent();
            }

            _isScoping = false;
            _currentWeaponBehaviour.ScopeDisactivate();

            if (CurrentWeaponBehaviour.ScopeSettings.UseCustomHands)
            {
                _weaponSettings.Skin.SetActive(true);
            }

            _sounds.PlaySound(_sounds.ZoomOutSound);
        }

        /// <summary>
        /// Performs the weapon change action.
        /// </summary>
        private void ChangeWeaponAction()
        {
            if (_inputController.IsChangeWeaponPressed && !_isReloading)
            {
                int weaponIndex = _inputController.WeaponIndex;

                // Ignores a request for the weapon already held or an index outside AllWeapons.
                if (_currentWeaponIndex != weaponIndex && weaponIndex < _weaponSettings.AllWeapons.Length && weaponIndex >= 0)
                {
                    ChangeWeapon(weaponIndex);
                    // Next/previous go on from the chosen weapon's place in the unlocked list; a
                    // locked weapon leaves the place as it was.
                    int unlockedPosition = Array.LastIndexOf(unlockedGunsInt, weaponIndex);
                    if (unlockedPosition >= 0) _currentUnlockedGunIndex = unlockedPosition;
                }
            }
        }

        /// <summary>
        /// Walks forward through the sorted unlocked list and stops at the end, with no wrap. For
        /// example with {0,1,3} at position 2 nothing happens.
        /// </summary>
        public void ChangeNextWeapon()
        {
            int nextIndex = _currentUnlockedGunIndex + 1;
            // Blocked while reloading so the reload callbacks finish on the weapon that started
            // them.
            if (nextIndex < unlockedGunsInt.Length && !_isReloading)
            {
                _currentUnlockedGunIndex += 1;
                ChangeWeapon(unlockedGunsInt[nextIndex]);
            }
        }
        /// <summary>
        /// Walks backward through the sorted unlocked list and stops at position 0, with no wrap.
        /// </summary>
        public void ChangePrevWeapon()
        {
            int previousIndex = _currentUnlockedGunIndex - 1;
            if (previousIndex >= 0 && !_isReloading)
            {
                _currentUnlockedGunIndex -= 1;
                ChangeWeapon(unlockedGunsInt[previousIndex]);
            }
        }

        /// <summary>
        /// Scope is turned off on the old weapon before it is hidden, so its scope state and the
        /// skin are restored.
        /// </summary>
        void ChangeWeapon(int weaponIndex)
        {
            _sounds.PlaySound(_sounds.ChangeWeaponSound);

            if (_isScoping)
            {
                ScopeOff();
            }
            _currentWeaponBehaviour.gameObject.SetActive(false);
            SetCurrentWeapon(weaponIndex);
        }

        /// <summary>
        /// Does no bounds check, so callers have to pass an index within AllWeapons; the HUD is
        /// refreshed from the newly selected weapon.
        /// </summary>
        public void SetCurrentWeapon(int weaponIndex)
        {
            _weaponSettings.CurrentWeapon = _weaponSettings.AllWeapons[weaponIndex];
            _currentWeaponBehaviour = _weaponSettings.AllWeapons[weaponIndex].GetComponent<PlayerWeapon>();
            _currentWeaponBehaviour.gameObject.SetActive(true);
            _currentWeaponIndex = weaponIndex;
            UpdateBulletsCountText();
        }

        private void GrenadeAction()
        {
            // Starting needs a grenade in stock and no reload or throw in progress; the throw
            // itself only fires while a start is in progress.
            if (_inputController.IsGrenadeThrowingStart && !_isThrowingGrenade && !_isReloading && grenadeCount > 0)
            {
                StartThrowingGrenade();
            }

            if (_inputController.IsGrenadeThrow && _isThrowingGrenade)
            {
                ThrowGrenade();
            }
        }

        private void StartThrowingGrenade()
        {
            if (_isScoping)
            {
                ScopeOff();
            }

            // The stock drops when the throw starts, so a grenade spawned but never released is
            // still counted as used.
            grenadeCount--;
            UpdateGrenadeCountText();

            _animator.SetTrigger(_animationsParameters.StandGrenadeTrigger);
            _isThrowingGrenade = true;
            // The grenade is parented to the arm and kinematic so it follows the hand animation
            // until GrenadeStartFlying releases it.
            _currentGrenade = Instantiate(_weaponSettings.GrenadePrefab, _weaponSettings.GrenadeArmParent);
            _currentGrenade.transform.position = _weaponSettings.GrenadePosition.position;
            _currentGrenade.GetComponent<Rigidbody>().isKinematic = true;
        }

        private void ThrowGrenade()
        {
            _animator.SetTrigger(_animationsParameters.StandThrowGrenadeTrigger);
        }

        private GameObject _currentGrenade;

        /// <summary>
        /// Releases the held grenade: it is unparented, given physics, and pushed along the main
        /// camera's forward direction with a force of 2000.
        /// </summary>
        private void GrenadeStartFlying()
        {
            if (_currentGrenade != null)
            {
                _currentGrenade.transform.parent = null;
                _currentGrenade.GetComponent<Rigidbody>().isKinematic = false;
                _currentGrenade.GetComponent<Rigidbody>().AddForce(Camera.main.transform.forward * 2000.0f);
            }
        }

        private void GrenadeThrown()
        {
            // Ends the throw state, which lets reloading, aiming, shooting and the next grenade
            // start again.
            _isThrowingGrenade = false;
        }

        /// <summary>
        /// Asks if the player can aim.
        /// </summary>
        /// <returns>True if the player can aim.</returns>
        private bool CanAim()
        {
            // Aiming is allowed only when alive, on foot, not swimming, not running and not busy
            // reloading or throwing.
            if (!_isAlive || _isDrivingCar || _isReloading || _isThrowingGrenade || _isRunning || isSwimming)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does the IK over the player spine to shoot where necessary.
        /// </summary>
        private void PositionSpine()
        { 
            // Turns the spine toward the look target, then adds a fixed offset so the upper body
            // lines up with the weapon; the offset depends on scoping.
            _ikSettings.Spine.LookAt(_ikSettings.LookAt);
            Vector3 spineRotation = (_isScoping) ? _ikSettings.SpineRotationAiming : _ikSettings.SpineRotation;
            _ikSettings.Spine.Rotate(spineRotation);
        }

        /// <summary>
        /// Update the player noise value depending on the player state.
        /// </summary>
        private void UpdatePlayerNoise()
        {
            // Checks run in priority order and the first match wins: firing-related 20, moving
            // while crouched 3.5, moving 7, rising from a jump 7, otherwise 0.
            if (_isDrivingCar)
            {
                _noise = 20.0f; // Noisy... not heroic.
                return;
            }

            // A weapon that cannot shoot right now is treated as having just fired, giving the
            // loudest value.
            if (!_currentWeaponBehaviour.CanShoot)
            {
                _noise = 20.0f;
                return;
            }

            // Reads the smoothed blend values back from the animator, so any non-zero movement
            // counts, even the decay after input stops.
            if (_animator.GetFloat(_animationsParameters.VerticalMovementFloat) != 0.0f || _animator.GetFloat(_animationsParameters.HorizontalMovementFloat) != 0.0f)
            {
                if (_isCrouching)
                {
                    _noise = 3.5f;
                    return;
                }

                _noise = 7.0f;
                return;
            }

            // Only the rising phase counts, because _jumpingTriggered lasts just JumpTime.
            if (_jumpingTriggered)
            {
                _noise = 7.0f;
                return;
            }

            _noise = 0.0f;
        }

        /// <summary>
        /// Entering water turns off the scope, drops aiming and raises OnSwimEvent; IsGrounded
        /// calls this when the ground hit is tagged "Sea".
        /// </summary>
        [ContextMenu("Do Swimming")]
        public void StartSwimming()
        {
            if (_isScoping)
            {
                ScopeOff();
            }
            isSwimming = true;
            // "IsSwimming" is a literal animator parameter name and is not part of
            // AnimationParameters.
            _animator.SetBool("IsSwimming", true);

            print("hello swim sound");
            _isAiming = false;
            _animator.SetBool(_animationsParameters.AimingBool, false);
            if (OnSwimEvent != null)
            {
                OnSwimEvent();
            }
        }

        /// <summary>
        /// Leaving water stops the swim audio, restores aiming and raises OnStandEvent rather than
        /// a swim-specific event.
        /// </summary>
        [ContextMenu("Stop Swimming")]
        public void StopSwimming()
        {
            isSwimming = false;
            _animator.SetBool("IsSwimming", false);
            swimmingAudioSource.Stop();
            _isAiming = true;
            _animator.SetBool(_animationsParameters.AimingBool, true);
            if (OnStandEvent != null)
            {
                OnStandEvent();
            }
        }

        /// <summary>
        /// Ignored once gameOver is set; otherwise the player stops acting, loses collision
        /// movement and the scope, and OnDiedEvent fires. The death animation is skipped while in a
        /// car.
        /// </summary>
        public void Die()
        {
            if(!gameOver)
            {
                _isAlive = false;
                _characterController.enabled = false;
                if (!_isDrivingCar)
                {
                    _animator.SetTrigger(_animationsParameters.DieTrigger);
                }
                _isAiming = false;
                _animator.SetBool(_animationsParameters.AimingBool, false);

                if (_isScoping)
                {
                    ScopeOff();
                }

                if (OnDiedEvent != null)
                {
                    OnDiedEvent();
                }
            }
        }

        /// <summary>
        /// Entering a car hides every weapon and turns off collision detection so the capsule does
        /// not push against the vehicle.
        /// </summary>
        private void GetInCar()
        {
            _isDrivingCar = true;

            _isAiming = false;
            _animator.SetBool(_animationsParameters.CarBool, true);

            if (_isScoping)
            {
                ScopeOff();
            }

            foreach (GameObject weapon in _weaponSettings.AllWeapons)
            {
                weapon.SetActive(false);
            }

            _characterController.detectCollisions = false;
        }

        /// <summary>
        /// Shows the current weapon again and turns collision detection back on only after a short
        /// delay rather than immediately.
        /// </summary>
        private void GetOutCar()
        {
            _isDrivingCar = false;
            _animator.SetBool(_animationsParameters.CarBool, false);

            _weaponSettings.CurrentWeapon.SetActive(true);
            // The delay is two physics steps; for example a fixedDeltaTime of 0.02 gives 0.04 s,
            // which at 60 fps runs out after three frames.
            StartCoroutine(ActivateDetectionCollisions(Time.fixedDeltaTime * 2));
        }

        /// <summary>
        /// Counts down real frame time and then re-enables collision detection on the
        /// CharacterController.
        /// </summary>
        private IEnumerator ActivateDetectionCollisions(float remainingTime)
        {
            while (remainingTime > 0.0f)
            {
                remainingTime -= Time.deltaTime;
                yield return null;
            }
             _characterController.detectCollisions = true;
            yield break;
        }

        /// <summary>
        /// Applies vertical movement each frame: upward at JumpSpeed while a jump is rising,
        /// otherwise downward at the current fall speed.
        /// </summary>
        private void ApplyGravity()
        {
            if (!_isGrounded)
            {
                // First airborne frame: the fall speed starts from 1.2 rather than the grounded
                // 50, so stepping off a ledge does not snap down. For example at dt 0.02 the first
                // frame's speed is 1.2 + 0.196, about 1.4, moving about 0.028 down.
                if (!_resetGravity)
                {
                    _gravity = _resetGravityValue;
                    _resetGravity = true;
                }

                _gravity += Time.deltaTime * _gravityModifier;
            }
            else
            {
                // Grounded frames press down at 50 units per second, which keeps the capsule in
                // contact with slopes and steps.
                _gravity = _baseGravity;
                _resetGravity = false;
            }

            Vector3 gravityVector = new Vector3();

            // The jump overrides gravity entirely while triggered; falling speed resumes building
            // from 1.2 once the jump time ends and the player is airborne.
            if (_jumpingTriggered)
            {
                gravityVector.y = _movementSettings.JumpSpeed;
            }
            else
            {
                gravityVector.y -= _gravity;
            }

            // Vertical movement goes through its own Move call, separate from air control's
            // horizontal Move.
            _characterController.Move(gravityVector * Time.deltaTime);
        }

        /// <summary>
        /// Calculates if the character is on the ground.
        /// </summary>
        /// <returns>True if the player is in contact with the ground.</returns>
        private bool IsGrounded()
        {
            // The cast starts one unit above the feet and travels half the capsule height downward
            // with the capsule's radius. For example with height 2 and radius 0.5 the sphere ends
            // centered at the feet, reaching 0.5 below them.
            Vector3 spherecastOrigin = transform.position + transform.up;
            RaycastHit hit;
            Vector3 direction = Vector3.down;

            float spherecastRadius = _characterController.radius;
            float spherecastProjection = _characterController.height /2;

            // Only colliders on GroundLayers count as ground.
            if (Physics.SphereCast(spherecastOrigin, spherecastRadius, direction, out hit, spherecastProjection, _movementSettings.GroundLayers))
            {
                // Water counts as ground: the player starts swimming, and the swim sound plays
                // with forward input and stops with none; backward input neither starts nor stops
                // it.
                if (hit.collider.tag == "Sea")
                {
                    if (!isSwimming)
                    {
                        StartSwimming();
                    }
                    if (_inputController.VerticalMovementVar > 0.0f && !swimmingAudioSource.isPlaying)
                    {
                        swimmingAudioSource.Play();
                    }
                    if (_inputController.VerticalMovementVar == 0.0f)
                    {
                        swimmingAudioSource.Stop();
                    }
                }
                else
                {
                    if (isSwimming)
                    {
                        StopSwimming();
                    }
                }
                // Any hit, water included, reports grounded, so jumping and gravity treat water as
                // a floor.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Performs the movement through the character controller when the player is jumping.
        /// </summary>
        /// <param name="forward">Forward movement.</param>
        /// <param name="strafe">Side movement.</param>
        private void JumpingAirControl(float forward, float strafe)
        {
            // Input is built in local axes, x for strafe and z for forward, then turned into world
            // space by the player's facing.
            _movementControl.x = strafe;
            _movementControl.z = forward;

            // TransformDirection keeps the vector's length, so full diagonal input moves faster
            // than AirSpeed, about 1.41 times it.
            _movementControl = transform.TransformDirection(_movementControl);
            _movementControl *= _movementSettings.AirSpeed;

            _characterController.Move(_movementControl * Time.deltaTime);
        }
    }
}
