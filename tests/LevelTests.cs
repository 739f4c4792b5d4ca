// One test for each thing the level does, then the rules they rest on. Each builds the
// example's level and steps it with input lines as a user types them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so each gets a fresh Level; fields start in the order
/// written, so the level, which clears the scene, is built before Get looks up its objects. Tests
/// run one at a time because the scene, keys, frame count and quit event are static.
/// </summary>
public class LevelTests
{
    readonly Level level = new Level();
    readonly GameManager gameManager = Get<GameManager>("GameManager");
    readonly Player player = Get<Player>("Player"), dummy = Get<Player>("Dummy");
    readonly Color white = new Color(1, 1, 1, 1), green = new Color(0, 1, 0, 1);

    static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    static Vector2 Velocity(string body) => Get<Rigidbody2D>(body).velocity;
    static Vector3 Position(string name) => GameObject.Find(name).transform.position;

    void Steps(int count, string line = "")
    {
        for (int i = 0; i < count; i++)
        {
            level.Step(line);
        }
    }

    /// <summary>Steps count times with line, reading after each step.</summary>
    T[] Trace<T>(int count, string line, Func<T> read) => Enumerable.Range(0, count).Select(_ => { level.Step(line); return read(); }).ToArray();

    [Fact]
    public void RunSpeedsUpToMaxRunSpeedThenSlowsToAStop()
    {
        // runAccel adds 0.5 a step; 13 right steps would reach 6.5, so speed stays at 5. Eight
        // idle steps take 0.5 each down to 1, then 0.5 and 0. Both arrows at once give -0.5.
        Assert.Equal(new[] { 0.5f, 1, 1.5f }, Trace(3, "RightArrow", () => Velocity("Player").x));
        Steps(10, "RightArrow");
        Assert.Equal(5f, Velocity("Player").x);
        Steps(8);
        Assert.Equal(new[] { 0.5f, 0 }, Trace(2, "", () => Velocity("Player").x));
        Steps(1, "LeftArrow RightArrow");
        Assert.Equal(-0.5f, Velocity("Player").x);
    }

    [Fact]
    public void RunCapIsCheckedBeforeTheAddAndSlowingWorksLeftward()
    {
        // With the cap at 4.8 the ninth step's -4.5 is still under it, so the tenth adds to -5 and
        // the last two add nothing; ten idle steps of 0.5 bring -5 back to 0.
        player.maxRunSpeed = 4.8f;
        Steps(12, "LeftArrow");
        Assert.Equal(-5f, Velocity("Player").x);
        Steps(10);
        Assert.Equal(0f, Velocity("Player").x);
    }

    [Fact]
    public void JumpOnlyWhileTheFootTouchesSomethingNotCantJump()
    {
        Steps(1, "Space");
        Steps(1, "+PlayerFoot:Wall");
        Steps(1, "Space");
        Assert.Equal(0f, Velocity("Player").y);
        Steps(1, "+PlayerFoot:Ground");
        // Velocity is set between steps since nothing here integrates physics; the jump turns both
        // -3 and 4 into jumpForce, 10, instead of adding to them.
        Get<Rigidbody2D>("Player").velocity = new Vector2(0, -3);
        Steps(1, "Space");
        Assert.Equal(10f, Velocity("Player").y);
        Get<Rigidbody2D>("Player").velocity = new Vector2(0, 4);
        Steps(1, "Space");
        Assert.Equal(10f, Velocity("Player").y);
        Steps(1, "+PlayerFoot:Plat");
        // Leaving Plat clears canJump in that step, since its Exit comes after Ground's Stay; the
        // next step, with only Ground's Stay, the test expects it back.
        Assert.Equal(new[] { false, true }, Trace(2, "-PlayerFoot:Plat", () => player.canJump));
        Steps(1, "-PlayerFoot:Ground");
        Get<Rigidbody2D>("Player").velocity = Vector2.zero;
        Steps(1, "Space");
        Assert.Equal(0f, Velocity("Player").y);
    }

    [Fact]
    public void CameraFollowsThePlayerLeadingTowardTheArrowHeld()
    {
        // The player's x stays 3 because velocity never moves it; the camera sits 7 ahead toward
        // the arrow held, 10 or -4, and on the player, 3, with none.
        player.transform.position = new Vector3(3, 0, 0);
        Steps(1, "RightArrow");
        Assert.Equal(new Vector3(10, 0, -10), Position("Main Camera"));
        Steps(1, "LeftArrow");
        Assert.Equal(-4f, Position("Main Camera").x);
        Steps(1);
        Assert.Equal(3f, Position("Main Camera").x);
    }

