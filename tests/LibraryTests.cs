// The framework parts the game never calls: targets, aiming, the smooth mesh surface, physics
// helpers, times and client networking, run on the stand-in engine.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>
/// Facts that touch scene objects, targets, files or prefabs call StartWorld first. The projectile,
/// force, sphere collision and time facts work on plain values and build no world.
/// </summary>
public class LibraryTests
{
    /// <summary>
    /// Offers five inactive PositionState objects. The state-list fact expects BufferFull to be
    /// handed five states at a time, with ids running on from one buffer to the next.
    /// </summary>
    public class PositionStates : NoClientStateList
    {
        public class PositionState : State
        {
            /// <summary>
            /// The snapshot of the list's mPosition, written by GetCurrentCustomState.
            /// </summary>
            public Vector3 mPosition;
        }

        public Vector3 mPosition;
        /// <summary>
        /// One entry per BufferFull call, as space-separated "id:x" pairs, so the fact can compare
        /// whole buffers as strings.
        /// </summary>
        public List<string> mHandedOn = new List<string>();

        /// <summary>
        /// GetCurrentCustomState casts what GetInactiveState returns to PositionState. Every state
        /// offered here must therefore be a PositionState, or that cast throws
        /// InvalidCastException.
        /// </summary>
        protected override State[] GetCustomInactiveStates()
        {
            return new State[] { new PositionState(), new PositionState(), new PositionState(), new PositionState(), new PositionState() };
        }

        protected override State GetCurrentCustomState()
        {
            // Reuses an inactive state rather than allocating one, and overwrites its position.
            PositionState state = (PositionState)GetInactiveState();
            state.mPosition = mPosition;
            return state;
        }

        protected override void BufferFull(State[] inStates)
        {
            // For five states holding x 0 to 4 this builds "0:0 1:1 2:2 3:3 4:4 "; Trim removes
            // the trailing space.
            string text = string.Empty;
            foreach (State state in inStates)
            {
                text += state.mId + ":" + ((PositionState)state).mPosition.x + " ";
            }
            mHandedOn.Add(text.Trim());
        }

        /// <summary>
        /// mPosition must be set before GetState, because GetCurrentCustomState reads it. Otherwise
        /// the state would carry the previous call's position.
        /// </summary>
        public void Record(Vector3 inPosition)
        {
            mPosition = inPosition;
            GetState();
        }
    }

    /// <summary>Keeps the hook's default inactive states and makes each state itself.</summary>
    public class OwnStates : NoClientStateList
    {
        /// <summary>
        /// Allocates a fresh State on every call instead of taking an inactive one. The fact still
        /// expects GetState to number them 0, 1, and so on.
        /// </summary>
        protected override State GetCurrentCustomState()
        {
            return new State();
        }

        public State Record()
        {
            return GetState();
        }
    }

    /// <summary>
    /// Resets StandIn and points the persistent data path at a freshly named temp folder, so runs
    /// do not share files. Seeding Random with 1 makes random picks such as GetRandomAimPos repeat
    /// from run to run.
    /// </summary>
    static void StartWorld()
    {
        StandIn.Reset();
        StandIn.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        UnityEngine.Random.InitState(1);
    }

    /// <summary>
    /// Team 0 targets are left out of Search, as the own-team fact shows. Targets meant to be found
    /// therefore use team 1.
    /// </summary>
    static NoFPSTarget AddTarget(int inTeamId, Vector3 inPosition)
    {
        GameObject target = new GameObject("Target");
        target.transform.position = inPosition;
        NoFPSTarget component = target.AddComponent<NoFPSTarget>();
        component.mTeamId = inTeamId;
        return component;
    }

    /// <summary>
    /// Looks from the origin along +z, passing 30 and 0, into a fresh list. inMaxReturned caps the
    /// result: Search(1, 20) gives a single target and Search(0, 40) gives none.
    /// </summary>
    static List<NoFPSTarget> Search(uint inMaxReturned, uint inMaxSearched)
    {
        List<NoFPSTarget> found = new List<NoFPSTarget>();
        NoFPSTargets.Instance().GetTargets(Vector3.zero, Vector3.forward, 30, 0, ref found, inMaxReturned, inMaxSearched);
        return found;
    }

