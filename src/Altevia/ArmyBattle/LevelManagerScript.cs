/*
 * Runs one level from load to play. Start collects child spawn points, uses the saved level number
 * to pick a LevelInfo, and then takes one of two paths. The debug path places the player directly.
 * The normal path runs a plane flight whose auto-jump countdown is driven by Invoke and
 * InvokeRepeating timers. JumpIsOver turns the scene back into gameplay and spawns enemies,
 * collectables, explosives, helicopters and vehicles from the LevelInfo, each on spawn points
 * sorted nearest-first from the landing spot. Enemy deaths are counted against totalEnemies to
 * trigger chasing and the all-dead event, while player death hides the UI until RestartPlayer
 * restores it.
 */
namespace Altevia.ArmyBattle
{
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using System.Collections;
    using TPSShooter;
    using System.Collections.Generic;
    using System;
    using UnityEngine.UI;

    /// <summary>
    /// Main manager for all specific level assets and setup
    /// </summary>
    public class LevelManagerScript : MonoBehaviour
    {
        public delegate void LevelEnemyDied();

        /// <summary>
        /// Raised by EnemyDead after each death, once the count has been updated and the chase
        /// check has run.
        /// </summary>
        public event LevelEnemyDied LevelEnemyDiedEvent;

        public delegate void LevelAllEnemyDied();

        /// <summary>
        /// Raised once, when deadEnemies reaches totalEnemies, after myPlayer.gameOver has been
        /// set.
        /// </summary>
        public event LevelAllEnemyDied LevelAllEnemyDiedEvent;

        public delegate void PlayerDied();

        /// <summary>
        /// Raised by PlayerDead, which Start subscribes to myPlayer.OnDiedEvent.
        /// </summary>
        public event PlayerDied LevelPlayerDiedEvent;

        public delegate void LevelSetUpReady();

        /// <summary>
        /// Raised last in JumpIsOver, after every level object is spawned and any level-1 tutorial
        /// pause is applied.
        /// </summary>
        public event LevelSetUpReady LevelSetUpReadyEvent;

        /// <summary>
        /// Indexed by level number minus one, so saved level 1 selects allLevels[0].
        /// </summary>
        [Header("- All Level Info -")]
        public LevelInfo[] allLevels;

        /// <summary>
        /// Cleared in Start and filled by SetUpEnemiesFromLevelInfo. Nothing here removes dead
        /// enemies, so the chase check also reaches enemies that already died.
        /// </summary>
        [Header("- All Enemies -")]
        public List<EnemyBehaviour> myEnemies = new List<EnemyBehaviour>();
               

        public InputController myInputController;
        public SoldierJumpScript jumpManager;
        [Header("- Jump Plane Setup -")]
        public GameObject jumpContainer;
        /// <summary>
        /// jumpPosOne and jumpPosTwo are paired by index: the plane starts at one array's element
        /// and flies to the same index in the other, so jumpPosTwo needs at least jumpPosOne.Length
        /// entries.
        /// </summary>
        public GameObject[] jumpPosOne;
        public GameObject[] jumpPosTwo;
        /// <summary>
        /// Number of one-second countdown ticks before JumpNow is forced.
        /// </summary>
        public int autoJumpTime;
        /// <summary>
        /// Flight duration handed to iTween as its time value.
        /// </summary>
        public int jumpVehicleTime;        
        public GameObject cloudsParentObject;
        public GameObject jumpTutPanel;
        public GameObject gameTutPanel;

        [Header("- Player Object -")]
        public PlayerBehaviour myPlayer;

        [Space]
        [Header("- Current level stats -")]
        public LevelInfo currentLevelInfo;
        /// <summary>
        /// When assigned, Start copies its health, weapon, bullet and grenade counts onto the
        /// player.
        /// </summary>
        public PlayerState myHeroState;
        /// <summary>
        /// Set from the number of enemies actually spawned, not from the number of LevelInfo
        /// entries.
        /// </summary>
        public int totalEnemies;
        public int deadEnemies;

        [Space]
        [Header("- Helicopter Setup -")]
        public GameObject helicopterPrefab;
        public GameObject helicopterSpawnParent;
        /// <summary>
        /// This same list object is handed to every spawned helicopter, so its nearest-first order
        /// is what they see.
        /// </summary>
        List<GameObject> helicopterSpawns = new List<GameObject>();
        List<GameObject> myHelicopters = new List<GameObject>();
        int helicopterSpawnLength;

