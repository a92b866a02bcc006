using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// Keyboard and mouse: W/A/S/D or arrows move (axes "Horizontal"/"Vertical"), the mouse looks
    /// ("Mouse X"/"Mouse Y"), LeftShift runs, Mouse0 fires (held), Mouse1 toggles the scope, Space
    /// jumps, C crouches, R reloads, 1..9 pick weapons 0..8, G held winds up a grenade and released
    /// throws it, E uses a car, Escape or P pauses.
    /// </summary>
    public class DesktopInputController : InputController
    {
        [SerializeField] private bool _isLockCursor = true;

        private static readonly KeyCode[] _weaponKeys =
        {
            KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5,
            KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9
        };

        public bool IsLockCursor => _isLockCursor;

        private void Start()
        {
            if (_isLockCursor)
            {
                LockCursor();
            }
        }

        public void LockCursor()
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        public void UnlockCursor()
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        protected override void UpdateVariables()
        {
            HorizontalMovementVar = Input.GetAxis("Horizontal");
            VerticalMovementVar = Input.GetAxis("Vertical");
            HorizontalRotationVar = Input.GetAxis("Mouse X");
            VerticalRotationVar = Input.GetAxis("Mouse Y");
            IsRun = Input.GetKey(KeyCode.LeftShift);
            IsFirePressed = Input.GetKey(KeyCode.Mouse0);
            IsScopeActivatedPressed = Input.GetKeyDown(KeyCode.Mouse1);
            IsJumpPressed = Input.GetKeyDown(KeyCode.Space);
            IsCrouchPressed = Input.GetKeyDown(KeyCode.C);
            IsReloadPressed = Input.GetKeyDown(KeyCode.R);
            IsGrenadeThrowingStart = Input.GetKeyDown(KeyCode.G);
            IsGrenadeThrow = Input.GetKeyUp(KeyCode.G);
            IsUsePressed = Input.GetKeyDown(KeyCode.E);
            IsGameStoppedPressed = Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P);
            for (int i = 0; i < _weaponKeys.Length; i++)
            {
                if (Input.GetKeyDown(_weaponKeys[i]))
                {
                    IsChangeWeaponPressed = true;
                    WeaponIndex = i;
                }
            }
        }
    }
}
