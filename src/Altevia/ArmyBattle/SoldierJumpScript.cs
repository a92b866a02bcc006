namespace Altevia.ArmyBattle
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Drops the soldier from the plane and hands the landing point to the level manager.
    /// </summary>
    public class SoldierJumpScript : MonoBehaviour
    {
        public Text jumpTimeText;

        [SerializeField] private GameObject _jumpButton;
        [SerializeField] private Transform _soldier;
        [SerializeField] private float _fallSpeed = 30f;
        [SerializeField] private LayerMask _groundLayers;
        [SerializeField] private LevelManagerScript _levelManager;

        private bool _jumped;

        public void ShowJumpUI()
        {
            _jumpButton.SetActive(true);
        }

        public void JumpNow()
        {
            // The countdown keeps calling after a jump by button; only the first call counts.
            if (!_jumped)
            {
                _jumped = true;
                _jumpButton.SetActive(false);
                _soldier.SetParent(null);
            }
        }

        void Update()
        {
            if (_jumped)
            {
                float step = _fallSpeed * Time.deltaTime;
                RaycastHit hit;
                if (Physics.Raycast(_soldier.position, Vector3.down, out hit, step, _groundLayers))
                {
                    _soldier.position = hit.point;
                    enabled = false;
                    _levelManager.JumpIsOver(hit.point);
                }
                else
                {
                    _soldier.position += Vector3.down * step;
                }
            }
        }
    }
}
