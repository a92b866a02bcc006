/*
 * Tracks a vehicle's hit points, shows them on a slider as the fraction hP / maxHp, and explodes
 * the vehicle when they reach zero. Each frame a downward raycast looks for a collider tagged Sea.
 * While over one, the vehicle loses 0.8 HP per frame and is marked as in the sea, so the explosion
 * uses the water sound without flames. Explode acts only once and brakes the WheelDrive. If the
 * player is driving this car, it also takes them out and takes 25 HP from them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TPSShooter
{
    [RequireComponent(typeof(WheelDrive))]
    public class VehicleHP : MonoBehaviour
    {
        [SerializeField]
        AudioClip playerWaterSound = null; // played when the vehicle is destroyed in the sea

        [SerializeField]
        AudioSource _explosionSound = null;
        [SerializeField]
        private ParticleSystem _flameEffect = null;

        WheelDrive _wheelDrive = null;

        public float hP;
        public float maxHp;
        public bool WasExplode { get; private set; }
        public Slider vehicleHpSlider;

      private bool inSea;
        private void Start()
        {
            _wheelDrive = GetComponent<WheelDrive>();
            vehicleHpSlider.gameObject.SetActive(false);

            // hP is reset here, so any hP value set in the Inspector is overwritten. With maxHp at
            // zero, the slider value is NaN.
            hP = maxHp;
            UpdateHpUI();
        }
        private void Update()
        {
            if (Physics.Raycast(gameObject.transform.position, Vector3.down, out RaycastHit rayHit))
            {
                if (rayHit.collider.tag == "Sea")
                {
                    DamageCar(0.8f);
                    inSea = true;
                }
                else
                {
                    // If the ray hits nothing, inSea keeps its last value.
                    inSea = false;
                }
            }
        }
        public void DamageCar(float damage)
        {
            hP -= damage;

            // Damage still lowers hP after the explosion; the WasExplode flag stops Explode from
            // repeating its effects.
            if (hP <= 0)
            {
                Explode();
            }

            UpdateHpUI();
        }

        private void UpdateHpUI()
        {
            vehicleHpSlider.value = hP / maxHp;
        }
        public void Explode()
        {
            if (WasExplode == false)
            {
                WasExplode = true;

                if (!inSea)
                {
                    _flameEffect.Play();
                    _explosionSound.Play();
                }
                else
                {
                    _explosionSound.clip = playerWaterSound;
                    _explosionSound.Play();
                }

                _wheelDrive.Brake();

                PlayerBehaviour playerBehaviour = FindObjectOfType<PlayerBehaviour>();

                if (playerBehaviour.IsDrivingCar && GetComponent<Vehicle>().IsPlayerIn)
                {
                    playerBehaviour.GetComponent<PlayerVehicleAbility>().GetOutCar();
                    playerBehaviour.GetComponent<PlayerHP>().ReduceHp(25);
                }
            }
        }
    }
}
