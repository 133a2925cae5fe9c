using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built from the scripts with their fields set as the scene files would.
/// </summary>
public static class Scenes
{
    public const int WallLayer = 8;
    public const int EnemyLayer = 9;

    public static void Register()
    {
        Host.SetScenes(("Arena", Arena), ("Space", Space));
    }

    public static void Arena()
    {
        MainCamera();
        GameObject effect = Effect();
        GameObject bullet = Bullet(effect);
        GameObject flame = Flame(effect);
        GameObject object1 = Pickup("_object1");
        GameObject object2 = Pickup("_object2");
        GameObject barrel = Barrel(Host.Prefab("Barrel"), effect);

        Wall(new Vector2(0, 9), new Vector2(24, 1));
        Wall(new Vector2(0, -9), new Vector2(24, 1));
        Wall(new Vector2(-12, 0), new Vector2(1, 18));
        Wall(new Vector2(12, 0), new Vector2(1, 18));
        GameObject gate = Wall(new Vector2(6, 0), new Vector2(1, 17));

        GameObject deathScreen = Make("DeathScreen", Vector2.zero);
        deathScreen.AddComponent<restart>();
        deathScreen.SetActive(false);
        GameObject player = Player(bullet, flame, deathScreen);

        Enemy(new Vector2(-8, 5), object1, object2);
        Enemy(new Vector2(-8, -5), object1, object2);
        Type2(new Vector2(-4, -7));
        Barrel(Make("Barrel", new Vector2(-2.5f, -7)), effect);
        Add<ExplosionSpawner>(Make("BarrelSpawner", Vector2.zero),
            ("objectToSpawn", barrel),
            ("spawnPoints", new[] { Make("BarrelPoint", new Vector2(-6, -3)).transform, Make("BarrelPoint", new Vector2(3, -6)).transform }));

        GameObject secondStage = Make("SecondStage", Vector2.zero);
        GameObject[] secondEnemies =
        {
            Enemy(new Vector2(9, 5), object1, object2, secondStage.transform),
            Enemy(new Vector2(9, -5), object1, object2, secondStage.transform)
        };
        secondStage.SetActive(false);

        GameObject exit = Make("Exit", new Vector2(10, 0));
        Box(exit, new Vector2(1, 2), true);
        exit.AddComponent<SceneLoadManager>();
        exit.SetActive(false);

        Add<EnemyFollowsPoints>(Make("Rusher", new Vector2(-10, 7)),
            ("pointA", Make("PointA", new Vector2(-10, 7)).transform),
            ("pointB", Make("PointB", new Vector2(4, 7)).transform),
            ("pointC", Make("PointC", new Vector2(4, -7)).transform),
            ("pointD", Make("PointD", new Vector2(-10, -7)).transform),
            ("player", player.transform));

        for (int i = 2; i <= 4; i++)
        {
            Object.Instantiate(object1, new Vector2(0, i), Quaternion.identity);
        }
        Object.Instantiate(object2, new Vector2(0, -3), Quaternion.identity);

        StageManager.Stage firstStage = Stage(StageManager.StageID.FirstStage, 3, secondStage, secondEnemies);
        firstStage.objectsToDestroyOnStageComplete.Add(gate);
        Stages(exit, firstStage, Stage(StageManager.StageID.SecondStage, 2));
        Hud();
    }

    public static void Space()
    {
        MainCamera();
        Ship(Bullet(Effect()));

        GameObject pair = Host.Prefab("ObstaclePair");
        pair.tag = "Obstacle";
        pair.AddComponent<Rigidbody2D>();
        Box(pair, new Vector2(4, 1), false);
        pair.AddComponent<Obstacles_Movement>();

        Add<Obstacles>(Make("ObstacleSpawner", new Vector2(0, 12)),
            ("obstaclePairPrefab", pair),
            ("spawnRate", 0.5f),
            ("minX", -10f),
            ("maxX", 10f),
            ("blackHole", BlackHole()));

        GameObject asteroid = Host.Prefab("Asteroid");
        asteroid.tag = "Obstacle";
        asteroid.AddComponent<Rigidbody2D>();
        asteroid.AddComponent<CircleCollider2D>();
        Add<Obstacles_Movement>(asteroid, ("moveSpeed", 3f));
        Add<SpawnerB>(Make("AsteroidSpawner", new Vector2(0, 12)),
            ("asteroidPrefab", asteroid),
            ("spawnInterval", 3f),
            ("asteroidSpawnPoints", new[] { Make("AsteroidPoint", new Vector2(-8, 12)).transform, Make("AsteroidPoint", new Vector2(8, 12)).transform }));

        Background(0);
        Background(20);
    }

