using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level scenes (scGameLevel{,2,3,4}_Master[_THD]): the objects the level's scripts look up,
/// wired as the scene files would wire them. One small battlefield for every level: the dropship
/// in the middle with the player's weapons on its camera rig, spawn points out in front (ground,
/// roof, drone bay, teleporter drop), the unit pools (aliens, zombies, civilians, drones, walkers,
/// snipers, teleporters), the path grids with the scenery and cover, pickups, an exploding barrel,
/// windows and sheds to shoot out, the HUD, the radar and the pause screen; and the main menu's
/// score screen (ScoreManager). Art is left out (blank objects, plain materials, textures and clips
/// made here).
/// </summary>
public static partial class Scenes
{
	// The project's user layers, as the scripts name them.
	// (the chemical weapon pods hold the numbers of ground, weapon and their own layer as constants)
	public const int LayerWeapon = ChemicalWeaponManager.m_WeaponLayer, LayerEnemyUnits = 9, LayerFootprints = 10, LayerDropship = 11,
		LayerGround = ChemicalWeaponManager.m_GroundLayer, LayerChemicalWeapon = ChemicalWeaponManager.m_ChemicalWeaponLayer;

	// The units' (placeholder) skin.
	static readonly Material s_UnitSkin = new Material(Shader.Find("Diffuse"));
	// What marks a unit that flashes when hit (with the level's hit texture).
	static readonly Material s_HitFlash = new Material(Shader.Find("Unlit/Texture"));

	// Where pooled units wait before they are first handed out, far from the dropship.
	static readonly Vector3 s_PoolPark = new Vector3(0f, 0f, -500f);

	// The waves of each level: the first enemies and the humans to rescue.
	static Util.EnemyWave[] LevelEnemyWaves(string name)
	{
		Util.EnemyWave first = new Util.EnemyWave();
		first.m_Difficulty = 0f;
		first.m_SpawnTimeTotal = 6f;
		first.m_NumAliens = 2;
		first.m_NumZombie1 = 1;

		Util.EnemyWave second = new Util.EnemyWave();
		second.m_Difficulty = 1f;
		second.m_SpawnTimeTotal = 10f;
		second.m_NumAliens = 3;
		second.m_NumZombie1 = 2;
		second.m_AlienHealthMultiplier = 1.5f;

		// then a drone that calls in a walker, a sniper on the roof and a teleporter
		Util.EnemyWave third = new Util.EnemyWave();
		third.m_Difficulty = 2f;
		third.m_SpawnTimeTotal = 8f;
		third.m_NumAliens = 2;
		third.m_NumZombie1 = 2;
		third.m_NumDrones = 1;
		third.m_NumSnipers = 1;
		third.m_NumTeleporters = 1;
		return new Util.EnemyWave[] { first, second, third };
	}

	static Util.HumanWave[] LevelHumanWaves(string name)
	{
		Util.HumanWave humans = new Util.HumanWave();
		humans.m_NumHumans = 2;
		return new Util.HumanWave[] { humans };
	}

	static partial void BuildLevel(string name, GameObject root)
	{
		LayerMask.SetLayerName(LayerGround, "ground");
		LayerMask.SetLayerName(LayerWeapon, "weapon");
		LayerMask.SetLayerName(LayerEnemyUnits, "enemyUnits");
		LayerMask.SetLayerName(LayerFootprints, "footprints");
		LayerMask.SetLayerName(LayerDropship, "dropship");
		LayerMask.SetLayerName(LayerChemicalWeapon, "chemicalWeapon");

		Material plain = new Material(Shader.Find("Diffuse"));

		// the clock first: most scripts look it up in their Awake or Start
		scrTimeKeeper timeKeeper = Add<scrTimeKeeper>("TimeKeeper", root);
		timeKeeper.btnQuit = new SpriteBase[0];
		timeKeeper.btnRestart = new SpriteBase[0];
		timeKeeper.btnQuitTxt = new SpriteText[0];
		timeKeeper.btnRestartTxt = new SpriteText[0];
		timeKeeper.labelGameTime = Add<SpriteText>("lblGameTime", root);

		// the texture a unit flashes with when hit (a blank placeholder)
		HitTextureHelper hitTexture = Add<HitTextureHelper>("HitTextureHelper", root);
		hitTexture.m_HitTexture = new Texture2D(1, 1);
		hitTexture.m_HitTexture.name = "HitTexture";

		scrAudioMute sfx = Add<scrAudioMute>("LevelSFX", root);
		sfx.special = sfx.gameObject.AddComponent<AudioSource>();
		sfx.sources = new AudioSource[] { sfx.gameObject.AddComponent<AudioSource>() };
		sfx.clips = new AudioClip[] { AudioClip.Create("shot", 4410, 1, 44100, false, false) };
		sfx.volumes = new float[] { 1f };

		GameObject hud = new GameObject("HUD");
		hud.transform.parent = root.transform;

		// Warnings: blinking texts, the fade quad and the outro
		Warnings warnings = Add<Warnings>("Warnings", hud);
		warnings.m_WarningSpite = Hidden<SpriteText>("WarningText", warnings.gameObject);
		warnings.m_EvacuateSpite = Hidden<SpriteText>("EvacuateText", warnings.gameObject);
		warnings.m_ReloadSpite = Hidden<SpriteText>("ReloadText", warnings.gameObject);
		warnings.m_FadeInOutRenderer = Hidden<MeshRenderer>("FadeQuad", warnings.gameObject);
		warnings.m_FadeInOutRenderer.sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		warnings.m_FadeInOutRenderer2 = Hidden<MeshRenderer>("FadeQuad2", warnings.gameObject);
		warnings.m_FadeInOutRenderer2.sharedMaterial = warnings.m_FadeInOutRenderer.sharedMaterial;
		warnings.damageLeft = Hidden<PackedSprite>("DamageLeft", warnings.gameObject);
		warnings.damageRight = Hidden<PackedSprite>("DamageRight", warnings.gameObject);
		GameObject outro = new GameObject("Outro");
		outro.transform.parent = warnings.transform;
		warnings.outroObjects = new GameObject[] { outro };
		warnings.outroAnimationCamera = Clips(Add<Animation>("OutroCamera", outro), "outro-camera");
		warnings.outroAnimationDropship = Clips(Add<Animation>("OutroDropship", outro), "dropship-launch");
		warnings.outroHideCameras = new Camera[0];
		outro.SetActive(false);

		// counters on the HUD
		KillsText killsText = Add<SpriteText>("KillsText", hud).gameObject.AddComponent<KillsText>();
		LivesLeftText livesLeftText = Add<SpriteText>("RescuedText", hud).gameObject.AddComponent<LivesLeftText>();
		livesLeftText.livesLeft = 0;

		// the ground and the path grids
		GameObject ground = new GameObject("Ground");
		ground.transform.parent = root.transform;
		ground.layer = LayerGround;
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);

		PathManagerComponent groundPaths = Add<PathManagerComponent>("GroundPathManager", root);
		groundPaths.m_NumColumns = 160;
		groundPaths.m_NumRows = 160;
		PathManagerComponent roofPaths = Add<PathManagerComponent>("RoofPathManager", root);
		roofPaths.m_NumColumns = 12;
		roofPaths.m_NumRows = 12;
		roofPaths.transform.position = new Vector3(-35f, 8f, 40f);

