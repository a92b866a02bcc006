/*
 * Builds the level scene: the world, the HUD and panels, the prefabs that get spawned, the player
 * with its guns, the plane and jump cameras, the game camera and input. LevelManagerScript is
 * built last and receives nearly every object created before it. Components are wired with chained
 * Set calls that name their fields by string, including dotted paths into nested settings.
 * References that run both ways are completed only once both ends exist, so the jump manager, the
 * level end UI and the vehicle ability are linked near the end. Per-level content comes from
 * Level, and the helpers below it each build one kind of spawnable object.
 */
using System.Linq;
using Altevia.ArmyBattle;
using TPSShooter;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Scenes;

/// <summary>The level scene ("NewLevelScene", build index 1), as its scene file would hold it.</summary>
public static class LevelScene
{
    /// <summary>
    /// Default is used as a ready mask bit (1 is layer 0). PlayerLayer, EnemyBase, Damagable and
    /// NoRaycast are layer indices, assigned to GameObject.layer or shifted into masks. For
    /// example, Default | 1 &lt;&lt; PlayerLayer is 1 | 256 = 257.
    /// </summary>
    const int Default = 1, PlayerLayer = 8, EnemyBase = 9, Damagable = 10, NoRaycast = 2;
    /// <summary>
    /// Both tables are indexed in HomeScene.Guns order. Damage repeats the damage column of
    /// HomeScene's GunStats, but the two are separate tables.
    /// </summary>
    static readonly float[] FireInterval = { 0.4f, 0.1f, 0.8f, 1.2f }, Damage = { 20, 35, 60, 90 };
    /// <summary>
    /// These are rounds per magazine. Each gun's _bulletsAmount is set to three times this, so the
    /// Pistol's 12 gives 36.
    /// </summary>
    static readonly int[] Magazine = { 12, 30, 6, 5 };

    static readonly Vector3[] EnemySpawns =
    {
        new Vector3(-16, 0, 8), new Vector3(-12, 0, -14), new Vector3(8, 0, -18), new Vector3(-22, 0, -6),
        new Vector3(-6, 0, 24), new Vector3(12, 0, 28), new Vector3(-28, 0, 14), new Vector3(-34, 0, -20)
    };

