/*
 * Spawns a short-lived damage indicator under a UI parent, rotated on screen to point toward
 * whoever fired the bullet, relative to the way the player faces. Each indicator is destroyed
 * after one second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TPSShooter
{
    public class PlayerHitMarker : MonoBehaviour
    {
        [SerializeField] private Transform _damageImgParent;
        [SerializeField] private GameObject _damageImgPrefab;

        private void OnValidate()
        {
            if (_damageImgParent != null && !_damageImgParent.GetComponent<RectTransform>())
            {
                Debug.LogError("PlayerHitMarker: DamageImgParent has to be a UI element.");
                _damageImgParent = null;
            }

            if (_damageImgPrefab != null && !_damageImgPrefab.GetComponent<Image>())
            {
                Debug.LogError("PlayerHitMarker: DamageImgPrefab has to have Image component.");
                _damageImgPrefab = null;
            }
        }

        public void CreateHitMarkerObject(Transform bullet)
        {
            Vector3 direction = bullet.GetComponent<EnemyBullet>().MasterOfBullet.position - transform.position;

            // Worked case with the player at world yaw 0: a shooter straight ahead gives bearing
            // 0, rotation -270, vector (0, 1) and a Z angle of 0. A shooter to the right gives
            // bearing 90, rotation -180, vector (1, 0) and a Z angle of -90.
            float bearing = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            float rotation = bearing - 270 - transform.eulerAngles.y;
            direction.x = Mathf.Cos(rotation * Mathf.Deg2Rad) * -1;
            direction.y = Mathf.Sin(rotation * Mathf.Deg2Rad);

            GameObject hitMarkObject = Instantiate(_damageImgPrefab, _damageImgParent);
            hitMarkObject.transform.rotation =
                Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(direction.x, direction.y) * -Mathf.Rad2Deg));

            Destroy(hitMarkObject, 1f);
        }
    }
}