		// the player's dropship, with the camera rig that carries the weapons
		GameObject dropshipGO = new GameObject("Dropship");
		dropshipGO.transform.parent = root.transform;
		dropshipGO.layer = LayerDropship;
		dropshipGO.AddComponent<BoxCollider>().size = new Vector3(8f, 4f, 12f);
		Dropship dropship = dropshipGO.AddComponent<Dropship>();
		dropship.m_UnitType = Util.UnitType.Player;
		dropship.m_ShowOnRadar = false;
		dropship.m_MaxHealth = 250f;
		dropship.m_CurrentHealth = 250f;
		dropship.m_RechargeRate = 10;
		dropship.m_WarningSystem = warnings;
		dropship.m_HealthBarLeft = Add<UIProgressBar>("HealthBarLeft", hud);
		dropship.m_HealthBarRight = Add<UIProgressBar>("HealthBarRight", hud);

		GameObject yaw = new GameObject("CameraYaw");
		yaw.transform.parent = dropshipGO.transform;
		yaw.transform.localPosition = new Vector3(0f, 12f, 0f);
		GameObject pitch = new GameObject("CameraPitch");
		pitch.transform.parent = yaw.transform;
		pitch.transform.localPosition = Vector3.zero;
		// the game camera steers the rig; the Redeemer takes it along while the player flies it
		GameObject cameraGO = new GameObject("GameCamera");
		cameraGO.transform.parent = pitch.transform;
		cameraGO.transform.localPosition = Vector3.zero;
		Camera gameCamera = cameraGO.AddComponent<Camera>();
		// the view that Projectile puts back after a Redeemer flight: 40 degrees, above the bottom
		// 15% of the screen
		gameCamera.fieldOfView = 40f;
		gameCamera.rect = new Rect(0f, 0.15f, 1f, 0.85f);
		MouseNTouchControl steering = cameraGO.AddComponent<MouseNTouchControl>();
		steering.m_yawXForm = yaw.transform;
		steering.m_pitchXForm = pitch.transform;
		timeKeeper.cameraToShake = gameCamera;
		// the grain of the Redeemer's onboard view, on while the player flies it
		cameraGO.AddComponent<NoiseEffect>().enabled = false;
		Camera guiCamera = Add<Camera>("GUICamera", hud);

		// the radar and the HUD contacts of the units
		RadarPulse radar = BuildRadar(hud, guiCamera, gameCamera, dropshipGO, warnings);

		// the player's weapons; the supervisor starts first and gives them their upgrades and ammo
		InGameSupervisor supervisor = Add<InGameSupervisor>("InGameSupervisor", root);
		scrWeaponManager weaponManager = BuildWeapons(root, hud, pitch, dropshipGO, warnings, sfx, steering, gameCamera);
		supervisor.weaponManagerScript = weaponManager;
		supervisor.dropshipScript = dropship;
		supervisor.radarScript = radar;

		// the scenery the path grids go around, and the grids that rasterize it
		GameObject scenery = new GameObject("Scenery");
		scenery.transform.parent = root.transform;
		Obstacle(scenery, "Wall", new Vector3(0f, 1.5f, 25f), new Vector3(16f, 3f, 2f), plain);
		Obstacle(scenery, "Container", new Vector3(25f, 1.5f, 15f), new Vector3(4f, 3f, 8f), plain);
		Obstacle(scenery, "Building", new Vector3(-35f, 4f, 40f), new Vector3(12f, 8f, 12f), plain);
		ObstacleGridManager grids = Add<ObstacleGridManager>("ObstacleGridManager", root);
		grids.searchGridRoot = scenery;
		ObstacleGridComponent groundGrid = Add<ObstacleGridComponent>("GroundGrid", grids.gameObject);
		groundGrid.m_PathManager = groundPaths;
		groundGrid.m_SelectedTags = new bool[] { true, false, false, true };
		ObstacleGridComponent roofGrid = Add<ObstacleGridComponent>("RoofGrid", grids.gameObject);
		roofGrid.m_PathManager = roofPaths;
		roofGrid.m_SelectedTags = new bool[] { false, true, true, false };

		// cover for the aliens (in front of the wall and beside the container), snipers' roofs
		GameObject covers = new GameObject("Cover");
		covers.transform.parent = root.transform;
		foreach (Vector3 spot in new Vector3[] { new Vector3(-6f, 0f, 23f), new Vector3(6f, 0f, 23f), new Vector3(22f, 0f, 12f), new Vector3(28f, 0f, 20f) })
		{
			Add<cvr_Cover>("CoverSpot", covers).transform.position = spot;
		}
		// the sniper's roof: two spots behind the parapet
		List<cvr_Cover> roofCovers = new List<cvr_Cover>();
		foreach (Vector3 spot in new Vector3[] { new Vector3(-32f, 8f, 36f), new Vector3(-38f, 8f, 36f) })
		{
			cvr_Cover roofCover = Add<cvr_Cover>("RoofCoverSpot", covers);
			roofCover.transform.position = spot;
			roofCover.m_Dynamic = false;
			roofCover.m_RoofIndex = 0;
			roofCovers.Add(roofCover);
		}
		cvr_CoverManager coverManager = Add<cvr_CoverManager>("CoverManager", root);
		coverManager.searchCoverRoot = covers;
		coverManager.m_Dropship = dropshipGO;
		coverManager.m_DropshipRaycastPos = yaw.transform;
		coverManager.m_BuildingCoverHeight = 6f;
		coverManager.m_EnemyPathGrid = groundGrid;
		coverManager.m_EnemyPathGridBuildings = roofGrid;
		SniperManager sniperManager = Add<SniperManager>("SniperManager", root);
		RoofManager roof = Add<RoofManager>("Roof0", sniperManager.gameObject);
		roof.m_RoofIndex = 0;
		roof.m_Covers = roofCovers.ToArray();
		sniperManager.m_RoofManagers = new RoofManager[] { roof };

		// the level's director and its waves
		LevelBehaviour behaviour = Add<LevelBehaviour>("LevelBehaviour", root);
		behaviour.m_EnemyWaves = LevelEnemyWaves(name);
		behaviour.m_HumanWaves = LevelHumanWaves(name);

		LevelManager levelManager = Add<LevelManager>("LevelManager", root);
		levelManager.m_LevelBehaviour = behaviour;
		levelManager.m_TimeKeeper = timeKeeper;
		levelManager.m_Warnings = warnings;
		levelManager.m_LivesLeftText = livesLeftText;

