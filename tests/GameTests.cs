/*
 * Plays the game through Example's text commands and checks the scene, the clock and the scripts'
 * static counters. Each test begins with Play, which resets the clock and scene, loads the menu
 * and clicks PlayMode. The helpers turn world offsets into screen pixels through the main camera
 * and send drag, release, tap, hit and wait commands. They then look objects up by name or by the
 * Bird tag. Since Example's own fields are static too, the tests cannot overlap.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static state, as in the engine: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The Pivot_ position from Example.Build, where a waiting bird is expected to sit.
    /// </summary>
    static readonly Vector3 pivot = new Vector3(-3, -1, 0);

    /// <summary>
    /// The PlayMode click loads level 1 and runs its first frame within the same Run. Each later
    /// command then adds at least one more frame.
    /// </summary>
    static void Play(params string[] commands)
    {
        Example.Start(1024, 768);
        Example.Run("click PlayMode");
        foreach (string command in commands) Example.Run(command);
    }

    // Holds the mouse at pivot + (dx, dy) in world units.
    static void Pull(float dx, float dy)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(pivot + new Vector3(dx, dy, 0));
        // If nothing is held yet, the drag also picks up the newest bird.
        Example.Run($"drag {p.x} {p.y}");
    }

    // Pulls and lets go; returns where the bird was let go.
    static Vector3 Fling(float dx = -1, float dy = 0)
    {
        Pull(dx, dy);
        // Read after the drag's frame and before release, so this is where the pull left the bird.
        Vector3 launch = CurrentBird.transform.position;
        Example.Run("release");
        return launch;
    }

    // Flings the waiting bird into the sling; the next bird waits after it.
    static void Shoot()
    {
        Fling();
        Example.Run($"hit {CurrentBird.name} Sling");
        // 55 frames, enough for the next bird to appear, which NextBirdWaitsOneSecondAfterAHit
        // expects between 0.92 and 1.12 seconds after a hit.
        Example.Run("wait 1.1");
    }

    /// <summary>
    /// The newest active Bird-tagged object in scene order, or null once none remain.
    /// </summary>
    static GameObject CurrentBird => GameObject.FindWithTag("Bird");
    static Vector3 Velocity => CurrentBird.GetComponent<Rigidbody2D>().velocity;
    static GameObject Find(string name) => GameObject.Find(name);
    static int Count(string name) => Engine.scene.Count(o => o.name == name);
    static int Dots => Engine.scene.Count(o => o.name == "Dot(Clone)" && o.transform.position.x > -1000);
    /// <summary>
    /// -5000 is the local x at which hidden windows and golds are parked.
    /// </summary>
    static bool Shows(string name) => Find(name).transform.localPosition.x != -5000;
    /// <summary>
    /// Compares by the length of the difference, with a tolerance of 0.01 world units.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

    [Fact]
    public void MenuPlaysReturnsAndExits()
    {
        Play();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("Bird_angry(Clone)", CurrentBird.name);
        Near(pivot, CurrentBird.transform.position);
        Example.Run("click MenuMode");
        Assert.Equal(0, Application.loadedLevel);
        Assert.NotNull(Find("Menu"));
        bool quit = false;
        Application.quitting += () => quit = true;
        Example.Run("click Exit");
        Assert.True(quit);
    }

    [Fact]
    public void CameraFitsTheScreen()
    {
        Example.Start(800, 400);
        Example.Run("click PlayMode");
        // xUnit rounds both values to three decimals before comparing.
        Assert.Equal(2.8f, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void AimFollowsTheMouseWithinTheSpring()
    {
        Play();
        Pull(-0.6f, -0.3f);
        Near(pivot + new Vector3(-0.6f, -0.3f, 0), CurrentBird.transform.position);
        // 26.57 degrees is the angle of (0.6, 0.3), the direction from the bird back to the pivot.
        Assert.Equal(26.57f, CurrentBird.transform.localRotation.eulerAngles.z, 1);
        Assert.True(Dots > 0);
        Pull(-3, 0);
        // A pull of 3 is expected to be held at length 1, the springRange set in Build.
        Near(pivot + new Vector3(-1, 0, 0), CurrentBird.transform.position);
        // Pulling to the right of the pivot should mirror the bird, and it should stay mirrored
        // until a pull goes back to the left.
        Pull(0.5f, 0);
        Assert.True(CurrentBird.transform.localScale.x < 0);
        Pull(0.6f, 0.1f);
        Assert.True(CurrentBird.transform.localScale.x < 0);
        Pull(-0.5f, 0);
        Pull(-0.6f, -0.1f);
        Assert.True(CurrentBird.transform.localScale.x > 0);
    }

    [Fact]
    public void LaunchFlingsAgainstThePull()
    {
        Play();
        Fling(-0.5f, 0);
        // A pull of 0.5 gives a speed of 6.5. The release frame adds one step of gravity, 9.81 ×
        // 0.02 ≈ 0.2, and 25 more frames make about 26 × 0.196 ≈ 5.1 downward.
        Near(new Vector3(6.5f, -0.2f, 0), Velocity);
        Assert.Equal(0, Count("Circle") + Count("Dot(Clone)"));
        Example.Run("wait 0.5");
        Near(new Vector3(6.5f, -5.1f, 0), Velocity);
        // release cleared held, so this drag picks up the flying bird, which must not be pulled
        // back behind the sling.
        Example.Run("drag 100 230");
        Assert.True(CurrentBird.transform.position.x > -3);
        Example.Run("release");
        Example.Run($"hit {CurrentBird.name} Sling");
        Example.Run("wait 1.1");
        Shoot();
        Shoot();
        Fling();
        Assert.Equal(3f, CurrentBird.GetComponent<Rigidbody2D>().mass);
    }

    [Fact]
    public void HeldDragLaunchesAfterThreeSeconds()
    {
        Play();
        Pull(-1, 0);
        Example.Run("wait 1");
        Assert.Equal(Bird.timer / 3, Find("TimeBar").GetComponent<UISlider>().value, 1);
        Assert.Equal(0, Velocity.x);
        Example.Run("wait 2");
        // A full pull of 1 is expected to launch at 13, twice the 6.5 that a pull of 0.5 gives.
        // Gravity changes only y.
        Assert.Equal(13, Velocity.x, 1);
        Assert.Equal(0, Find("TimeBar").GetComponent<UISlider>().value);
    }

    [Fact]
    public void SlingTrailsTheBirdAndParksAfterLaunch()
    {
        Play();
        Pull(-0.5f, -0.5f);
        Example.Run("wait 0.1");
        Vector3 underlay = Find("underlay").transform.position;
        Near(CurrentBird.transform.position + new Vector3(-0.2f, -0.1f, 0), underlay);
        Assert.Equal(45, Find("underlay").transform.localRotation.eulerAngles.z, 1);
        LineRenderer band0 = Find("Rubber0").GetComponent<LineRenderer>(), band1 = Find("Rubber1").GetComponent<LineRenderer>();
        // The band roots are expected 0.1 to either side of the Sling at (-3, -1.2). Their far
        // ends follow the underlay, with band 1 set 0.5 nearer the camera.
        Near(new Vector3(-2.9f, -1.2f, 0), band0.GetPosition(0));
        Near(new Vector3(-3.1f, -1.2f, 0), band1.GetPosition(0));
        Near(underlay, band0.GetPosition(1));
        Near(underlay + new Vector3(0, 0, -0.5f), band1.GetPosition(1));
        Example.Run("release");
        Example.Run("wait 0.1");
        // After launch the underlay and bands are parked at x -1000.
        Assert.Equal(-1000, Find("underlay").transform.position.x);
        Near(new Vector3(-1000, 0, 0), band0.GetPosition(0));
        Near(new Vector3(-1000, 0, 0), band1.GetPosition(1));
    }

    [Fact]
    public void TapMovesOncePerFlightAndNotAfterAHit()
    {
        Play();
        Fling();
        Example.Run($"hit {CurrentBird.name} Sling");
        Example.Run("tap");
        // A tap after the first bird has hit something makes no Force.
        Assert.Equal(0, Count("Force(Clone)"));
        Example.Run("wait 1.1");
        Vector3 launch = Fling();
        Example.Run("wait 0.2");
        Example.Run("tap");
        Vector3 travel = CurrentBird.transform.position - launch;
        // The yellow bird's tap is expected to give speed 16.9 along its travel with y mirrored.
        // The second tap changes only gravity's one-frame step.
        Near(new Vector3(travel.x, -travel.y, 0).normalized * 16.9f, Velocity);
        Vector3 tapped = Velocity;
        Example.Run("tap");
        Near(tapped - new Vector3(0, 9.81f * Example.Frame, 0), Velocity);
        Example.Run($"hit {CurrentBird.name} Sling");
        Example.Run("wait 1.1");
        Fling();
        Example.Run("tap");
        // The white bird's tap drops one egg 0.5 below it; a second tap adds none.
        Near(CurrentBird.transform.position - new Vector3(0, 0.5f, 0), Find("Bird_Bomb1(Clone)").transform.position);
        Example.Run("tap");
        Assert.Equal(1, Count("Bird_Bomb1(Clone)"));
    }

    [Fact]
    public void NextBirdWaitsOneSecondAfterAHit()
    {
        Play();
        Fling();
        Example.Run("hit Bird_angry(Clone) Sling");
        // The hit command's own frame plus 45 frames is 0.92 seconds, with no yellow bird yet. Ten
        // more frames, 1.12 seconds, bring it in. The angry bird is still present at 1.92 seconds
        // and gone by 2.02.
        Example.Run("wait 0.9");
        Assert.Equal(0, Count("Bird_Yellow(Clone)"));
        Example.Run("wait 0.2");
        Near(pivot, Find("Bird_Yellow(Clone)").transform.position);
        Example.Run("wait 0.8");
        Assert.Equal(1, Count("Bird_angry(Clone)"));
        Example.Run("wait 0.1");
        Assert.Equal(0, Count("Bird_angry(Clone)"));
        Shoot();
        Shoot();
        Shoot();
        Example.Run("wait 1");
        Assert.Null(CurrentBird);
    }

    [Fact]
    public void BlocksBreakOnHardOrRepeatedHits()
    {
        Play();
        Fling();
        Example.Run("hit Bird_angry(Clone) Box1");
        Assert.Equal(1, Count("Explosion(Clone)"));
        Example.Run("wait 0.1");
        Assert.Null(Find("Box1"));
        Example.Run("hit Bird_angry(Clone) Pig1");
        Assert.Null(Find("Pig1"));
        Assert.Equal(1, GUIControl.destroyed);
        // Retagging the bird shows that a hit's effect on a box depends on the hitter's tag.
        CurrentBird.tag = "Egg";
        Example.Run("hit Bird_angry(Clone) Box3");
        Example.Run("wait 0.2");
        Assert.NotNull(Find("Box3"));
        Example.Run("wait 1.1");
        // A shorter pull is expected to leave Box2 standing on the first hit and to break it on
        // the second.
        Fling(-0.6f, 0);
        Example.Run("hit Bird_Yellow(Clone) Box2");
        Example.Run("wait 0.1");
        Assert.NotNull(Find("Box2"));
        Example.Run("hit Bird_Yellow(Clone) Box2");
        Example.Run("wait 0.1");
        Assert.Null(Find("Box2"));
    }

    [Fact]
    public void EggBombBlowsUpWhatItHits()
    {
        Play();
        Shoot();
        Shoot();
        Fling();
        Example.Run("tap");
        int explosions = Count("Explosion(Clone)");
        Example.Run("hit Bird_Bomb1(Clone) Box3");
        Assert.True(Count("Explosion(Clone)") > explosions);
        // The egg goes at once, but the box it hit lasts until a later frame.
        Assert.Null(Find("Bird_Bomb1(Clone)"));
        Assert.NotNull(Find("Box3"));
        Example.Run("wait 0.1");
        Assert.Null(Find("Box3"));
    }

    [Fact]
    public void AngryBirdTapMakesAForceForOneSecond()
    {
        Play();
        Vector3 launch = Fling();
        Example.Run("wait 0.2");
        Example.Run("tap");
        Vector3 bird = CurrentBird.transform.position;
        GameObject force = Find("Force(Clone)");
        // The Force is expected 2.5 ahead of the bird in x, moving at speed 2 along its travel. It
        // is still present after 0.92 seconds and gone by 1.02.
        Near(new Vector3(bird.x + 2.5f, bird.y, 0), force.transform.position);
        Near((bird - launch).normalized * 2, force.GetComponent<Rigidbody2D>().velocity);
        Example.Run("wait 0.9");
        Assert.NotNull(Find("Force(Clone)"));
        Example.Run("wait 0.1");
        Assert.Null(Find("Force(Clone)"));
    }

    [Fact]
    public void PigsShowGoldsThenSuccess()
    {
        Play();
        Fling();
        Example.Run("hit Bird_angry(Clone) Pig1");
        // One gold appears per pig destroyed. The third pig also brings up success and sets paused
        // to 1.
        Assert.True(Shows("gold1") && !Shows("gold2"));
        Assert.Equal("gold1", Find("gold1").GetComponent<Animator>().state);
        Example.Run("hit Bird_angry(Clone) Pig2");
        Assert.False(Shows("success"));
        Example.Run("hit Bird_angry(Clone) Pig3");
        Assert.True(Shows("gold3") && Shows("success"));
        Assert.Equal("successAnim", Find("success").GetComponent<Animator>().state);
        Assert.Equal(1, Flags.paused);
    }

    [Fact]
    public void FailShowsFourSecondsAfterTheLastBird()
    {
        Play();
        Shoot();
        Shoot();
        Shoot();
        Shoot();
        // The fail window is expected between 3.8 and 4 seconds after the last Shoot ends.
        Example.Run("wait 3.8");
        Assert.False(Shows("fail"));
        Example.Run("wait 0.2");
        Assert.True(Shows("fail"));
        Assert.Equal(1, Flags.paused);
    }

    [Fact]
    public void PauseBlocksAimingUntilClosed()
    {
        Play("click showPausewindow");
        Assert.True(Shows("pause"));
        Assert.Equal("quitAnim", Find("pause").GetComponent<Animator>().state);
        // Input is ignored while paused. held and the mouse position persist, though, so after
        // closing, the next frame's OnMouseDrag moves the bird.
        Pull(-1, 0);
        Near(pivot, CurrentBird.transform.position);
        Example.Run("click closePausewindow");
        Assert.False(Shows("pause"));
        Near(pivot + new Vector3(-1, 0, 0), CurrentBird.transform.position);
        // Once the fail window shows, the pause window is expected not to open.
        Example.Run("click gotoMenu");
        Assert.True(Shows("fail"));
        Example.Run("click showPausewindow");
        Assert.False(Shows("pause"));
    }

    [Fact]
    public void RetryAndNextStartTheLevelAfresh()
    {
        foreach (string button in new[] { "RetryMode", "NextMode" })
        {
            Play();
            Fling();
            Example.Run("hit Bird_angry(Clone) Pig1");
            Example.Run("click gotoMenu");
            Example.Run("click " + button);
            Near(pivot, Find("Bird_angry(Clone)").transform.position);
            Assert.False(Shows("fail") || Shows("gold1"));
            // Both buttons must zero these static counters, since the scene rebuild alone does not
            // reset them.
            Assert.Equal(0, GUIControl.destroyed + PrepareBirds.bird_index + Flags.paused);
            Assert.NotNull(Find("Pig1"));
        }
    }

    [Fact]
    public void StartAgainClearsTheShotAndResetsBoxes()
    {
        Play();
        Shoot();
        Shoot();
        Fling();
        Example.Run("tap");
        Example.Run("hit Bird_White(Clone) Pig3");
        // Moves a box so the test can check that StartAgain returns it to its built position of
        // (2, -2.5).
        Find("Box1").transform.position = new Vector3(5, 5, 0);
        Example.Run("click StartAgain");
        Example.Run("wait 0.1");
        foreach (string name in new[] { "Bird_Yellow(Clone)", "Bird_White(Clone)", "Bird_Bomb1(Clone)", "Explosion(Clone)" })
            Assert.Equal(0, Count(name));
        Near(pivot, Find("Bird_angry(Clone)").transform.position);
        Near(new Vector3(2, -2.5f, 0), Find("Box1").transform.position);

        Play();
        Fling();
        Example.Run("click StartAgain");
        Near(pivot, Find("Bird_angry(Clone)").transform.position);
    }

    [Fact]
    public void MinimapFollowsItsMarkers()
    {
        Play();
        Camera minimap = Find("Minimap").GetComponent<Camera>();
        // Rect.ToString rounds to two decimals, so the rect is effectively compared to two places.
        Assert.Equal(new Rect(0.7163f, 0.7884f, 0.2163f, 0.1442f).ToString(), minimap.rect.ToString());
        Assert.Equal(4 * minimap.rect.height, minimap.orthographicSize, 4);
        Find("MinimapTopLeft").transform.position = new Vector3(0, 3, 0);
        Example.Run("wait 0.02");
        // World x 0, the main camera's own x, is expected to map to half the screen's width.
        Assert.Equal(0.5f, minimap.rect.x, 3);
        Assert.True(minimap.enabled);
        // Deactivating a marker is expected to disable the minimap camera on the next frame.
        Find("MinimapTopLeft").SetActive(false);
        Example.Run("wait 0.02");
        Assert.False(minimap.enabled);
    }
}