    public static void Build()
    {
        Persistent();
        Obj("EditorHelpers").AddComponent<AutoDestroyScript>().destroyOnAwake = true;

        // World: the terrain's ground and sea, the detailed map and the light one shown from the plane.
        Texture grass = new Texture("Grass"), water = new Texture("Water");
        // The player and every enemy get this same array through Footsteps, which pairs each
        // ground texture with its footstep clip.
        TextureType[] steps =
        {
            new TextureType { name = "Grass", textures = new[] { grass }, footstepSounds = new[] { new AudioClip("step_grass", 0.3f) } },
            new TextureType { name = "Water", textures = new[] { water }, footstepSounds = new[] { new AudioClip("step_water", 0.5f) } }
        };
        GameObject terrain = Obj("Terrain");
        Terrain mapTerrain = terrain.AddComponent<Terrain>();
        // Ground, centred at x -40 and 120 wide, spans x -100 to 20. Sea, centred at x 50 and 60
        // wide, spans 20 to 80. The two meet at x = 20, and both run z -100 to 100.
        Ground("Ground", terrain, new Vector3(-40, -0.5f, 0), new Vector3(120, 1, 200), grass);
        Ground("Sea", terrain, new Vector3(50, -0.5f, 0), new Vector3(60, 1, 200), water);
        GameObject originalMap = Obj("OriginalMap");
        Obj("Buildings", originalMap.transform);
        GameObject duplicateMap = Obj("DuplicateMap");
        Obj("LowDetailBuildings", duplicateMap.transform);
        GameObject clouds = Obj("Clouds");
        Box(Place(Obj("Wall", null, "Concrete"), new Vector3(12, 1.5f, -24)), Vector3.zero, new Vector3(6, 3, 0.5f));
        GameObject cheatWall = Place(Obj("CheatWall", null, "CheatCodeWall"), new Vector3(0, 1.5f, 14));
        Box(cheatWall, Vector3.zero, new Vector3(4, 3, 0.5f));
        // The wall's only cheat code is "OPEN".
        cheatWall.AddComponent<CheatCodeObject>().myCheatCodes.Add("OPEN");
        // This grenade pickup is a scene object (prefab false) with quantity 2. The level's health
        // and ammo pickups, by contrast, are prefabs handed to LevelManagerScript.
        Pickup("GrenadePickup", CollectableType.Grenade, 2, false).transform.position = new Vector3(4, 0.5f, -4);
        GameObject ambient = Place(Obj("AmbientHelicopter"), new Vector3(0, 80, -150));
        ambient.AddComponent<Helicopter>().Set("_rotor", Obj("Rotor", ambient.transform, Vector3.up).transform);
        // Three waypoints shared by every enemy's patrol route through Enemy.
        Transform[] waypoints =
        {
            Obj("Waypoint1", null, new Vector3(-20, 0, 0)).transform, Obj("Waypoint2", null, new Vector3(-25, 0, -12)).transform,
            Obj("Waypoint3", null, new Vector3(-14, 0, -22)).transform
        };

        // The HUD and panels.
        Transform canvas = Ui("Canvas", null).transform;
        Text fps = Label("Text_FPS", canvas);
        GameObject inGame = Ui("InGamePanel", canvas);
        GameObject playerUI = Ui("PlayerUI", inGame.transform);
        GameObject crosshair = Ui("Crosshair", playerUI.transform);
        Image peaceful = Ui("Image_Aim", crosshair.transform).AddComponent<Image>();
        Image enemyAim = Ui("Image_EnemyAim", crosshair.transform).AddComponent<Image>();
        GameObject weaponInfo = Ui("WeaponInfo", playerUI.transform);
        Text bullets = Label("Text_Bullets", weaponInfo.transform);
        Text grenades = Label("Text_Grenades", weaponInfo.transform);
        Slider health = Bar("Slider_Health", playerUI.transform, 100);
        GameObject reloadHint = Ui("ReloadHint", playerUI.transform, false);
        GameObject hitMarkers = Ui("HitMarkers", playerUI.transform);
        Text enemiesLeft = Label("Text_EnemiesLeft", inGame.transform);
        GameObject radar = Ui("RadarPanel", inGame.transform);
        radar.tag = "RadarPanel";
        GameObject controls = Ui("Controls", inGame.transform);
        GameObject jumpUI = Ui("JumpUI", canvas, false);
        Text jumpTime = Label("Text_JumpTime", jumpUI.transform);
        GameObject jumpButton = Ui("Button_Jump", jumpUI.transform, false);
        GameObject jumpTutorial = Ui("PanelJumpTutorial", canvas, false);
        GameObject gameTutorial = Ui("PanelGameTutorial", canvas, false);
        GameObject pause = Ui("PanelPause", canvas);
        GameObject gameOver = Ui("PanelGameOver", canvas);
        GameObject loading = Ui("PanelLoading", canvas);
        GameObject complete = Ui("PanelLevelComplete", canvas);
        GameObject codePanel = Ui("PanelCheatCode", canvas);
        GameObject carIn = Ui("Button_GetInCar", canvas), carOut = Ui("Button_GetOutCar", canvas);

        // Prefabs.
        GameObject hole = EngineHost.Prefab("BulletHole");
        // The order ground, metal, concrete is what Bullet reads as impacts[0], [1] and [2].
        GameObject[] impacts = { Effect("GroundImpact"), Effect("MetalImpact"), Effect("ConcreteImpact") };
        // Passing a null hole is what makes Bullet build an enemy bullet. Its mask of 257 covers
        // layer 0 and the player layer.
        GameObject enemyBullet = Bullet("EnemyBullet", 60, 5, Default | 1 << PlayerLayer, null, null);
        GameObject icon = EngineHost.Prefab("RadarIcon");
        icon.AddComponent<RectTransform>();
        icon.AddComponent<Image>();
        GameObject marker = EngineHost.Prefab("HitMarker");
        marker.AddComponent<RectTransform>();
        marker.AddComponent<Image>();
        GameObject grenade = EngineHost.Prefab("Grenade");
        grenade.layer = NoRaycast;
        grenade.AddComponent<Rigidbody>().mass = 4;
        grenade.AddComponent<SphereCollider>().radius = 0.1f;
        // The explosion is an inactive child, because Effect is given a parent.
        grenade.AddComponent<PlayerGrenade>().Set("playerDamage", 30).Set("_explosion", Effect("Explosion", grenade.transform));
        grenade.AddComponent<GrenadeExplosionDelay>().Set("_delayText", Label("Text_Delay", grenade.transform));

        // The player: a parent that the landing moves, and the soldier standing in it.
        GameObject playerParent = Obj("PlayerParent", null, new Vector3(-90, 0, 90));
        GameObject player = Obj("Player", playerParent.transform, "Player", PlayerLayer);
        Animator animator = player.AddComponent<Animator>();
        // The player's root motion is 4 forward and 3 strafe, against 3 and 2 for enemies. The
        // still death state is "Died" here and "Die" for enemies.
        Walker(animator, 4, 3, "Died");
        // The times given are 0 for the three grounded events, 1.5 for the end of reloading, and
        // 0.3 then 0.6 for the two grenade throw events.
        animator.AddEvent("IsGrounded", false, 0, "StartJumping");
        animator.AddEvent("IsGrounded", true, 0, "FinishedJumping");
        animator.AddEvent("IsGrounded", true, 0, "LandSound");
        animator.AddEvent("Reload", true, 1.5f, "FinishedReloading");
        animator.AddEvent("ThrowGrenade", true, 0.3f, "GrenadeStartFlying");
        animator.AddEvent("ThrowGrenade", true, 0.6f, "GrenadeThrown");
        animator.RunsIK = true;
        Controller(player);
        Footsteps(player, steps);
        GameObject skin = Obj("Skin", player.transform);
        // Built in HomeScene.Guns order and handed over as _weaponSettings._allWeapons, so the
        // player's weapon positions match the menu's gun positions.
        GameObject[] guns = new GameObject[HomeScene.Guns.Length];
        for (int i = 0; i < guns.Length; i++)
        {
            guns[i] = Obj(HomeScene.Guns[i], player.transform, new Vector3(0.3f, 1.4f, 0.3f));
            Transform muzzle = Obj("Muzzle", guns[i].transform, new Vector3(0, 0.1f, 0.4f)).transform;
            // Each gun gets its own bullet prefab with its Damage entry. The mask Default | 1 <<
            // Damagable is 1 | 1024 = 1025, which covers layer 0 and the hit zones that Zone puts
            // on Damagable.
            GameObject bullet = Bullet("Bullet" + HomeScene.Guns[i], 100, Damage[i], Default | 1 << Damagable, hole, impacts);
            PlayerWeapon weapon = guns[i].AddComponent<PlayerWeapon>()
                .Set("_bulletPrefab", bullet).Set("_bulletPosition", muzzle).Set("_fireInterval", FireInterval[i])
                .Set("_magCapacity", Magazine[i]).Set("_bulletsInMag", Magazine[i]).Set("_bulletsAmount", Magazine[i] * 3)
                .Set("_fireSound", Sound(guns[i], "fire")).Set("_idleSound", Sound(guns[i], "empty"))
                .Set("_fireParticleSystem", Obj("Flash", muzzle).AddComponent<ParticleSystem>())
                .Set("_leftHandIk", Obj("LeftHandIk", guns[i].transform, new Vector3(0, 0, 0.2f)).transform);
            // Only the Sniper gets scope settings: a field of view of 20, a ScopeCamera point 0.6
            // ahead, and a Model child hidden while scoping. The match is by name string, so
            // renaming the gun in HomeScene.Guns drops the scope.
            if (HomeScene.Guns[i] == "Sniper")
            {
                weapon.Set("_scopeSettings._isScopeAvailable", true).Set("_scopeSettings._useCustomHands", true)
                    .Set("_scopeSettings._hideAim", true).Set("_scopeSettings._fieldOfView", 20f)
                    .Set("_scopeSettings._cameraPosition", Obj("ScopeCamera", guns[i].transform, new Vector3(0.25f, 0, 0.6f)).transform)
                    .Set("_hiddenWhileScoping", new[] { Obj("Model", guns[i].transform) });
            }
        }
        Transform arm = Obj("GrenadeArm", player.transform, new Vector3(0.3f, 1.6f, 0)).transform;
        PlayerBehaviour behaviour = player.AddComponent<PlayerBehaviour>()
            .Set("_animationsParameters", new PlayerBehaviour.AnimationParameters())
            .Set("_crouchSettings", new PlayerBehaviour.PlayerCrouchSettings())
            .Set("_movementSettings._groundLayers", (LayerMask)Default)
            .Set("_weaponSettings._allWeapons", guns).Set("_weaponSettings._bulletCountText", bullets)
            .Set("_weaponSettings._grenadePrefab", grenade).Set("_weaponSettings._grenadeArmParent", arm)
            .Set("_weaponSettings._grenadePosition", Obj("GrenadePosition", arm, new Vector3(0, 0.1f, 0)).transform)
            .Set("_weaponSettings._skin", skin)
            .Set("_ikSettings._lookAt", Obj("LookAt", player.transform, new Vector3(0, 1.6f, 20)).transform)
            .Set("_ikSettings._spine", Obj("Spine", player.transform, new Vector3(0, 1.2f, 0)).transform)
            .Set("_sounds._audioSource", Sound(player, "voice")).Set("swimmingAudioSource", Sound(player, "swim"));
        // Each name fills a field such as _jumpSound or _reloadWeaponSound with a clip of the same
        // name.
        foreach (string clip in new[] { "jump", "land", "zoomIn", "zoomOut", "changeWeapon", "reloadWeapon" })
        {
            behaviour.Set("_sounds._" + clip + "Sound", new AudioClip(clip));
        }
        behaviour.grenadeCountText = grenades;
        // PlayerHP hides only the crosshair, the vehicle ability hides the crosshair and weapon
        // info, and PlayerBehaviourGN hides the whole player UI.
        player.AddComponent<PlayerHP>().Set("_healthBarSlider", health).Set("_painSound", Sound(player, "pain"))
            .Set("_disappearingUI", new[] { crosshair });
        PlayerVehicleAbility vehicleAbility = player.AddComponent<PlayerVehicleAbility>().Set("_skin", skin)
            .Set("_disappearingUI", new[] { crosshair, weaponInfo });
        player.AddComponent<PlayerCheatCodeWallAbility>();
        player.AddComponent<PlayerHitMarker>().Set("_damageImgParent", hitMarkers.transform).Set("_damageImgPrefab", marker);
        player.AddComponent<PlayerBehaviourGN>().Set("_disappearingUI", new[] { playerUI });
        player.AddComponent<PlayerMenuWeapon>();

        // The plane with the soldier who jumps, and its two cameras.
        GameObject plane = Obj("Plane", null, new Vector3(-40, 150, 0));
        Transform soldier = Obj("JumpSoldier", plane.transform, new Vector3(0, -2, 0)).transform;
        GameObject planeCam = Obj("PlaneCamera", plane.transform, new Vector3(0, 5, -20));
        planeCam.AddComponent<Camera>();
        planeCam.AddComponent<Animator>();
        GameObject jumpCam = Obj("JumpCamera", plane.transform, new Vector3(0, 1, -8));
        jumpCam.AddComponent<Camera>();
        jumpCam.AddComponent<JumpCamera>().jumpSoldier = soldier;
        // The jump camera starts inactive, while the plane camera stays active.
        jumpCam.SetActive(false);
        SoldierJumpScript jump = Obj("JumpManager").AddComponent<SoldierJumpScript>()
            .Set("_jumpButton", jumpButton).Set("_soldier", soldier).Set("_groundLayers", (LayerMask)Default);
        jump.jumpTimeText = jumpTime;

        // The game camera rig.
        GameObject gameCam = Obj("GameCamera");
        Transform pivot = Obj("Pivot", gameCam.transform, new Vector3(0, 1.6f, 0)).transform;
        Transform container = Obj("CameraContainer", pivot, new Vector3(0.6f, 0, -3)).transform;
        GameObject mainCamera = Obj("MainCamera", container, "MainCamera");
        mainCamera.AddComponent<Camera>();
        // Follows the player transform. Both the on-foot and the car settings treat only layer 0
        // as walls.
        TPSCamera tps = gameCam.AddComponent<TPSCamera>().Set("_target", player.transform).Set("_pivot", pivot)
            .Set("_cameraContainer", container).Set("_cameraTransform", mainCamera.transform)
            .Set("_playerCameraSettings._wallLayers", (LayerMask)Default).Set("_carCameraSettings._wallLayers", (LayerMask)Default);
        vehicleAbility.Set("_tpsCamera", tps);

        // Input: keyboard and mouse, or the on-screen controls.
        GameObject inputObject = Obj("Input", null, "Input");
        InputController input;
        if (Touch)
        {
            var mobile = inputObject.AddComponent<MobileInputController>();
            GameObject onFoot = Ui("OnFootControls", controls.transform), inCar = Ui("InCarControls", controls.transform, false);
            // The eight on-foot controls go under OnFootControls, and the drive joystick goes
            // under InCarControls, which starts with the false argument.
            foreach (string b in new[] { "Joystick", "Button_Fire", "Button_Jump", "Button_Crouch", "Button_Reload", "Button_Grenade", "Button_Run", "Button_Weapon" })
            {
                Ui(b, onFoot.transform);
            }
            Ui("Joystick_Drive", inCar.transform);
            // The pause button and look pad belong to neither the on-foot nor the in-car group, so
            // they are listed separately.
            mobile.IndependentGameObjects = new[] { Ui("Button_Pause", controls.transform), Ui("LookPad", controls.transform) };
            mobile.PlayerOutCarObjects = new[] { onFoot };
            mobile.PlayerInCarObjects = new[] { inCar };
            mobile.ScopeButton = Ui("Button_Scope", onFoot.transform);
            inputObject.AddComponent<MobileInputControllerGN>();
            input = mobile;
        }
        else
        {
            input = inputObject.AddComponent<DesktopInputController>();
            inputObject.AddComponent<DesktopInputControllerGN>();
        }
        // Computes ~(4 | 256 | 512) = ~772, which covers every layer except NoRaycast, the player
        // and EnemyBase.
        input.Set("_layerMask", (LayerMask)~(1 << NoRaycast | 1 << PlayerLayer | 1 << EnemyBase));

        GameManager gameManager = Obj("GameManager", null, "GameManager").AddComponent<GameManager>()
            .Set("_pauseObject", pause).Set("_gameOverObject", gameOver).Set("_downloadObject", loading)
            .Set("_progressText", Label("Text_Progress", loading.transform, "0%"))
            .Set("_progressBar", Bar("Slider_Progress", loading.transform, 100));
        Obj("PlayerAim").AddComponent<PlayerAim>().Set("_peacefulAim", peaceful).Set("_enemyAim", enemyAim);
        Obj("ShowReloadUI").AddComponent<ShowReloadUI>().Set("_reloadUI", reloadHint);
        Obj("VehicleDetectionUI").AddComponent<VehicleDetectionUI>().Set("_carGetInUI", carIn).Set("_carGetOutUI", carOut);
        Obj("CheatCodeUI").AddComponent<CheatCodeUI>().Set("_codePanel", codePanel)
            .Set("_codeInput", Ui("InputField_Code", codePanel.transform).AddComponent<InputField>())
            .Set("_messageText", Label("Text_CodeMessage", codePanel.transform));

        // The level's data and what it spawns.
        EnemyType enemyType = ScriptableObject.CreateInstance<EnemyType>();
        enemyType.EnemyPrefab = Enemy(steps, waypoints, icon, enemyBullet);
        enemyType.EnemyName = "Enemy";
        enemyType.EnemyHealth = 100;
        enemyType.BulletPrefab = enemyBullet;
        enemyType.ShootFreq = 2;
        enemyType.TimeToShot = 0.3f;
        enemyType.PlayerAttackDistance = 15;
        enemyType.VehicleDamage = 100;
        PlayerState hero = ScriptableObject.CreateInstance<PlayerState>();
        hero.HeroHealth = 100;
        hero.HeroWeapon = HeroWeapon.Pistol;
        hero.StartingBulletCount = 60;
        hero.StartingGrenadeCount = 3;

        LevelEndUI levelEnd = Obj("LevelEndUI").AddComponent<LevelEndUI>();
        LevelManagerScript level = Obj("LevelManager").AddComponent<LevelManagerScript>();
        // Range(1, TOTAL_LEVELS) gives n = 1 to TOTAL_LEVELS, so allLevels[0] is level 1, built by
        // Level(1, enemyType).
        level.allLevels = Enumerable.Range(1, LevelManager.TOTAL_LEVELS).Select(n => Level(n, enemyType)).ToArray();
        level.myHeroState = hero;
        level.myInputController = input;
        level.jumpManager = jump;
        level.jumpContainer = plane;
        // There are two pairs of jump points at height 150, all facing the origin. Yaw 90 at x -40
        // faces +x, yaw 0 at z -40 faces +z, yaw -90 at x 40 faces -x, and yaw 180 at z 40 faces
        // -z.
        level.jumpPosOne = new[] { Point("JumpPosOneA", new Vector3(-40, 150, 0), 90), Point("JumpPosOneB", new Vector3(0, 150, -40), 0) };
        level.jumpPosTwo = new[] { Point("JumpPosTwoA", new Vector3(40, 150, 0), -90), Point("JumpPosTwoB", new Vector3(0, 150, 40), 180) };
        level.autoJumpTime = 5;
        level.jumpVehicleTime = 20;
        level.cloudsParentObject = clouds;
        level.jumpTutPanel = jumpTutorial;
        level.gameTutPanel = gameTutorial;
        level.myPlayer = behaviour;
        level.helicopterPrefab = Helicopter(enemyBullet);
        // Three helicopter spawn points at height 20.
        level.helicopterSpawnParent = Points("HelicopterSpawns", new Vector3(-60, 20, 40), new Vector3(-50, 20, -50), new Vector3(50, 20, 50));
        level.vehicleSUVPrefab = Car("SUV");
        level.vehicleVanPrefab = Car("Van");
        level.vehicleAmbulancePrefab = Car("Ambulance");
        level.vehicleSpawnParent = Points("VehicleSpawns", new Vector3(-5, 0.5f, 9), new Vector3(9, 0.5f, 10));
        level.collectableHealthPrefab = Pickup("HealthPickup", CollectableType.Health, 50, true);
        level.collectableAmmoPrefab = Pickup("AmmoPickup", CollectableType.Ammo, 30, true);
        level.collectableLargeAmmoPrefab = Pickup("LargeAmmoPickup", CollectableType.Ammo, 90, true);
        level.collectableSpawnParent = Points("CollectableSpawns", new Vector3(4, 0.5f, 5), new Vector3(-6, 0.5f, 5),
            new Vector3(6, 0.5f, -7), new Vector3(-8, 0.5f, -7));
        level.explosiveBarrelPrefab = Explosive("Barrel", new Vector3(0.8f, 1.2f, 0.8f));
        level.explosiveBoxPrefab = Explosive("Box", Vector3.one);
        level.explosiveSpawnParent = Points("ExplosiveSpawns", new Vector3(8, 0.6f, 3), new Vector3(-14, 0.6f, -11), new Vector3(16, 0.6f, -12));
        // Each EnemySpawns position becomes one child Point, in array order.
        level.enemySpawnParent = Points("EnemySpawns", EnemySpawns);
        level.playerUI = playerUI;
        level.controlsUI = controls;
        level.jumpUI = jumpUI;
        level.RadarPanel = radar;
        level.inGamePanel = inGame;
        level.jumpCam = jumpCam;
        level.gameCam = gameCam;
        level.planeCam = planeCam;
        level.duplicateMap = duplicateMap;
        level.originalMap = originalMap;
        level.mapTerrain = mapTerrain;
        level.playerVisuals = new[] { skin };
        level.fpsCounter = fps;
        // The jump manager and level manager point at each other, so this link waits until both
        // exist.
        jump.Set("_levelManager", level);
        levelEnd.Set("_levelManager", level).Set("_gameManager", gameManager).Set("_enemiesLeftText", enemiesLeft)
            .Set("_levelCompletePanel", complete).Set("_gameOverPanel", gameOver);
    }

