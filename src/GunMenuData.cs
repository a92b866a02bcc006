/*
 * Serializable holder for one gun's power, damage and coin values.
 */
using UnityEngine;

[System.Serializable]
public class GunMenuData
{

    public int power;
    public int damage;
    public int coins;
}
