namespace Altevia.ArmyBattle
{
    using UnityEngine;

    /// <summary>
    /// Values are indices into the player's AllWeapons.
    /// </summary>
    public enum HeroWeapon
    {
        Pistol,
        Rifle,
        Shotgun,
        Sniper
    }

    public class PlayerState : ScriptableObject
    {
        public float HeroHealth;
        public HeroWeapon HeroWeapon;
        public int StartingBulletCount;
        public int StartingGrenadeCount;
    }
}