    /// <summary>Level n: more enemies and vehicles as n grows, helicopters from level 5 on.</summary>
    static LevelInfo Level(int n, EnemyType enemyType)
    {
        LevelInfo info = ScriptableObject.CreateInstance<LevelInfo>();
        // The skybox cycles over three materials. (n - 1) % 3 gives Sky0 for levels 1, 4 and 7,
        // and Sky2 for levels 3 and 6.
        info.levelSkybox = new Material("Sky" + (n - 1) % 3);
        info.chasePlayerPercentage = 50;
        // 2 + n / 3 uses integer division. That gives 2 enemies on levels 1 and 2, 3 on levels 3
        // to 5, and 5 on level 9.
        for (int i = 0; i < 2 + n / 3; i++)
        {
            info.staticEnemies.Add(new StaticEnemy { enemyType = enemyType });
        }
        // Every level gets exactly one collectable of each of the three types.
        foreach (CollectableType type in new[] { CollectableType.Health, CollectableType.Ammo, CollectableType.LargeAmmo })
        {
            info.collectables.Add(new LevelCollectable { collectableType = type });
        }
        // 1 + n / 8 gives one vehicle up to level 7 and two from level 8 to 15. The type (n + i) %
        // 3 rotates, so level 1 gets type 1 and level 8 gets types 2 and 0.
        for (int i = 0; i < 1 + n / 8; i++)
        {
            info.levelVehicles.Add(new LevelVehicle { vehicleType = (VehicleType)((n + i) % 3) });
        }
        // Levels below 6 get explosive entries 0 and 1, and later levels add 2.
        info.levelExplosives.AddRange(n < 6 ? new[] { 0, 1 } : new[] { 0, 1, 2 });
        // There are no helicopters before level 5, one on levels 5 to 9, and two from level 10.
        // All of them use the same timing and speed.
        for (int i = 0; i < (n < 5 ? 0 : n < 10 ? 1 : 2); i++)
        {
            info.helicopters.Add(new HelicopterData { delayTime = 2, attackTime = 5, movementSpeed = 10 });
        }
        return info;
    }

