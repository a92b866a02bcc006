/*
 * Holds one location's settings set in the Inspector, namely a scene index, a text description and
 * an image object, and exposes each through a read-only property.
 */
using UnityEngine;

namespace TPSShooter
{
    public class LocationInformation : MonoBehaviour
    {

        [Header("- UI -")]
        [SerializeField]
        private GameObject _availableSceneImage;

        [Header("- Location information -")]
        [SerializeField]
        private int _sceneIndex;

        [SerializeField]
        private string _information;

        public GameObject AvailableSceneImage { get => _availableSceneImage; }
        public int SceneIndex { get => _sceneIndex; }
        public string Information { get => _information; }

    }
}