        [Space]
        [Header("- Vehicle Setup -")]
        public GameObject vehicleSUVPrefab;
        public GameObject vehicleVanPrefab;
        public GameObject vehicleAmbulancePrefab;
        public GameObject vehicleSpawnParent;
        List<GameObject> vehicleSpawns = new List<GameObject>();
        int vehicleSpawnLength;

        [Space]
        [Header("- Collectable Setup -")]
        public GameObject collectableHealthPrefab;
        public GameObject collectableAmmoPrefab;
        public GameObject collectableLargeAmmoPrefab;
        public GameObject collectableSpawnParent;
        List<GameObject> collectableSpawns = new List<GameObject>();
        int collectableSpawnLength;

        [Space]
        [Header("- Explosives Setup -")]
        public GameObject explosiveBarrelPrefab;
        public GameObject explosiveBoxPrefab;
        public GameObject explosiveSpawnParent;
        List<GameObject> explosiveSpawns = new List<GameObject>();
        int explosiveSpawnLength;

        [Space]
        [Header("- Enemy Spawn Locations -")]        
        public GameObject enemySpawnParent;
        public List<GameObject> enemySpawns = new List<GameObject>();
        int enemySpawnLength;

        [Space]
        [Header("- UI objects -")]
        public GameObject playerUI;
        public GameObject controlsUI;
        public GameObject jumpUI;
        public GameObject RadarPanel;
        public GameObject inGamePanel;

        [Space]
        [Header("- Camera objects -")]
        public GameObject jumpCam;
        public GameObject gameCam;
        public GameObject planeCam;

        [Space]
        [Header("- Jump Map objects -")]
        public GameObject duplicateMap;
        public GameObject originalMap;
        public Terrain mapTerrain;      

        /// <summary>
        /// True from the start of the plane sequence until JumpIsOver; false for the whole debug
        /// path.
        /// </summary>
        public bool IsJumping
        {
            get
            {
                return isJumping;
            }
        }

        public GameObject[] playerVisuals;

        [SerializeField]
        private bool isJumping = false;

        [Space]
        PrefsStateSaver prefsStateSaver;
        /// <summary>
        /// Created in Start, so it is null before Start has run.
        /// </summary>
        public PrefsStateSaver myPrefsStateSaver
        {
            get
            {
                return prefsStateSaver;
            }
        }

