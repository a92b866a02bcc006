/*
 * Asset for one kind of enemy: its prefab, name, health, bullet and firing values, attack distance
 * and damage to vehicles. It holds data only and has no behaviour.
 */
namespace Altevia.ArmyBattle
{
    using UnityEngine;

    public class EnemyType : ScriptableObject
    {
        public GameObject EnemyPrefab;
        public string EnemyName;
        public float EnemyHealth;
        public GameObject BulletPrefab;
        public float ShootFreq;
        public float TimeToShot;
        public float PlayerAttackDistance;
        public float VehicleDamage;
    }
}
