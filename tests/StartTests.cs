/*
 * Drives the game scene through the test host and checks three areas: leaderboard sign-in and
 * score reporting, the blob's outline, mesh and springs, and several visual pieces (the mouth, the
 * horn trail, the worm arm and the pooled dust). Each test first advances the scene with Run or
 * Host.Frame, then changes state, advances again and asserts on what the components show. Console
 * output is redirected only inside a try block and is always restored in finally.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void LeaderboardSignsInFirstThenShowsTheBestScoreReportedWhileSignedIn()
    {
        // The scene is advanced a tenth of a second before the singleton is used; the first
        // SetScore happens while signed out, so no board may hold a score yet.
        Run(0.1f);
        ScoreManager score = ScoreManager.instance;
        score.SetScore();
        Assert.Empty(Social.Boards);

        // Log lines are captured so their order can be asserted; the finally block restores the
        // real writer even if a click throws.
        var output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            Click("Leaderboard");
            Assert.True(Social.localUser.authenticated);
            // The best score is set only after sign-in, so a single 500 entry proves only the
            // report made while signed in reached the board.
            PlayerPrefs.SetInt("BestPoints", 500);
            score.SetScore();
            Click("Leaderboard");
        }
        finally { System.Console.SetOut(console); }
        Assert.Equal(new long[] { 500 }, Social.Boards[ScoreManager.LeaderBoardID]);
        // Indexes 1 and 2 pin the first click's log lines to an exact order, so any extra log line
        // before them breaks these checks.
        string[] lines = output.ToString().Split('\n');
        Assert.Contains("User not logged in yet.", lines[1]);
        Assert.Contains("Authentication successful", lines[2]);
        Assert.Contains(lines, line => line.Contains("allready logged in"));
        Assert.Contains("500", lines.Last(line => line.Contains(ScoreManager.LeaderBoardID)));
        // Each of the two clicks must send exactly one analytics event.
        Assert.Equal(2, UnityEngine.Analytics.Analytics.Events.Count(e => e.name == "LeaderBoardButtonClick"));
    }

    [Fact]
    public void BlobBuildsItsOutlineAndCrossSpringsRedrawsItsMeshAndTiesTheFace()
    {
        Host.Frame();
        BlobConfigurator blob = Object.FindObjectOfType<BlobConfigurator>();
        LineRenderer line = blob.GetComponent<LineRenderer>();
        // The outline is closed by repeating the first point, so 8 outside vertices give 9 line
        // positions.
        Assert.Equal(blob.OutsideVerts.Count + 1, line.positionCount);
        Assert.Equal(line.GetPosition(0), line.GetPosition(line.positionCount - 1));
        Assert.Same(Player.Body, blob.centroid);
        var springs = blob.OutsideVerts.SelectMany(v => v.GetComponents<SpringJoint2D>()).ToList();
        // One spring per mirrored pair, each from a left-half vertex to a right-half vertex, so 8
        // vertices give 4 springs set to their starting distance.
        Assert.Equal(blob.OutsideVerts.Count / 2, springs.Count);
        Assert.All(springs, s => Assert.True(s.transform.localPosition.x < 0 && s.connectedBody.transform.localPosition.x > 0));
        Assert.All(springs, s => Assert.Equal(Vector3.Distance(s.transform.position, s.connectedBody.transform.position), s.distance, 1));

        GameObject vertex = blob.OutsideVerts[2];
        // After one frame, mesh vertex 3 follows outside vertex 2, so the mesh array is offset by
        // one from OutsideVerts.
        vertex.transform.localPosition += new Vector3(0.2f, 0, 0);
        Host.Frame();
        Assert.Equal(new Vector3(vertex.transform.localPosition.x, vertex.transform.localPosition.y, 0), blob.GetComponent<MeshFilter>().mesh.vertices[3]);
        Assert.Equal(vertex.transform.position.x, line.GetPosition(2).x, 4);

        var faceSprings = blob.Face.GetComponents<SpringJoint2D>();
        // The face holds one spring per outside vertex, in the same order.
        Assert.Equal(blob.OutsideVerts.Select(v => v.GetComponent<Rigidbody2D>()), faceSprings.Select(s => s.connectedBody));
        Assert.All(faceSprings, s => Assert.Equal(10f, s.frequency));
    }

    [Fact]
    public void MouthFacesTheTopTailSortsWithItsHornWormDrawsAndResetsAndDustIsPooled()
    {
        Run(0.1f);
        Transform mouth = Object.FindObjectOfType<MouthRotation>().transform;
        // An offset of (3, 3) is 45 degrees, so the mouth's up vector must be close to (0.7071,
        // 0.7071).
        Player.PlayerTop.transform.position = mouth.position + new Vector3(3, 3, 0);
        Host.Frame();
        Assert.True(Vector3.Distance(new Vector3(0.7071f, 0.7071f, 0), mouth.up) < 0.01f);

        Transform horn = Player.instance.transform.FindDeepChild("Horn");
        // After pressing 3 and waiting 0.04 s, the trail must copy the horn's layer 7 and use
        // sorting order 2.
        horn.GetComponent<SpriteRenderer>().sortingLayerID = 7;
        Input.Press("3");
        Run(0.04f);
        TrailRenderer tail = horn.GetComponentInChildren<TrailRenderer>();
        Assert.Equal(7, tail.sortingLayerID);
        Assert.Equal(2, tail.sortingOrder);

        GameObject arm = PoolManager.instance.ReuseObject(EnemieSpawner.instance.Enemies[0].GetComponent<EnemyLife>().Arm, new Vector3(5, 40, 0), Quaternion.identity);
        WormBodyLine worm = arm.GetComponent<WormBodyLine>();
        Vector3 rest = worm.BodyParts[1].transform.localPosition;
        // Only the first body part is simulated; part 2 stays kinematic.
        Assert.False(worm.BodyParts[0].GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(worm.BodyParts[2].GetComponent<Rigidbody2D>().isKinematic);
        worm.BodyParts[1].transform.localPosition += new Vector3(1, 0, 0);
        Host.Frame();
        Assert.Equal(worm.BodyParts[1].transform.position, worm.Line.GetPosition(1));
        // ResetPhysics makes every part kinematic, and re-enabling the arm must put part 1 back at
        // the position saved before it was moved.
        worm.ResetPhysics();
        Assert.All(worm.BodyParts, p => Assert.True(p.GetComponent<Rigidbody2D>().isKinematic));
        arm.SetActive(false);
        arm.SetActive(true);
        Assert.Equal(rest, worm.BodyParts[1].transform.localPosition);

        PlayerCollisionCenter center = Object.FindObjectOfType<PlayerCollisionCenter>();
        var dust = Private<System.Collections.Generic.List<GameObject>>(center, "CollisionParticles");
        center.OnCollisionVFX(new Vector3(1, 2, 0));
        Assert.Equal(new Vector3(1, 2, 0), dust[0].transform.position);
        Assert.True(dust[0].GetComponent<ParticleSystem>().isPlaying);
        // A call made right after the first leaves dust[1] inactive; after 0.32 s the next call
        // places and activates it.
        center.OnCollisionVFX(new Vector3(3, 3, 0));
        Assert.False(dust[1].activeSelf);
        Run(0.32f);
        center.OnCollisionVFX(new Vector3(4, 4, 0));
        Assert.Equal(new Vector3(4, 4, 0), dust[1].transform.position);
        Assert.True(dust[1].activeSelf);
    }
}
