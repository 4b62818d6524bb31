/*
 * Xunit facts that drive the Bowling scene and check the ball return, the pinsetter cycle, the pit
 * and the score text, the barrier button and the scene reset. Each fact loads the scene with
 * Program.Load. It then steps simulated time with Play or Frames before it asserts on transforms,
 * active flags and the score. Near and Contact are shared helpers, and WorkshopTests reuses Near.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts use static events and the stand-in has one loaded scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BowlingTests
{
    /// <summary>
    /// Passes when the squared distance is under 1e-8, which means the vectors lie within 1e-4 of
    /// each other. The failure message prints both vectors.
    /// </summary>
    internal static void Near(Vector3 expected, Vector3 actual)
    {
        Vector3 d = expected - actual;
        Assert.True(d.x * d.x + d.y * d.y + d.z * d.z < 1e-8, "expected " + expected + ", was " + actual);
    }

    static void Contact(GameObject ball)
    {
        // Unity's SendMessage calls OnCollisionEnter on every script on the ball, with an empty
        // Collision, so the ball reacts as if it had touched something.
        ball.SendMessage("OnCollisionEnter", new Collision());
    }

    [Fact]
    public void Ball_in_the_pit_goes_back_to_the_spawn_point_and_starts_a_round()
    {
        Program.Load("Bowling");
        Rigidbody rb = Bowling.Ball.GetComponent<Rigidbody>();
        Bowling.Ball.transform.position = new Vector3(0, 0.5f, 19);
        rb.velocity = new Vector3(0, 0, 8);

        // Throw sends the ball back to (0, 0.8, 0) at rest. The first contact then gives it back
        // the (0, 0, 8) velocity it had before the return.
        Bowling.Throw();
        Near(new Vector3(0, 0.8f, 0), Bowling.Ball.transform.position);
        Near(Vector3.zero, rb.velocity);
        Contact(Bowling.Ball);
        Near(new Vector3(0, 0, 8), rb.velocity);
        // Within 1.5 s the setter has come down from its resting height of 1.4 to 0.77, so a round
        // has started.
        Bowling.Play(1.5f);
        Assert.Equal(0.77f, Bowling.Setter.transform.position.y, 4);
    }

    [Fact]
    public void Ball_under_the_terrain_starts_no_round_and_is_pushed_once()
    {
        Program.Load("Bowling");
        Rigidbody rb = Bowling.Ball.GetComponent<Rigidbody>();
        Bowling.Ball.transform.position = new Vector3(0, -2, 5);

        // No Throw is made here, yet Play alone returns a ball that sits at y -2. The setter stays
        // at 1.4, so no round starts.
        Bowling.Play(2);
        Near(new Vector3(0, 0.8f, 0), Bowling.Ball.transform.position);
        Assert.Equal(1.4f, Bowling.Setter.transform.position.y);
        // The first contact uses up the single push. A velocity set after it comes through a
        // second contact unchanged.
        Contact(Bowling.Ball);
        rb.velocity = new Vector3(1, 0, 0);
        Contact(Bowling.Ball);
        Near(new Vector3(1, 0, 0), rb.velocity);
    }

    [Fact]
    public void Pinsetter_sets_the_lifted_pins_back_then_a_new_rack()
    {
        Program.Load("Bowling");
        Vector3[] places = Bowling.Pins.Select(pin => pin.transform.position).ToArray();
        GameObject sweepBar = Bowling.Setter.GetComponent<BowlingCleaner>().cleaner;

        // Pins 0 and 1 fall. The other pins are lifted and set back.
        Bowling.Throw(0, 1);
        Bowling.Play(1.5f);
        Assert.Equal(0.77f, Bowling.Setter.transform.position.y, 4);
        // While the setter is down at 0.77, the sweep bar sits below 0.6.
        Assert.True(sweepBar.transform.position.y < 1.2f - 0.6f);
        Bowling.Play(1.5f);
        // At 3 s the standing pins 2 to 9 are held up at 1.33.
        Assert.All(Bowling.Pins.Skip(2), pin => Assert.Equal(1.33f, pin.transform.position.y, 4));
        // At 6 s the cycle is over. The setter is back at 1.4, the fallen pins stay hidden, and
        // pins 2 to 9 stand at the places recorded before the throw.
        Bowling.Play(3);
        Assert.Equal(1.4f, Bowling.Setter.transform.position.y);
        Assert.All(Bowling.Pins.Take(2), pin => Assert.False(pin.activeSelf));
        for (int i = 2; i < 10; i++)
        {
            Near(places[i], Bowling.Pins[i].transform.position);
        }

        // After this second throw, a full 6 s cycle leaves all ten pins active at their first
        // places, which is a new rack.
        Bowling.Throw(2);
        Bowling.Play(6);
        for (int i = 0; i < 10; i++)
        {
            Assert.True(Bowling.Pins[i].activeSelf);
            Near(places[i], Bowling.Pins[i].transform.position);
        }
    }

    [Fact]
    public void Throw_during_a_cycle_is_ignored()
    {
        Program.Load("Bowling");
        Bowling.Throw(0);
        // The second Throw comes 2 s into the first cycle. At 6.5 s the first cycle is done. If
        // the second Throw had started its own cycle, that cycle would be only 4.5 s along, and
        // pin 0 would not still be hidden.
        Bowling.Play(2);
        Bowling.Throw();
        Bowling.Play(4.5f);

        Assert.Equal(1.4f, Bowling.Setter.transform.position.y);
        Assert.False(Bowling.Pins[0].activeSelf);
    }

    [Fact]
    public void Throw_leaving_none_standing_sets_a_new_rack_and_the_score_restarts_at_the_next_pin()
    {
        Program.Load("Bowling");
        // With all ten pins down, the cycle racks all ten again. The score still reads 10 until
        // the next fall, and that fall counts from 1.
        Bowling.Throw(0, 1, 2, 3, 4, 5, 6, 7, 8, 9);
        Bowling.Play(6);

        Assert.All(Bowling.Pins, pin => Assert.True(pin.activeSelf));
        Assert.Equal("10 quilles", Bowling.Score.text);
        Bowling.Throw(5);
        Assert.Equal("1 quilles", Bowling.Score.text);
    }

    [Fact]
    public void Pin_in_the_pit_is_hidden_with_its_sphere()
    {
        Program.Load("Bowling");
        // The sphere is fetched while pin 3 is still active.
        GameObject sphere = Bowling.Pins[3].GetComponent<BowlingQuille>().Sphere;

        Program.Touch(Bowling.Pins[3], "OnTriggerEnter", Bowling.Fosse);
        Assert.False(Bowling.Pins[3].activeSelf);
        Assert.False(sphere.activeSelf);
        Assert.True(Bowling.Pins[4].activeSelf);
    }

    [Fact]
    public void Pins_entering_the_pit_turn_the_score_from_0_to_2()
    {
        Program.Load("Bowling");
        Text score = Bowling.Score;
        Assert.Equal("0 quilles", score.text);

        Bowling.Throw(0, 1);
        // The score text follows the throw at once, with no frames stepped.
        Assert.Equal("2 quilles", score.text);
    }

    [Fact]
    public void Barrier_button_raises_the_barrier_to_maxAltitude_then_lowers_it_to_minAltitude()
    {
        Program.Load("Bowling");
        // The barrier starts at its lower height, -0.3.
        Assert.Equal(-0.3f, Bowling.Barrier.transform.position.y, 4);

        // Unity's screen origin is bottom-left, so the click lands 20 px from the left edge and 40
        // px from the top.
        Engine.Click(20, Screen.height - 40);
        Program.Frames(75);
        // After 75 frames the barrier is near -0.05, the midpoint of -0.3 and 0.2.
        Assert.InRange(Bowling.Barrier.transform.position.y, -0.07f, -0.03f);
        Program.Frames(100);
        Assert.Equal(0.2f, Bowling.Barrier.transform.position.y, 4);
        Engine.Click(20, Screen.height - 40);
        Program.Frames(175);
        Assert.Equal(-0.3f, Bowling.Barrier.transform.position.y, 4);
    }

    [Fact]
    public void Reset_reloads_the_scene_and_keeps_the_rig_where_it_was()
    {
        Program.Load("Bowling");
        Bowling.Throw(0);
        Bowling.Rig.transform.position = new Vector3(3, 0, 4);
        // A 90 degree yaw turns the rig's forward from (0, 0, 1) to (1, 0, 0). The assertions
        // check both the position and that forward after the reload.
        Bowling.Rig.transform.rotation = Quaternion.Euler(0, 90, 0);

        Bowling.Rig.GetComponent<ResetScene>().Reset();
        Program.Frames(1);
        Assert.Equal("0 quilles", Bowling.Score.text);
        Near(new Vector3(3, 0, 4), Bowling.Rig.transform.position);
        Near(new Vector3(1, 0, 0), Bowling.Rig.transform.forward);
    }

    [Fact]
    public void First_load_with_keepPosition_leaves_the_rig_where_the_scene_has_it()
    {
        // Clearing the static stored flag makes this load count as the first one.
        ResetScene.stored = false;
        Program.Load("Bowling");

        Near(new Vector3(0, 0, -2), Bowling.Rig.transform.position);
    }

    [Fact]
    public void Reset_without_keepPosition_puts_the_rig_back_where_the_scene_has_it()
    {
        Program.Load("Bowling");
        Bowling.Rig.GetComponent<ResetScene>().keepPosition = false;
        Bowling.Rig.transform.position = new Vector3(3, 0, 4);

        Bowling.Rig.GetComponent<ResetScene>().Reset();
        // keepPosition is cleared again after Reset, before the frame that reloads the scene.
        Bowling.Rig.GetComponent<ResetScene>().keepPosition = false;
        Program.Frames(1);
        Near(new Vector3(0, 0, -2), Bowling.Rig.transform.position);
    }
}