		// spawn points out in front of the dropship
		SpawnPoint(root, "SpawnPointNorth", new Vector3(-10f, 0f, 50f), Util.UnitType.Alien, Util.UnitType.Zombie1, Util.UnitType.Human);
		SpawnPoint(root, "SpawnPointEast", new Vector3(45f, 0f, 30f), Util.UnitType.Alien, Util.UnitType.Zombie1, Util.UnitType.Human);
		SpawnPoint(root, "SpawnPointTeleporter", new Vector3(20f, 0f, 45f), Util.UnitType.ChemicalWeapon).m_SpawnRadius = 0f;
		SpawnPoint(root, "SpawnPointRoof", new Vector3(-35f, 8f, 43f), Util.UnitType.Sniper).m_RoofIndex = 0;
		// the drones come in high from the north-east; their walkers land north-west and walk in
		SpawnPoint walkerLanding = SpawnPoint(root, "SpawnPointWalker", new Vector3(-15f, 0f, 70f));
		SpawnPoint droneBay = SpawnPoint(root, "SpawnPointDrone", new Vector3(30f, 15f, 90f), Util.UnitType.Drone);
		SpawnPoint.DroneSpawnData route = new SpawnPoint.DroneSpawnData();
		route.m_DroneScoutAreas = new GameObject[] { Marker(root, "DroneScoutArea", new Vector3(20f, 15f, 60f)) };
		route.m_DroneFinalTargets = new GameObject[] { Marker(root, "DroneTarget", new Vector3(-15f, 15f, 70f)) };
		route.m_WalkerRallyPoints = new GameObject[] { Marker(root, "WalkerRallyPoint", new Vector3(-15f, 0f, 45f)) };
		route.m_WalkerSpawnPoints = new SpawnPoint[] { walkerLanding };
		droneBay.m_DroneSpawnData = new SpawnPoint.DroneSpawnData[] { route };

		// high or low detail unit models (key M, or the THD buttons), with the matching quality level
		TegraModelManager models = Add<TegraModelManager>("TegraModelManager", root);
		models.m_HighResModels = new List<ModelSwitcher>();
		models.m_LowResModels = new List<ModelSwitcher>();
		models.m_QualitySelector = QualitySelector("QualitySelector", root);
		models.m_EnableTHDButton = Button("btnEnableTHD", models, "ShowHighRes", hud);
		models.m_DisableTHDButton = Button("btnDisableTHD", models, "ShowLowRes", hud);

		// the unit pools, found by name by LevelAssetHookup
		GameObject persistent = new GameObject("PersistentUnitPrefabs");
		GameObject unitPools = new GameObject("UnitSpawnPoolManager");
		unitPools.transform.parent = persistent.transform;
		GameObject objectPools = new GameObject("WeaponObjectsEnemy");
		objectPools.transform.parent = persistent.transform;
		UnitPool(unitPools, Util.UnitType.Alien, 4, AlienPrefab(dropshipGO));
		UnitPool(unitPools, Util.UnitType.Zombie1, 4, ZombiePrefab(dropshipGO));
		// the human container is placed in the level, so it loads the model chosen in the hangar before
		// its pool copies it
		UnitPool(unitPools, Util.UnitType.Human, 3, HumanContainer(root, dropshipGO, name)).m_IsPrefabInScene = true;
		UnitPool(unitPools, Util.UnitType.Drone, 2, DronePrefab(dropshipGO));
		UnitPool(unitPools, Util.UnitType.ChemicalWeapon, 1, TeleporterPrefab());
		UnitPool(unitPools, Util.UnitType.Walker, 1, WalkerPrefab(dropshipGO));
		UnitPool(unitPools, Util.UnitType.Sniper, 2, SniperPrefab(dropshipGO, sniperManager));

		LevelAssetHookup hookup = Add<LevelAssetHookup>("LevelAssetHookup", root);
		hookup.m_Dropship = dropshipGO;
		hookup.m_GroundPathManager = groundPaths;
		hookup.m_RoofPathManager = roofPaths;
		hookup.m_KillsText = killsText;
		hookup.m_sniperManager = sniperManager;
		hookup.m_GameObjectPoolPrefabs = new GameObjectPoolPrefabHookup[0];

		// ammo and cash pickups that the player shoots to collect
		PickupManager pickups = Add<PickupManager>("PickupManager", root);
		pickups.m_InGameSupervisor = supervisor;
		pickups.m_WeaponManager = weaponManager;
		pickups.m_PickupPrefab = PickupPrefab(sfx).GetComponent<UpgradesPickup>();
		pickups.m_MaxNumPickups = 2;
		pickups.m_SpawningDelay = 4f;
		// what a cash pickup gives, the smaller amounts more often
		pickups.m_CashValues = new int[] { 100, 250, 500, 1000, 2500 };
		pickups.m_CashChances = new int[] { 40, 25, 20, 10, 5 };
		foreach (Vector3 spot in new Vector3[] { new Vector3(12f, 0.5f, 30f), new Vector3(-20f, 0.5f, 28f) })
		{
			PickupSpawnPoint point = Add<PickupSpawnPoint>("PickupSpawnPoint", root);
			point.transform.position = spot;
			pickups.m_SpawnPoints.Add(point);
		}

		// an exploding barrel on the way in from the east spawn point
		// (it stays standing when it blows)
		DestructibleStage blast = Destructible(scenery, "Barrel", DestructibleObject.Type.Barrel, 20, new Vector3(35f, 0.75f, 22f), new Vector3(1f, 1.5f, 1f), plain).stages[0];
		blast.explodable = true;
		blast.blastRadius = 8f;
		blast.damageInflicted = 200;
		blast.explosionDelay = 0f;
		blast.lodHide = new GameObject[0];

		// windows in the building's front and two sheds out west, which the player can shoot out
		// (the windows and buildings challenges count them)
		foreach (float x in new float[] { -39f, -35f, -31f })
		{
			Destructible(scenery, "Window", DestructibleObject.Type.Window, 10, new Vector3(x, 3f, 33.8f), new Vector3(2f, 1.5f, 0.2f), plain);
		}
		Destructible(scenery, "Shed", DestructibleObject.Type.Building, 250, new Vector3(-40f, 1.5f, 5f), new Vector3(4f, 3f, 4f), plain);
		Destructible(scenery, "Shed", DestructibleObject.Type.Building, 250, new Vector3(-30f, 1.5f, -25f), new Vector3(4f, 3f, 4f), plain);

