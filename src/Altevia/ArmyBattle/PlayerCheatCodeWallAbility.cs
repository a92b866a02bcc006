/*
 * Each frame, watches what the InputController reports as hit and raises a detected or a
 * deselected event only when the state changes. A wall counts as detected when the hit object is
 * tagged "CheatCodeWall", carries a CheatCodeObject and lies within 10 units. Entered text is
 * checked against that object's code list, and a success is forwarded to it. Start needs an object
 * tagged "Input" with an InputController.
 */
namespace Altevia.ArmyBattle
{
    using TPSShooter;
    using UnityEngine;

    public class PlayerCheatCodeWallAbility : MonoBehaviour
    {
        private InputController _inputController;

        /// <summary>
        /// Holds the previous frame's result so that events fire on transitions, not every frame.
        /// </summary>
        [SerializeField] private bool _cheatWallDetected;
        private float minCheatWallDistance = 10.0f;

        public delegate void OnCheatWallDetected();

        public event OnCheatWallDetected OnCheatWallDetectedEvent;

        public delegate void OnCheatWallDeselected();

        public event OnCheatWallDeselected OnCheatWallDeselectedEvent;

        // Use this for initialization
        void Start()
        {
            _inputController = GameObject.FindWithTag("Input").GetComponent<InputController>();
        }

        private bool CheckNearbyCheatWalls()
        {
            // && short-circuits, so HitObject is only touched once the tag matches; the wall must
            // be strictly closer than 10 units and carry CheatCodeObject.
            if (_inputController.HitObjectTag.Equals("CheatCodeWall") &&
                Vector3.Distance(transform.position, _inputController.HitObject.transform.position) < minCheatWallDistance &&
                _inputController.HitObject.GetComponent<CheatCodeObject>()
               )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Edge detection: on the first frame near a wall the detected event fires; staying near
        /// fires nothing; the first frame away fires the deselected event.
        /// </summary>
        private void CheckCheatWallDetection()
        {
            if (CheckNearbyCheatWalls())
            {
                if (!_cheatWallDetected) // Only one time we should be calling this event
                {
                    if (OnCheatWallDetectedEvent != null)
                    {
                        OnCheatWallDetectedEvent();
                    }

                    _cheatWallDetected = true;
                }
            }
            else
            {
                if (_cheatWallDetected) // One time we should be calling on cheatwall deselected event
                {
                    if (OnCheatWallDeselectedEvent != null)
                    {
                        OnCheatWallDeselectedEvent();
                    }

                    _cheatWallDetected = false;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            CheckCheatWallDetection();
        }

        /// <summary>
        /// Checks only the tag, not distance, and then tests whether myCheatCodes contains the
        /// text. Any other hit object gives false.
        /// </summary>
        public bool isCheatCodeCorrect(string cheatCodeText)
        {
            if (_inputController.HitObjectTag.Equals("CheatCodeWall"))
            {
                if (_inputController.HitObject.GetComponent<CheatCodeObject>().myCheatCodes.Contains(cheatCodeText))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Notifies the wall only if the current hit object is still tagged as a cheat wall.
        /// </summary>
        public void CheatCodeSuccess()
        {
            if (_inputController.HitObjectTag.Equals("CheatCodeWall"))
            {
                _inputController.HitObject.GetComponent<CheatCodeObject>().CheatCodeAccepted();
            }
        }
    }
}