    /// <summary>
    /// Weapon at the origin with no rotation, target 100 ahead on z, target speed taken from its
    /// velocity's magnitude. Callers must still call CalculateSolution.
    /// </summary>
    static NoFPSProjectileTargetSolution Solution(Vector3 inTargetVelocity, float inSpeed, float inGravity, float inZeroDistance)
    {
        NoFPSProjectileTargetSolution solution = new NoFPSProjectileTargetSolution();
        solution.SetWeaponInfo(Vector3.zero, Quaternion.identity, Vector3.zero, inZeroDistance);
        solution.SetProjectileInfo(inGravity, inSpeed);
        solution.SetTargetInfo(new Vector3(0, 0, 100), inTargetVelocity, inTargetVelocity.magnitude);
        return solution;
    }

    /// <summary>3 x 3 quads, 1 wide and 2 long, on an object at x = 10; rows at the given heights.</summary>
    static NoMeshSmoothCollider Road(float[] inRowHeights)
    {
        // Vertex i sits in column i % 4 (x 0 to 3) and row i / 4 (z 0, 2, 4, 6), at that row's
        // height. For example, i = 6 gives (2, heights[1], 2). UV spans 0 to 1 across the grid.
        Vector3[] vertices = new Vector3[16];
        Vector2[] uv = new Vector2[16];
        List<int> triangles = new List<int>();
        for (int i = 0; i < 16; ++i)
        {
            vertices[i] = new Vector3(i % 4, inRowHeights[i / 4], i / 4 * 2);
            uv[i] = new Vector2(i % 4 / 3f, i / 4 / 3f);
            // Only vertices that are not in the last column or last row start a quad, giving 9
            // quads and 18 triangles.
            if (i % 4 < 3 && i / 4 < 3)
            {
                // Two triangles per quad, so quad q owns triangles 2q and 2q + 1. Triangle 7 is
                // the second triangle of the quad at vertex 4, in row 1 between z 2 and z 4.
                triangles.AddRange(new int[] { i, i + 4, i + 1, i + 1, i + 4, i + 5 });
            }
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles.ToArray();
        GameObject road = new GameObject("Road");
        // Placed at x = 10, so the expected positions carry this offset, showing the outputs are
        // in world space.
        road.transform.position = new Vector3(10, 0, 0);
        road.AddComponent<MeshCollider>().sharedMesh = mesh;
        NoMeshSmoothCollider smooth = road.AddComponent<NoMeshSmoothCollider>();
        // Init runs only after the MeshCollider has been given the mesh.
        smooth.Init();
        return smooth;
    }

    static void AssertNear(Vector3 inExpected, Vector3 inActual, float inTolerance = 0.001f)
    {
        Assert.True(Vector3.Distance(inExpected, inActual) < inTolerance, "expected " + inExpected + ", got " + inActual);
    }

    /// <summary>
    /// Adds a new child to inRoot on each call and measures only that child. The children stay
    /// under the root, so later calls on the whole root include all of them.
    /// </summary>
    static float Volume(GameObject inRoot, Action<GameObject> inAddShape)
    {
        GameObject shape = new GameObject("Shape");
        shape.transform.SetParent(inRoot.transform, false);
        inAddShape(shape);
        return NoUtilPhysics.GetVolumeMass(shape.transform);
    }

    /// <summary>The shape added to an object of double scale.</summary>
    static Action<GameObject> Doubled(Action<GameObject> inAddShape)
    {
        return shape =>
        {
            // The scale is set before the shape is added.
            shape.transform.localScale = new Vector3(2, 2, 2);
            inAddShape(shape);
        };
    }

    /// <summary>
    /// With radius 1, height 4 gives a 2-long cylinder plus a whole sphere: 6.28319 + 4.18879.
    /// Height 1, below the diameter, is expected to count as the sphere alone.
    /// </summary>
    static void AddCapsule(GameObject inShape, float inHeight)
    {
        CapsuleCollider capsule = inShape.AddComponent<CapsuleCollider>();
        capsule.radius = 1;
        capsule.height = inHeight;
    }

    [Fact]
    public void TargetsRegisterAndReportVelocityAimPointsAndSearchCounts()
    {
        StartWorld();
        NoFPSTarget moving = AddTarget(1, new Vector3(0, 0, 10));
        NoFPSTarget still = AddTarget(1, new Vector3(1, 0, 10));
        GameObject head = new GameObject("Head");
        head.transform.SetParent(moving.transform, false);
        head.transform.localPosition = new Vector3(0, 1.5f, 0);
        moving.mAimTranforms = new Transform[] { head.transform };

        // The target moves 0.5 along x between two steps, and the fact expects mVelocity to be
        // (0.5, 0, 0). The target that did not move keeps zero.
        StandIn.Step();
        moving.transform.position += new Vector3(0.5f, 0, 0);
        StandIn.Step();

        AssertNear(new Vector3(0.5f, 0, 0), moving.mVelocity);
        AssertNear(Vector3.zero, still.mVelocity);
        // The head's world position is the moved target (0.5, 0, 10) plus its local offset (0,
        // 1.5, 0). With a single aim transform, the random pick must be the head. A target with no
        // aim transforms gives its own position.
        AssertNear(new Vector3(0.5f, 1.5f, 10), moving.GetAimPos(0));
        AssertNear(new Vector3(0.5f, 1.5f, 10), moving.GetRandomAimPos());
        AssertNear(still.transform.position, still.GetRandomAimPos());
        // Both targets lie about 10 ahead, so a cap of 1 returns only one of them.
        Assert.Single(Search(1, 20));
        Assert.Contains(moving, Search(10, 20));
        Assert.Contains(still, Search(10, 20));
    }

    [Fact]
    public void TargetSearchSkipsOwnTeamOutsideTheConeInactiveAndAZeroCount()
    {
        StartWorld();
        NoFPSTarget enemy = AddTarget(1, new Vector3(0, 0, 10));
        // Three targets that must not be found: one on team 0, one at (10, 0, 5), far off the +z
        // line, and one inactive.
        AddTarget(0, new Vector3(0, 0, 10));
        AddTarget(1, new Vector3(10, 0, 5));
        AddTarget(1, new Vector3(0, 0, 12)).gameObject.SetActive(false);

        List<NoFPSTarget> found = Search(10, 40);

        Assert.NotEmpty(found);
        Assert.All(found, target => Assert.Same(enemy, target));
        // A cap of 0 returns nothing even though a valid target exists.
        Assert.Empty(Search(0, 40));
    }

    [Fact]
    public void DestroyedTargetsLeaveTheSearch()
    {
        StartWorld();
        NoFPSTarget live = AddTarget(1, new Vector3(0, 0, 10));
        // Nine targets are destroyed before StandIn.Step. The repeated one-result searches must
        // each still return the single live target.
        for (int i = 0; i < 9; ++i)
        {
            UnityEngine.Object.Destroy(AddTarget(1, new Vector3(0, 0, 10)).gameObject);
        }
        StandIn.Step();

        for (int i = 0; i < 5; ++i)
        {
            Assert.Same(live, Assert.Single(Search(1, 1)));
        }
    }

    [Fact]
    public void ProjectileSolutionLeadsAMovingTargetAndAllowsForDrop()
    {
        NoFPSProjectileTargetSolution solution = Solution(new Vector3(10, 0, 0), 50, -9.81f, 0);

        // Without gravity, the flight time t solves |(10t, 0, 100)| = 50t.
        Assert.True(solution.CalculateSolution(false));

        // Flight time 100 / sqrt(50^2 - 10^2) = 2.0412 s: the target is then 20.41 along x, and the
        // 102.06 to it drops 0.5 * 9.81 * 2.0412^2 = 20.44, aimed above.
        AssertNear(new Vector3(20.412f, 20.438f, 100), solution.mAimPos);
    }

    [Fact]
    public void ProjectileSolutionAimsAtAStationaryTargetAboveItsDropUnlessZeroedAtItsRange()
    {
        // Target 100 ahead and still, bullet speed 100, so the flight time is 1 s. With gravity
        // the drop is 0.5 * 9.81 * 1 = 4.905, and the aim point rises by that amount. Zeroing at
        // 100 brings the aim back near the target, within 0.2.
        NoFPSProjectileTargetSolution plain = Solution(Vector3.zero, 100, 0, 0);
        NoFPSProjectileTargetSolution falling = Solution(Vector3.zero, 100, -9.81f, 0);
        NoFPSProjectileTargetSolution zeroed = Solution(Vector3.zero, 100, -9.81f, 100);

        Assert.True(plain.CalculateSolution(false));
        Assert.True(falling.CalculateSolution(false));
        Assert.True(zeroed.CalculateSolution());

        AssertNear(new Vector3(0, 0, 100), plain.mAimPos);
        AssertNear(new Vector3(0, 4.905f, 100), falling.mAimPos);
        AssertNear(new Vector3(0, 0, 100), zeroed.mAimPos, 0.2f);
    }

    [Fact]
    public void ProjectileSolutionFailsForATargetItCannotReach()
    {
        // Closing at 50 against a bullet at 50, they meet at t = 1 with z = 50. A receding target
        // at 50 is never caught, and neither is one fleeing at 60. Crossing at 60 fails because
        // the sideways speed exceeds 50.
        NoFPSProjectileTargetSolution closing = Solution(new Vector3(0, 0, -50), 50, 0, 0);
        NoFPSProjectileTargetSolution receding = Solution(new Vector3(0, 0, 50), 50, 0, 0);
        NoFPSProjectileTargetSolution fleeing = Solution(new Vector3(0, 0, 60), 50, 0, 0);
        NoFPSProjectileTargetSolution crossing = Solution(new Vector3(60, 0, 0), 50, 0, 0);
        // A preset aim point shows that a failed solution leaves mAimPos untouched.
        crossing.mAimPos = new Vector3(1, 2, 3);

        Assert.True(closing.CalculateSolution(false));
        AssertNear(new Vector3(0, 0, 50), closing.mAimPos);
        Assert.False(receding.CalculateSolution(false));
        Assert.False(fleeing.CalculateSolution(false));
        Assert.False(crossing.CalculateSolution(false));
        Assert.Equal(new Vector3(1, 2, 3), crossing.mAimPos);
    }

    [Fact]
    public void SmoothColliderFollowsAGridMeshSmoothly()
    {
        StartWorld();
        // UV (1/3, 1/3) falls exactly on vertex 5, which is (11, 1, 2) in world space.
        NoMeshSmoothCollider smooth = Road(new float[] { 0, 1, 1, 0 });
        NoMeshSmoothCollider.SurfaceInfoRequest surface = new NoMeshSmoothCollider.SurfaceInfoRequest();
        surface.mInUV = new Vector2(0.5f, 0.5f);
        NoMeshSmoothCollider.QuadStripInfoRequest strip = new NoMeshSmoothCollider.QuadStripInfoRequest();
        // Triangle 7 lies in row 1. A front U of 0.5 picks the middle of its width.
        strip.mInTriangle = 7;
        strip.mInFrontU = 0.5f;

        smooth.GetSurfaceInfo(ref surface);
        smooth.GetQuadStripInfo(ref strip);

        // Rows 0, 1, 1, 0 high: Catmull-Rom through them peaks at 1.125 midway, not flat at 1.
        AssertNear(new Vector3(11, 1, 2), smooth.GetCatmullSurfacePos(new Vector2(1 / 3f, 1 / 3f)));
        // The UV midpoint maps to x 10 + 1.5 and z 3, at the curve's peak height.
        AssertNear(new Vector3(11.5f, 1.125f, 3), surface.mOutPos);
        // The rise and fall are symmetric about the middle, so the slope there is zero. The frame
        // is therefore the plain axes.
        AssertNear(Vector3.forward, surface.mOutForward);
        AssertNear(Vector3.right, surface.mOutRight);
        AssertNear(Vector3.up, surface.mOutUp);
        // Row 1's front edge is at z 4 and its back edge at z 2. Both rows are at height 1, so the
        // strip ends stay at 1.
        AssertNear(new Vector3(11.5f, 1, 4), strip.mOutFrontUPos);
        AssertNear(new Vector3(11.5f, 1, 2), strip.mOutBackUPos);
        // The curve's length, summed over the same 100 steps outside the code.
        Assert.Equal(6.50502f, smooth.centerLineDis, 3);
    }

    [Fact]
    public void SmoothColliderOnAFlatGridIsThePlainSurface()
    {
        StartWorld();
        NoMeshSmoothCollider smooth = Road(new float[] { 0, 0, 0, 0 });
        NoMeshSmoothCollider.QuadStripInfoRequest strip = new NoMeshSmoothCollider.QuadStripInfoRequest();
        // Triangle 99 is beyond the 18 triangles and U 2 is past 1. The fact expects the first row
        // (z 0 to 2) at its right edge, x 13.
        strip.mInTriangle = 99;
        strip.mInFrontU = 2;

        smooth.GetQuadStripInfo(ref strip);

        foreach (Vector2 uv in new Vector2[] { new Vector2(0.1f, 0.05f), new Vector2(0.5f, 0.5f), new Vector2(0.9f, 0.75f), new Vector2(-1, 2) })
        {
            // UV (-1, 2) is expected to land on the clamped corner (0, 1), which is (10, 0, 6).
            Vector2 inside = new Vector2(Mathf.Clamp01(uv.x), Mathf.Clamp01(uv.y));
            AssertNear(new Vector3(10 + 3 * inside.x, 0, 6 * inside.y), smooth.GetCatmullSurfacePos(uv));
        }
        // On a flat grid the centre line is simply the grid's depth.
        Assert.Equal(6f, smooth.centerLineDis, 3);
        AssertNear(new Vector3(13, 0, 2), strip.mOutFrontUPos);
        AssertNear(new Vector3(13, 0, 0), strip.mOutBackUPos);
    }

    [Fact]
    public void AddForceChangesVelocityByEachMode()
    {
        Vector3 force = new Vector3(10, 0, 0);
        Vector3 byForce = Vector3.one;
        Vector3 byAcceleration = Vector3.one;
        Vector3 byImpulse = Vector3.one;
        Vector3 byVelocityChange = Vector3.one;

        // Mass 2, starting velocity 1 on each axis. The expected values imply Force and
        // Acceleration are scaled by a step of 0.02: 10 / 2 * 0.02 = 0.1 and 10 * 0.02 = 0.2.
        // Impulse adds 10 / 2 = 5, and VelocityChange adds the full 10.
        NoUtilPhysics.AddForce(force, ForceMode.Force, ref byForce, 2);
        NoUtilPhysics.AddForce(force, ForceMode.Acceleration, ref byAcceleration, 2);
        NoUtilPhysics.AddForce(force, ForceMode.Impulse, ref byImpulse, 2);
        NoUtilPhysics.AddForce(force, ForceMode.VelocityChange, ref byVelocityChange, 2);

        AssertNear(new Vector3(1.1f, 1, 1), byForce);
        AssertNear(new Vector3(1.2f, 1, 1), byAcceleration);
        AssertNear(new Vector3(6, 1, 1), byImpulse);
        AssertNear(new Vector3(11, 1, 1), byVelocityChange);
    }

    [Fact]
    public void VolumeMassAddsEachColliderShapeOfATree()
    {
        StartWorld();
        GameObject body = new GameObject("Body");
        // The body's own box contributes 1 * 2 * 3 = 6 to the whole-tree total.
        body.AddComponent<BoxCollider>().size = new Vector3(1, 2, 3);

        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[] { Vector3.zero, new Vector3(2, 1, 1) };

        // A unit sphere: 4/3 * pi = 4.18879.
        Assert.Equal(4.18879f, Volume(body, shape => shape.AddComponent<SphereCollider>().radius = 1), 4);
        Assert.Equal(4.18879f + 6.28319f, Volume(body, shape => AddCapsule(shape, 4)), 4);
        Assert.Equal(4.18879f, Volume(body, shape => AddCapsule(shape, 1)), 4);
        // The mesh's bounds are 2 by 1 by 1, and the fact expects their volume, 2.
        Assert.Equal(2f, Volume(body, shape => shape.AddComponent<MeshCollider>().sharedMesh = mesh), 4);
        // The result equals a sphere of radius 0.5 (0.52360) plus a 1-long cylinder of radius 0.5
        // (0.78540), matching a radius of 0.5 and a height of 2.
        Assert.Equal(0.52360f + 0.78540f, Volume(body, shape => shape.AddComponent<CharacterController>()), 4);
        // Sums the box and all six children added above, and the second argument 2 doubles that
        // total.
        Assert.Equal(2 * (6f + 4.18879f + 10.47198f + 4.18879f + 2f + 1.30900f), NoUtilPhysics.GetVolumeMass(body.transform, 2), 3);

        // Doubled in scale: radii and lengths double; a mesh's world bounds are already doubled.
        Assert.Equal(33.51032f, Volume(body, Doubled(shape => shape.AddComponent<SphereCollider>().radius = 1)), 3);
        // At radius 2 the sphere is 33.51032. The 4-long cylinder adds pi * 4 * 4 = 50.26548.
        Assert.Equal(33.51032f + 50.26548f, Volume(body, Doubled(shape => AddCapsule(shape, 4))), 3);
        Assert.Equal(4.18879f + 6.28319f, Volume(body, Doubled(shape => shape.AddComponent<CharacterController>())), 3);
        // The mesh bounds double on every axis, so 2 * 8 = 16.
        Assert.Equal(16f, Volume(body, Doubled(shape => shape.AddComponent<MeshCollider>().sharedMesh = mesh)), 3);
    }

    [Fact]
    public void SphereCollisionBouncesByMassAndElasticity()
    {
        NoUtilPhysics.SphereCollisionResults equal = new NoUtilPhysics.SphereCollisionResults();
        NoUtilPhysics.SphereCollisionResults heavier = new NoUtilPhysics.SphereCollisionResults();
        NoUtilPhysics.SphereCollisionResults inelastic = new NoUtilPhysics.SphereCollisionResults();
        Vector3 start = new Vector3(0, 0, 5);
        Vector3 step = new Vector3(0, 0, 10);

        // Both radii are 1, so A starting at 0 touches B at 5 once A reaches 3.
        Assert.True(NoUtilPhysics.SphereCollision(Vector3.zero, step, start, Vector3.zero, 1, 1, 1, 1, ref equal));
        // B has mass 3. Elastically, A gets (1 - 3) / 4 * 10 = -5 and B gets 2 * 1 / 4 * 10 = 5.
        Assert.True(NoUtilPhysics.SphereCollision(Vector3.zero, step, start, Vector3.zero, 1, 1, 1, 3, ref heavier));
        // With elasticity 0 both share the common velocity 10 * 1 / 2 = 5.
        Assert.True(NoUtilPhysics.SphereCollision(Vector3.zero, step, start, Vector3.zero, 1, 1, 1, 1, ref inelastic, 0));

        // They touch after 3 of the 10; equal masses swap velocities, so A stays there and B goes on 7.
        AssertNear(new Vector3(0, 0, 3), equal.mPosA);
        AssertNear(new Vector3(0, 0, 12), equal.mPosB);
        AssertNear(Vector3.zero, equal.mVelA);
        AssertNear(step, equal.mVelB);
        AssertNear(new Vector3(0, 0, -5), heavier.mVelA);
        AssertNear(new Vector3(0, 0, 5), heavier.mVelB);
        AssertNear(new Vector3(0, 0, 5), inelastic.mVelA);
        AssertNear(new Vector3(0, 0, 5), inelastic.mVelB);
    }

    [Fact]
    public void SphereCollisionMissesShortAwayAndBeside()
    {
        NoUtilPhysics.SphereCollisionResults results = new NoUtilPhysics.SphereCollisionResults();
        Vector3 start = new Vector3(0, 0, 5);

        // A moving only 2 stops short of 3, moving away never closes the gap, and B at x 3 is
        // beside A's path, farther than the summed radii of 2. Each miss leaves A at its end point
        // with its velocity unchanged.
        Assert.False(NoUtilPhysics.SphereCollision(Vector3.zero, new Vector3(0, 0, 2), start, Vector3.zero, 1, 1, 1, 1, ref results));
        AssertNear(new Vector3(0, 0, 2), results.mPosA);
        Assert.False(NoUtilPhysics.SphereCollision(Vector3.zero, new Vector3(0, 0, -10), start, Vector3.zero, 1, 1, 1, 1, ref results));
        AssertNear(new Vector3(0, 0, -10), results.mPosA);
        Assert.False(NoUtilPhysics.SphereCollision(Vector3.zero, new Vector3(0, 0, 10), new Vector3(3, 0, 5), Vector3.zero, 1, 1, 1, 1, ref results));
        AssertNear(new Vector3(0, 0, 10), results.mPosA);
        AssertNear(new Vector3(0, 0, 10), results.mVelA);
    }

    [Fact]
    public void TimeGoesRoundTripAndLogsItsParts()
    {
        // The six parts give 3600 + 120 + 3 + 0.4 + 0.05 + 0.006 = 3723.456 seconds.
        float seconds = NoUtilTime.GetFloat(new NoUtilTime(1, 2, 3, 4, 5, 6));
        string log = HubTests.Log(() =>
        {
            NoUtilTime.Log(NoUtilTime.GetTime(seconds));
            // 1.3 is held as a float just under it.
            NoUtilTime.Log(NoUtilTime.GetTime(1.3f));
            // The fact expects the null part to print as an empty slot between the separators.
            NoDebug.Log("a", null, 1);
        });
        Assert.Equal(3723.456f, seconds, 3);
        // Each logged call is one line of the text collected by HubTests.Log.
        Assert.Equal(new string[] { "H:1  |  M:2  |  S:3  |  T:4  |  H:5  |  T:6", "H:0  |  M:0  |  S:1  |  T:3  |  H:0  |  T:0", "a  |    |  1" },
            log.Trim().Split(Environment.NewLine));
    }

    [Fact]
    public void ClientSpawnSpawnsOnlyPrefabsWithANetworkIdentity()
    {
        StartWorld();
        // The prefabs are registered only if not yet loadable, so this fact does not add them
        // twice.
        if (Resources.Load("Net/Ship") == null)
        {
            StandIn.AddPrefab("Net/Ship", root => root.AddComponent<NetworkIdentity>());
            StandIn.AddPrefab("Net/Rock", root => { });
        }
        NoClientSpawn spawner = new GameObject("Spawner").AddComponent<NoClientSpawn>();
        List<GameObject> handled = new List<GameObject>();
        List<GameObject> called = new List<GameObject>();
        spawner.HandleSpawn += spawned => handled.Add(spawned);

        // Ship has a NetworkIdentity, Rock has none, and Missing does not exist. The callback is
        // expected only for Ship, which arrives active with a non-zero netId. HandleSpawn must see
        // the same objects as the callbacks.
        spawner.Spawn("Net/Ship", spawned => called.Add(spawned));
        spawner.Spawn("Net/Rock", spawned => called.Add(spawned));
        spawner.Spawn("Net/Missing", spawned => called.Add(spawned));

        Assert.Single(called);
        Assert.Equal("Ship(Clone)", called[0].name);
        Assert.True(called[0].activeInHierarchy);
        Assert.NotEqual(0u, called[0].GetComponent<NetworkIdentity>().netId);
        Assert.Equal(called, handled);
    }

    [Fact]
    public void StateListHandsOnItsBufferEachTimeItFills()
    {
        StartWorld();
        PositionStates states = new GameObject("States").AddComponent<PositionStates>();

        // Four records are one short of a buffer, so nothing has been handed on yet.
        for (int i = 0; i < 4; ++i)
        {
            states.Record(new Vector3(i, 0, 0));
        }
        Assert.Empty(states.mHandedOn);
        for (int i = 4; i < 10; ++i)
        {
            states.Record(new Vector3(i, 0, 0));
        }

        // Ten records fill two buffers, with ids and positions in recording order.
        Assert.Equal(new string[] { "0:0 1:1 2:2 3:3 4:4", "5:5 6:6 7:7 8:8 9:9" }, states.mHandedOn);
    }

    [Fact]
    public void StateListWithoutInactiveStatesOfItsOwnWakesCleanly()
    {
        StartWorld();
        OwnStates states = null;

        // Adding the component must log nothing, even though OwnStates supplies no inactive states
        // of its own.
        Assert.Equal(string.Empty, HubTests.Log(() => states = new GameObject("States").AddComponent<OwnStates>()));
        Assert.Equal(0, states.Record().mId);
        Assert.Equal(1, states.Record().mId);
    }
}