    public static Scrolling Background(float y)
    {
        GameObject tile = Make("Background", new Vector2(0, y));
        Box(tile, new Vector2(20, 20), false);
        tile.AddComponent<Rigidbody2D>();
        return Add<Scrolling>(tile, ("scrollSpeed", 2f));
    }

    public static GameObject Ship(GameObject bullet)
    {
        GameObject ship = Make("Ship", new Vector2(0, -7), "Space_Ship");
        ship.AddComponent<SpriteRenderer>();
        Box(ship, new Vector2(1, 1), true);
        ship.AddComponent<FollowMouse>();
        Add<ShipShooting>(ship,
            ("_bulletSpeed", 15f),
            ("_bulletPrefab", bullet),
            ("_gunOffset", Make("GunLeft", new Vector2(-0.4f, -6.2f), parent: ship.transform).transform),
            ("_gunOffset2", Make("GunRight", new Vector2(0.4f, -6.2f), parent: ship.transform).transform));
        return ship;
    }

    public static GameObject BlackHole()
    {
        GameObject blackHole = Host.Prefab("BlackHole");
        blackHole.tag = "BlackHole";
        blackHole.AddComponent<Rigidbody2D>();
        blackHole.AddComponent<CircleCollider2D>().isTrigger = true;
        Add<Obstacles_Movement>(blackHole, ("moveSpeed", 1f));
        blackHole.AddComponent<BlackHole>();
        return blackHole;
    }

    public static UIManager Hud()
    {
        return Add<UIManager>(Make("UI", Vector2.zero),
            ("characterHealthFillImage", Make("HealthBar", Vector2.zero).AddComponent<Image>()),
            ("characterPointsFillImage", Make("PointsBar", Vector2.zero).AddComponent<Image>()));
    }

    public static GameObject Player(GameObject bullet, GameObject flame, GameObject deathScreen)
    {
        GameObject player = Make("Player", Vector2.zero, "Player");
        player.AddComponent<Rigidbody2D>();
        Box(player, new Vector2(1, 1), false);
        player.AddComponent<PlayerInput>();
        Add<CharacterMovement>(player, ("_speed", 5f), ("_rotationSpeed", 720f), ("wallLayer", (LayerMask)(1 << WallLayer)));
        CharacterShooting shooting = Add<CharacterShooting>(player,
            ("_bulletPrefab", bullet),
            ("_flamePrefab", flame),
            ("_bulletSpeed", 10f),
            ("_flameSpeed", 8f),
            ("_gunOffset", Make("Gun", new Vector2(0, 0.8f), parent: player.transform).transform));
        GameObject flameSoldier = Make("SoldierFlame", Vector2.zero, parent: player.transform);
        flameSoldier.AddComponent<SpriteRenderer>();
        flameSoldier.SetActive(false);
        Add<CharacterBehaviour>(player,
            ("characterShooting", shooting),
            ("_soldier_type_bullet", Make("SoldierBullet", Vector2.zero, parent: player.transform).AddComponent<SpriteRenderer>().gameObject),
            ("_soldier_type_flame", flameSoldier));
        Add<CharacterHealth>(player, ("deathUI", deathScreen));
        return player;
    }

    public static GameObject Enemy(Vector2 position, GameObject object1, GameObject object2, Transform parent = null)
    {
        GameObject enemy = Make("Enemy", position, "Enemy", EnemyLayer, parent);
        enemy.AddComponent<Rigidbody2D>();
        Box(enemy, new Vector2(1, 1), false);
        Add<EnemyMovement>(enemy, ("_speed", 1.5f), ("_rotationSpeed", 180f), ("wallLayer", (LayerMask)(1 << WallLayer)));
        Add<PlayerAwarness>(enemy, ("_playerAwarnessDistance", 6f), ("_retreatDistance", 1f), ("_attackDistance", 2f));
        CircleCollider2D range = Make("AttackRange", position, parent: enemy.transform).AddComponent<CircleCollider2D>();
        range.radius = 2f;
        range.isTrigger = true;
        Add<EnemyAttack>(enemy, ("attackRangeCollider", range));
        Add<EnemyHealth>(enemy, ("_object1", object1), ("_object2", object2));
        return enemy;
    }