        [SerializeField]
        private int _currentLevel;
        /// <summary>
        /// 1-based level number read from the saved prefs in Start.
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                return _currentLevel;
            }
        }

        [Header("- DEBUGGING -")]
        public bool debugJumpOff = false;
        /// <summary>
        /// When set, the plane is never moved, and because StartJumpPlaneMovement also schedules
        /// the countdown, no auto-jump happens either.
        /// </summary>
        public bool planeDontMove = false;
        public Transform debugStartPoint;
        public Text fpsCounter;

        /// <summary>
        /// Lets only the first countdown tick switch cameras and show the jump UI.
        /// </summary>
        private bool firstTimeJump = true;
        int jumpTimeCounter;

        int avgFrameRate;

        // Use this for initialization
        void Start()
        {
            prefsStateSaver = new PrefsStateSaver();

            PluginManagerBase.Instance.LoadInterstitial();

            // Fog stays off for the flight; only the jumpManager-less debug branch turns it back
            // on.
            RenderSettings.fog = false;

            // Each spawn list is rebuilt from the direct children of its parent, in hierarchy
            // order; the SetUp methods later re-sort them by distance.
            enemySpawns.Clear();
            foreach (Transform item in enemySpawnParent.transform)
            {
                enemySpawns.Add(item.gameObject);
            }

            explosiveSpawns.Clear();
            foreach (Transform item in explosiveSpawnParent.transform)
            {
                explosiveSpawns.Add(item.gameObject);
            }

            collectableSpawns.Clear();
            foreach (Transform item in collectableSpawnParent.transform)
            {
                collectableSpawns.Add(item.gameObject);
            }

            helicopterSpawns.Clear();
            foreach (Transform item in helicopterSpawnParent.transform)
            {
                helicopterSpawns.Add(item.gameObject);
            }

            vehicleSpawns.Clear();
            foreach (Transform item in vehicleSpawnParent.transform)
            {
                vehicleSpawns.Add(item.gameObject);
            }

            enemySpawnLength = enemySpawns.Count;
            myEnemies.Clear();

            // Level numbers are 1-based: a saved 3 picks allLevels[2], while 0 or a value above
            // allLevels.Length throws an index exception.
            _currentLevel = prefsStateSaver.GetPrefsCurLevel();

            currentLevelInfo = allLevels[_currentLevel - 1];

            RenderSettings.skybox = currentLevelInfo.levelSkybox;

            PluginManagerBase.Instance.SaveEventLevelStart(_currentLevel);

            // If Hero Object is not null, then take necessary data
            if (myHeroState != null)
            {
                SetUpHeroFromData();
            }

            // Subscribed before either path runs, so a player death at any point reaches
            // PlayerDead.
            myPlayer.OnDiedEvent += PlayerDead;

            // Debug path: show the real map and go straight to gameplay at debugStartPoint.
            if (debugJumpOff)
            {
                SetUpOriginalMap();

                // Start game without jump
                StartGameWithoutJump();
            }
            else
            {
                // Start the jump
                isJumping = true;

                // The flight uses the duplicate map. Input, the radar and the in-game panel stay
                // off until JumpIsOver turns them back on.
                SetUpDuplicateMap();
                inGamePanel.SetActive(false);
                myInputController.IsVariablesUpdating = false;
                RadarPanel.SetActive(false);

                if (!planeDontMove)
                {
                    StartJumpPlaneMovement();
                }
            }
        }

        /// <summary>
        /// Hides the real map and terrain and shows the duplicate. Also hides the player's visuals
        /// and leaves only the plane camera active.
        /// </summary>
        public void SetUpDuplicateMap()
        {            
            mapTerrain.enabled = false;

            originalMap.SetActive(false);

            duplicateMap.SetActive(true);

            // set player visuals to off 
            foreach (var item in playerVisuals)
            {
                item.SetActive(false);
            }

            jumpCam.SetActive(false);
            gameCam.SetActive(false);
            planeCam.SetActive(true);
        }

        /// <summary>
        /// Only swaps the maps and terrain back; cameras and visuals are left for JumpIsOver to
        /// restore.
        /// </summary>
        public void SetUpOriginalMap()
        {
            mapTerrain.enabled = true;
            originalMap.SetActive(true);
            duplicateMap.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            // A single-frame rate from the unscaled delta, so it keeps updating while timeScale is
            // 0. For example, a delta of 0.016 s gives 62 after truncation.
            avgFrameRate = (int)(1.0f / Time.unscaledDeltaTime);

            fpsCounter.text = avgFrameRate.ToString() + " FPS";
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so the index falls in 0..Length-1
        /// and the direction is 0 or 1. For example, direction 1 with index 2 starts at
        /// jumpPosTwo[2], takes its rotation, and moves linearly to jumpPosOne[2] over
        /// jumpVehicleTime seconds.
        /// </summary>
        void StartJumpPlaneMovement()
        {
            int movePosLength = jumpPosOne.Length;
            int randIntPos = UnityEngine.Random.Range(0, movePosLength);
            int randIntDir = UnityEngine.Random.Range(0, 2);

            Hashtable animTable = new Hashtable();

            if (randIntDir == 0)
            {
                jumpContainer.transform.position = jumpPosOne[randIntPos].transform.position;
                jumpContainer.transform.rotation = jumpPosOne[randIntPos].transform.rotation;
                animTable.Add("position", jumpPosTwo[randIntPos].transform.position);
                animTable.Add("time", jumpVehicleTime);
                animTable.Add("easetype", iTween.EaseType.linear);
            }
            else
            {
                jumpContainer.transform.position = jumpPosTwo[randIntPos].transform.position;
                jumpContainer.transform.rotation = jumpPosTwo[randIntPos].transform.rotation;
                animTable.Add("position", jumpPosOne[randIntPos].transform.position);
                animTable.Add("time", jumpVehicleTime);
                animTable.Add("easetype", iTween.EaseType.linear);
            }

            iTween.MoveTo(jumpContainer, animTable);

            // The countdown text shows its full value at once, although ticking only starts later.
            jumpTimeCounter = autoJumpTime;
            jumpManager.jumpTimeText.text = jumpTimeCounter.ToString();

            // Timeline: the plane camera animation starts 3 s after this call, the first countdown
            // tick comes 7 s after that, then one tick follows each second.
            Invoke("StartPlaneCamAnimation", 3f);
        }

        void StartPlaneCamAnimation()
        {
            planeCam.GetComponent<Animator>().SetTrigger("start");
            InvokeRepeating("AutoJumpTimeReduce", 7f, 1f);
        }

        /// <summary>
        /// On the first tick it switches from the plane camera to the jump camera and UI, showing
        /// the tutorial only on level 1. Each tick then decrements the counter. With autoJumpTime
        /// 5, the display reads 4, 3, 2, 1, and on the fifth tick the repeat is cancelled and
        /// JumpNow is called with 0 shown.
        /// </summary>
        void AutoJumpTimeReduce()
        {
            if (firstTimeJump)
            {
                planeCam.SetActive(false);
                jumpCam.SetActive(true);
                jumpUI.SetActive(true);  
                
                if(_currentLevel == 1)
                {
                    jumpTutPanel.SetActive(true);
                }
                else
                {
                    jumpTutPanel.SetActive(false);
                }

                jumpManager.ShowJumpUI();
                firstTimeJump = false;
            }

            jumpTimeCounter--;

            if (jumpTimeCounter == 0)
            {
                CancelInvoke("AutoJumpTimeReduce");

                jumpManager.JumpNow();
            }

            jumpManager.jumpTimeText.text = jumpTimeCounter.ToString();
        }

        void SetUpHeroFromData()
        {
            // The weapon enum is passed as its integer value.
            myPlayer.SetUpPlayerStats(myHeroState.HeroHealth, (int)myHeroState.HeroWeapon, myHeroState.StartingBulletCount, myHeroState.StartingGrenadeCount);
        }

        /// <summary>
        /// Attached to every spawned enemy's DiedEvent. Its order is count, chase check, per-death
        /// event, and only then the all-dead check. Because that check tests equality, it fires
        /// once, at the death that makes the counts match.
        /// </summary>
        void EnemyDead()
        {
            deadEnemies++;
            CheckIfEnemiesShouldChase();

            if (LevelEnemyDiedEvent != null)
            {
                LevelEnemyDiedEvent();
            }
            if (deadEnemies == totalEnemies)
            {
                myPlayer.gameOver = true;
                if (LevelAllEnemyDiedEvent != null)
                {
                    LevelAllEnemyDiedEvent();
                }

            }
        }

        void CheckIfEnemiesShouldChase()
        {
            // For example, 3 of 10 dead gives 30, so enemies chase if chasePlayerPercentage is 30
            // or less. With 0 enemies, 0/0 as a float is NaN, the comparison is false, and nobody
            // is told to chase. The check reruns on every later death, so StartChasingPlayer is
            // called again each time.
            if ((((float)deadEnemies / totalEnemies) * 100) >= currentLevelInfo.chasePlayerPercentage)            
            {
                foreach (EnemyBehaviour item in myEnemies)
                {
                    item.StartChasingPlayer();
                }
            }
        }

        /// <summary>
        /// Hides the gameplay UI before raising the event, leaving any continue or game-over
        /// handling to its subscribers.
        /// </summary>
        private void PlayerDead()
        {
            playerUI.SetActive(false);
            controlsUI.SetActive(false);

            if (LevelPlayerDiedEvent != null)
            {
                LevelPlayerDiedEvent();
            }
        }

        /// <summary>
        /// Undoes PlayerDead's UI hiding, then resumes the player with the given health.
        /// </summary>
        public void RestartPlayer(int health)
        {
            playerUI.SetActive(true);
            controlsUI.SetActive(true);

            myPlayer.ContinuePlayer(health);
        }

        /// <summary>
        /// Collectables are placed on the nearest spawn points first. spawnX only advances when a
        /// prefab was created, so an entry matching none of the three types uses no spawn point.
        /// There must be at least as many spawn points as matching entries.
        /// </summary>
        void SetUpCollectablesFromData()
        {
            SortSpawnsFromPlayer(collectableSpawns);            

            int spawnX = 0;
            foreach (var item in currentLevelInfo.collectables)
            {
                GameObject collectable = null;

                if (item.collectableType == CollectableType.Health)
                {
                    collectable = Instantiate(collectableHealthPrefab, collectableSpawns[spawnX].transform.position, Quaternion.identity);
                }

                if (item.collectableType == CollectableType.Ammo)
                {
                    collectable = Instantiate(collectableAmmoPrefab, collectableSpawns[spawnX].transform.position, Quaternion.identity);
                }

                if (item.collectableType == CollectableType.LargeAmmo)
                {
                    collectable = Instantiate(collectableLargeAmmoPrefab, collectableSpawns[spawnX].transform.position, Quaternion.identity);
                }

                if (collectable != null)
                {
                    collectable.transform.SetParent(collectableSpawnParent.transform);
                    spawnX++;
                }
            }
        }

        /// <summary>
        /// Unlike collectables, spawnX advances for every entry, even one whose type matches no
        /// prefab. The vehicles are left unparented.
        /// </summary>
        void SetUpVehiclesFromData()
        {
            SortSpawnsFromPlayer(vehicleSpawns);

            int spawnX = 0;
            foreach (var item in currentLevelInfo.levelVehicles)
            {
                if (item.vehicleType == VehicleType.SUV)
                {
                    Instantiate(vehicleSUVPrefab, vehicleSpawns[spawnX].transform.position, Quaternion.identity);
                }

                if (item.vehicleType == VehicleType.Van)
                {
                    Instantiate(vehicleVanPrefab, vehicleSpawns[spawnX].transform.position, Quaternion.identity);
                }

                if (item.vehicleType == VehicleType.Ambulance)
                {
                    Instantiate(vehicleAmbulancePrefab, vehicleSpawns[spawnX].transform.position, Quaternion.identity);
                }               

                spawnX++;
            }
        }

        /// <summary>
        /// Only the number of entries in levelExplosives matters here. Each entry spawns a barrel
        /// or a box with 50/50 odds, and boxes are rotated 180 degrees about z.
        /// </summary>
        void SetUpExplosivesFromData()
        {
            SortSpawnsFromPlayer(explosiveSpawns);

            int spawnX = 0;
            foreach (int item in currentLevelInfo.levelExplosives)
            {
                GameObject explosive;

                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    explosive = Instantiate(explosiveBarrelPrefab, explosiveSpawns[spawnX].transform.position, Quaternion.identity);
                }
                else
                {
                    explosive = Instantiate(explosiveBoxPrefab, explosiveSpawns[spawnX].transform.position, Quaternion.Euler(0, 0, 180));
                }
                
                explosive.transform.SetParent(explosiveSpawnParent.transform);

                spawnX++;
            }
        }

        /// <summary>
        /// Each helicopter gets its own spawn index, the shared sorted spawn list, and the delay,
        /// attack and speed values from its data. Patrol starts only later, in JumpIsOver.
        /// </summary>
        void SetUpHelicoptersFromData()
        {
            SortSpawnsFromPlayer(helicopterSpawns);

            myHelicopters.Clear();

            int spawnX = 0;
            foreach (HelicopterData item in currentLevelInfo.helicopters)
            {
                GameObject helicopter = Instantiate(helicopterPrefab, helicopterSpawns[spawnX].transform.position, Quaternion.identity);
                helicopter.GetComponent<HelicopterEnemyBehaviour>().startingSpawnIndex = spawnX;
                helicopter.GetComponent<HelicopterEnemyBehaviour>().helicopterSpawns = helicopterSpawns;
                helicopter.GetComponent<HelicopterEnemyBehaviour>().SetUpTimes(item.delayTime, item.attackTime, item.movementSpeed);

                myHelicopters.Add(helicopter);

                spawnX++;
            }
        }

        /// <summary>
        /// Entries with a null prefab are skipped and use no spawn point.
        /// </summary>
        void SetUpEnemiesFromLevelInfo()
        {
            SortSpawnsFromPlayer(enemySpawns);

            int spawnX = 0;
            foreach (StaticEnemy item in currentLevelInfo.staticEnemies)
            {
                if (item.enemyType.EnemyPrefab != null)
                {
                    // Position and rotation both read index spawnX; the postfix ++ in the rotation
                    // argument advances it only afterwards.
                    var enemyGO = Instantiate(item.enemyType.EnemyPrefab, enemySpawns[spawnX].transform.position, enemySpawns[spawnX++].transform.rotation);
                    enemyGO.name = item.enemyType.EnemyName;

                    enemyGO.GetComponent<EnemyBehaviour>().SetUpEnemy(item.enemyType.EnemyHealth, item.enemyType.BulletPrefab, item.enemyType.ShootFreq,item.enemyType.TimeToShot,item.enemyType.PlayerAttackDistance,item.enemyType.VehicleDamage);

                    myEnemies.Add(enemyGO.GetComponent<EnemyBehaviour>());
                }
            }

            totalEnemies = myEnemies.Count;
            deadEnemies = 0;

            // Radar objects are enabled and initialized only after every enemy exists.
            foreach (EnemyBehaviour item in myEnemies)
            {
                item.GetComponent<EnemyRadarableObject>().enabled = true;
                item.GetComponent<EnemyRadarableObject>().InitializeRadarableObject();
            }

            // DiedEvent is subscribed only after totalEnemies and deadEnemies are set, so deaths
            // are counted against the final total.
            foreach (EnemyBehaviour item in myEnemies)
            {
                item.DiedEvent += EnemyDead;
            }
        }

        /// <summary>
        /// Sorts the list in place by squared distance from the player's parent position, which
        /// keeps the same order as real distance without square roots. For example, distances 3 and
        /// 4 compare as 9 and 16. List.Sort is not stable, so equally distant points may swap.
        /// </summary>
        void SortSpawnsFromPlayer(List<GameObject> spawnPoints)
        {
            Vector3 playerPos = myPlayer.transform.parent.position;

            spawnPoints.Sort(delegate (GameObject a, GameObject b)
            {
                Vector3 va = a.transform.position - playerPos;
                float aSqr = va.sqrMagnitude;

                Vector3 vb = b.transform.position - playerPos;
                float bSqr = vb.sqrMagnitude;

                return aSqr.CompareTo(bSqr);
            }
             );
        }        

        /// <summary>
        /// Reuses the normal landing path when a jump manager exists; otherwise it only moves the
        /// player and enables fog.
        /// </summary>
        void StartGameWithoutJump()
        {
            if (jumpManager != null)
            {
                JumpIsOver(debugStartPoint.position);
            }
            else
            {
                myPlayer.transform.parent.position = debugStartPoint.position;
                RenderSettings.fog = true;
            }
        }

        /// <summary>
        /// Order matters: the player's parent is moved to playerPos before spawning, because
        /// SortSpawnsFromPlayer measures from that position.
        /// </summary>
        public void JumpIsOver(Vector3 playerPos)
        {
            PluginManagerBase.Instance.HideBanner();
            isJumping = false;

            jumpUI.SetActive(false);
            jumpTutPanel.SetActive(false);

            foreach (var item in playerVisuals)
            {
                item.SetActive(true);
            }

            myPlayer.transform.parent.position = playerPos;
                        
            cloudsParentObject.SetActive(false);

            myInputController.IsVariablesUpdating = true;
            controlsUI.SetActive(true);
            playerUI.SetActive(true);

            jumpCam.SetActive(false);
            gameCam.SetActive(true);

            inGamePanel.SetActive(true);
            RadarPanel.SetActive(true);

            // The jump manager's object is turned off once the player has landed.
            jumpManager.gameObject.SetActive(false);

            if (currentLevelInfo != null)
            {
                SetUpEnemiesFromLevelInfo();
                SetUpCollectablesFromData();
                SetUpExplosivesFromData();
                SetUpHelicoptersFromData();
                SetUpVehiclesFromData();
            }

            // Runs once before any death, so a 0% threshold makes every enemy chase right away.
            CheckIfEnemiesShouldChase();

            foreach (GameObject item in myHelicopters)
            {
                item.GetComponent<HelicopterEnemyBehaviour>().StartPatrol();
            }

            // On level 1, gameplay is paused with timeScale 0 until GameTutorialReadyClicked
            // restores it.
            if(_currentLevel == 1)
            {
                gameTutPanel.SetActive(true);
                Time.timeScale = 0;
            }
            else
            {
                gameTutPanel.SetActive(false);
            }            

            if (LevelSetUpReadyEvent != null)
            {
                LevelSetUpReadyEvent();
            }            
        }

        /// <summary>
        /// Closes the tutorial and resumes time paused by JumpIsOver.
        /// </summary>
        public void GameTutorialReadyClicked()
        {
            gameTutPanel.SetActive(false);
            Time.timeScale = 1;
        }
      
    }
}
