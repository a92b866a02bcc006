namespace Altevia.ArmyBattle
{
    using UnityEngine;

    public class AutoDestroyScript : MonoBehaviour
    {
        /// <summary>
        /// Destroy it on awake
        /// </summary>
        public bool destroyOnAwake = false;

        // Use this for initialization
        void Awake()
        {
            // Awake runs even while this component is disabled, so the object goes before any
            // Start runs.
            if (destroyOnAwake == true)
            {
                // Destroy this game object
                Destroy(gameObject);
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
