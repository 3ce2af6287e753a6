/*
 * Exercises enemy weapons, enemy damage, death and idle behaviour, limb damage events and the
 * skeleton utilities on levels and stickmen built by Scenes, with Run from HostTest called between
 * checks. Times named in the comments below are sums of the durations passed to Run within one
 * test. The static helpers find a limb by name, build a one-contact Collision whose
 * relativeVelocity has size speed along x, count one-shot sounds by clip-name prefix, test for an
 * active notification by name prefix, and give the signed angle in degrees between two vectors in
 * the xy plane. Vector3 asserts compare through the stub's Equals, which accepts a squared gap
 * under 1e-10.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Type = StickmanEnemyWeaponType;
using Utils = StickmanSkeletonUtils;

public class CombatAndSkeletonTests : HostTest
{
    static StickmanPhysicsLimb Limb(StickmanPhysicsAnimation s, string name) => Utils.GetPhysicsLimb(s.physicsController.physicsLimbs, name);

    /// <summary>
    /// The single ContactPoint is default, so its point and normal are zero; only the colliding
    /// GameObject and the x speed vary between calls.
    /// </summary>
    static Collision Hit(GameObject by, float speed) =>
        new Collision { gameObject = by, contacts = new[] { new ContactPoint() }, relativeVelocity = new Vector3(speed, 0, 0) };

    /// <summary>
    /// Relies on the stub AudioSource keeping every PlayOneShot clip in oneShots; a clip counts
    /// when its name begins with prefix, so repeated plays of one sound add up.
    /// </summary>
    static int Sounds(Scenes.Level level, string prefix) => level.effects.soundsSource.oneShots.Count(c => c.name.StartsWith(prefix));

    /// <summary>
    /// FindObjectsOfType skips objects not active in the hierarchy, so a hidden notification does
    /// not count; a component's name is its GameObject's name.
    /// </summary>
    static bool IconShown(string name) => Object.FindObjectsOfType<FloatingInGameNotification>().Any(i => i.name.StartsWith(name));

    /// <summary>
    /// Each vector's xy direction becomes an angle through Atan2, and DeltaAngle gives the signed
    /// turn between them: from (1, 0, 0) to (0, -1, 0) gives -90, and z is ignored.
    /// </summary>
    static float Signed(Vector3 from, Vector3 to) => Mathf.DeltaAngle(Mathf.Atan2(from.y, from.x) * Mathf.Rad2Deg, Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg);

    [Fact]
    public void EnemyGunFire()
    {
        var level = Scenes.BuildKillerLevel(Type.Pistol);
        EnemyWeapon weapon = level.enemies[0].enemyWeapon;
        UIHealthbar health = level.hud.playerHealthbar;
        Run(Frame);
        level.player.Jump(Vector3.zero);
        Run(Frame);
        // The barrel still points away from the player: the first try is out of angle.
        Assert.False(weapon.bulletLine.gameObject.activeSelf);
        // A targetValue of 1 is a full bar; each pistol hit in this test lowers it by 0.2.
        Assert.Equal(1, health.targetValue);
        Run(1.1f);
        Assert.Equal(0.8f, health.targetValue, 3);
        Assert.True(weapon.bulletLine.gameObject.activeSelf);
        Vector3 right = weapon.shootPoint.right;
        // After the first shot the weapon's rigidbody moves backward along the barrel's right axis
        // while at least one player limb moves forward along it.
        Assert.True(Vector3.Dot(weapon.rb.velocity, right) < -0.9f);
        Assert.Contains(level.player.physicsAnimationController.physicsController.physicsLimbs, l => Vector3.Dot(l.rb.velocity, right) > 0);
        // No second hit 0.8 after that check but one by 1.0, so the next shot falls in between.
        Run(0.8f);
        Assert.Equal(0.8f, health.targetValue, 3);
        Run(0.2f);
        Assert.Equal(0.6f, health.targetValue, 3);
        // With maxShootRadius cut to 5 nothing more lands over the next 3 and the bullet line ends
        // hidden.
        weapon.maxShootRadius = 5;
        Run(3);
        Assert.Equal(0.6f, health.targetValue, 3);
        Assert.False(weapon.bulletLine.gameObject.activeSelf);
    }

    [Fact]
    public void ShotgunVolley()
    {
        // Enemy 0 is unarmed; enemy 1 carries the shotgun, whose Shoot is called directly after
        // Run(0.5f).
        var level = Scenes.BuildKillerLevel(Type.None, Type.Shotgun);
        var shotgun = (EnemyShotgun)level.enemies[1].enemyWeapon;
        Run(0.5f);
        shotgun.Shoot();
        int hits = 0;
        for (int i = 0; i < 4; i++)
        {
            LineRenderer line = shotgun.lineRenderes[i];
            Assert.True(line.gameObject.activeSelf);
            Vector3 ray = line.GetPosition(1) - line.GetPosition(0);
            // The four lines fan out 5 degrees apart, centred on the barrel's right axis: i = 0,
            // 1, 2, 3 gives -7.5, -2.5, 2.5 and 7.5.
            Assert.Equal(-7.5f + 5 * i, Signed(shotgun.shootPoint.right, ray), 2);
            // A line shorter than maxShootRadius, less a small tolerance, is counted as a hit; at
            // least two of the four must hit.
            if (ray.magnitude < shotgun.maxShootRadius - 1e-3f) hits++;
        }
        Assert.True(hits >= 2);
        // Each hit costs 0.2 of the bar, so three hits leave 0.4.
        Assert.Equal(1 - 0.2f * hits, level.hud.playerHealthbar.targetValue, 3);
        Run(5.1f);
        Assert.All(shotgun.lineRenderes, l => Assert.False(l.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(30)]
    [InlineData(-30)]
    public void WeaponSpawn(float roll)
    {
        var level = Scenes.BuildKillerLevel(Type.None);
        // The extra enemy is built under an inactive root so its custom settings and arm roll are
        // already in place when SetActive(true) switches it on.
        var root = Scenes.Make("Extra", null);
        root.SetActive(false);
        var enemy = Scenes.Enemy("Enemy", root.transform, new Vector3(3, 0, 0), Type.Pistol, level.enemies[0].stickmanWeaponIK.weaponPrefabs);
        enemy.useCustomSettings = true;
        enemy.enemyWeaponCustomSettings = new EnemyWeaponCustomSettings { fireRate = 3, weaponIKFollowRotation = 90 };
        Transform arms = enemy.stickmanWeaponIK.armsIKRoot;
        arms.rotation = Quaternion.Euler(0, 0, roll);
        root.SetActive(true);

        EnemyWeapon weapon = enemy.enemyWeapon;
        // The weapon sits 0.1 along the arms root's local x; with unit scale, TransformPoint turns
        // that by the roll, so roll 30 gives an offset of about (0.087, 0.05, 0).
        Assert.Equal(arms.TransformPoint(new Vector3(0.1f, 0, 0)), weapon.transform.position);
        // eulerAngles lies in [0, 360), so (roll + 360) % 360 maps -30 to 330 and keeps 30 as it
        // is.
        Assert.Equal((roll + 360) % 360, weapon.transform.rotation.eulerAngles.z, 3);
        HingeJoint joint = weapon.limbConnectionJoint;
        Assert.Same(Limb(enemy.physicsAnimation, "rarm2").rb, joint.connectedBody);
        // The ±20 hinge limits are shifted by -roll: roll 30 gives -50 to -10, and roll -30 gives
        // 10 to 50.
        Assert.Equal(-20 - roll, joint.limits.min, 3);
        Assert.Equal(20 - roll, joint.limits.max, 3);
        // fireRate and weaponIKFollowRotation match the custom settings because useCustomSettings
        // is set.
        Assert.Equal(3, weapon.fireRate);
        Assert.Equal(90, weapon.weaponIKFollowRotation);

        EnemyWeaponSpawnSettings saved = weapon.spawnSettings;
        // This save happens before armsIKRoot is set to arms below and must keep the very same
        // settings instance.
        weapon.SaveWeaponSpawnSettings();
        Assert.Same(saved, weapon.spawnSettings);
        weapon.armsIKRoot = arms;
        // After the weapon moves to local (0.3, 0.1, 0) of the arms root, saving records that
        // offset and the one hinge connection to rarm2.
        weapon.transform.position = arms.TransformPoint(new Vector3(0.3f, 0.1f, 0));
        weapon.SaveWeaponSpawnSettings();
        Assert.Equal(new Vector3(0.3f, 0.1f, 0), weapon.spawnSettings.localPosition);
        Assert.Equal("rarm2", weapon.spawnSettings.jointConnections.Single().limbName);

        // breakForce stays infinite for at least 0.9 after activation and is 500 by 1.1.
        Assert.Equal(float.PositiveInfinity, joint.breakForce);
        Run(0.9f);
        Assert.Equal(float.PositiveInfinity, joint.breakForce);
        Run(0.2f);
        Assert.Equal(500, joint.breakForce);
    }

    [Fact]
    public void WeaponBreaks()
    {
        var level = Scenes.BuildKillerLevel(Type.Pistol);
        StickmanEnemy enemy = level.enemies[0];
        EnemyWeapon weapon = enemy.enemyWeapon;
        Animator animator = enemy.physicsAnimation.animationController.animator;
        // Mass is raised to 5 so the last check shows the break sets it back to 1.
        weapon.rb.mass = 5;
        Run(0.5f);
        // SendMessage stands in for the host breaking the joint with a force of 1000; ShootInput
        // is false right after.
        weapon.gameObject.SendMessage("OnJointBreak", 1000f);
        Assert.False(weapon.ShootInput());
        // The shock animation and the WeaponLoseIcon notification appear only between 0.9 and 1.1
        // after the break.
        Run(0.9f);
        Assert.Null(animator.currentState);
        Assert.False(IconShown("WeaponLoseIcon"));
        Run(0.2f);
        Assert.Equal("enemy_shock_0", animator.currentState);
        Assert.True(IconShown("WeaponLoseIcon"));
        Assert.Equal(1, weapon.rb.mass);
    }

    [Fact]
    public void EnemyDamage()
    {
        var level = Scenes.BuildKillerLevel(Type.None);
        StickmanEnemy enemy = level.enemies[0];
        StickmanPhysicsLimb spine = Limb(enemy.physicsAnimation, "spine1");
        GameObject other = Scenes.Make("rock", null);
        Animator animator = enemy.physicsAnimation.animationController.animator;
        // The damage calls start only after Run(1.1f).
        Run(1.1f);

        // A bullet damage of 4 takes 10 from 100; the healthbar target follows health / 100, so 90
        // gives 0.9.
        spine.GetBulletDamage(new BulletDamageArgs { damage = 4 });
        Assert.Equal(90, enemy.health, 3);
        Assert.Equal(0.9f, enemy.healthbar.targetValue, 3);
        // Explosion and circular saw arguments with damage 0.02 take 10 each, and after these
        // three hits only one scream has played.
        spine.GetOtherDamage(new OtherDamageArgs { type = typeof(ExplosionDamageArgs), argValue = new ExplosionDamageArgs { damage = 0.02f } });
        Assert.Equal(80, enemy.health, 3);
        spine.GetOtherDamage(new OtherDamageArgs { type = typeof(CircularSawCollisionArgs), argValue = new CircularSawCollisionArgs { damage = 0.02f, collision = Hit(other, 0) } });
        Assert.Equal(70, enemy.health, 3);
        Assert.Equal(1, Sounds(level, "scream"));

        // Collision rule 6 * 1.5 = 9; the limb rule's 0.6 * 6 = 3.6 is under the threshold 5.
        Limb(enemy.physicsAnimation, "rarm2").gameObject.SendMessage("OnCollisionEnter", Hit(other, 6));
        // 70 - 9 = 61, and this hit leaves the animator without a shock state.
        Assert.Equal(61, enemy.health, 3);
        Assert.Null(animator.currentState);
        Run(1.1f);
        // Collision rule 9 plus limb rule 6 * 1.
        spine.GetCollisionDamage(new CollisionDamageArgs { collision = Hit(other, 6) });
        // 61 - 9 - 6 = 46; this hit also plays the second scream and starts enemy_shock_0, which
        // the earlier 9-point hit did not.
        Assert.Equal(46, enemy.health, 3);
        Assert.Equal(0.46f, enemy.healthbar.targetValue, 3);
        Assert.Equal(2, Sounds(level, "scream"));
        Assert.Equal("enemy_shock_0", animator.currentState);
    }

    [Fact]
    public void EnemyDeath()
    {
        var level = Scenes.BuildKillerLevel(Type.None, Type.None);
        StickmanEnemy first = level.enemies[0], last = level.enemies[1];
        // The first enemy never splits and the last always does; the last also has no healthbar,
        // so its death is checked without one.
        first.chanceToSplitLimbs = 0;
        last.chanceToSplitLimbs = 1;
        last.healthbar = null;
        StickmanPhysicsLimb head = Limb(first.physicsAnimation, "head");
        Run(Frame);
        // The second 100-point hit lands on an enemy already dead, yet bone-crack and death-splat
        // each play once.
        head.GetBulletDamage(new BulletDamageArgs { damage = 100 });
        head.GetBulletDamage(new BulletDamageArgs { damage = 100 });
        Assert.Equal(StickmanEnemyState.dead, first.stickmanEnemyState);
        Assert.Equal(1, Sounds(level, "bone-crack"));
        Assert.Equal(1, Sounds(level, "death-splat"));
        Assert.True(IconShown("EnemyDeathIcon"));
        // With one of two enemies dead, killer_level_0 still reads 0.
        Assert.Equal("1/2", level.hud.enemiesCountText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("killer_level_0"));
        // hj != null goes through the Object == overload, so a destroyed hinge would read as null;
        // with split chance 0 every hinge remains.
        Assert.All(first.physicsAnimation.physicsController.physicsLimbs, l => Assert.True(l.hj != null));

        // Counting from the kill, the head's alpha is still 1 at 2.9 and partway down at 4.4; the
        // enemy still exists at 5.95 and is gone by 6.05.
        Run(2.9f);
        Assert.Equal(1, head.spriteRenderer.color.a);
        Run(1.5f);
        Assert.InRange(head.spriteRenderer.color.a, 0.1f, 0.9f);
        Run(1.55f);
        Assert.True(first != null);
        Run(0.1f);
        // This holds once the enemy is destroyed, because the == overload treats destroyed objects
        // as null.
        Assert.True(first == null);

        // With both enemies dead the count reads 2/2, killer_level_0 becomes 2 and killer_level_1
        // becomes 1.
        Limb(last.physicsAnimation, "head").GetBulletDamage(new BulletDamageArgs { damage = 100 });
        Assert.Equal("2/2", level.hud.enemiesCountText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("killer_level_0"));
        Assert.Equal(1, PlayerPrefs.GetInt("killer_level_1"));
        // 14 limbs * 0.7 = 9.8 rounds to 10 kept, so 4 hinges break.
        Assert.Equal(4, last.physicsAnimation.physicsController.physicsLimbs.Count(l => l.hj == null));
    }

    [Fact]
    public void EnemyIdle()
    {
        var level = Scenes.BuildKillerLevel(Type.None, Type.Pistol, Type.None);
        // Random animations are made certain for all three enemies, and enemy 2 gets a trigger
        // radius of 5.
        foreach (var e in level.enemies) e.randomAnimationChance = 1;
        level.enemies[2].animationZoneTriggerRadius = 5;
        Animator Animator(int i) => level.enemies[i].physicsAnimation.animationController.animator;
        Rigidbody body = Limb(level.enemies[0].physicsAnimation, "spine1").rb;
        Run(0.5f);
        // At 0.5 a velocity set on enemy 0's spine is zeroed by the next frame; at about 1.1 the
        // same velocity is kept, so the zeroing stops somewhere in between.
        body.velocity = Vector3.one;
        Run(Frame);
        Assert.Equal(Vector3.zero, body.velocity);
        Run(0.6f);
        body.velocity = Vector3.one;
        Run(Frame);
        Assert.Equal(Vector3.one, body.velocity);

        // Enemy 0 starts a random animation between about 2.3 and 2.5, enemy 2 between 4.8 and
        // 5.0, and the armed enemy 1 has none by then.
        Run(1.2f);
        Assert.Null(Animator(0).currentState);
        Run(0.2f);
        Assert.Contains(Animator(0).currentState, level.enemies[0].randomAnimationsNames);
        Run(2.3f);
        Assert.Null(Animator(2).currentState);
        Run(0.2f);
        Assert.Contains(Animator(2).currentState, level.enemies[2].randomAnimationsNames);
        Assert.Null(Animator(1).currentState);
    }

    [Fact]
    public void Limbs()
    {
        var level = Scenes.BuildKillerLevel(Type.None);
        StickmanPhysicsController controller = level.player.physicsAnimationController.physicsController;
        // The third limb of the player's controller is the one under test.
        StickmanPhysicsLimb limb = controller.physicsLimbs[2];
        var got = new List<object>();
        // Each handler stores the limb argument, so both the number of events and the limb they
        // carry can be checked.
        controller.OnLimbCollisionDamage += (a, l) => got.Add(l);
        controller.OnLimbBulletDamage += (a, l) => got.Add(l);
        controller.OnLimbOtherDamage += (a, l) => got.Add(l);
        GameObject ground = Scenes.Make("ground", null), wall = Scenes.Make("wall", null);
        ground.layer = Scenes.GroundLayer;
        Run(Frame);

        limb.GetCollisionDamage(new CollisionDamageArgs { collision = Hit(wall, 0) });
        limb.GetOtherDamage(new OtherDamageArgs());
        limb.gameObject.SendMessage("OnCollisionEnter", Hit(wall, 0));
        // Only the collider on GroundLayer changes isGrounded: entering the wall leaves it false,
        // entering the ground sets it, leaving the wall keeps it, leaving the ground clears it.
        Assert.False(limb.isGrounded);
        limb.gameObject.SendMessage("OnCollisionEnter", Hit(ground, 0));
        Assert.True(limb.isGrounded);
        limb.gameObject.SendMessage("OnCollisionExit", Hit(wall, 0));
        Assert.True(limb.isGrounded);
        limb.gameObject.SendMessage("OnCollisionExit", Hit(ground, 0));
        Assert.False(limb.isGrounded);

        limb.GetBulletDamage(new BulletDamageArgs());
        // Five events in all reached the handlers, each carrying this limb.
        Assert.Equal(5, got.Count);
        Assert.All(got, l => Assert.Same(limb, l));
        // A second hit 0.2 after the first, then 0.3 more, ends with the colour back to white;
        // colours are compared as strings because the stub Color defines no ==, and the F3
        // rounding hides tiny float gaps.
        Run(0.2f);
        limb.GetBulletDamage(new BulletDamageArgs());
        Run(0.3f);
        Assert.Equal(Color.white.ToString(), limb.spriteRenderer.color.ToString());

        // One frame after a hit the colour is mid-flash; DestroyColorAnimation then holds it
        // there, so a further hit and 0.6 more leave the same string.
        limb.GetBulletDamage(new BulletDamageArgs());
        Run(Frame);
        string flashing = limb.spriteRenderer.color.ToString();
        Assert.NotEqual(Color.white.ToString(), flashing);
        limb.DestroyColorAnimation(Color.clear, 1, 1);
        limb.GetBulletDamage(new BulletDamageArgs());
        Run(0.6f);
        Assert.Equal(flashing, limb.spriteRenderer.color.ToString());
    }

    [Fact]
    public void SkeletonTools()
    {
        // Two stickmen, one at the origin and one at (1, 1, 1).
        StickmanPhysicsAnimation a = Scenes.Stickman("A", null, Vector3.zero, 0), b = Scenes.Stickman("B", null, Vector3.one, 0);
        StickmanPhysicsLimb[] limbs = a.physicsController.physicsLimbs;
        // rarm2 is index 5 in both the limb array and the skeleton IDs; an unknown name gives null
        // or -1.
        Assert.Same(limbs[5], Utils.GetPhysicsLimb(limbs, "rarm2"));
        Assert.Null(Utils.GetPhysicsLimb(limbs, "tail"));
        Assert.Null(Utils.GetSkeletonLimb(limbs, "tail"));
        Assert.Equal(5, Utils.GetSkeletonLimbID("rarm2"));
        Assert.Equal(-1, Utils.GetSkeletonLimbID("tail"));
        // Physics and animation limbs pair up by name into 14 pairs.
        var pairs = Utils.GetConnectedLimbs(limbs, a.animationController.animationLimbs);
        Assert.Equal(14, pairs.Count);
        Assert.All(pairs, p => Assert.Equal(p.Key.GetLimbName(), p.Value.GetLimbName()));

        // Velocities are set to (i, 0, 0) by index and b's limb array is reversed, so the check
        // passes only if motion is matched by limb name, not by position in the array.
        for (int i = 0; i < limbs.Length; i++) limbs[i].rb.velocity = new Vector3(i, 0, 0);
        System.Array.Reverse(b.physicsController.physicsLimbs);
        Utils.ApplyMotionInfo(Utils.GetPhysicsLimbsMotionInfo(a.physicsController), b.physicsController);
        Assert.All(limbs, l => Assert.Equal(l.rb.velocity, Limb(b, l.GetLimbName()).rb.velocity));

        // The pose is saved with the spine at 30 degrees; the arm's offset in spine space is kept
        // for the later comparison.
        var poses = new StickmanSkeletonPoseHolder();
        Transform spine = limbs[1].transform, arm = limbs[5].transform;
        spine.rotation = Quaternion.Euler(0, 0, 30);
        poses.SavePose("stand", a.physicsController);
        Vector3 saved = spine.InverseTransformPoint(arm.position);
        arm.position += Vector3.one;
        arm.rotation = Quaternion.Euler(0, 0, 40);
        spine.position += Vector3.right;
        spine.rotation = Quaternion.Euler(0, 0, 90);
        Vector3 moved = arm.position;
        // A pose name never saved in this test leaves the arm where it was moved.
        poses.ApplyPose("sit", a.physicsController);
        Assert.Equal(moved, arm.position);
        // Applying stand keeps the spine at its moved position (1, 0, 0) and 90-degree rotation
        // but puts the arm back at its saved offset and relative rotation in spine space; 330 is
        // -30 wrapped into [0, 360).
        poses.ApplyPose("stand", a.physicsController);
        Assert.Equal(Vector3.right, spine.position);
        Assert.Equal(90, spine.rotation.eulerAngles.z, 2);
        Assert.Equal(saved, spine.InverseTransformPoint(arm.position));
        Assert.Equal(330, (Quaternion.Inverse(spine.rotation) * arm.rotation).eulerAngles.z, 2);
    }
}