    static GameObject Enemy(TextureType[] steps, Transform[] waypoints, GameObject icon, GameObject bullet)
    {
        // A prefab tagged Enemy on the EnemyBase layer. The input mask ignores this layer, and
        // player bullets hit the Damagable zones added below.
        GameObject enemy = EngineHost.Prefab("Soldier");
        enemy.tag = "Enemy";
        enemy.layer = EnemyBase;
        Walker(enemy.AddComponent<Animator>(), 3, 2, "Die");
        Controller(enemy);
        // The capsule uses radius 0.35 and a centre one unit up, next to the CharacterController's
        // 0.3 radius.
        CapsuleCollider capsule = enemy.AddComponent<CapsuleCollider>();
        capsule.center = Vector3.up;
        capsule.radius = 0.35f;
        enemy.AddComponent<NavMeshAgent>();
        Footsteps(enemy, steps);
        Transform vision = Obj("Vision", enemy.transform, new Vector3(0, 1.6f, 0)).transform;
        // Vision sees layer 0 and the player layer (mask 257). Each waypoint waits 1 second. Dead
        // enemies ragdoll with no items and use an enemyDieTime of 5.
        EnemyBehaviour behaviour = enemy.AddComponent<EnemyBehaviour>()
            .Set("_animatorParameters", new EnemyBehaviour.EnemyAnimationParameters())
            .Set("_visionSettings", new EnemyBehaviour.EnemyVisionSettings { visionPosition = vision, visionLayers = Default | 1 << PlayerLayer })
            .Set("_patrollingSettings", new EnemyBehaviour.EnemyPatrollingSettings
            {
                waypoints = waypoints.Select(w => new EnemyBehaviour.WaypointBase { destination = w, waitTime = 1 }).ToArray()
            })
            .Set("_weaponSettings", new EnemyBehaviour.EnemyWeaponSettings { weapon = Gun(enemy, new Vector3(0.3f, 1.4f, 0.4f), bullet), timeBeforeShot = 0.3f })
            .Set("_deathSettings", new EnemyBehaviour.EnemyDeathSettings { isRagdolled = true, items = new Transform[0], enemyDieTime = 5 })
            .Set("_aiBehaviour", new EnemyBehaviour.EnemyAIBehaviour
            {
                attackMotion = EnemyBehaviour.AttackMotion.None, searchSettings = EnemyBehaviour.SearchSettings.Search
            })
            .Set("_bloodEffect", Obj("Blood", enemy.transform, new Vector3(0, 1.2f, 0)).AddComponent<ParticleSystem>())
            .Set("_damageToVehicle", 10f);
        behaviour.deathAudioSource = Sound(enemy, "death");
        behaviour.enemyAudioSource = Sound(enemy, "enemyMove");
        // The head zone is a 0.4 cube at height 1.7 with multiplier 2, and the body zone has
        // multiplier 1. Both stay Untagged.
        Zone<EnemyDamagable>(enemy, "Head", new Vector3(0, 1.7f, 0), new Vector3(0.4f, 0.4f, 0.4f), 2, "Untagged");
        Zone<EnemyDamagable>(enemy, "Body", new Vector3(0, 1, 0), new Vector3(0.6f, 1, 0.4f), 1, "Untagged");
        EnemyRadarableObject radar = enemy.AddComponent<EnemyRadarableObject>().Set("_iconPrefab", icon).Set("_scale", 2f);
        // The radar component is added disabled.
        radar.enabled = false;
        return enemy;
    }

