/*
 * Kinds of pickup a level can place, referenced by the LevelCollectable entries of LevelInfo.
 */
namespace TPSShooter
{
    public enum CollectableType
    {
        Health,
        Ammo,
        Grenade,
        LargeAmmo
    }
}
