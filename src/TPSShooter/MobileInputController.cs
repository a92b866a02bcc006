/*
 * Touch input: the on-screen controls call public handlers that store values in private fields,
 * and UpdateVariables copies those fields to the base getters once per frame. Held values such as
 * sticks, fire and run are copied unchanged. One-shot presses are cleared right after copying, so
 * each press shows in a single frame.
 */
using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// Touch controls. The on-screen joystick, look pad and buttons call the handlers below. The
    /// joystick and look pad values hold until the next call (0 on release), fire holds from
    /// FireDown to FireUp, run toggles, and every other press counts for one frame.
    /// </summary>
    public class MobileInputController : InputController
    {
        public GameObject[] IndependentGameObjects;
        public GameObject[] PlayerInCarObjects;
        public GameObject[] PlayerOutCarObjects;
        public GameObject ScopeButton;

        private float _moveHorizontal, _moveVertical, _lookHorizontal, _lookVertical;
        private bool _run, _fire, _jump, _crouch, _reload, _scope, _use, _pause, _grenadeDown, _grenadeUp, _changeWeapon;
        private int _weaponIndex;

        /// <summary>
        /// Look values stored here are multiplied by the sensitivity in the base Update after
        /// copying.
        /// </summary>
        public void MoveHorizontal(float value) { _moveHorizontal = value; }
        public void MoveVertical(float value) { _moveVertical = value; }
        public void LookHorizontal(float value) { _lookHorizontal = value; }
        public void LookVertical(float value) { _lookVertical = value; }
        public void FireDown() { _fire = true; }
        public void FireUp() { _fire = false; }
        /// <summary>
        /// Each call flips run, so two calls return to walking.
        /// </summary>
        public void RunToggle() { _run = !_run; }
        public void Jump() { _jump = true; }
        public void Crouch() { _crouch = true; }
        public void Reload() { _reload = true; }
        public void Scope() { _scope = true; }
        public void Use() { _use = true; }
        public void Pause() { _pause = true; }
        public void GrenadeDown() { _grenadeDown = true; }
        public void GrenadeUp() { _grenadeUp = true; }

        /// <summary>
        /// The index is copied every frame, so WeaponIndex keeps showing the last selection even
        /// after the one-frame change flag clears.
        /// </summary>
        public void SelectWeapon(int index)
        {
            _weaponIndex = index;
            _changeWeapon = true;
        }

        /// <summary>
        /// Also clears the stored fire; otherwise the next frame would copy true back.
        /// </summary>
        public override void StopFiring()
        {
            base.StopFiring();
            _fire = false;
        }

        protected override void UpdateVariables()
        {
            HorizontalMovementVar = _moveHorizontal;
            VerticalMovementVar = _moveVertical;
            HorizontalRotationVar = _lookHorizontal;
            VerticalRotationVar = _lookVertical;
            IsRun = _run;
            IsFirePressed = _fire;
            IsJumpPressed = _jump;
            IsCrouchPressed = _crouch;
            IsReloadPressed = _reload;
            IsScopeActivatedPressed = _scope;
            IsUsePressed = _use;
            IsGameStoppedPressed = _pause;
            IsGrenadeThrowingStart = _grenadeDown;
            IsGrenadeThrow = _grenadeUp;
            IsChangeWeaponPressed = _changeWeapon;
            WeaponIndex = _weaponIndex;
            // Clearing after copying makes several presses between two frames count as one. While
            // updating is off, this method does not run, so presses wait until updating resumes.
            _jump = _crouch = _reload = _scope = _use = _pause = _grenadeDown = _grenadeUp = _changeWeapon = false;
        }
    }
}