    static GameObject Helicopter(GameObject bullet)
    {
        // Tagged EnemyHelicopter on the EnemyBase layer. It shares the enemy bullet prefab and the
        // gun helper with soldiers.
        GameObject helicopter = EngineHost.Prefab("Helicopter");
        helicopter.tag = "EnemyHelicopter";
        helicopter.layer = EnemyBase;
        helicopter.AddComponent<HelicopterEnemyBehaviour>()
            .Set("_animator", helicopter.AddComponent<Animator>()).Set("_rotorSpeed", 800f)
            .Set("_rotor", Obj("Rotor", helicopter.transform, new Vector3(0, 2, 0)).transform)
            .Set("_rearRotor", Obj("RearRotor", helicopter.transform, new Vector3(0, 1.5f, -5)).transform)
            .Set("_visionSettings", new EnemyBehaviour.EnemyVisionSettings
            {
                visionPosition = Obj("Vision", helicopter.transform, new Vector3(0, 0, 1)).transform, visionLayers = Default | 1 << PlayerLayer
            })
            .Set("_weaponSettings", new EnemyBehaviour.EnemyWeaponSettings { weapon = Gun(helicopter, new Vector3(0, -2, 2), bullet), timeBeforeShot = 0.3f })
            .Set("_bloodEffect", Obj("Sparks", helicopter.transform).AddComponent<ParticleSystem>())
            .Set("_flamesEffect", Obj("Flames", helicopter.transform).AddComponent<ParticleSystem>());
        // The looping motor sound plays on awake and is also handed to HelicopterGN.
        AudioSource motor = Loop(helicopter, "motor");
        motor.playOnAwake = true;
        helicopter.AddComponent<HelicopterGN>().Set("_motorSound", motor);
        // Both zones carry the HelicopterDamagable tag. The rotor hub's multiplier of 2 doubles
        // damage against the body's 1.
        Zone<HelicopterDamagable>(helicopter, "Body", Vector3.zero, new Vector3(3, 3, 8), 1, "HelicopterDamagable");
        Zone<HelicopterDamagable>(helicopter, "RotorHub", new Vector3(0, 2, 0), new Vector3(1, 1, 1), 2, "HelicopterDamagable");
        return helicopter;
    }

