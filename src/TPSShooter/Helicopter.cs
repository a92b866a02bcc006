/*
 * Flies the object back and forth along a line. It moves forward until it is more than _distance
 * from its start point, then yaws in place until it has turned past half a turn. It then records a
 * new start point and flies forward again. The rotor spins every frame, whichever phase is
 * running.
 */
namespace TPSShooter
{
    using UnityEngine;

    /// <summary>
    /// Moves the helicopter between its start point and end point.
    /// </summary>
    public class Helicopter : MonoBehaviour
    {
        [Header("- Flight Settings -")]
        [SerializeField] private Transform _rotor;
        [SerializeField] private float _distance = 300;
        [SerializeField] private float _velocity = 40;
        private Vector3 _startPoint;
        private float _rotorSpeed = 440;
        private float _rotationY;
        /// <summary>
        /// True on the straight leg and false while turning.
        /// </summary>
        private bool canGoForward = true;

        private void Start()
        {
            _startPoint = transform.position;
            _rotationY = transform.eulerAngles.y;
        }

        private void Update()
        {
            RotateRotor();
            FlyByStraightDirection();
        }

        private void FlyByStraightDirection()
        {
            if (canGoForward)
            {
                // The distance is checked before moving, so one more forward step happens on the
                // frame the phase switches.
                if (Vector3.Distance(_startPoint, transform.position) > _distance)
                {
                    _rotationY = transform.eulerAngles.y;
                    canGoForward = false;
                }
                GoForward();
            }
            else
            {
                // Repeat wraps the difference into 0 to 360. Example: starting at 350 and now at
                // 10 gives 20, so the turn goes on; starting at 90 and now at 271 gives 181, so
                // the helicopter goes forward.
                if (Mathf.Repeat(transform.eulerAngles.y - _rotationY, 360) > 180)
                {
                    _startPoint = transform.position;
                    canGoForward = true;
                }
                TurnAround();
            }
        }

        private void GoForward()
        {
            transform.Translate(Vector3.forward * _velocity * Time.deltaTime);
        }

        private void TurnAround()
        {
            // The turn rate in degrees per second reuses _velocity, so the default of 40 turns
            // just over half a turn in about 4.5 seconds.
            transform.Rotate(new Vector3(0, _velocity * Time.deltaTime, 0));
        }

        private void RotateRotor()
        {
            if (_rotor != null)
            {
                _rotor.RotateAround(_rotor.position, transform.up, _rotorSpeed * Time.deltaTime);
            }
        }
    }
}
