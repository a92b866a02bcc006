/*
 * Base for the game's input sources. The subclass supplies raw device values, and this base
 * resets, scales and completes them once per frame. Update clears every value first, so a value
 * lasts only one frame unless UpdateVariables sets it again. When updating is off, the cleared
 * values remain. After the subclass runs, the look values are scaled by the stored sensitivity,
 * and a ray from the main camera sets the hit object, its tag and the fire point.
 */
using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// Input values for the player, camera and vehicles. Each frame while IsVariablesUpdating the
    /// subclass fills them and a ray from the main camera finds the aimed object; otherwise every
    /// value rests. Look input is scaled by the menu sensitivity "sens" (10..40): value * sens / 20.
    /// </summary>
    public abstract class InputController : MonoBehaviour
    {
        /// <summary>
        /// Only layers in this mask can be hit by the aim ray.
        /// </summary>
        [SerializeField] private LayerMask _layerMask;

        /// <summary>
        /// Turning it off makes every getter read rest values from the next Update onward.
        /// </summary>
        public bool IsVariablesUpdating { get; set; } = true;
        public string HitObjectTag { get; private set; } = "";
        public GameObject HitObject { get; private set; }
        public Vector3 PositionWhereToFire { get; private set; }
        public float VerticalMovementVar { get; protected set; }
        public float HorizontalMovementVar { get; protected set; }
        public float HorizontalRotationVar { get; protected set; }
        public float VerticalRotationVar { get; protected set; }
        public bool IsRun { get; protected set; }
        public bool IsFirePressed { get; protected set; }
        public bool IsJumpPressed { get; protected set; }
        public bool IsCrouchPressed { get; protected set; }
        public bool IsReloadPressed { get; protected set; }
        public bool IsScopeActivatedPressed { get; protected set; }
        public bool IsChangeWeaponPressed { get; protected set; }
        public int WeaponIndex { get; protected set; }
        public bool IsGrenadeThrowingStart { get; protected set; }
        public bool IsGrenadeThrow { get; protected set; }
        public bool IsUsePressed { get; protected set; }
        public bool IsGameStoppedPressed { get; protected set; }

        /// <summary> Fills the values from the device for this frame. </summary>
        protected abstract void UpdateVariables();

        /// <summary>
        /// Clears fire only until the next Update, which asks the subclass again; subclasses that
        /// keep their own fire state override this.
        /// </summary>
        public virtual void StopFiring()
        {
            IsFirePressed = false;
        }

        private void Update()
        {
            // The reset comes before the updating check, so a switched-off controller reports rest
            // values rather than last frame's.
            VerticalMovementVar = HorizontalMovementVar = HorizontalRotationVar = VerticalRotationVar = 0f;
            IsRun = IsFirePressed = IsJumpPressed = IsCrouchPressed = IsReloadPressed = IsScopeActivatedPressed = false;
            IsChangeWeaponPressed = IsGrenadeThrowingStart = IsGrenadeThrow = IsUsePressed = IsGameStoppedPressed = false;
            WeaponIndex = 0;
            HitObjectTag = "";
            HitObject = null;
            PositionWhereToFire = Vector3.zero;
            if (!IsVariablesUpdating)
            {
                return;
            }

            UpdateVariables();
            // A missing or 20 "sens" gives a factor of 1, 40 gives 2 and 10 gives 0.5; for
            // example, a look input of 0.3 at sens 30 becomes 0.45.
            float sensitivity = PlayerPrefs.GetFloat("sens", 20f) / 20f;
            HorizontalRotationVar *= sensitivity;
            VerticalRotationVar *= sensitivity;

            // Camera.main must exist; the ray starts at the camera and follows its forward
            // direction.
            Transform cameraTransform = Camera.main.transform;
            RaycastHit hit;
            // The ray has no length limit; with no hit, the tag stays "", the object null and the
            // fire point zero.
            if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, Mathf.Infinity, _layerMask))
            {
                HitObjectTag = hit.transform.tag;
                HitObject = hit.transform.gameObject;
                PositionWhereToFire = hit.point;
            }
        }
    }
}
