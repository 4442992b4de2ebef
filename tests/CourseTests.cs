/*
 * Each test loads Level01, moves the ball by a shot or by placing it and setting its velocity,
 * then waits. It checks the game's results on GameManager, PlayerPrefs, the coin and gem texts,
 * the camera, the loaded scene and the printed sound and particle lines. Totals are read before
 * the shot so that the checks are relative.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 7, 8, 9 and 13: coins, gems, the hole and the obstacles.</summary>
public class CourseTests : GameTest
{
    [Fact]
    public void CoinsAndGemsArePickedUpSavedAndShown()
    {
        Load("Level01");
        var (coins, gems) = (GameManager.Instance.coins, GameManager.Instance.gems);
        Shoot(400, 280);
        Play("wait 3");
        // The 20-pixel shot crosses one coin and one gem within 3 seconds. Both the totals and the
        // saved prefs rise by exactly one, both pickups are destroyed, and one pickup sound plays
        // for each.
        Assert.Equal((coins + 1, gems + 1), (GameManager.Instance.coins, GameManager.Instance.gems));
        Assert.Equal((coins + 1, gems + 1), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("gems")));
        Assert.Equal($"{coins + 1}", Find<UpdateCoinText>().GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal($"{gems + 1}", Find<UpdateGemText>().GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Empty(Object.FindObjectsOfType<Coin>());
        Assert.Empty(Object.FindObjectsOfType<Gem>());
        Assert.Equal(2, this.Count("sound: coin_pickup"));
    }

    [Fact]
    public void TheHoleHidesTheBallZoomsOutAndLoadsARandomLevelOnce()
    {
        Load("Level01");
        Shoot(400, 265);
        Play("wait 2");
        Assert.Equal(1, this.Count("sound: yipee"));
        Assert.Equal(1, this.Count("particles: Hole"));
        Assert.False(Ball.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.True(Camera.main.transform.localPosition.z < -6);

        // Placing the ball over the hole area twice more must not score again: the yipee sound
        // stays at one.
        Ball.transform.position = new Vector3(0, 0.1f, 8);
        Play("wait 0.1");
        Ball.transform.position = new Vector3(0, 0.1f, 9);
        Play("wait 0.1");
        Assert.Equal(1, this.Count("sound: yipee"));

        Play("wait 3");
        // Three seconds later a new level has loaded, shown by a time since load under 3 s, and
        // the ball is visible again.
        Assert.StartsWith("Level", Engine.scene);
        Assert.True(Time.timeSinceLevelLoad < 3);
        Assert.True(Ball.GetComponentInChildren<MeshRenderer>().enabled);
    }

    [Fact]
    public void ForceFieldPlatformAndPebbleMoveThings()
    {
        Load("Level01");
        var field = Find<ForceFieldDrag>().transform.position;
        // The ball starts 0.15 below the field's center, moving back at 1 unit per second. Within
        // 0.5 s the field must slow it below 0.1 and keep it within 0.2 of the field in z.
        Ball.transform.position = field + new Vector3(0, -0.15f, 0);
        Ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -1);
        Play("wait 0.5");
        Assert.True(Ball.GetComponent<Rigidbody>().velocity.magnitude < 0.1f);
        Assert.True(System.Math.Abs(field.z - Ball.transform.position.z) < 0.2f);

        // The platform's z follows 5 + cos(time), matched to 3 decimals.
        Assert.Equal(5 + Mathf.Cos(Time.time), Find<OscillatingPlatform>().transform.position.z, 3);
        var pebble = Find<RandomPush>().GetComponent<Rigidbody>();
        Play("wait 3");
        // After 3 seconds the pebble must have been pushed sideways.
        Assert.NotEqual(0, pebble.velocity.x);
    }
}
