using System.Linq;
using UnityEngine;

namespace TPSShooter
{
    /// <summary>
    /// Plays a footstep clip each stride while the character walks on the ground, from the
    /// TextureType whose textures hold the ground's texture (the first TextureType when none does).
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class FootstepSounds : MonoBehaviour
    {
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private TextureType[] _textureTypes;
        [SerializeField] private float _strideTime = 0.5f;

        private CharacterController _characterController;
        private Vector3 _lastPosition;
        private float _strideTimer;

        private void Start()
        {
            _characterController = GetComponent<CharacterController>();
            _lastPosition = transform.position;
        }

        private void Update()
        {
            Vector3 step = transform.position - _lastPosition;
            step.y = 0f;
            _lastPosition = transform.position;

            // A dead character's controller is off, and a driver's does not collide.
            RaycastHit hit;
            if (!_characterController.enabled || !_characterController.detectCollisions || step.magnitude <= 0.5f * Time.deltaTime
                || !Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out hit, 0.8f))
            {
                _strideTimer = 0f;
                return;
            }

            _strideTimer += Time.deltaTime;
            if (_strideTimer >= _strideTime)
            {
                _strideTimer -= _strideTime;
                Renderer ground = hit.collider.GetComponent<Renderer>();
                Texture texture = ground ? ground.material.mainTexture : null;
                TextureType type = _textureTypes.FirstOrDefault(t => t.textures.Contains(texture)) ?? _textureTypes[0];
                _audioSource.PlayOneShot(type.footstepSounds[Random.Range(0, type.footstepSounds.Length)]);
            }
        }
    }
}