		BuildPauseScreen(hud, timeKeeper);
	}

	// The main menu's score screen: the scores of the level just played (ScoreManager).
	static partial void BuildScoreScreen(GameObject menu)
	{
		GameObject screen = GameObject.Find("ScoreScreenCamera");
		ScoreManager scores = Add<ScoreManager>("ScoreManager", menu);
		GameObject parent = screen != null ? screen : scores.gameObject;
		scores.m_LevelNameText = Add<SpriteText>("lblScoreLevel", parent);
		scores.m_KillsText = Add<SpriteText>("lblScoreKills", parent);
		scores.m_SavesText = Add<SpriteText>("lblScoreSaves", parent);
		scores.m_TimeText = Add<SpriteText>("lblScoreTime", parent);
		scores.m_ScoreText = Add<SpriteText>("lblScore", parent);
		scores.m_RewardText = Add<SpriteText>("lblScoreReward", parent);
	}

	// A static obstacle on the ground grid: a box with a renderer and a footprint.
	static void Obstacle(GameObject scenery, string name, Vector3 position, Vector3 size, Material material)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = scenery.transform;
		go.transform.position = position;
		go.tag = ObstacleGridComponent.m_FootprintTags[(int)ObstacleGridComponent.FootprintTypes.Ground];
		go.AddComponent<BoxCollider>().size = size;
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		go.AddComponent<FootprintComponent>().m_Size = size;
	}

	// A barrel, window or building that the player's shots break: once its health is gone it goes.
	static DestructibleObject Destructible(GameObject scenery, string name, DestructibleObject.Type type, int health, Vector3 position, Vector3 size, Material material)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = scenery.transform;
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		return Destructible(go, type, health);
	}

	// What makes an object breakable: once its health is gone, its one stage hides it.
	static DestructibleObject Destructible(GameObject go, DestructibleObject.Type type, int health)
	{
		DestructibleObject body = go.AddComponent<DestructibleObject>();
		body.m_Type = type;
		body.health = health;
		body.isImmovable = true;
		DestructibleStage wreck = new DestructibleStage();
		wreck.damageThreshold = 0f;
		wreck.materialSwaps = new MaterialSwap[0];
		wreck.lodHide = new GameObject[] { go };
		wreck.lodShow = new GameObject[0];
		body.stages = new DestructibleStage[] { wreck };
		return body;
	}

	static T Hidden<T>(string name, GameObject parent) where T : Component
	{
		T c = Add<T>(name, parent);
		c.gameObject.SetActive(false);
		return c;
	}

	static Animation Clips(Animation animation, params string[] names)
	{
		foreach (string clipName in names)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = clipName;
			clip.length = 1f;
			animation.AddClip(clip, clipName);
			if (animation.clip == null) animation.clip = clip;
		}
		animation.playAutomatically = false;
		return animation;
	}

	static GameObject Marker(GameObject root, string name, Vector3 position)
	{
		GameObject marker = Group(name, root);
		marker.transform.position = position;
		return marker;
	}

	static SpawnPoint SpawnPoint(GameObject root, string name, Vector3 position, params Util.UnitType[] units)
	{
		SpawnPoint point = Add<SpawnPoint>(name, root);
		point.transform.position = position;
		point.m_SpawnableUnits = units;
		point.m_SpawnRadius = 3f;
		point.m_DroneSpawnData = new SpawnPoint.DroneSpawnData[0];
		return point;
	}

	static UnitSpawnPoolManager UnitPool(GameObject pools, Util.UnitType type, int size, GameObject prefab)
	{
		UnitSpawnPoolManager pool = pools.AddComponent<UnitSpawnPoolManager>();
		pool.m_UnitType = type;
		pool.m_PoolSize = size;
		pool.m_Prefab = prefab;
		return pool;
	}

	// An enemy unit's prefab, with its high and low detail models.
	static GameObject UnitPrefab(string name, Action<GameObject> build)
	{
		return Engine.CreatePrefab(name, go =>
		{
			build(go);
			Models(go);
		});
	}

	// The unit's high and low detail models, each playing the unit's clips; the level's
	// TegraModelManager shows one of the two.
	static void Models(GameObject unit)
	{
		Animation clips = unit.GetComponent<Animation>();
		foreach (bool highRes in new bool[] { true, false })
		{
			ModelSwitcher model = Add<ModelSwitcher>(highRes ? "HighResModel" : "LowResModel", unit);
			model.m_IsHighRes = highRes;
			model.m_RunAnimationString = "run";
			Animation animation = model.gameObject.AddComponent<Animation>();
			foreach (AnimationState state in clips) animation.AddClip(state.clip, state.name);
			animation.playAutomatically = false;
		}
	}

	// A pool of (blank) particle effects, such as a unit's death effect.
	static scrParticleEffectManager Effects(string name, GameObject parent)
	{
		scrParticleEffectManager manager = Add<scrParticleEffectManager>(name, parent);
		manager.poolSize = 2;
		manager.particle = Engine.CreatePrefab(name + "Effect", go =>
		{
			scrParticleEffect effect = go.AddComponent<scrParticleEffect>();
			effect.emittersOneShot = effect.emittersTimed = new ParticleEmitter[0];
			effect.emittersOneShotDelay = effect.emittersTimedDelay = effect.emittersTimedLength = new float[0];
			effect.groundSplatters = new scrGroundSplatter[0];
			effect.groundSplattersDelay = effect.propObjectsDelay = effect.propObjectsLength = effect.sfxDelay = new float[0];
			effect.groundSplattersPersist = new bool[0];
			effect.propObjects = new GameObject[0];
			effect.sfxIndex = new int[0];
		}).GetComponent<scrParticleEffect>();
		return manager;
	}

	// A unit: health, its brain and legs, a body the weapons' rays and projectiles hit.
	static T Unit<T>(GameObject go, Util.UnitType type, float health, GameObject dropship) where T : ai_BehaviourCollection
	{
		go.transform.position = s_PoolPark;
		go.layer = LayerEnemyUnits;
		enemy unit = go.AddComponent<enemy>();
		unit.m_UnitType = type;
		unit.m_MaxHealth = health;
		unit.m_CurrentHealth = health;
		go.AddComponent<ai_UnitLogic>();
		SteeringAgentComponent legs = go.AddComponent<SteeringAgentComponent>();
		legs.m_maxSpeed = 4f;
		legs.Anim = Clips(go.AddComponent<Animation>(), "walk", "idle", "run", "shoot", "duck", "die");
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0f, 1f, 0f);
		capsule.radius = 0.6f;
		scrHitFX hitFX = go.AddComponent<scrHitFX>();
		hitFX.hitMaterial = s_HitFlash;
		// set on fire by the Hellfire it burns on a while: its flames' emitter, out until then
		hitFX.onFireFX = Group("OnFireFX", go);
		hitFX.onFireFX.AddComponent<ParticleEmitter>().emit = false;
		hitFX.fireDamagePerSecond = 20f;
		go.AddComponent<MeshRenderer>().sharedMaterial = s_UnitSkin;
		T brain = go.AddComponent<T>();
		brain.m_Dropship = dropship;
		return brain;
	}

	static GameObject ZombiePrefab(GameObject dropship)
	{
		return UnitPrefab("Zombie1", go =>
		{
			ai_Zombie_1 zombie = Unit<ai_Zombie_1>(go, Util.UnitType.Zombie1, 60f, dropship);
			zombie.m_WalkAnimStrings = new string[] { "walk" };
			zombie.m_WalkAnimPrios = new float[] { 1f };
			zombie.m_AttackRange = 3f;
			zombie.m_ForceReApproach = 3f;
		});
	}

	// The pooled container, and the human itself on its child "Human" (aliens look it up there), which
	// carries the model: the cheerleader or bikini one chosen in the hangar, else the hazmat suit (the
	// high detail one in the THD levels), and its death effect.
	static GameObject HumanContainer(GameObject root, GameObject dropship, string level)
	{
		GameObject go = Group("HumanContainer", root);
		go.transform.position = s_PoolPark;
		GameObject body = new GameObject("Human");
		body.transform.parent = go.transform;
		ai_Civilian human = Unit<ai_Civilian>(body, Util.UnitType.Human, 20f, dropship);
		human.m_RunDirectlyRange = 30f;
		human.m_SeekNodeDistance = 5f;
		human.m_ForceReApproach = 2f;
		body.GetComponent<SteeringAgentComponent>().m_maxSpeed = 5f;

		HumanContainerModelManager model = go.AddComponent<HumanContainerModelManager>();
		model.m_HumanScript = body.GetComponent<enemy>();
		model.m_ParentTransform = body.transform;
		model.m_ShouldUseHighRes = level.EndsWith("_THD");
		GameObject effects = Group("HumanDeathEffects", root);
		model.m_HazmatExplodeManager = Effects("HazmatDeathFX", effects);
		model.m_CheerleaderExplodeManager = Effects("CheerleaderDeathFX", effects);
		model.m_BikiniExplodeManager = Effects("BikiniDeathFX", effects);
		return go;
	}

	// A pickup crate: shot by the player it gives ammo (or cash), else it goes after a while.
	static GameObject PickupPrefab(scrAudioMute sfx)
	{
		return Engine.CreatePrefab("Pickup", go =>
		{
			go.AddComponent<BoxCollider>();
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<MeshRenderer>().sharedMaterial = s_UnitSkin;
			UpgradesPickup pickup = go.AddComponent<UpgradesPickup>();
			pickup.m_Type = DestructibleObject.Type.Pickup;
			pickup.health = 1;
			pickup.isImmovable = true;
			pickup.stages = new DestructibleStage[0];
			pickup.m_PickUpLingerTime = 30f;
			pickup.sfxManager = sfx;
			pickup.sfxPickupIndex = 0;
		});
	}

	// A teleporter (chemical weapon pod): comes in from the sky, sheds its fins, drops its shields
	// (which land as cover) and crashes into the ground, where it teleports in an alien every few
	// seconds until it is shot to pieces.
	static GameObject TeleporterPrefab()
	{
		return Engine.CreatePrefab("Teleporter", go =>
		{
			// on the radar as a teleporter; the pod below takes the hits
			enemy blip = go.AddComponent<enemy>();
			blip.m_UnitType = Util.UnitType.ChemicalWeapon;
			GameObject body = new GameObject("ChemicalWeapon");
			body.transform.parent = go.transform;
			ChemicalWeaponManager manager = body.AddComponent<ChemicalWeaponManager>();
			manager.m_DropFromHeight = 40f;
			manager.m_EnteringFromDistanceTime = 3f;
			manager.m_DroppingTime = 2f;
			manager.m_ShieldSpreadDistance = 200f;
			manager.m_BottomFinsExpiryTime = 2f;
			manager.m_TopFinsExpiryTime = 2f;
			manager.m_BottomFinsSinkTime = 0.5f;
			manager.m_TopFinsSinkTime = 0.5f;
			manager.m_BottomFinsParent = Group("BottomFins", body);
			manager.m_TopFinsParent = Group("TopFins", body);
			for (int i = 0; i < 2; i++)
			{
				Fin(manager.m_BottomFinsParent, "BottomFin" + i, new Vector3(i == 0 ? -1.5f : 1.5f, 0.5f, 0f));
				Fin(manager.m_TopFinsParent, "TopFin" + i, new Vector3(0f, 3f, i == 0 ? -1.5f : 1.5f));
			}

			GameObject pod = new GameObject("ChemicalPod");
			pod.transform.parent = body.transform;
			pod.layer = LayerChemicalWeapon;
			Rigidbody podBody = pod.AddComponent<Rigidbody>();
			podBody.useGravity = false;
			BoxCollider podShape = pod.AddComponent<BoxCollider>();
			podShape.size = new Vector3(2f, 3f, 2f);
			podShape.center = new Vector3(0f, 1.5f, 0f);
			pod.AddComponent<MeshRenderer>().sharedMaterial = s_UnitSkin;
			ChemicalWeaponPod spawner = pod.AddComponent<ChemicalWeaponPod>();
			spawner.m_ChemicalWeaponManager = manager;
			spawner.m_RigidBody = podBody;
			spawner.m_SpawnFrequency = 3f;
			spawner.m_SpawnRadius = 4f;
			ChemicalWeaponProjectile crush = pod.AddComponent<ChemicalWeaponProjectile>();
			crush.m_FiringWeapon = WeaponTypes.AlienWaveWeapon;
			crush.damageInflicted = 1000;
			crush.maxLifetime = -1f;
			crush.trailFX = new LineRenderer[0];
			crush.trailFadeTime = new float[0];
			// shot down, the pod goes (its fallen shields and fins stay)
			Destructible(pod, DestructibleObject.Type.Teleporter, 200);
			FootprintComponent footprint = pod.AddComponent<FootprintComponent>();
			footprint.m_Size = new Vector3(2f, 0f, 2f);
			manager.m_ChemicalPod = pod;

			manager.m_ShieldsParent = Group("Shields", body);
			for (int i = 0; i < 3; i++)
			{
				GameObject shield = new GameObject("Shield" + i);
				shield.transform.parent = manager.m_ShieldsParent.transform;
				shield.transform.localPosition = Quaternion.Euler(0f, 120f * i, 0f) * new Vector3(0f, 1f, 1.5f);
				shield.layer = LayerChemicalWeapon;
				Rigidbody shieldBody = shield.AddComponent<Rigidbody>();
				shieldBody.isKinematic = true;
				shield.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2f, 0.3f);
				ChemicalWeaponShield plate = shield.AddComponent<ChemicalWeaponShield>();
				plate.m_ChemicalWeaponManager = manager;
				plate.m_RigidBody = shieldBody;
				plate.m_Cover = shield.AddComponent<cvr_Cover>();
			}
			// parked high above the pool spot while its pool warms up
			go.transform.position = s_PoolPark;
		});
	}

	static void Fin(GameObject parent, string name, Vector3 offset)
	{
		GameObject fin = new GameObject(name);
		fin.transform.parent = parent.transform;
		fin.transform.localPosition = offset;
		fin.layer = LayerChemicalWeapon;
		fin.AddComponent<Rigidbody>().isKinematic = true;
		fin.AddComponent<BoxCollider>().size = new Vector3(0.3f, 1f, 1f);
	}

	// A scout drone: flies its route straight (no path grid), then summons a walker. Stored switched
	// off: it cannot start before the level gives it a route.
	static GameObject DronePrefab(GameObject dropship)
	{
		return UnitPrefab("Drone", go =>
		{
			Unit<ai_Drone>(go, Util.UnitType.Drone, 80f, dropship);
			SteeringAgentComponent wings = go.GetComponent<SteeringAgentComponent>();
			wings.m_UsePathGrid = false;
			wings.m_maxSpeed = 12f;
			wings.m_arrivalDistance = 1f;
			DroneManager drone = go.AddComponent<DroneManager>();
			drone.m_ScoutTime = 1f;
			drone.m_WaitBeforeSpawnTime = 0.5f;
			drone.m_SpawnTime = 1f;
			drone.m_WaitingForWalkerTime = 2f;
			drone.m_WalkerSummonParticleEffectParent = new GameObject("WalkerSummonEffect");
			drone.m_WalkerSummonParticleEffectParent.transform.parent = go.transform;
			go.SetActive(false);
		});
	}

	// A walker: walks to its rally point stamping on what is in its way, turns to the dropship and
	// fires its death ray. Its footprint moves with it on the path grid.
	static GameObject WalkerPrefab(GameObject dropship)
	{
		return UnitPrefab("Walker", go =>
		{
			ai_Walker walker = Unit<ai_Walker>(go, Util.UnitType.Walker, 500f, dropship);
			Clips(go.GetComponent<Animation>(), "turning", "idle1", "shootWriteable");
			walker.m_DeathAnimName = "die";
			walker.m_Damage = 40;
			walker.m_AttackCooldown = 3f;
			walker.m_DamageDelay = 1f;
			walker.m_TurnSpeedWhileInPosition = 30f;
			go.GetComponent<SteeringAgentComponent>().m_maxSpeed = 3f;
			go.GetComponent<CapsuleCollider>().radius = 2f;
			GameObject feet = new GameObject("Footprint");
			feet.transform.parent = go.transform;
			feet.tag = ObstacleGridComponent.m_FootprintTags[(int)ObstacleGridComponent.FootprintTypes.Dynamic];
			FootprintComponent footprint = feet.AddComponent<FootprintComponent>();
			footprint.m_Dynamic = true;
			footprint.m_Size = new Vector3(4f, 0f, 4f);
			walker.m_Footprint = footprint;
			walker.m_walkerWeapon = UnitGun(go, "DeathRay", WeaponTypes.WalkerDeathRay, new Vector3(0f, 6f, 1f));
		});
	}

	// A sniper: takes a free spot on a roof (its own path grid) and shoots at the dropship.
	static GameObject SniperPrefab(GameObject dropship, SniperManager sniperManager)
	{
		return UnitPrefab("Sniper", go =>
		{
			ai_Alien_Sniper sniper = Unit<ai_Alien_Sniper>(go, Util.UnitType.Sniper, 60f, dropship);
			sniper.m_SniperManager = sniperManager;
			sniper.m_AttackRange = 100f;
			sniper.m_Damage = 10;
			sniper.m_AttackCooldown = 3f;
			sniper.m_ShootDelay = 0.5f;
			sniper.m_ProjectileSpeed = 80f;
			sniper.m_ForceReApproach = 3f;
			sniper.m_ForceReTarget = 3f;
			sniper.m_Weapon = UnitGun(go, "SniperRifle", WeaponTypes.AlienWaveWeapon, new Vector3(0f, 1.5f, 0f));
			sniper.m_RayCastPoint = sniper.m_Weapon.transform;
		});
	}

	// An enemy unit's gun (never runs dry; its shots are dealt by the unit's own script).
	static Weapon UnitGun(GameObject unit, string name, WeaponTypes type, Vector3 offset)
	{
		GameObject muzzle = new GameObject(name);
		muzzle.transform.parent = unit.transform;
		muzzle.transform.localPosition = offset;
		Weapon gun = muzzle.AddComponent<Weapon>();
		gun.m_AlienWeapon = true;
		gun.type = type;
		gun.owner = unit;
		gun.fireRate = 1f;
		gun.magazineSize = 1000;
		gun.m_TotalAmmoCount = -1;
		gun.ammoTypes = new GameObject(name + "Ammo");
		gun.ammoTypes.transform.parent = muzzle.transform;
		return gun;
	}

	static GameObject AlienPrefab(GameObject dropship)
	{
		return UnitPrefab("Alien", go =>
		{
			ai_Alien_1 alien = Unit<ai_Alien_1>(go, Util.UnitType.Alien, 100f, dropship);
			alien.m_AttackRange = 25f;
			alien.m_Damage = 5;
			alien.m_AttackCooldown = 2f;
			alien.m_HumanSeekRange = 15f;
			GameObject eyes = new GameObject("RayCastPoint");
			eyes.transform.parent = go.transform;
			eyes.transform.localPosition = new Vector3(0f, 1.5f, 0f);
			alien.m_RayCastPoint = eyes.transform;
			alien.m_ShootDelay = 0.5f;
			alien.m_ProjectileSpeed = 60f;
			Weapon gun = Add<Weapon>("AlienGun", eyes);
			gun.transform.localPosition = Vector3.zero;
			gun.m_AlienWeapon = true;
			gun.type = WeaponTypes.AlienWaveWeapon;
			gun.owner = go;
			gun.fireRate = 1f;
			gun.magazineSize = 1000;
			gun.m_TotalAmmoCount = -1;
			gun.ammoTypes = new GameObject("AlienAmmo");
			gun.ammoTypes.transform.parent = gun.transform;
			alien.m_Weapon = gun;
		});
	}

	static RadarPulse BuildRadar(GameObject hud, Camera guiCamera, Camera gameCamera, GameObject dropship, Warnings warnings)
	{
		GameObject radarGO = new GameObject("Radar");
		radarGO.transform.parent = hud.transform;
		RadarPulse radar = radarGO.AddComponent<RadarPulse>();
		radar.guiCam = guiCamera;
		radar.mainCamera = gameCamera;
		radar.radarAnim = Add<PackedSprite>("RadarAnim", radarGO);
		radar.blipMaterial = new Material(Shader.Find("Particles/Additive"));
		radar.m_DropshipPos = dropship.transform;
		radar.m_RadarCenter = new GameObject("RadarCenter").transform;
		radar.m_RadarLeft = new GameObject("RadarLeft").transform;
		radar.m_RadarTop = new GameObject("RadarTop").transform;
		radar.m_RadarBottom = new GameObject("RadarBottom").transform;
		foreach (Transform t in new Transform[] { radar.m_RadarCenter, radar.m_RadarLeft, radar.m_RadarTop, radar.m_RadarBottom }) t.parent = radarGO.transform;
		radar.m_RadarLeft.localPosition = new Vector3(-1f, 0f, 0f);
		radar.m_RadarTop.localPosition = new Vector3(0f, 1f, 0f);
		radar.m_RadarBottom.localPosition = new Vector3(0f, -1f, 0f);
		radar.m_Warnings = warnings;
		radar.m_WarningDistance = 40f;
		radar.m_EvacuateDistance = 10f;

		GameObject blip = Engine.CreatePrefab("RadarContact", go =>
		{
			go.AddComponent<PackedSprite>();
			go.AddComponent<EZScreenPlacement>();
			go.AddComponent<RadarContact>();
		});
		GameObject hudBlip = Engine.CreatePrefab("HUDContact", go =>
		{
			go.AddComponent<PackedSprite>();
			HUDContact contact = go.AddComponent<HUDContact>();
			contact.subSprites = Placements(go, "Centre");
			contact.subSpritesLeft = Placements(go, "Left");
			contact.subSpritesRight = Placements(go, "Right");
		});
		radar.contactPool = Add<GameObjectPoolManager>("RadarContacts", radarGO);
		radar.contactPool.m_Prefab = blip;
		radar.contactPool.m_PoolSize = 16;
		radar.HUDcontactPool = Add<GameObjectPoolManager>("HUDContacts", radarGO);
		radar.HUDcontactPool.m_Prefab = hudBlip;
		radar.HUDcontactPool.m_PoolSize = 16;
		return radar;
	}

	static EZScreenPlacement[] Placements(GameObject parent, string side)
	{
		EZScreenPlacement[] placements = new EZScreenPlacement[7];
		for (int i = 0; i < placements.Length; i++)
		{
			placements[i] = Add<EZScreenPlacement>(side + i, parent);
			placements[i].gameObject.AddComponent<PackedSprite>();
		}
		return placements;
	}

	// The six main weapons in WeaponTypes order and the two special weapons, the fire button, the
	// weapon-select buttons with their ammo texts and the reload bars.
	static scrWeaponManager BuildWeapons(GameObject root, GameObject hud, GameObject rig, GameObject dropship, Warnings warnings, scrAudioMute sfx, MouseNTouchControl steering, Camera gameCamera)
	{
		scrWeaponManager manager = Add<scrWeaponManager>("WeaponManager", root);
		manager.m_cameraSteering = steering;
		manager.gameCamera = gameCamera;
		manager.crosshairSearchRoot = rig;
		// the right- and left-handed layouts, each with its own fire button and reload bars
		GameObject rightie = Group("RightHanded", hud), leftie = Group("LeftHanded", hud);
		manager.rightieButtons = new GameObject[] { rightie };
		manager.leftieButtons = new GameObject[] { leftie };
		manager.weaponStatusText = Add<SpriteText>("WeaponStatusText", hud);
		manager.m_AmmoCountText = manager.weaponStatusText;
		manager.m_ProgressBarGeneral = Add<UIProgressBar>("ReloadBarGeneral", hud);
		manager.fireWeaponButton = Button("btnFire", manager, "FireWeapon1", rightie);
		manager.fireWeaponButtonLeftie = Button("btnFireLeft", manager, "FireWeapon1", leftie);
		Button("btnChangeWeapon", manager, "ChangeWeapon", hud);
		Button("btnReload", manager, "ReloadCurrentWeapon", hud);

		GameObject projectiles = new GameObject("PlayerProjectiles");
		projectiles.transform.parent = root.transform;

		// name, reload, fire rate, magazine, damage per ray hit, automatic
		object[][] specs =
		{
			new object[] { "Minigun 25mm", WeaponTypes.AutoCannon, 6.0f, 0.15f, 50, 25, true },
			new object[] { "Bofors 40mm", WeaponTypes.Bofors, 13.0f, 2.2f, 5, 120, false },
			new object[] { "Howitzer 105mm", WeaponTypes.Mortar, 7.0f, 1.5f, 3, 200, false },
			new object[] { "Grenade Launcher", WeaponTypes.GrenadeLauncher, 5.0f, 0.5f, 5, 80, false },
			new object[] { "Rocket Launcher", WeaponTypes.RocketLauncher, 5.0f, 1.0f, 5, 120, false },
			new object[] { "Rail Gun", WeaponTypes.RailGun, 5.0f, 0.5f, 5, 150, false },
		};
		manager.m_WeaponCount = specs.Length;
		manager.weapons = new Weapon[specs.Length];
		manager.m_WeaponButtons = new UIButton[specs.Length];
		manager.m_WeaponProgressBars = new UIProgressBar[specs.Length];
		manager.m_MainWeaponProgressBars = new UIProgressBar[specs.Length];
		manager.m_MainWeaponProgressBarsLeftie = new UIProgressBar[specs.Length];
		for (int i = 0; i < specs.Length; i++)
		{
			Weapon weapon = PlayerWeapon(rig, (string)specs[i][0], (WeaponTypes)specs[i][1], dropship, warnings, sfx, projectiles);
			if (weapon.type == WeaponTypes.Bofors)
			{
				// the 40mm fires shells that fly and burst where they hit
				weapon.bRaycastFire = false;
				weapon.muzzleVelocity = 5000f;
				weapon.projectilePool.m_Prefab = ShellPrefab(weapon.weaponName, WeaponTypes.Bofors, (int)specs[i][5], 4f);
			}
			weapon.timeToReload = (float)specs[i][2];
			weapon.fireRate = (float)specs[i][3];
			weapon.maxFireRate = weapon.fireRate * 0.5f;
			weapon.magazineSize = (int)specs[i][4];
			weapon.RaycastDamagePerHit = (int)specs[i][5];
			weapon.bAutomaticFire = (bool)specs[i][6];
			weapon.timeSinceFireTillWindDown = 0.3f;
			weapon.loopPitchIncreaseTime = 4f;
			// the automatic gun's reticle spreads as it fires
			weapon.crosshair = Reticle(weapon, weapon.bAutomaticFire);
			weapon.m_DynamicCrosshair = weapon.bAutomaticFire;
			manager.weapons[i] = weapon;

			UIButton button = Button("btnWeapon" + i, null, "SelectWeapon", hud);
			WeaponButton weaponButton = button.gameObject.AddComponent<WeaponButton>();
			button.scriptWithMethodToInvoke = weaponButton;
			weaponButton.m_AmmoText = Add<SpriteText>("AmmoText", button.gameObject);
			weaponButton.m_InfinitySymbol = new GameObject("Infinity");
			weaponButton.m_InfinitySymbol.transform.parent = button.transform;
			manager.m_WeaponButtons[i] = button;
			manager.m_WeaponProgressBars[i] = Add<UIProgressBar>("WeaponSelectBar" + i, button.gameObject);
			manager.m_MainWeaponProgressBars[i] = Add<UIProgressBar>("ReloadBar" + i, rightie);
			manager.m_MainWeaponProgressBarsLeftie[i] = Add<UIProgressBar>("ReloadBarLeft" + i, leftie);
		}

		// Hellfire (the thruster burn) and the Redeemer
		ThrusterBurn burn = Add<ThrusterBurn>("ThrusterBurn", dropship);
		burn.owner = dropship;
		burn.m_ammoCount = 3;
		burn.maxBurnTime = 4f;
		burn.blastRadius = 30f;
		burn.damagePerSecond = 60f;
		GameObject thruster = new GameObject("Thruster");
		thruster.transform.parent = burn.transform;
		thruster.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);
		new GameObject("Flame").transform.parent = thruster.transform;
		new GameObject("shockwave").transform.parent = thruster.transform;
		burn.Thrusters = new GameObject[] { thruster };
		burn.CentralFX = new GameObject[0];
		burn.cameraFX = gameCamera.gameObject.AddComponent<ThrusterBurnDistortEffect>();
		burn.cameraFX.enabled = false;

		Weapon hellfire = PlayerWeapon(rig, "Hellfire", WeaponTypes.EngineBlast, dropship, warnings, sfx, null);
		hellfire.engineBlast = burn;
		hellfire.magazineSize = 1;
		hellfire.fireRate = 1f;
		Weapon redeemer = PlayerWeapon(rig, "Redeemer", WeaponTypes.Redeemer, dropship, warnings, sfx, projectiles);
		redeemer.magazineSize = 1;
		redeemer.fireRate = 1f;
		redeemer.bRaycastFire = false;
		redeemer.projectilePool.m_Prefab = RedeemerPrefab();
		redeemer.projectilePool.m_PoolSize = 1;
		manager.specialWeapons = new Weapon[] { hellfire, redeemer };

		manager.m_SpecialWeaponsButtons = new SpecialWeaponFireButton[2];
		string[] specialNames = { "btnHellfire", "btnRedeemer" };
		for (int i = 0; i < 2; i++)
		{
			UIButton button = Button(specialNames[i], null, "FireWeapon", hud);
			SpecialWeaponFireButton special = button.gameObject.AddComponent<SpecialWeaponFireButton>();
			button.scriptWithMethodToInvoke = special;
			special.m_WeaponManager = manager;
			special.m_SpecialWeaponType = (InGameSupervisor.SpecialWeaponTypes)i;
			special.bRedeemer = i == 1;
			special.Burnination = burn;
			special.m_AmmoText = Add<SpriteText>("AmmoText", button.gameObject);
			special.m_ReloadProgress = Add<UIProgressBar>("ReloadBar", button.gameObject);
			manager.m_SpecialWeaponsButtons[i] = special;
			// shown with the weapon select
			button.gameObject.SetActive(false);
		}
		return manager;
	}

	static Weapon PlayerWeapon(GameObject rig, string name, WeaponTypes type, GameObject dropship, Warnings warnings, scrAudioMute sfx, GameObject projectiles)
	{
		Weapon weapon = Add<Weapon>(name, rig);
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localRotation = Quaternion.identity;
		weapon.weaponName = name;
		weapon.type = type;
		weapon.owner = dropship;
		weapon.warningSystem = warnings;
		weapon.audioManagerScript = sfx;
		weapon.bRaycastFire = true;
		weapon.raycastLayerMaskNoCollide = 1 << LayerDropship;
		weapon.weaponParticleSystem = weapon.gameObject.AddComponent<ParticleSystem>();
		weapon.ammoTypes = new GameObject(name + " Ammo");
		weapon.ammoTypes.transform.parent = weapon.transform;
		weapon.ammoTypes.AddComponent<ammoScript>().m_AmmoText = weapon.ammoTypes.AddComponent<SpriteText>();
		weapon.projectileOrigin = weapon.gameObject;
		if (projectiles != null)
		{
			GameObject tracer = Engine.CreatePrefab(name + " Tracer", go => { });
			weapon.projectilePool = Add<GameObjectPoolManager>(name + " Tracers", projectiles);
			weapon.projectilePool.m_Prefab = tracer;
			weapon.projectilePool.m_PoolSize = 8;
		}
		return weapon;
	}

	// A weapon's reticle in front of the rig, stored switched off (selecting the weapon shows it): a
	// single sprite, or four parts that each shot pushes out and that drift back.
	static Crosshair Reticle(Weapon weapon, bool dynamic)
	{
		Crosshair crosshair = Add<Crosshair>(weapon.weaponName + " Crosshair", weapon.gameObject);
		crosshair.transform.localPosition = new Vector3(0f, 0f, 10f);
		if (dynamic)
		{
			crosshair.m_DynamicCrosshair = true;
			crosshair.m_ResetSpeed = 0.25f;
			crosshair.crosshairUp = ReticlePart(crosshair, "Up", Vector3.up);
			crosshair.crosshairDown = ReticlePart(crosshair, "Down", Vector3.down);
			crosshair.crosshairLeft = ReticlePart(crosshair, "Left", Vector3.left);
			crosshair.crosshairRight = ReticlePart(crosshair, "Right", Vector3.right);
		}
		else
		{
			crosshair.gameObject.AddComponent<PackedSprite>();
		}
		crosshair.gameObject.SetActive(false);
		return crosshair;
	}

	static Transform ReticlePart(Crosshair crosshair, string name, Vector3 direction)
	{
		Transform part = Add<PackedSprite>(name, crosshair.gameObject).transform;
		part.localPosition = direction * 0.2f;
		return part;
	}

	// A shell: a body the physics moves (no drop), which bursts on the first thing in its way and
	// hurts everything within its blast. Stored switched off, as the pool hands it out.
	static GameObject ShellPrefab(string name, WeaponTypes weapon, int damage, float blastRadius)
	{
		return Engine.CreatePrefab(name + " Shell", go =>
		{
			go.layer = LayerWeapon;
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.mass = 1f;
			go.AddComponent<SphereCollider>().radius = 0.2f;
			Projectile shell = go.AddComponent<Projectile>();
			shell.m_FiringWeapon = weapon;
			shell.damageInflicted = damage;
			shell.bAreaEffect = true;
			shell.blastRadius = blastRadius;
			shell.maxLifetime = 5f;
			shell.bUseRayCastContinuousCollision = true;
			shell.layerMaskNoCollide = (1 << LayerDropship) | (1 << LayerWeapon);
			shell.trailFX = new LineRenderer[0];
			shell.trailFadeTime = new float[0];
			go.SetActive(false);
		});
	}

	// The Redeemer: a missile that flies straight ahead where the player steers it (its own camera
	// control takes over the game camera), and bursts with a wide blast.
	static GameObject RedeemerPrefab()
	{
		return Engine.CreatePrefab("Redeemer Missile", go =>
		{
			go.layer = LayerWeapon;
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<SphereCollider>().radius = 0.3f;
			MouseNTouchControl guidance = go.AddComponent<MouseNTouchControl>();
			guidance.m_yawXForm = go.transform;
			guidance.m_pitchXForm = go.transform;
			guidance.enabled = false;
			Projectile missile = go.AddComponent<Projectile>();
			missile.m_FiringWeapon = WeaponTypes.Redeemer;
			missile.damageInflicted = 500;
			missile.bAreaEffect = true;
			missile.blastRadius = 8f;
			missile.maxLifetime = 8f;
			missile.bRedeemerFlyStraight = true;
			missile.enginePower = 1600f;
			missile.timeTillEngage = 0.01f;
			missile.maxRedeemerRange = 200f;
			missile.bUseRayCastContinuousCollision = true;
			missile.layerMaskNoCollide = (1 << LayerDropship) | (1 << LayerWeapon);
			missile.redeemerLayerMaskIgnore = new LayerMask[0];
			missile.trailFX = new LineRenderer[0];
			missile.trailFadeTime = new float[0];
			// once it bursts, only its body goes: the missile stays on a moment, and hands the
			// camera back first
			missile.RocketMesh = Group("RocketMesh", go);
			missile.bKeepRocketTrailActive = true;
			go.SetActive(false);
		});
	}

	// The pause button, and the pause screen it brings up (resume, restart, quit).
	static void BuildPauseScreen(GameObject hud, scrTimeKeeper timeKeeper)
	{
		PauseButton pause = Add<PauseButton>("PauseButton", hud);
		pause.m_TimeKeeper = timeKeeper;
		timeKeeper.btnPause = Button("btnPause", pause, "PauseGame", hud);

		GameObject screen = new GameObject("PauseScreen");
		screen.transform.parent = hud.transform;
		ControllerPauseMenuManager menu = screen.AddComponent<ControllerPauseMenuManager>();
		menu.m_ResumeButton = Button("btnResume", pause, "ResumeGame", screen);
		menu.m_RestartButton = Button("btnRestart", pause, "RestartGame", screen);
		menu.m_QuitButton = Button("btnQuit", pause, "QuitGame", screen);
		pause.m_PauseScreen = screen;
		screen.SetActive(false);
	}
}
