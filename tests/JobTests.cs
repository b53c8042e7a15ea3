/*
 * Drives the game through the `Play` base class: `Do` runs text commands such as clicks, mouse
 * input, key presses and waits, `Status` reads game values back as strings, and `game.Frame`
 * advances one frame. `StartPlay`, `Throw`, `Fire` and `PlaceEnemy` set up a scene in play, and
 * `Manager` gives direct access to the game manager. Each test walks through one feature and
 * asserts on the state, the log, or private fields read by reflection.
 */
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using Xunit;

public class JobTests : Play
{
    [Fact]
    public void Job01_StartAndIntro()
    {
        // Before the first click the game waits in the ready state with 3 hearts and the intro
        // shown. A click plus one second starts play and spawns 2 enemies.
        Assert.Equal(("ready", "3", "True", "0"), (Status("state"), Status("hearts"), Status("intro"), Status("hud")));
        Assert.Equal(Manager.Player.BallPoint.position, Manager.CurrentBall.transform.position);
        Assert.Contains(Manager.Player.transform, ProCamera2D.Instance.CameraTargets);
        Do("click", "wait 1");
        Assert.Equal(("playering", "False", "1", "2", "59"), (Status("state"), Status("intro"), Status("hud"), Status("enemies"), Status("timer")));
    }

    [Fact]
    public void Job02_Move()
    {
        Do("mouse 1 0", "wait 1");
        // In xUnit, the third argument rounds both floats to that many decimal places, so any x
        // that rounds to 5.0 passes.
        Assert.Equal(5, Manager.Player.transform.position.x, 1);
        // The slider changes sensitivity before the second move, so this step checks that the
        // mouse input is scaled by it.
        Do("slider 0.5", "mouse 0 -1", "wait 1");
        Assert.Equal(-12.5f, Manager.Player.transform.position.z, 1);
    }

    [Fact]
    public void Job03_Swing()
    {
        Do("click");
        Assert.Contains("HitBall!", log.ToString());
        Assert.Contains("Shake HitShake", log.ToString());
        // Collects `Time.timeScale` over ten frames after the hit; a 0 among them shows the hit
        // briefly froze time.
        var timeScales = Enumerable.Range(0, 10).Select(_ => { game.Frame(); return Time.timeScale; }).ToList();
        Assert.Contains(0, timeScales);
        Assert.True(Manager.CurrentBall.GetComponent<Rigidbody>().velocity.z > 10);
        // The next swing waits for the cooldown of 1 / attackSpeed = 0.5 s.
        var trail = All<TrailRenderer>()[0];
        // 0.2 s is short of the 0.5 s cooldown, so the click does nothing. Another 0.3 s brings
        // the total to 0.5 s, and the next click swings.
        Do("wait 0.2", "click");
        Assert.False(trail.enabled);
        Do("wait 0.3", "click");
        Assert.True(trail.enabled);
    }

    [Fact]
    public void Job04_BallFlight()
    {
        StartPlay();
        var ball = Manager.CurrentBall.GetComponent<Rigidbody>();
        Throw(new Vector3(0, 10, -14.5f), new Vector3(0, 0, 30));
        game.Frame();
        // After one frame the ball has lost 0.2 of its launch speed of 30, and after 1.1 s it is
        // down to 20.
        Assert.Equal(29.8f, ball.velocity.z, 2);
        Do("wait 1.1");
        Assert.Equal(20, ball.velocity.z, 2);
        var enemy = PlaceEnemy(new Vector3(0, 0, 0));
        // Thrown from z = -3 at 10 units per second, the ball covers the 3 units to the enemy at
        // the origin within the 0.3 s wait.
        Throw(new Vector3(0, 0.25f, -3), new Vector3(0, 0, 10));
        Do("wait 0.3");
        Assert.True(enemy == null);
        Assert.True(Count("HitWallParticle(Clone)") > 0);
        // Thrown back toward the player from z = -13 at -10 units per second, the ball costs one
        // heart, taking the count from 3 to 2.
        Throw(new Vector3(0, 0.25f, -13), new Vector3(0, 0, -10));
        Do("wait 0.5");
        Assert.Equal("2", Status("hearts"));
    }

    [Fact]
    public void Job05_Enemies()
    {
        StartPlay(guns: true);
        var enemy = All<Enemy>()[0];
        enemy.transform.rotation = Quaternion.identity;
        var start = enemy.transform.position;
        while (All<Bullet>().Length == 0)
        {
            game.Frame();
        }
        // An even bullet count means bullets appear in pairs.
        Assert.Equal(0, All<Bullet>().Length % 2);
        var toPlayer = (Manager.Player.transform.position - enemy.transform.position).normalized;
        // A dot product above 0.9 between two unit vectors means the enemy faces the player to
        // within about 26 degrees.
        Assert.True(Vector3Dot(enemy.transform.forward, toPlayer) > 0.9f);
        Assert.True((enemy.transform.position - start).magnitude > 0.1f);
    }

