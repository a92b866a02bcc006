/*
 * At start, applies the weapon index saved by SaveLoad to the tagged player; -1 keeps the default
 * weapon, otherwise the current one is hidden before switching.
 */
using UnityEngine;

namespace TPSShooter
{
    [RequireComponent(typeof(PlayerBehaviour))]
    public class PlayerMenuWeapon : MonoBehaviour
    {
        void Start()
        {
            PlayerBehaviour playerBehaviour = GameObject.FindWithTag("Player").GetComponent<PlayerBehaviour>();
            int index = SaveLoad.WeaponIndex;
            if (index != -1)
            {
                playerBehaviour.CurrentWeaponBehaviour.gameObject.SetActive(false);
                playerBehaviour.SetCurrentWeapon(index);
            }
        }
    }
}
