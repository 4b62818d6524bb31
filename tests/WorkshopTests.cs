/*
 * Xunit facts that drive the Workshop scene. They screw a bolt in with a screwdriver or a wrench
 * through VRTK snap drop zones, switch a tool's grab mechanic with the use button, and fire the
 * flare gun. Further facts cover zone highlighting, a limit zone that clamps a hovering cube, and
 * toggle zones that switch each other off. PlaceWith and HoverLimitZone share the common setup.
 * BoltY gives the bolt height, which starts at 1 and drops as the bolt goes in.
 */
using System.Linq;
using UnityEngine;
using VRTK;
using VRTK.GrabAttachMechanics;
using Xunit;

public class WorkshopTests
{
    /// <summary>
    /// Places the bolt in its hole and the tool in the bolt's tool zone, and takes the tool in hand to turn it.
    /// </summary>
    static void PlaceWith(GameObject tool)
    {
        Program.Place(Workshop.Bolt, Workshop.HoleZone);
        Program.Place(tool, Workshop.ToolZone);
        Program.Hand(tool).Grabbed();
    }

    static float BoltY()
    {
        return Workshop.Bolt.transform.position.y;
    }

    [Fact]
    public void Screwdriver_turns_the_bolt_in_by_screwThread_a_turn_within_its_size()
    {
        Program.Load("Workshop");
        PlaceWith(Workshop.Screwdriver);

        // A turn of -1440 lowers the bolt by 0.005. A far larger turn stops it at 0.01 below its
        // start, so the depth is capped.
        Program.Turn(Workshop.Screwdriver, -1440);
        Assert.Equal(1 - 0.005f, BoltY(), 5);
        Program.Turn(Workshop.Screwdriver, -100000);
        Assert.Equal(1 - 0.01f, BoltY(), 5);
    }

    [Fact]
    public void A_snapped_object_that_is_no_tool_is_passed_over_for_the_next_tool()
    {
        Program.Load("Workshop");
        Program.Place(Workshop.Bolt, Workshop.HoleZone);
        Program.Place(Workshop.Cube, Workshop.ToolZone);
        // The cube fills the tool zone and is then taken out. The screwdriver snapped in
        // afterwards must still drive the bolt the same 0.005.
        Program.TakeOut(Workshop.Cube, Workshop.ToolZone);

        Program.Place(Workshop.Screwdriver, Workshop.ToolZone);
        Program.Hand(Workshop.Screwdriver).Grabbed();
        Program.Turn(Workshop.Screwdriver, -1440);
        Assert.Equal(1 - 0.005f, BoltY(), 5);
    }

    [Fact]
    public void Bolt_is_grabbed_only_at_the_top_and_taking_it_out_releases_the_tool()
    {
        Program.Load("Workshop");
        PlaceWith(Workshop.Screwdriver);
        VRTK_InteractableObject bolt = Program.Hand(Workshop.Bolt);

        Program.Turn(Workshop.Screwdriver, -1440);
        // Halfway in, a grab on the bolt is refused.
        bolt.Grabbed();
        Assert.False(bolt.IsGrabbed());
        // Turning back to 0 brings the bolt up to 1. Taking it out of the hole then leaves the
        // hole zone empty, the bolt grabbed and the screwdriver no longer in use.
        Program.Turn(Workshop.Screwdriver, 0);
        Assert.Equal(1, BoltY(), 5);
        Program.TakeOut(Workshop.Bolt, Workshop.HoleZone);
        Assert.True(bolt.IsGrabbed());
        Assert.Null(Workshop.HoleZone.GetComponent<VRTK_SnapDropZone>().GetCurrentSnappedObject());
        Assert.False(Workshop.Screwdriver.GetComponent<ScrewableObjectTool>().GetInUse());
    }

    [Fact]
    public void Use_button_switches_the_tool_between_turning_and_carrying()
    {
        Program.Load("Workshop");
        Program.Place(Workshop.Bolt, Workshop.HoleZone);
        Program.Place(Workshop.Screwdriver, Workshop.ToolZone);
        VRTK_InteractableObject screwdriver = Program.Hand(Workshop.Screwdriver);

        // Each StartUsing toggles the mechanic. The first switches to child-of-controller
        // (carrying), and the second switches back to rotate-transform (turning).
        screwdriver.StartUsing();
        Assert.IsType<VRTK_ChildOfControllerGrabAttach>(screwdriver.grabAttachMechanicScript);
        screwdriver.StartUsing();
        Assert.IsType<VRTK_RotateTransformGrabAttach>(screwdriver.grabAttachMechanicScript);
        screwdriver.Grabbed();
        Program.Turn(Workshop.Screwdriver, -1440);
        Assert.Equal(1 - 0.005f, BoltY(), 5);
    }

