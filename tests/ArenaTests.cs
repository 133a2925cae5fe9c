/*
 * Drives the arena game's scripts through whole frames of the stub engine and checks their
 * behaviour from outside. Most cases build a scene with World.Build from Scenes factories (player,
 * enemies, pickups, walls, barrels, stage managers), then feed input through Host.Move, Host.Click
 * and Host.Press and advance time with Host.Frame or Host.Play. After that they assert on
 * positions, velocities, health, active flags, HUD fill and text, and the output captured by
 * World.Log around an action. Two private builders give a standard player and an enemy pinned in
 * place, so distances stay fixed while time runs.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ArenaTests
{
    /// <summary>
    /// The player gets a bullet prefab and a flame prefab, each with its own effect, and null as
    /// the third argument.
    /// </summary>
    private static GameObject Player() => Scenes.Player(Scenes.Bullet(Scenes.Effect()), Scenes.Flame(Scenes.Effect()), null);

    /// <summary>
    /// Writes 0 through Host.Set into the field named _speed, so the enemy keeps the position it
    /// was given; pickup prefabs for both object tags are still passed in.
    /// </summary>
    private static GameObject StillEnemy(Vector2 position)
    {
        GameObject enemy = Scenes.Enemy(position, Scenes.Pickup("_object1"), Scenes.Pickup("_object2"));
        Host.Set(enemy.GetComponent<EnemyMovement>(), "_speed", 0f);
        return enemy;
    }

    /// <summary>
    /// Regex.Escape makes the line match as literal text, so any pattern characters in a log line
    /// are counted as themselves.
    /// </summary>
    private static int Count(string text, string line) => Regex.Matches(text, Regex.Escape(line)).Count;

    [Fact]
    public void SoldierEasesToSpeedTurnsTowardInputAndStopsAtAWall()
    {
        Rigidbody2D body = null;
        World.Build(() =>
        {
            body = Player().GetComponent<Rigidbody2D>();
            // The wall at x 4 with width 1 has its near face at 3.5, and the player is expected to
            // stop between 3 and 3.1, short of that face.
            Scenes.Wall(new Vector2(4, 0), new Vector2(1, 10));
        });

        Host.Move(new Vector2(1, 0));
        Host.Play(0.1f);
        // After 0.1 s the speed must lie strictly between rest and full speed, which shows it
        // eases in; by 0.4 s it reads 5.
        Assert.InRange(body.velocity.x, 1f, 4.5f);
        Host.Play(0.3f);
        Assert.Equal(5f, body.velocity.x, 1);
        // An up axis with x near 1 means the soldier has turned to face the +x input.
        Assert.Equal(1f, body.transform.up.x, 2);
        Host.Play(1f);
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.InRange(body.transform.position.x, 3f, 3.1f);
    }

    [Fact]
    public void BulletStunDamagesAnEnemyLeavesAnEffectAndIsGone()
    {
        EnemyHealth enemy = null;
        World.Build(() =>
        {
            Scenes.MainCamera();
            Player();
            // The enemy sits on the +y axis, which is where an unrotated transform's up points, so
            // the click aims straight at it.
            enemy = StillEnemy(new Vector2(0, 4)).GetComponent<EnemyHealth>();
        });

        Host.Click();
        Host.Play(0.5f);

        Assert.Equal(90f, enemy._currentHealth);
        Assert.Null(Object.FindObjectOfType<BulletBehavior>());
        Assert.NotNull(Object.FindObjectOfType<CFX_AutoDestructShuriken>());
    }

    [Fact]
    public void BulletIsGoneAtAWallWithAnEffectAndOutOfViewWithout()
    {
        World.Build(() =>
        {
            Scenes.MainCamera();
            Player();
            Scenes.Wall(new Vector2(0, 4), new Vector2(4, 1));
        });
        Host.Click();
        Host.Play(0.5f);
        Assert.Null(Object.FindObjectOfType<BulletBehavior>());
        Assert.NotNull(Object.FindObjectOfType<CFX_AutoDestructShuriken>());

        World.Build(() =>
        {
            Scenes.MainCamera();
            Player();
        });
        Host.Click();
        // With no wall, the bullet must still exist at 0.9 s and be gone by 1.1 s with no effect
        // left, which pins its removal between those times.
        Host.Play(0.9f);
        Assert.NotNull(Object.FindObjectOfType<BulletBehavior>());
        Host.Play(0.2f);
        Assert.Null(Object.FindObjectOfType<BulletBehavior>());
        Assert.Null(Object.FindObjectOfType<CFX_AutoDestructShuriken>());
    }

    [Fact]
    public void StunnedEnemyStopsDropsOneItemAndRecoversAtHalfHealth()
    {
        GameObject enemy = null;
        World.Build(() =>
        {
            Player();
            enemy = Scenes.Enemy(new Vector2(0, 4), Scenes.Pickup("_object1"), Scenes.Pickup("_object2"));
        });
        EnemyHealth health = enemy.GetComponent<EnemyHealth>();
        Host.Play(0.2f);

        health.StunDamage(100f);
        Host.Play(1f);
        // This second hit lands while the first stun is still running; the pickup count must stay
        // at one across both hits.
        health.StunDamage(10f);
        Host.Frame();

        Assert.True(health.IsStunned);
        Assert.Equal(Vector2.zero, enemy.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(1, GameObject.FindGameObjectsWithTag("_object1").Length + GameObject.FindGameObjectsWithTag("_object2").Length);
        Host.Play(2f);
        Assert.False(health.IsStunned);
        // Health reads 50 after 110 points of stun damage, so the recovery sets half health rather
        // than subtracting.
        Assert.Equal(50f, health._currentHealth);
    }

    [Fact]
    public void Object1PickupsAreCountedAndSpaceSpendsFiveOnFlame()
    {
        CharacterBehaviour soldier = null;
        World.Build(() =>
        {
            soldier = Player().GetComponent<CharacterBehaviour>();
            GameObject object1 = Scenes.Pickup("_object1");
            for (int i = 0; i < 6; i++)
            {
                // All six copies overlap the player at the origin, so a single frame is expected
                // to collect every one.
                Object.Instantiate(object1, Vector2.zero, Quaternion.identity);
            }
        });

        Assert.Contains("Collected object1! Total: 6", World.Log(Host.Frame));
        Assert.Empty(GameObject.FindGameObjectsWithTag("_object1"));
        // Spending five of the six leaves 1, and the soldier switches from the bullet type to the
        // flame type.
        Host.Press(KeyCode.Space);
        Host.Frame();

        Assert.Equal(1, soldier._object1Count);
        Assert.True(soldier._soldier_type_flame.activeSelf);
        Assert.False(soldier._soldier_type_bullet.activeSelf);
    }

    [Fact]
    public void SpendNeedsTheThresholdAndRestartsTheFlameTimerAndObject2SwitchesAtOnce()
    {
        CharacterBehaviour soldier = null;
        World.Build(() => soldier = Player().GetComponent<CharacterBehaviour>());
        soldier._object1Count = 4;
        Host.Press(KeyCode.Space);
        Host.Frame();
        // A count of 4 is under the spend threshold, so the press leaves both the count and the
        // type unchanged.
        Assert.Equal(4, soldier._object1Count);
        Assert.False(soldier._soldier_type_flame.activeSelf);

        soldier._object1Count = 10;
        Host.Press(KeyCode.Space);
        Host.Play(6f);
        Host.Press(KeyCode.Space);
        // The spends at 0 s and 6 s take 10 down to 0. The flame is still on at 12 s, past ten
        // seconds from the first spend, so the second spend restarted the timer; by 16.1 s, just
        // over 6 + 10, bullets are back.
        Host.Play(6f);
        Assert.Equal(0, soldier._object1Count);
        Assert.True(soldier._soldier_type_flame.activeSelf);
        Host.Play(4.1f);
        Assert.True(soldier._soldier_type_bullet.activeSelf);

        // An object2 pickup dropped on the player at the origin turns the flame on within one
        // frame, with nothing spent.
        Object.Instantiate(Scenes.Pickup("_object2"), Vector2.zero, Quaternion.identity);
        Host.Frame();
        Assert.True(soldier._soldier_type_flame.activeSelf);
    }

    [Fact]
    public void FlameKillsAnEnemyTellsTheStagesShakesTheCameraAndEndsAfterTenSeconds()
    {
        CharacterBehaviour soldier = null;
        GameObject enemy = null;
        StageManager stages = null;
        World.Build(() =>
        {
            Scenes.MainCamera();
            soldier = Player().GetComponent<CharacterBehaviour>();
            enemy = StillEnemy(new Vector2(0, 3));
            enemy.GetComponent<EnemyHealth>().MaxHealth = 20f;
            // With 3 as this stage's count, one kill shows as "Enemies Remaining: 2".
            stages = Scenes.Stages(null, Scenes.Stage(StageManager.StageID.SecondStage, 3));
            Object.Instantiate(Scenes.Pickup("_object2"), Vector2.zero, Quaternion.identity);
        });
        Host.Frame();

        string log = World.Log(() =>
        {
            Host.Click();
            Host.Play(0.5f);
        });

        Assert.Contains("Camera shake", log);
        Assert.True(enemy == null);
        Assert.Equal("Enemies Remaining: 2", stages.enemyCountText.text);
        EnemyHealth twice = StillEnemy(new Vector2(-6, 0)).GetComponent<EnemyHealth>();
        Host.Frame();
        twice.FlameDamage(100f);
        // Two lethal hits on the same enemy must count as one kill: the text goes from 2 to 1, not
        // to 0.
        twice.FlameDamage(100f);
        Host.Frame();
        Assert.Equal("Enemies Remaining: 1", stages.enemyCountText.text);
        // The half second of firing, the frames and this 9.6 s add up to a little over ten seconds
        // since the flame pickup, so the soldier is back to bullets.
        Host.Play(9.6f);
        Assert.True(soldier._soldier_type_bullet.activeSelf);
        Assert.False(soldier._soldier_type_flame.activeSelf);
    }

    [Fact]
    public void EnemyChasesAPlayerItIsAwareOfAndTurnsAwayInsideRetreat()
    {
        GameObject chaser = null;
        GameObject retreater = null;
        World.Build(() =>
        {
            Player();
            chaser = Scenes.Enemy(new Vector2(0, 5.5f), null, null);
            retreater = StillEnemy(new Vector2(0.8f, 0));
        });

        // The chaser starts 5.5 above the player and must end between y 2 and 4, having closed in
        // without reaching the player.
        Host.Play(3f);

        Assert.InRange(chaser.transform.position.y, 2f, 4f);
        // The retreater cannot move, so only its heading shows the retreat: up.x above 0.9 means
        // it faces +x, away from the player at the origin.
        Assert.True(retreater.transform.up.x > 0.9f);
    }

    [Fact]
    public void UnawareEnemyWandersWithRandomTurns()
    {
        Transform wanderer = null;
        World.Build(() =>
        {
            Player();
            wanderer = Scenes.Enemy(new Vector2(100, 100), null, null).transform;
        });

        System.Collections.Generic.HashSet<int> headings = new System.Collections.Generic.HashSet<int>();
        // Forty half-second samples cover 20 s; headings are truncated to whole degrees before
        // counting, and at least three distinct values are required.
        for (int i = 0; i < 40; i++)
        {
            Host.Play(0.5f);
            headings.Add((int)wanderer.rotation.eulerAngles.z);
        }

        Assert.True(headings.Count >= 3);
    }

    [Fact]
    public void AwarenessBandsAreInclusiveAndRetreatWinsOverAttack()
    {
        PlayerAwarness aware = null;
        PlayerAwarness attacker = null;
        PlayerAwarness retreater = null;
        World.Build(() =>
        {
            Player();
            // Distances from the player at the origin are 6, 2 and 1, one enemy for each band.
            aware = StillEnemy(new Vector2(0, 6)).GetComponent<PlayerAwarness>();
            attacker = StillEnemy(new Vector2(2, 0)).GetComponent<PlayerAwarness>();
            retreater = StillEnemy(new Vector2(0, -1)).GetComponent<PlayerAwarness>();
        });

        string log = World.Log(() => Host.Play(1.1f));

        Assert.True(aware.AwareofPlayer && !aware.IsInAttackRange);
        Assert.True(attacker.IsInAttackRange && !attacker.ShouldRetreat);
        Assert.True(retreater.ShouldRetreat && retreater.IsInAttackRange);
        // The attacker and the retreater are both in attack range, but only one attack line is
        // allowed in 1.1 s, so the retreating enemy must not attack.
        Assert.Equal(1, Count(log, "Enemy is attacking the player!"));
    }

    [Fact]
    public void EnemyInRangeAttacksOncePerCooldownAndStops()
    {
        CharacterHealth player = null;
        GameObject enemy = null;
        World.Build(() =>
        {
            player = Player().GetComponent<CharacterHealth>();
            enemy = Scenes.Enemy(new Vector2(0, 1.9f), null, null);
            // Turned 180 degrees so that its up axis points down at the player.
            enemy.transform.rotation = Quaternion.AngleAxis(180f, Vector3.forward);
            Host.Set(enemy.GetComponent<EnemyMovement>(), "_speed", 0.3f);
        });

        Host.Play(0.9f);
        Assert.NotEqual(Vector2.zero, enemy.GetComponent<Rigidbody2D>().velocity);
        Assert.Contains("Enemy is attacking the player!", World.Log(() => Host.Play(0.2f)));
        Assert.Equal(90f, player.currentHealth);
        Assert.Equal(Vector2.zero, enemy.GetComponent<Rigidbody2D>().velocity);
        Host.Play(0.5f);
        Assert.Equal(90f, player.currentHealth);
        Host.Play(0.6f);
        // The first attack falls between 0.9 and 1.1 s, with no second by 1.6 s but one by 2.2 s.
        // That bounds the cooldown above 0.5 s and below 1.3 s.
        Assert.Equal(80f, player.currentHealth);
    }

    [Fact]
    public void StunnedEnemyCannotAttackUntilItRecovers()
    {
        CharacterHealth player = null;
        EnemyHealth enemy = null;
        World.Build(() =>
        {
            player = Player().GetComponent<CharacterHealth>();
            enemy = StillEnemy(new Vector2(0, 1.5f)).GetComponent<EnemyHealth>();
        });
        Host.Frame();
        enemy.StunDamage(100f);

        Host.Play(2.9f);
        Assert.Equal(100f, player.currentHealth);
        Host.Play(0.2f);
        // Health must hold at 100 through 2.9 s of stun and drop to 90 by 3.1 s, which puts the
        // recovery and the first attack inside that window.
        Assert.Equal(90f, player.currentHealth);
    }

    [Fact]
    public void DeathStopsTimeAndRestartReloadsTheSceneFresh()
    {
        Scenes.Register();
        Host.LoadScene(0);
        Host.Frame();
        CharacterHealth player = Object.FindObjectOfType<CharacterHealth>();

        Assert.Contains("Player has died!", World.Log(() => player.TakeDamage(100f)));
        Host.Play(1f);
        Assert.Equal(0f, player.currentHealth);
        Assert.Equal(0f, Object.FindObjectOfType<UIManager>().characterHealthFillImage.fillAmount);
        // Host.Play(1f) left the clock at 0.02, so game time stopped once the player died.
        Assert.Equal(0.02f, Time.time, 3);

        Object.FindObjectOfType<restart>().RestartGame();
        // LoadScene takes effect at the end of a frame, and two frames run before the reloaded
        // scene is checked.
        Host.Frame();
        Host.Frame();

        Assert.Equal(1f, Time.timeScale);
        Assert.True(player == null);
        Assert.Equal(100f, Object.FindObjectOfType<CharacterHealth>().currentHealth);
        Assert.Null(Object.FindObjectOfType<restart>());
    }

    [Fact]
    public void RusherPatrolsThenRushesThePlayerForFiftyAndIsGone()
    {
        CharacterHealth player = null;
        EnemyFollowsPoints rusher = null;
        World.Build(() =>
        {
            player = Player().GetComponent<CharacterHealth>();
            rusher = Scenes.Add<EnemyFollowsPoints>(Scenes.Make("Rusher", new Vector2(-5, 5)),
                ("pointA", Scenes.Make("A", new Vector2(-5, 5)).transform),
                ("pointB", Scenes.Make("B", new Vector2(5, 5)).transform),
                ("pointC", Scenes.Make("C", new Vector2(5, -5)).transform),
                ("pointD", Scenes.Make("D", new Vector2(-5, -5)).transform),
                ("player", player.transform),
                ("minChaseDelay", 2f),
                ("maxChaseDelay", 2f));
        });

        Host.Play(0.5f);
        Assert.Equal(5f, rusher.transform.position.y);
        // Half a second in, the rusher has left A along the top edge toward B: y stays exactly 5
        // and x lies between -4.6 and 0.6.
        Assert.InRange(rusher.transform.position.x, -4.6f, 0.6f);
        Host.Play(1.4f);
        Assert.Equal(100f, player.currentHealth);
        Host.Play(1f);
        // Equal minimum and maximum chase delays of 2 fix the moment. The player is untouched at
        // 1.9 s; by 2.9 s it has taken 50 and the rusher is destroyed.
        Assert.Equal(50f, player.currentHealth);
        Assert.True(rusher == null);
    }

    [Fact]
    public void ShotBarrelKillsOnlyType2EnemiesOnTheEnemyLayerInItsRadius()
    {
        EnemyHealth_Type2 near = null;
        EnemyHealth_Type2 far = null;
        EnemyHealth_Type2 otherLayer = null;
        StageManager stages = null;
        World.Build(() =>
        {
            Scenes.MainCamera();
            Player();
            Scenes.Barrel(Scenes.Make("Barrel", new Vector2(0, 3)), Scenes.Effect());
            near = Scenes.Type2(new Vector2(2, 3));
            // Distance 4 from the barrel at (0, 3), outside the blast that kills the enemy at
            // distance 2.
            far = Scenes.Type2(new Vector2(4, 3));
            otherLayer = Scenes.Type2(new Vector2(-2, 3));
            // At the same distance, 2, as the near enemy, but on layer 0, so only the layer keeps
            // it alive.
            otherLayer.gameObject.layer = 0;
            stages = Scenes.Stages(null, Scenes.Stage(StageManager.StageID.SecondStage, 3));
        });

        Host.Click();
        Host.Play(0.3f);

        Assert.True(near == null);
        Assert.Equal(100f, far._currentHealth);
        Assert.Equal(100f, otherLayer._currentHealth);
        Assert.Null(Object.FindObjectOfType<explosiveBarrel>());
        Assert.Equal("Enemies Remaining: 2", stages.enemyCountText.text);
        // The explosion effect is expected at three times unit scale, and gone a second later.
        Assert.Equal(Vector3.one * 3f, Object.FindObjectOfType<CFX_AutoRotate>().transform.localScale);
        Host.Play(1f);
        Assert.Null(Object.FindObjectOfType<CFX_AutoRotate>());
        far.ExplosiveDamage(100f);
        // Two lethal explosive hits on one enemy must count as a single kill: 2 becomes 1.
        far.ExplosiveDamage(100f);
        Host.Frame();
        Assert.Equal("Enemies Remaining: 1", stages.enemyCountText.text);
    }

    [Fact]
    public void ExplosionSpawnerPlacesABarrelEachIntervalAndRemovesItAfterItsLifetime()
    {
        World.Build(() => Scenes.Add<ExplosionSpawner>(Scenes.Make("Spawner", Vector2.zero),
            ("objectToSpawn", Scenes.Barrel(Host.Prefab("Barrel"), null)),
            ("spawnPoints", new[] { Scenes.Make("Point", new Vector2(3, 4)).transform }),
            ("spawnInterval", 1f),
            ("objectLifetime", 1.5f)));

        Host.Play(0.9f);
        // Nothing exists before 0.9 s, so the first spawn waits a full interval rather than firing
        // at start.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Explosive"));
        Host.Play(0.2f);
        Assert.Equal(new Vector3(3, 4, 0), GameObject.FindGameObjectWithTag("Explosive").transform.position);
        Host.Play(1f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Explosive").Length);
        Host.Play(0.5f);
        // The barrel from about 1 s lives 1.5 s and is gone by 2.6 s, while the one from about 2 s
        // remains.
        Assert.Single(GameObject.FindGameObjectsWithTag("Explosive"));
    }

    [Fact]
    public void StageNeedsItsQuotaAndNoEnemiesLeftThenOpensTheNext()
    {
        GameObject gate = null;
        GameObject exit = null;
        GameObject group = null;
        GameObject[] second = null;
        GameObject stray = null;
        StageManager stages = null;
        World.Build(() =>
        {
            gate = Scenes.Make("Gate", Vector2.zero);
            exit = Scenes.Make("Exit", Vector2.zero);
            exit.SetActive(false);
            group = Scenes.Make("Group", Vector2.zero);
            second = new[] { Scenes.Make("E1", Vector2.zero, "Enemy", 0, group.transform), Scenes.Make("E2", Vector2.zero, "Enemy", 0, group.transform) };
            group.SetActive(false);
            stray = Scenes.Make("Stray", Vector2.zero, "Enemy");
            StageManager.Stage first = Scenes.Stage(StageManager.StageID.FirstStage, 1, group, second);
            first.objectsToDestroyOnStageComplete.Add(gate);
            stages = Scenes.Stages(exit, first, Scenes.Stage(StageManager.StageID.SecondStage, 2));
        });

        Host.Frame();
        Assert.Equal("Enemies Remaining: 1", stages.enemyCountText.text);
        stages.EnemyKilled();
        Host.Frame();
        // The quota of 1 is met, but the stray tagged Enemy still exists, so the stage waits with
        // this message.
        Assert.Equal("Clean remaining enemies!", stages.enemyCountText.text);
        Object.Destroy(stray);
        // Destroying the stray leaves no active Enemy-tagged object, since E1 and E2 sit under the
        // inactive group, and the first stage completes within 0.04 s.
        Host.Play(0.04f);

        Assert.True(gate == null);
        Assert.True(exit.activeSelf && group.activeSelf);
        // The group opens but its enemies stay off; they appear one at a time, the first by 10.1 s
        // and the second by 13.1 s.
        Assert.False(second[0].activeSelf || second[1].activeSelf);
        Assert.Equal("Enemies Remaining: 2", stages.enemyCountText.text);
        Host.Play(10.1f);
        Assert.True(second[0].activeSelf);
        Assert.False(second[1].activeSelf);
        Host.Play(3f);
        Assert.True(second[1].activeSelf);

        stages.EnemyKilled();
        stages.EnemyKilled();
        // Two kills meet the second quota of 2, and destroying the group removes the last
        // Enemy-tagged objects, which completes every stage.
        Object.Destroy(group);
        Host.Play(0.04f);
        Assert.Equal("All stages completed!", stages.enemyCountText.text);
    }

    [Fact]
    public void HudShowsHealthAndPointsFractionsFullAtMost()
    {
        GameObject player = null;
        UIManager hud = null;
        World.Build(() =>
        {
            player = Player();
            hud = Scenes.Hud();
        });
        Host.Frame();
        player.GetComponent<CharacterHealth>().TakeDamage(25f);
        player.GetComponent<CharacterBehaviour>()._object1Count = 3;
        Host.Frame();
        // 25 damage shows as 0.75, three quarters of a full bar.
        Assert.Equal(0.75f, hud.characterHealthFillImage.fillAmount);
        // 3 pickups read as 0.6, which is 3 of the 5 that a flame spend costs.
        Assert.Equal(0.6f, hud.characterPointsFillImage.fillAmount, 3);

        player.GetComponent<CharacterBehaviour>()._object1Count = 7;
        Host.Frame();
        // 7 / 5 is 1.4, but fillAmount is clamped to 1.
        Assert.Equal(1f, hud.characterPointsFillImage.fillAmount);
    }

    [Fact]
    public void PlayerAtTheExitLoadsTheNextSceneAndTheFirstAfterTheLast()
    {
        void Build()
        {
            Player();
            // The exit trigger sits on the player at the origin, so each scene loads its successor
            // on its first frame.
            Scenes.Box(Scenes.Make("Exit", Vector2.zero), new Vector2(1, 1), true).gameObject.AddComponent<SceneLoadManager>();
        }
        Host.SetScenes(("One", Build), ("Two", Build), ("Three", Build));
        Host.LoadScene(1);

        Host.Frame();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Host.Frame();
        // From the last index, 2, the next load wraps around to 0.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }
}
