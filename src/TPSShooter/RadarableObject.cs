using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// Puts an icon for this object on the radar panel (tagged "RadarPanel") and keeps it placed
    /// relative to the player: the offset in the player's frame times the scale, x/z to icon x/y.
    /// </summary>
    public class RadarableObject : MonoBehaviour
    {
        [SerializeField] private GameObject _iconPrefab;
        [SerializeField] private float _scale = 1f;

        private GameObject _icon;
        private Transform _player;

        public void InitializeRadarableObject()
        {
            _player = GameObject.FindWithTag("Player").transform;
            _icon = Instantiate(_iconPrefab, GameObject.FindWithTag("RadarPanel").transform);
        }

        public void DestroyRadarableObject()
        {
            Destroy(_icon);
        }

        private void Update()
        {
            if (_icon)
            {
                Vector3 offset = _player.InverseTransformPoint(transform.position) * _scale;
                _icon.transform.localPosition = new Vector3(offset.x, offset.z, 0f);
            }
        }
    }
}
