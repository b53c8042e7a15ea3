/*
 * Each fact starts from the fresh scene that Play builds. It pushes the game through GameManager
 * calls and text commands, then checks values read back from Status or from the captured console
 * log. The facts cover scoring and the combo multiplier, damage and hearts, the high score and
 * bullets. They also cover kills, the ball's shot cooldown, pause against hit-stop, the wave cycle
 * and bad commands.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    [Fact]
    public void ScoreCountsOnlyInPlayAndComboStopsAt32ThenFallsBack()
    {
        // These 10 points come before play starts and must not show up in the final score.
        Manager.AddScore(10);
        StartPlay();
        for (int i = 0; i < 40; i++)
        {
            Manager.AddScore(1);
        }
        game.Frame();
        // After 40 single points the multiplier reads X32 and the score reads 815.
        Assert.Equal(("X32", "815"), (Status("multi"), Status("score")));
        // After 3.1 seconds with no score, the multiplier falls back to X1.
        Do("wait 3.1");
        Assert.Equal("X1", Status("multi"));
    }

    [Fact]
    public void DamageIsIgnoredOutsidePlayAndAfterDeath()
    {
        // A hit before play starts leaves the full 3 hearts.
        Manager.Damage(1);
        StartPlay();
        Assert.Equal("3", Status("hearts"));
        for (int i = 0; i < 4; i++)
        {
            Manager.Damage(1);
            Do("wait 1.1");
        }
        // Three hits empty the hearts and end the game. The fourth, landing after death, must not
        // push hearts below 0.
        Assert.Equal(("over", "0"), (Status("state"), Status("hearts")));
    }

    [Fact]
    public void HighScoreIsKeptUnlessBeaten()
    {
        PlayerPrefs.SetInt("HighScore", 100);
        StartPlay();
        Manager.score = 50;
        Manager.TransToOverState();
        // The over status shows this run's score, then the stored best.
        Assert.Equal("50/100", Status("over"));
        Assert.Equal(100, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void BackedBulletSparesThePlayer()
    {
        StartPlay();
        var bullet = Fire(new Vector3(-3, 0.5f, -10), Vector3.right);
        bullet.TurnBack(Vector3.zero, true);
        Do("wait 0.5");
        Assert.Equal("3", Status("hearts"));
    }

    [Fact]
    public void DeadEnemyCountsOneKillAndOneScore()
    {
        StartPlay();
        var enemies = All<Enemy>();
        enemies[0].Damage(10);
        // The second hit lands on an enemy that is already dead and must add neither score nor
        // kills.
        enemies[0].Damage(10);
        Do("wait 0.2");
        Assert.Equal(("20", "1"), (Status("score"), Status("enemies")));
    }

    [Fact]
    public void BallIgnoresAShotWithinItsCooldown()
    {
        game.Frame();
        Manager.CurrentBall.Shoot(Vector3.forward, 15);
        // This second shot falls within the cooldown, so the x velocity stays 0 and "HitBall!" is
        // printed once.
        Manager.CurrentBall.Shoot(Vector3.right, 15);
        Assert.Equal(0, Manager.CurrentBall.GetComponent<Rigidbody>().velocity.x);
        Assert.Single(Regex.Matches(log.ToString(), "HitBall!"));
    }

    [Fact]
    public void HitStopEndingDoesNotLiftPause()
    {
        Manager.TimeManager.StartCountStopTime();
        // Frames are stepped until hit-stop brings timeScale to 0.
        while (Time.timeScale != 0)
        {
            game.Frame();
        }
        // Pausing during hit-stop must keep timeScale at 0 after hit-stop ends, until Escape
        // unpauses.
        Do("key Escape", "wait 0.2");
        Assert.Equal("0", Status("timeScale"));
        Do("key Escape", "wait 0.1");
        Assert.Equal("1", Status("timeScale"));
    }

    [Fact]
    public void WavesStartAgainFromTheFirst()
    {
        StartPlay();
        for (int wave = 0; wave < 2; wave++)
        {
            ClearWave();
            Do("wait 0.2");
        }
        Assert.Equal("2", Status("enemies"));
    }

    [Fact]
    public void AWrongCommandPrintsAnErrorAndTheRunGoesOn()
    {
        // Run reports true even for a bad command and prints an "error: " line for each.
        Assert.True(game.Run("wait x"));
        Assert.True(game.Run("jump"));
        Assert.Equal(2, Regex.Matches(log.ToString(), "error: ").Count);
    }
}
