/*
 * Plays scenes built from the game's parts and checks positions, tags and object lifetimes after
 * mouse moves, clicks and elapsed time. Every test starts with World.Build, which loads a new
 * one-scene world from a callback, and keeps the objects that callback makes in locals for later
 * checks. Host.Frame runs a single update, while Host.Play advances by seconds, so timed checks
 * are placed on either side of the moment something should happen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpaceTests
{
    [Fact]
    public void ShipFollowsTheMouseOnXInsideTheViewLessHalfItsWidth()
    {
        // Assigned inside the build callback, so it is only set once World.Build has loaded the
        // scene.
        GameObject ship = null;
        World.Build(() =>
        {
            Scenes.MainCamera();
            ship = Scenes.Ship(Scenes.Bullet(Scenes.Effect()));
        });

        // The move only takes effect on the next frame, which is why each MoveMouse is followed by
        // Frame.
        Host.MoveMouse(new Vector2(600, 100));
        Host.Frame();
        Assert.Equal(new Vector3(20f / 3, -7, 0), ship.transform.position);
        // The mouse at the left edge (0) and right edge (800) puts the ship at -12.8333 and
        // 12.8333, so these two checks pin both limits of the clamp.
        Host.MoveMouse(new Vector2(0, 300));
        Host.Frame();
        Assert.Equal(-12.8333f, ship.transform.position.x, 3);
        Host.MoveMouse(new Vector2(800, 300));
        Host.Frame();
        Assert.Equal(12.8333f, ship.transform.position.x, 3);
    }

    [Fact]
    public void ClickFiresFromBothGunsAndABulletDestroysABlackHole()
    {
        World.Build(() =>
        {
            Scenes.MainCamera();
            GameObject bullet = Scenes.Bullet(Scenes.Effect());
            bullet.tag = "Bullet";
            Scenes.Ship(bullet);
            Object.Instantiate(Scenes.BlackHole(), new Vector2(-0.4f, 3), Quaternion.identity);
        });

        Host.MoveMouse(new Vector2(400, 300));
        Host.Click();
        Host.Frame();
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("Bullet");
        // Positions are rounded to 3 places so the two guns compare exactly at -0.4 and 0.4.
        Assert.Equal(new[] { -0.4f, 0.4f }, System.Array.ConvertAll(bullets, b => (float)System.Math.Round(b.transform.position.x, 3)));
        Host.Play(1f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("BlackHole"));
    }

    [Fact]
    public void HazardsSpawnOnTheRowMoveDownAndAreRemovedBelowTheView()
    {
        World.Build(Scenes.Space);
        Host.Frame();
        // Picks the pair by name prefix, because other objects can share the Obstacle tag.
        GameObject pair = GameObject.FindGameObjectsWithTag("Obstacle").First(o => o.name.StartsWith("ObstaclePair"));
        Assert.InRange(GameObject.FindGameObjectWithTag("BlackHole").transform.position.x, -10f, 10f);
        Assert.InRange(pair.transform.position.x, -10f, 10f);
        Assert.Equal(12f, pair.transform.position.y);
        Host.Play(2f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("BlackHole").Length);
        Host.Play(5.7f);
        // Uses UnityEngine.Object's bool conversion and overloaded ==, which treat a destroyed
        // object as false or null, so these two checks bracket the removal time.
        Assert.True(pair);
        Host.Play(0.2f);
        Assert.True(pair == null);
    }

    [Fact]
    public void BlackHoleChasesTheShipAndTouchingItOrAnObstacleDestroysTheShip()
    {
        GameObject blackHole = null;
        World.Build(() =>
        {
            Scenes.Ship(null);
            blackHole = Object.Instantiate(Scenes.BlackHole(), new Vector2(6, -7), Quaternion.identity);
            // Sets the private moveSpeed to zero so the black hole does not fall. Its y then stays
            // at -7 while its x moves from 6 toward the ship.
            Host.Set(blackHole.GetComponent<Obstacles_Movement>(), "moveSpeed", 0f);
        });
        Host.MoveMouse(new Vector2(400, 300));
        Host.Play(1f);
        Assert.Equal(-7f, blackHole.transform.position.y, 3);
        Assert.InRange(blackHole.transform.position.x, 1f, 5f);
        Host.Play(5f);
        Assert.Null(GameObject.FindGameObjectWithTag("Space_Ship"));

        // Builds a second world in which a rock with a collider overlaps the ship's position, so
        // one frame is enough for the contact.
        World.Build(() =>
        {
            Scenes.Ship(null);
            Scenes.Make("Rock", new Vector2(0, -6), "Obstacle").AddComponent<CircleCollider2D>();
        });
        Host.Frame();
        Assert.Null(GameObject.FindGameObjectWithTag("Space_Ship"));
    }

    [Fact]
    public void AsteroidSpawnerDropsOneEachIntervalAndNeedsSpawnPoints()
    {
        World.Build(() => Scenes.Add<SpawnerB>(Scenes.Make("Spawner", Vector2.zero),
            ("asteroidPrefab", Scenes.Pickup("Obstacle")),
            ("spawnInterval", 1f),
            ("asteroidSpawnPoints", new[] { Scenes.Make("Point", new Vector2(2, 8)).transform })));
        Host.Frame();
        Assert.Equal(new Vector3(2, 8, 0), GameObject.FindGameObjectWithTag("Obstacle").transform.position);
        Host.Play(1f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Obstacle").Length);

        // Leaves spawnInterval unset and passes an empty spawn-point array, so the spawner only
        // logs a message and creates nothing.
        World.Build(() => Scenes.Add<SpawnerB>(Scenes.Make("Spawner", Vector2.zero),
            ("asteroidPrefab", Scenes.Pickup("Obstacle")),
            ("asteroidSpawnPoints", new Transform[0])));
        // World.Log captures Console output written during the three seconds of play.
        Assert.Contains("No spawn points set!", World.Log(() => Host.Play(3f)));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Obstacle"));
    }

    [Fact]
    public void BackgroundTilesScrollDownAndAlternateWithNoGap()
    {
        Scrolling low = null;
        Scrolling high = null;
        World.Build(() =>
        {
            low = Scenes.Background(0);
            high = Scenes.Background(20);
        });

        // After 10.1 seconds the high tile has dropped 20.2, from 20 to -0.2. The low tile dropped
        // the same distance and now sits above it at 19.8, which keeps the tiles 20 apart.
        Host.Play(10.1f);

        Assert.Equal(19.8f, low.transform.position.y, 3);
        Assert.Equal(-0.2f, high.transform.position.y, 3);
    }

    [Fact]
    public void EffectEndsWithItsParticlesAndAutoRotates()
    {
        GameObject effect = null;
        GameObject kept = null;
        World.Build(() =>
        {
            GameObject prefab = Scenes.Effect();
            effect = Object.Instantiate(prefab, Vector2.zero, Quaternion.identity);
            kept = Object.Instantiate(prefab, Vector2.zero, Quaternion.identity);
            // This copy is only deactivated when its particles end, rather than destroyed.
            kept.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        });

        // After half a second the effect has turned 90 degrees. It is still active at 0.95 s and
        // gone by 1.05 s.
        Host.Play(0.5f);
        Assert.Equal(90f, effect.transform.rotation.eulerAngles.z, 2);
        Host.Play(0.45f);
        Assert.True(effect.activeSelf);
        Host.Play(0.1f);
        Assert.True(effect == null);
        Assert.True(kept && !kept.activeSelf);
    }
}
