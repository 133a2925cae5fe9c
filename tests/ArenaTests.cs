using UnityEngine;
using Xunit;

public class ArenaTests
{
    private static GameObject Bullet() => Scenes.Projectile<BulletBehavior>("Bullet", "_particleEffectPrefab", Scenes.Effect());

    [Fact]
    public void BulletStunDamagesAnEnemyLeavesAnEffectAndIsGone()
    {
        EnemyHealth enemy = null;
        World.Build(() =>
        {
            Scenes.MainCamera();
            Scenes.Player(Bullet(), null, null);
            enemy = Scenes.Enemy(new Vector2(0, 4), null, null).GetComponent<EnemyHealth>();
        });

        Host.Click();
        Host.Play(0.5f);

        Assert.Equal(90f, enemy._currentHealth);
        Assert.Null(Object.FindObjectOfType<BulletBehavior>());
        Assert.NotNull(Object.FindObjectOfType<CFX_AutoDestructShuriken>());
    }
}