    /// <summary>
    /// Creates a Weapon child at the given local position, with a BulletPosition 0.3 ahead of it,
    /// and returns its EnemyWeapon so callers can place it in their weapon settings.
    /// </summary>
    static EnemyWeapon Gun(GameObject owner, Vector3 position, GameObject bullet)
    {
        GameObject gun = Obj("Weapon", owner.transform, position);
        return gun.AddComponent<EnemyWeapon>().Set("_bulletPrefab", bullet).Set("_bulletLifeTime", 3f).Set("_shootFrequency", 1.5f)
            .Set("_bulletPosition", Obj("BulletPosition", gun.transform, new Vector3(0, 0, 0.3f)).transform)
            .Set("_fireSound", Sound(gun, "enemyFire")).Set("_fireParticleSystem", Obj("Flash", gun.transform).AddComponent<ParticleSystem>());
    }

    /// <summary>
    /// Puts a child on the Damagable layer with the given tag, offsets it locally, and centres its
    /// box on the child itself. Player bullets reach it through their 1025 mask.
    /// </summary>
    static void Zone<T>(GameObject owner, string name, Vector3 position, Vector3 size, float multiplier, string tag) where T : MonoBehaviour
    {
        GameObject zone = Obj(name, owner.transform, tag, Damagable);
        zone.transform.localPosition = position;
        Box(zone, Vector3.zero, size);
        zone.AddComponent<T>().Set("_damageMultiplier", multiplier);
    }