    /// <summary>
    /// Component-wise dot product, used only by the facing check above.
    /// </summary>
    static float Vector3Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    [Fact]
    public void Job06_Bullets()
    {
        StartPlay();
        var bullet = Fire(new Vector3(8, 0.5f, 0), Vector3.right);
        Do("wait 1");
        // One second after being fired along +x from x = 8, the bullet's x velocity reads -8,
        // checked to 3 decimals.
        Assert.Equal(-8, bullet.GetComponent<Rigidbody>().velocity.x, 3);
        Do("wait 2.5");
        // By 3.5 s after firing, the bullet no longer exists.
        Assert.True(bullet == null);
        // No heart is lost to a bullet that touches the player during a swing.
        Manager.canBackBullet = false;
        // With bouncing back turned off, the swing can't return this bullet. The hearts stay at 3
        // only because a swing was in progress when it reached the player.
        Fire(new Vector3(-2, 0.5f, -10), Vector3.right);
        Do("wait 0.1", "click", "wait 0.4");
        Assert.Equal("3", Status("hearts"));
        // The same shot without a click does cost a heart, taking the count from 3 to 2.
        Fire(new Vector3(-2, 0.5f, -10), Vector3.right);
        Do("wait 0.5");
        Assert.Equal("2", Status("hearts"));
    }

    [Fact]
    public void Job07_ReturnBullets()
    {
        StartPlay();
        var enemy = PlaceEnemy(new Vector3(0, 0, 0));
        var bullet = Fire(new Vector3(0, 0.5f, -8), -Vector3.forward);
        Do("click");
        Assert.Equal(LayerMask.NameToLayer("BackedBullet"), bullet.gameObject.layer);
        // The swing moves the bullet to the `BackedBullet` layer and sends it along +z at 24. In
        // 0.6 s that covers 14.4 units, more than the 8 back to the enemy at the origin.
        Assert.Equal(24, bullet.GetComponent<Rigidbody>().velocity.z, 3);
        Do("wait 0.6");
        Assert.True(enemy == null);
        Assert.Equal("3", Status("hearts"));
        Manager.canBackBullet = false;
        // With bouncing back off and destroying on, the swing removes the bullet within one frame
        // instead of returning it.
        Manager.canDestroyBullet = true;
        bullet = Fire(new Vector3(0, 0.5f, -8), -Vector3.forward);
        Do("click");
        game.Frame();
        Assert.True(bullet == null);
    }

    [Fact]
    public void Job08_KillAndScore()
    {
        StartPlay();
        var enemies = All<Enemy>();
        var material = enemies[0].GetComponent<Renderer>().materials[0];
        enemies[0].Damage(5);
        game.Frame();
        // A red emission component above 0 after the first 5 damage shows the hit flash on the
        // enemy's material.
        Assert.True(material.GetColor("_EmissionColor").r > 0);
        enemies[0].Damage(5);
        Do("wait 0.1");
        Assert.True(enemies[0] == null);
        // The first kill gives 20 points, a multiplier of X2 and a ring value of 0.97.
        Assert.Equal(("20", "X2", "0.97"), (Status("score"), Status("multi"), Status("ring")));
        enemies[1].Damage(10);
        game.Frame();
        // The second kill adds 30 points, making 50, and raises the multiplier to X3. After 3.1 s
        // with no kill it falls back to X1.
        Assert.Equal(("50", "X3"), (Status("score"), Status("multi")));
        Do("wait 3.1");
        Assert.Equal("X1", Status("multi"));
    }

    [Fact]
    public void Job09_Waves()
    {
        StartPlay();
        ClearWave();
        // Clearing the first wave brings the next wave of 3 enemies.
        Do("wait 0.2");
        Assert.Equal("3", Status("enemies"));
        // Setting the timer just above zero makes it run out during the 0.1 s wait, which adds a
        // wave and gives 6 enemies.
        Manager.timer = 0.01f;
        Do("wait 0.1");
        Assert.Equal("6", Status("enemies"));
        ClearWave();
        Do("wait 0.2");
        // Clearing the enemies a second time ends the game with none left.
        Assert.Equal(("over", "0"), (Status("state"), Status("enemies")));
    }

