/*
 * Serializable holder for the player's auto-shoot flag, weapon index and touchpad sensitivities.
 */
using System;

namespace TPSShooter
{
    [Serializable]
    public class PlayerPreferences
    {
        public bool IsAutoShoot;
        public int WeaponIndex = -1;
        public float TouchpadSensitivity = 30f;
        public float TouchpadAimingSensitivity = 14f;
    }
}
