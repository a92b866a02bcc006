using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// Drives the car from the input's movement values while the player is in: forward input sets
    /// the speed, side input turns it. Brake stops it for good.
    /// </summary>
    [RequireComponent(typeof(Vehicle))]
    public class WheelDrive : MonoBehaviour
    {
        [SerializeField] private float _maxSpeed = 15f;
        [SerializeField] private float _turnSpeed = 60f;

        private Vehicle _vehicle;
        private InputController _inputController;
        private bool _isBraked;

        private void Start()
        {
            _vehicle = GetComponent<Vehicle>();
            _inputController = GameObject.FindWithTag("Input").GetComponent<InputController>();
        }

        private void Update()
        {
            if (_vehicle.IsPlayerIn && !_isBraked)
            {
                transform.Rotate(new Vector3(0f, _inputController.HorizontalMovementVar * _turnSpeed * Time.deltaTime, 0f));
                transform.Translate(Vector3.forward * _inputController.VerticalMovementVar * _maxSpeed * Time.deltaTime);
            }
        }

        public void Brake()
        {
            _isBraked = true;
        }
    }
}