    [Fact]
    public void Job10_HealthAndGameOver()
    {
        StartPlay();
        Manager.score = 40;
        Manager.Damage(1);
        // Two hits in the same frame cost only one heart, so the count goes from 3 to 2, not 1.
        Manager.Damage(1);
        game.Frame();
        Assert.Equal("2", Status("hearts"));
        for (int i = 0; i < 2; i++)
        {
            // Each later hit comes 1.1 s after the one before. After both, the count reads 0 and
            // the game is over.
            Do("wait 1.1");
            Manager.Damage(i + 1);
        }
        game.Frame();
        // The over screen shows the score against the high score as 40/40, and that high score is
        // saved under `HighScore`.
        Assert.Equal(("over", "0", "40/40", "0"), (Status("state"), Status("hearts"), Status("over"), Status("hud")));
        Assert.False(Manager.Player.gameObject.activeSelf);
        Assert.Equal(40, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void Job11_Restart()
    {
        StartPlay();
        Manager.score = 40;
        Manager.TransToOverState();
        Do("key R", "wait 0.1");
        // Pressing R resets the score and hearts to a new ready state, but the saved high score of
        // 40 remains. A second game over then shows 0/40.
        Assert.Equal(("ready", "0", "3"), (Status("state"), Status("score"), Status("hearts")));
        Assert.Equal(40, PlayerPrefs.GetInt("HighScore"));
        Manager.TransToOverState();
        Assert.Equal("0/40", Status("over"));
    }

    [Fact]
    public void Job12_Pause()
    {
        Do("key Escape", "wait 0.1");
        // While paused, the time readout does not change across a one-second wait.
        var pausedAt = Status("t");
        Do("wait 1");
        Assert.Equal((pausedAt, "True", "0", "visible,None", "True"), (Status("t"), Status("paused"), Status("timeScale"), Status("cursor"), Status("dof")));
        // Reads the private pause canvas by reflection to check that it is shown.
        var canvasPause = (Canvas)typeof(GameManager).GetField("canvasPause", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager);
        Assert.True(canvasPause.gameObject.activeSelf);
        Do("key Escape", "wait 0.1");
        Assert.Equal(("False", "1", "hidden,Locked", "False"), (Status("paused"), Status("timeScale"), Status("cursor"), Status("dof")));
        // Pausing and then choosing resume unpauses the game the same way a second Escape does.
        Do("key Escape", "resume", "wait 0.1");
        Assert.Equal(("False", "1"), (Status("paused"), Status("timeScale")));
        // `Run` returns false for the quit command.
        Assert.False(game.Run("quit"));
    }

    [Fact]
    public void Job13_Settings()
    {
        Assert.Equal(("1.00", "True", "True"), (Status("sens"), Status("ao"), Status("ssr")));
        Do("slider 2", "ao off", "ssr off");
        // A new `Game` reloads the saved settings, so the sensitivity of 2 and both effects
        // switched off carry over.
        game = new Game();
        game.Frame();
        Assert.Equal(("2.00", "False", "False"), (Status("sens"), Status("ao"), Status("ssr")));
    }

    [Fact]
    public void Job14_PointerAndRightClick()
    {
        Do("point 3 4", "rclick");
        // The pointer at screen input (3, 4) maps to the ground point (3, 0, 4).
        Assert.Equal("(3.00,0.00,4.00)", Status("pointer"));
        // A right click sets the player's private `targetPosition` to that point.
        var target = typeof(Player).GetField("targetPosition", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager.Player);
        Assert.Equal(new Vector3(3, 0, 4), (Vector3)target);
    }

    [Fact]
    public void Job15_Timeline()
    {
        Do("wait 0.6");
        // By 0.6 s the intro timeline has added the intro as a second camera target, and by 3.6 s
        // only one target is left.
        Assert.Equal("2", Status("targets"));
        Assert.Contains(Manager.intro.transform, ProCamera2D.Instance.CameraTargets);
        Do("wait 3");
        Assert.Equal("1", Status("targets"));
    }

    [Fact]
    public void Job16_JiggleAndBillboard()
    {
        game.Frame();
        // The billboard is checked to face the same way as the main camera.
        Assert.True(Camera.main.transform.forward == All<BillBoard>()[0].transform.forward);
        var jiggle = All<Jiggle>()[0].transform;
        var rest = jiggle.position - Manager.Player.transform.position;
        Do("mouse 1 0", "wait 0.3");
        var offset = jiggle.position - Manager.Player.transform.position;
        // Moving for 0.3 s pulls the jiggle point away from its rest offset, but its distance from
        // the player stays within 1, plus a small tolerance.
        Assert.True((offset - rest).magnitude > 0.1f && offset.magnitude <= 1.001f);
        Do("mouse 0 0", "wait 10");
        // After 10 s with no input, the jiggle point settles back to within 0.05 of its rest
        // offset.
        Assert.True((jiggle.position - Manager.Player.transform.position - rest).magnitude < 0.05f);
    }
}