    /// <summary>
    /// Builds a car tagged Car with a kinematic Rigidbody, a sit point inside, a stand point two
    /// units to the left, and 100 maximum health.
    /// </summary>
    static GameObject Car(string name)
    {
        GameObject car = EngineHost.Prefab(name);
        car.tag = "Car";
        Box(car, new Vector3(0, 0.9f, 0), new Vector3(2, 2.4f, 4.4f));
        car.AddComponent<Rigidbody>().isKinematic = true;
        car.AddComponent<Vehicle>().Set("_playerSit", Obj("PlayerSit", car.transform, new Vector3(-0.4f, 0.3f, 0.3f)).transform)
            .Set("_playerStand", Obj("PlayerStand", car.transform, new Vector3(-2, 0, 0)).transform).Set("_idleSound", Loop(car, "engine"));
        car.AddComponent<WheelDrive>();
        VehicleHP hp = car.AddComponent<VehicleHP>().Set("playerWaterSound", new AudioClip("splash"))
            .Set("_explosionSound", Sound(car, "explosion")).Set("_flameEffect", Obj("Flames", car.transform).AddComponent<ParticleSystem>());
        hp.maxHp = 100;
        hp.vehicleHpSlider = Bar("Slider_CarHealth", car.transform);
        car.AddComponent<VehicleGN>();
        return car;
    }