    public static EnemyHealth_Type2 Type2(Vector2 position)
    {
        GameObject type2 = Make("EnemyType2", position, "Enemy", EnemyLayer);
        Box(type2, new Vector2(1, 1), false);
        return type2.AddComponent<EnemyHealth_Type2>();
    }

    public static GameObject Barrel(GameObject barrel, GameObject effect)
    {
        barrel.tag = "Explosive";
        Box(barrel, new Vector2(1, 1), false);
        Add<explosiveBarrel>(barrel, ("explosionRadius", 3f), ("enemyLayer", (LayerMask)(1 << EnemyLayer)), ("explosionEffectPrefab", effect));
        return barrel;
    }

    public static GameObject Wall(Vector2 position, Vector2 size)
    {
        GameObject wall = Make("Wall", position, "Wall", WallLayer);
        Box(wall, size, false);
        return wall;
    }

    public static GameObject Pickup(string tag)
    {
        GameObject pickup = Host.Prefab(tag);
        pickup.tag = tag;
        Box(pickup, new Vector2(0.5f, 0.5f), true);
        return pickup;
    }

    public static GameObject Projectile<T>(string name, string effectField, GameObject effect) where T : MonoBehaviour, new()
    {
        GameObject projectile = Host.Prefab(name);
        projectile.AddComponent<Rigidbody2D>();
        CircleCollider2D collider = projectile.AddComponent<CircleCollider2D>();
        collider.radius = 0.1f;
        collider.isTrigger = true;
        Add<T>(projectile, (effectField, effect));
        return projectile;
    }

    public static StageManager Stages(GameObject objectToActivate, params StageManager.Stage[] stages)
    {
        return Add<StageManager>(Make("StageManager", Vector2.zero),
            ("stages", new List<StageManager.Stage>(stages)),
            ("objectToActivate", objectToActivate),
            ("enemyCountText", Make("EnemyCountText", Vector2.zero).AddComponent<TMP_Text>()));
    }

    public static StageManager.Stage Stage(StageManager.StageID id, int quota, GameObject stageObject = null, params GameObject[] hidden)
    {
        return new StageManager.Stage
        {
            stageID = id,
            enemiesToKillToAdvance = quota,
            objectsToDestroyOnStageComplete = new List<GameObject>(),
            stageObject = stageObject,
            objectsToDeactivateTemporarily = new List<GameObject>(hidden)
        };
    }

    public static GameObject Bullet(GameObject effect) => Projectile<BulletBehavior>("Bullet", "_particleEffectPrefab", effect);

    public static GameObject Flame(GameObject effect)
    {
        GameObject flame = Projectile<FlameBehaviour>("Flame", "_rocketParticleEffectPrefab", effect);
        Host.Set(flame.GetComponent<FlameBehaviour>(), "_impulseSource", flame.AddComponent<CinemachineImpulseSource>());
        return flame;
    }

    /// <summary>
    /// An effect: its ParticleSystem comes with CFX_AutoDestructShuriken.
    /// </summary>
    public static GameObject Effect()
    {
        GameObject effect = Host.Prefab("Effect");
        effect.AddComponent<CFX_AutoDestructShuriken>();
        Add<CFX_AutoRotate>(effect, ("rotation", new Vector3(0, 0, 180)));
        return effect;
    }

    public static Camera MainCamera()
    {
        Camera camera = Make("Main Camera", Vector2.zero, "MainCamera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        camera.orthographicSize = 10;
        return camera;
    }

    public static GameObject Make(string name, Vector2 position, string tag = "Untagged", int layer = 0, Transform parent = null)
    {
        GameObject made = new GameObject(name) { tag = tag, layer = layer };
        made.transform.parent = parent;
        made.transform.position = position;
        return made;
    }

    public static BoxCollider2D Box(GameObject owner, Vector2 size, bool trigger)
    {
        BoxCollider2D box = owner.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Adds T and sets its fields as a scene file would.
    /// </summary>
    public static T Add<T>(GameObject owner, params (string field, object value)[] fields) where T : Component, new()
    {
        T component = owner.AddComponent<T>();
        foreach ((string field, object value) in fields)
        {
            Host.Set(component, field, value);
        }
        return component;
    }
}
