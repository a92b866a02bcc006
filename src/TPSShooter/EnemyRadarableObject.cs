/*
 * Removes this enemy's radar marker by calling the inherited DestroyRadarableObject when
 * EnemyBehaviour raises DiedEvent.
 */
using UnityEngine;

namespace TPSShooter
{
    [RequireComponent(typeof(EnemyBehaviour))]
    public class EnemyRadarableObject : RadarableObject
    {
        void Awake()
        {
            GetComponent<EnemyBehaviour>().DiedEvent += DestroyRadarableObject; 
        }
    }
}