    /// <summary>
    /// The prefab flag chooses between a spawnable prefab and a scene object. Either way the pickup
    /// sits on NoRaycast with a 0.8 trigger sphere.
    /// </summary>
    static GameObject Pickup(string name, CollectableType type, int quantity, bool prefab)
    {
        GameObject pickup = prefab ? EngineHost.Prefab(name) : Obj(name);
        pickup.layer = NoRaycast;
        SphereCollider trigger = pickup.AddComponent<SphereCollider>();
        trigger.radius = 0.8f;
        trigger.isTrigger = true;
        CollectableObject collectable = pickup.AddComponent<CollectableObject>();
        collectable.collectableType = type;
        collectable.quantity = quantity;
        // Effect with a parent returns an inactive child, so the collect effect starts off.
        collectable.collectFx = Effect("CollectFx", pickup.transform).GetComponent<ParticleSystem>();
        return pickup;
    }

    /// <summary>
    /// Builds an explosive tagged Explosive, whose explosion child starts inactive.
    /// </summary>
    static GameObject Explosive(string name, Vector3 size)
    {
        GameObject explosive = EngineHost.Prefab(name);
        explosive.tag = "Explosive";
        Box(explosive, Vector3.zero, size);
        explosive.AddComponent<ExplosiveDamager>().explosionObject = Effect("Explosion", explosive.transform);
        return explosive;
    }

    /// <summary>
    /// Whether hole is null decides both the tag and the component. A player bullet reads
    /// impacts[0] to [2], so it needs at least three impacts.
    /// </summary>
    static GameObject Bullet(string name, float speed, float damage, int mask, GameObject hole, GameObject[] impacts)
    {
        GameObject bullet = EngineHost.Prefab(name);
        bullet.tag = hole == null ? "EnemyBullet" : "PlayerBullet";
        bullet.layer = NoRaycast;
        bullet.AddComponent<Rigidbody>();
        SphereCollider collider = bullet.AddComponent<SphereCollider>();
        collider.radius = 0.05f;
        collider.isTrigger = true;
        // The Set chain binds to PlayerBullet before the cast, so the impact fields are set only
        // on player bullets. The shared speed, damage and mask are set on both kinds.
        AbstractBullet b = hole == null ? bullet.AddComponent<EnemyBullet>() : (AbstractBullet)bullet.AddComponent<PlayerBullet>()
            .Set("_bulletHole", hole).Set("_groundImpactPrefab", impacts[0]).Set("_metalImpactPrefab", impacts[1]).Set("_concreteImpactPrefab", impacts[2]);
        b.Set("_startSpeed", speed).Set("_damage", damage).Set("_layerMask", (LayerMask)mask);
        return bullet;
    }

    /// <summary>A particle effect: a prefab, or an inactive child that its owner turns on.</summary>
    static GameObject Effect(string name, Transform parent = null)
    {
        GameObject effect = parent == null ? EngineHost.Prefab(name) : Obj(name, parent);
        effect.AddComponent<ParticleSystem>();
        // Effects built as prefabs stay active, and children start inactive.
        effect.SetActive(parent == null);
        return effect;
    }

    /// <summary>What the walking animations give: root motion along the local axes, none from death until Continue.</summary>
    static void Walker(Animator animator, float forward, float strafe, string death)
    {
        animator.SetStillState(death, "Continue");
        animator.AddRootMotion("Forward", new Vector3(0, 0, forward));
        animator.AddRootMotion("Strafe", new Vector3(strafe, 0, 0));
    }

    static void Controller(GameObject g)
    {
        // With height 2 and centre one unit up, the capsule runs from the feet at 0 to a height of
        // 2.
        CharacterController controller = g.AddComponent<CharacterController>();
        controller.height = 2;
        controller.radius = 0.3f;
        controller.center = Vector3.up;
    }

    static void Footsteps(GameObject g, TextureType[] steps)
    {
        g.AddComponent<FootstepSounds>().Set("_audioSource", Sound(g, "footsteps")).Set("_textureTypes", steps);
    }

    static void Ground(string tag, GameObject terrain, Vector3 centre, Vector3 size, Texture texture)
    {
        // The same string serves as the object's name, its tag and its material's name.
        GameObject ground = Obj(tag, terrain.transform, tag);
        ground.transform.position = centre;
        Box(ground, Vector3.zero, size);
        ground.AddComponent<Renderer>().material = new Material(tag) { mainTexture = texture };
    }

    static void Box(GameObject g, Vector3 center, Vector3 size)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
    }

    static AudioSource Loop(GameObject g, string clip)
    {
        AudioSource source = Sound(g, clip);
        source.loop = true;
        return source;
    }

    /// <summary>
    /// Returns the object it was given, so placement can be nested inside other calls.
    /// </summary>
    static GameObject Place(GameObject g, Vector3 position)
    {
        g.transform.position = position;
        return g;
    }

    /// <summary>
    /// Turns the point about the vertical axis only, by yaw degrees.
    /// </summary>
    static GameObject Point(string name, Vector3 position, float yaw)
    {
        GameObject point = Place(Obj(name), position);
        point.transform.rotation = Quaternion.Euler(0, yaw, 0);
        return point;
    }

    /// <summary>
    /// Makes one child named Point for each position, in the order given.
    /// </summary>
    static GameObject Points(string name, params Vector3[] positions)
    {
        GameObject parent = Obj(name);
        foreach (Vector3 p in positions)
        {
            Obj("Point", parent.transform, p);
        }
        return parent;
    }
}
