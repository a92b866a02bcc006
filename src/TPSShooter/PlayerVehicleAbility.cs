/*
 * Lets the player enter and leave vehicles with the use input. Each frame it either pins the
 * player to the vehicle's seat and watches for exit, or checks whether the input controller's
 * current hit object is an enterable car and watches for entry. Detection events fire only when
 * the detected state changes, not every frame. Entering hides UI and, optionally, the skin, passes
 * the car transform to the TPSCamera and calls the vehicle's PlayerGetIn. Leaving reverses this
 * and sets the player at the vehicle's stand point.
 */
using System;
using UnityEngine;

namespace TPSShooter
{
    [RequireComponent(typeof(PlayerBehaviour))]
    public class PlayerVehicleAbility : MonoBehaviour
    {
        [SerializeField] private GameObject _skin;
        [SerializeField] private GameObject[] _disappearingUI;
        [SerializeField] private TPSCamera _tpsCamera;
        [SerializeField] private bool _hideSkinWhileDriving = true;

        private InputController _inputController;
        private bool _isDrivingCar;
        private bool _carDetected;
        /// <summary>
        /// Distance in world units between player and car below which the car counts as in reach.
        /// </summary>
        private float minCarDistance = 3;
        private Vehicle currentVehicleBehaviour;

        public delegate void OnPlayerGetInCar();
        public event OnPlayerGetInCar OnPlayerGetInCarEvent;
        public delegate void OnPlayerGetOutCar();
        public event OnPlayerGetOutCar OnPlayerGetOutCarEvent;
        public delegate void OnCarDetected();
        public event OnCarDetected OnCarDetectedEvent;
        public delegate void OnCarDeselected();
        public event OnCarDeselected OnCarDeselectedEvent;
        
        void Start()
        {
            _inputController = GameObject.FindWithTag("Input").GetComponent<InputController>();
        }

        void Update()
        {
            if (_isDrivingCar)
            {
                UpdatePlayerPositionInCar();

                // The two branches are exclusive, so one press cannot leave and re-enter the car
                // in the same frame.
                if (_inputController.IsUsePressed)
                    GetOutCar();
            }
            else
            {
                CheckCarDetection();
                if (_inputController.IsUsePressed && _carDetected)
                    GetInCar();
            }
        }

        private void CheckCarDetection()
        {
            if (CheckNearbyVehicles())
            {
                if (!_carDetected)
                {
                    if (OnCarDetectedEvent != null)
                        OnCarDetectedEvent();
                    
                    _carDetected = true;
                }
            }
            else
            {
                if (_carDetected)
                {
                    if (OnCarDeselectedEvent != null)
                        OnCarDeselectedEvent();
                    
                    _carDetected = false;
                }
            }
        }

        public Vehicle CurrentVehicleBehaviour => currentVehicleBehaviour;

        private bool CheckNearbyVehicles()
        {
            // A car qualifies when its tag is Car, it is closer than minCarDistance, and it either
            // has no VehicleHP or has one that has not exploded; && binds tighter than ||, which
            // yields exactly those two cases inside the parentheses.
            if (_inputController.HitObjectTag.Equals("Car") &&
                Vector3.Distance(transform.position, _inputController.HitObject.transform.position) < minCarDistance &&
                (_inputController.HitObject.GetComponent<VehicleHP>() &&
                 !_inputController.HitObject.GetComponent<VehicleHP>().WasExplode ||
                 !_inputController.HitObject.GetComponent<VehicleHP>()))
            {
                return true;
            }

            return false;
        }

        private void GetInCar()
        {
            currentVehicleBehaviour = _inputController.HitObject.GetComponent<Vehicle>();
            _isDrivingCar = true;
            foreach (GameObject ui in _disappearingUI)
            {
                ui.SetActive(false);
            }

            // The camera needs the car transform before its next LateUpdate in car mode, which
            // reads it every driving frame.
            _tpsCamera.SetCarTransform(_inputController.HitObject.transform);
            currentVehicleBehaviour.PlayerGetIn();

            if (_hideSkinWhileDriving)
            {
                _skin.SetActive(false);
            }
            
            if (OnPlayerGetInCarEvent != null)
                OnPlayerGetInCarEvent();
        }

        public void GetOutCar()
        {
            currentVehicleBehaviour.PlayerGetOut();
            _isDrivingCar = false;
            foreach (GameObject ui in _disappearingUI)
            {
                ui.SetActive(true);
            }

            // The player is set down 1.5 units above the stand point and keeps only its yaw, so
            // the stand point's pitch or roll is not carried over.
            transform.position = new Vector3(currentVehicleBehaviour.PlayerStand.position.x,
                currentVehicleBehaviour.PlayerStand.position.y + 1.5f, currentVehicleBehaviour.PlayerStand.position.z);
            transform.rotation = Quaternion.Euler(0,
                currentVehicleBehaviour.PlayerStand.eulerAngles.y, 0);

            if (_hideSkinWhileDriving)
            {
                _skin.SetActive(true);
            }
            
            if (OnPlayerGetOutCarEvent != null)
                OnPlayerGetOutCarEvent();
        }

        /// <summary>
        /// Called every driving frame from Update, so the player stays on the seat as the vehicle
        /// moves.
        /// </summary>
        private void UpdatePlayerPositionInCar()
        {
            transform.position = currentVehicleBehaviour.PlayerSit.position;
            transform.rotation = currentVehicleBehaviour.PlayerSit.rotation;
        }
    }
}