    [Fact]
    public void EachStepRecordsTheActionThatHappened()
    {
        Steps(1, "+PlayerFoot:Ground");
        foreach (string line in new[] { "Space", "LeftArrow", "RightArrow", "LeftArrow Space", "RightArrow Space", "-PlayerFoot:Ground", "RightArrow Space" })
        {
            level.Step(line);
        }
        // Index 0 stays None and step n's action sits at index n: the grounding step records None,
        // and after the foot leaves Ground 'RightArrow Space' records only Right. Index 9 belongs
        // to a step never run.
        Player.Actions[] expected = { 0, 0, Player.Actions.Jump, Player.Actions.Left, Player.Actions.Right, Player.Actions.LeftJump, Player.Actions.RightJump, 0, Player.Actions.Right, 0 };
        Assert.Equal(expected, gameManager.currentActions.Take(10));
    }

    [Fact]
    public void RecordingGrowsBy5000WhenFullAndKeepsWhatItHad()
    {
        // One right step and 4998 idle ones fill indices 1 to 4999 of the first 5000; the 5000th
        // step's Left lands at index 5000 of the grown array, with index 1 still Right.
        Steps(1, "RightArrow");
        Steps(4998);
        Assert.Equal(5000, gameManager.currentActions.Length);
        Steps(1, "LeftArrow");
        Assert.Equal(10000, gameManager.currentActions.Length);
        Assert.Equal(Player.Actions.Right, gameManager.currentActions[1]);
        Assert.Equal(Player.Actions.Left, gameManager.currentActions[5000]);
    }

    [Fact]
    public void RespawnPutsBothBodiesOnTheSavePointAndStartsANewRound()
    {
        player.transform.position = new Vector3(5, 2, 0);
        dummy.transform.position = new Vector3(7, 3, 0);
        Get<Rigidbody2D>("Dummy").velocity = new Vector2(1, 1);
        Steps(3, "RightArrow");
        // Steps 1 to 3 held RightArrow, so the round that ends here holds Right at index 3; the
        // player comes back 1.05 above the save point and the dummy on it.
        Steps(1, "R");
        Assert.Equal(new Vector3(0, 1.05f, 0), Position("Player"));
        Assert.Equal(new Vector3(0, 0, 0), Position("Dummy"));
        Assert.Equal(Vector2.zero, Velocity("Player"));
        Assert.Equal(Vector2.zero, Velocity("Dummy"));
        Assert.True(dummy.isReplaying);
        Assert.Equal(Player.Actions.Right, gameManager.previousActions[3]);
        Steps(1, "LeftArrow");
        Assert.Equal(new Player.Actions[] { 0, Player.Actions.Left, 0, 0 }, gameManager.currentActions.Take(4));
        level.Step("R", 2);
        Assert.Equal(Player.Actions.Left, gameManager.previousActions[1]);
    }

    [Fact]
    public void DummyReplaysTheLastRoundStepByStep()
    {
        foreach (string line in new[] { "+PlayerFoot:Ground +DummyFoot:Ground", "RightArrow", "RightArrow Space", "", "LeftArrow", "LeftArrow Space" })
        {
            level.Step(line);
        }
        Assert.Equal(Vector2.zero, Velocity("Dummy"));
        Steps(1, "R");
        // The round recorded at indices 1 to 6 is None, Right, RightJump, None, Left, LeftJump;
        // replay step k gives that action's velocity, and y stays 10 after the jump since nothing
        // here pulls it down.
        Vector2[] expected = { new Vector2(0, 0), new Vector2(0.5f, 0), new Vector2(1, 10), new Vector2(0.5f, 10), new Vector2(0, 10), new Vector2(-0.5f, 10) };
        Assert.Equal(expected, Trace(6, "", () => Velocity("Dummy")));
        // After 5000 replay steps in all the dummy has stopped, and the player, given no keys, is
        // still.
        Steps(4994);
        Assert.Equal(0f, Velocity("Dummy").x);
        Assert.Equal(Vector2.zero, Velocity("Player"));
    }

