/*
 * Shows and hides the car get-in and get-out prompts by subscribing, in Start, to the four
 * PlayerVehicleAbility events on the object tagged Player. Both prompts start hidden. Detecting a
 * car shows the get-in prompt and deselecting hides it. Getting in swaps it for the get-out
 * prompt, and getting out hides that prompt.
 */
using UnityEngine;

namespace TPSShooter
{
    public class VehicleDetectionUI : MonoBehaviour
    {
        [SerializeField]
        GameObject _carGetInUI = null;
        [SerializeField]
        GameObject _carGetOutUI = null;

        private void Start()
        {
            _carGetInUI.SetActive(false);
            _carGetOutUI.SetActive(false);

            // The rest of Start only logs a message when the Player object has no
            // PlayerVehicleAbility, and both prompts then stay hidden.
            PlayerVehicleAbility playerVehicleAbility = GameObject.FindWithTag("Player").GetComponent<PlayerVehicleAbility>();

            if (playerVehicleAbility)
            {
                playerVehicleAbility.OnCarDetectedEvent += CarDetected;
                playerVehicleAbility.OnCarDeselectedEvent += CarDeselected;

                playerVehicleAbility.OnPlayerGetInCarEvent += PlayerGetIn;
                playerVehicleAbility.OnPlayerGetOutCarEvent += PlayerGetOut;

            }
            else
            {
                Debug.Log("CarDetectionUI: has not found PlayerVehicleAbility");
            }
        }

        void CarDetected()
        {
            _carGetInUI.SetActive(true);
        }
        void CarDeselected()
        {
            _carGetInUI.SetActive(false);
        }
        
        /// <summary>
        /// The get-in prompt is hidden here as well, so only the get-out prompt shows while the
        /// player is in the car.
        /// </summary>
        void PlayerGetIn()
        {
            _carGetInUI.SetActive(false);
            _carGetOutUI.SetActive(true);
        }
        /// <summary>
        /// Only the get-out prompt is hidden here; the get-in prompt comes back only when
        /// CarDetected is raised again.
        /// </summary>
        void PlayerGetOut()
        {
            _carGetOutUI.SetActive(false);
        }
    }
}