    [Fact]
    public void Wrench_turns_count_opposite_to_the_screwdriver()
    {
        Program.Load("Workshop");
        PlaceWith(Workshop.Wrench);

        // A positive 1440 on the wrench gives the same 0.005 that -1440 gives on the screwdriver.
        Program.Turn(Workshop.Wrench, 1440);
        Assert.Equal(1 - 0.005f, BoltY(), 5);
    }

    [Fact]
    public void Wrench_backward_turn_moves_nothing_holds_the_bolt_and_narrows_the_range()
    {
        Program.Load("Workshop");
        PlaceWith(Workshop.Wrench);
        Program.Turn(Workshop.Wrench, 1440);

        // Turning back from 1440 to 1000 leaves the depth at 0.005 and makes the bolt ungrabbable.
        // A huge turn then reaches only the 0.01 cap.
        Program.Turn(Workshop.Wrench, 1000);
        Assert.Equal(1 - 0.005f, BoltY(), 5);
        Assert.False(Program.Hand(Workshop.Bolt).isGrabbable);
        Program.Turn(Workshop.Wrench, 100000);
        Assert.Equal(1 - 0.01f, BoltY(), 5);
    }

    [Fact]
    public void Using_the_flare_gun_shoots_a_flare()
    {
        Program.Load("Workshop");

        Program.Hand(Workshop.Gun).StartUsing();
        // Assert.Single fails unless exactly one object tagged Flare exists. That one flare must
        // start at the gun's position.
        GameObject flare = Assert.Single(GameObject.FindGameObjectsWithTag("Flare"));
        BowlingTests.Near(Workshop.Gun.transform.position, flare.transform.position);
    }

    [Fact]
    public void Grabbed_part_highlights_its_zones_until_released()
    {
        Program.Load("Workshop");

        Program.Hand(Workshop.Part).Grabbed();
        // The highlights switch on one frame after the grab and off one frame after the release.
        Program.Frames(1);
        Assert.All(Workshop.PartZones, zone => Assert.True(zone.highlightAlwaysActive));
        Program.Hand(Workshop.Part).Ungrabbed();
        Program.Frames(1);
        Assert.All(Workshop.PartZones, zone => Assert.False(zone.highlightAlwaysActive));
    }

    /// <summary>
    /// The cube, in hand, hovers over the limit zone at the given point for one frame.
    /// </summary>
    static Vector3 HoverLimitZone(Vector3 point)
    {
        Program.Hand(Workshop.Cube).Grabbed();
        Workshop.Cube.transform.position = point;
        Program.Touch(Workshop.LimitZone, "OnTriggerEnter", Workshop.Cube);
        // The position is read after the frame, so it shows any clamping.
        Program.Frames(1);
        return Workshop.Cube.transform.position;
    }

    [Fact]
    public void Global_box_holds_a_hovering_object_and_a_switched_off_axis_pins_it()
    {
        Program.Load("Workshop");

        // The point (9, 3, 4) is pulled back to (1, 1, 4), with x and y held and z left as it was.
        // The cube's forward is also set to the zone's.
        BowlingTests.Near(new Vector3(1, 1, 4), HoverLimitZone(new Vector3(9, 3, 4)));
        BowlingTests.Near(Workshop.LimitZone.transform.forward, Workshop.Cube.transform.forward);
    }

    [Fact]
    public void Local_box_turns_with_its_object()
    {
        Program.Load("Workshop");

        // With the zone's scene rotation, z 9 is held to 4.5. Once the zone is turned to identity,
        // the same point stops at 5.
        BowlingTests.Near(new Vector3(0, 1, 4.5f), HoverLimitZone(new Vector3(0, 1, 9)));
        Workshop.LimitZone.transform.rotation = Quaternion.identity;
        BowlingTests.Near(new Vector3(0, 1, 5), HoverLimitZone(new Vector3(0, 1, 9)));
    }

    [Fact]
    public void Nothing_is_clamped_while_the_zone_holds_an_object()
    {
        Program.Load("Workshop");
        Program.Place(Workshop.Part, Workshop.LimitZone);

        // With the part snapped in, (9, 3, 9) comes back unchanged.
        BowlingTests.Near(new Vector3(9, 3, 9), HoverLimitZone(new Vector3(9, 3, 9)));
    }

    [Fact]
    public void Hovering_one_zone_switches_the_others_off_until_it_is_empty()
    {
        Program.Load("Workshop");
        GameObject chosen = Workshop.ToggleZones[1].gameObject;

        // Snapping the cube into the middle zone deactivates the first and third zones. One frame
        // after the cube is taken out, all three are active again.
        Program.Place(Workshop.Cube, chosen);
        Assert.Equal(new[] { false, true, false }, Workshop.ToggleZones.Select(zone => zone.gameObject.activeSelf));
        Program.TakeOut(Workshop.Cube, chosen);
        Program.Frames(1);
        Assert.All(Workshop.ToggleZones, zone => Assert.True(zone.gameObject.activeSelf));
    }
}