    [Fact]
    public void SavePointBecomesTheRespawnPointAndDropsTheRecordedPath()
    {
        Steps(2, "RightArrow");
        // SavePoint1's collider is on, so the '>' word reaches the player; the highlight and the
        // disabled collider then move from SavePoint0 to SavePoint1.
        Steps(1, ">Player:SavePoint1");
        Assert.Same(GameObject.Find("SavePoint1"), gameManager.currentSavePoint);
        Assert.Equal("SavePointHighlighted", Get<SpriteRenderer>("SavePoint1").sprite.name);
        Assert.False(Get<BoxCollider2D>("SavePoint1").enabled);
        Assert.Equal("SavePoint", Get<SpriteRenderer>("SavePoint0").sprite.name);
        Assert.True(Get<BoxCollider2D>("SavePoint0").enabled);
        Steps(1, "R");
        Assert.Equal(new Vector3(30, 1.05f, 0), Position("Player"));
        Assert.Equal(new Vector3(30, 0, 0), Position("Dummy"));
        Assert.False(dummy.isReplaying);
        Assert.All(gameManager.previousActions, action => Assert.Equal(Player.Actions.None, action));
    }

    [Fact]
    public void GoalShowsTheFinishCanvas()
    {
        Assert.False(player.canvas.enabled);
        Steps(1, ">Player:Goal");
        Assert.True(player.canvas.enabled);
    }

    [Fact]
    public void EscapeQuits()
    {
        Steps(1, "RightArrow");
        Assert.False(level.quit);
        Steps(1, "Escape");
        Assert.True(level.quit);
    }

    [Fact]
    public void ButtonIsPressedByPlayerOrDummyAndReleasedByEithersExit()
    {
        // Ground is neither body, so Button1 stays white. The first exit from Button0 whitens it
        // though the player is still on; the player's Stay on the next step turns it green again.
        Steps(1, "+Dummy:Button0 +Player:Button0 +Ground:Button1");
        Assert.Equal(green, Get<SpriteRenderer>("Button0").color);
        Assert.Equal(white, Get<SpriteRenderer>("Button1").color);
        Steps(1, "-Dummy:Button0");
        Assert.Equal(white, Get<SpriteRenderer>("Button0").color);
        Steps(1);
        Assert.Equal(green, Get<SpriteRenderer>("Button0").color);
        Steps(1, "-Player:Button0");
        Assert.Equal(white, Get<SpriteRenderer>("Button0").color);
    }

    [Fact]
    public void ElevatorRisesWhileHeldSinksBackAndSnapsToItsEnds()
    {
        Steps(1, "+Player:Button0");
        // The contact goes in after that step's FixedUpdate, and y first changes a step later:
        // 0.25 a step up to 1, where it stays.
        Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1, 1 }, Trace(5, "", () => Position("Elevator").y));
        Steps(1, "-Player:Button0");
        Assert.Equal(new[] { 0.75f, 0.5f, 0.25f, 0, 0 }, Trace(5, "", () => Position("Elevator").y));
        // At 0.3 the fourth step would reach 1.2 going up or -0.2 going down; the exact ends
        // expected show the elevator held at them.
        Get<Elevator>("Elevator").speed = 0.3f;
        Steps(1, "+Player:Button0");
        Steps(4);
        Assert.Equal(new Vector3(10, 1, 0), Position("Elevator"));
        Steps(1, "-Player:Button0");
        Steps(4);
        Assert.Equal(new Vector3(10, 0, 0), Position("Elevator"));
    }

    [Fact]
    public void PlatMovesByItsButtonsTurnsAtCornersStopsAndResumes()
    {
        Steps(1, "+Player:Button1 +Dummy:Button2");
        // With Button1 and Button2 held, the plat moves from (20,0) by 0.5 on both axes a step, to
        // the corner (21,1).
        Assert.Equal(new[] { new Vector3(20.5f, 0.5f, 0), new Vector3(21, 1, 0) }, Trace(2, "", () => Position("Plat")));
        Steps(1, "-Dummy:Button2");
        Assert.Equal(new[] { new Vector3(20.5f, 0, 0), new Vector3(20.5f, 0.5f, 0) }, Trace(2, "", () => Position("Plat")));
        Steps(1, "-Player:Button1");
        Steps(1, "+Player:Button2");
        Assert.Equal(new Vector3(20.5f, 1, 0), Position("Plat"));
        Steps(1);
        Assert.Equal(new Vector3(20, 1, 0), Position("Plat"));
    }
}
