/*
 * Data types for a level asset: LevelInfo holds the level's skybox, its chase threshold, and lists
 * of what it spawns. Small serializable wrappers hold each enemy, collectable, vehicle and
 * helicopter entry, so each kind can be edited as a list in the Unity inspector. Explosives are
 * kept as a plain list of ints. None of these types holds any logic.
 */
namespace Altevia.ArmyBattle
{
    using System;
    using System.Collections.Generic;
    using TPSShooter;
    using UnityEngine;

    public enum VehicleType
    {
        SUV,
        Van,
        Ambulance
    }

    [Serializable]
    public class StaticEnemy
    {
        public EnemyType enemyType;
    }

    [Serializable]
    public class LevelCollectable
    {
        public CollectableType collectableType;
    }

    [Serializable]
    public class LevelVehicle
    {
        public VehicleType vehicleType;
    }

    [Serializable]
    public class HelicopterData
    {
        public int delayTime;
        public int attackTime;
        public int movementSpeed;
    }

    /// <summary>
    /// One level's data: sky, chase threshold and what spawns after the jump.
    /// </summary>
    public class LevelInfo : ScriptableObject
    {
        public Material levelSkybox;
        public float chasePlayerPercentage;
        /// <summary>
        /// Each list starts empty rather than null, so code reading a level can loop over it
        /// without a null check.
        /// </summary>
        public List<StaticEnemy> staticEnemies = new List<StaticEnemy>();
        public List<LevelCollectable> collectables = new List<LevelCollectable>();
        public List<LevelVehicle> levelVehicles = new List<LevelVehicle>();
        public List<int> levelExplosives = new List<int>();
        public List<HelicopterData> helicopters = new List<HelicopterData>();
    }
}
