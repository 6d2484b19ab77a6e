// Calls the framework parts the game never calls, on input it makes, and prints the results.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Gives the state list a pool of five fresh states, prints the first and last ids of the array
/// handed to BufferFull, and exposes GetState through Record so Main can drive it.
/// </summary>
public class RecordedStates : NoClientStateList
{
    protected override State[] GetCustomInactiveStates()
    {
        return new State[] { new State(), new State(), new State(), new State(), new State() };
    }

    protected override State GetCurrentCustomState()
    {
        return GetInactiveState();
    }

    protected override void BufferFull(State[] inStates)
    {
        // Reads entries 0 and Length - 1, so it expects at least one state in inStates.
        Console.WriteLine("Full state buffer handed on: ids " + inStates[0].mId + " to " + inStates[inStates.Length - 1].mId);
    }

    public void Record()
    {
        GetState();
    }
}

public static class Program
{
    public static void Main()
    {
        StandIn.Reset();
        StandIn.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "example-prefs"));
        // A fixed seed of 1 makes the random aim point printed below come out the same on every
        // run.
        UnityEngine.Random.InitState(1);

        // Enemy is 10 ahead on team 1, Ally is 12 ahead on team 0, and Behind is 10 back on team
        // 1, so only Enemy is both ahead of the origin and off team 0.
        NoFPSTarget enemy = AddTarget("Enemy", 1, new Vector3(0, 0, 10));
        AddTarget("Ally", 0, new Vector3(0, 0, 12));
        AddTarget("Behind", 1, new Vector3(0, 0, -10));
        List<NoFPSTarget> targets = new List<NoFPSTarget>();
        NoFPSTargets.Instance().GetTargets(Vector3.zero, Vector3.forward, 30, 0, ref targets, 1, 20);
        // targets[0] throws if the query found nothing.
        Console.WriteLine("Target for team 0 in a 30 degree cone ahead: " + targets[0].name);
        StandIn.Step();
        // The 0.5 shift along X falls between two Step calls, so it is the single frame of
        // movement that lies behind the velocity printed next.
        enemy.transform.position += new Vector3(0.5f, 0, 0);
        StandIn.Step();
        Console.WriteLine("Enemy moved 0.5 in a frame: velocity " + enemy.mVelocity + ", aim point " + enemy.GetRandomAimPos());

        NoFPSProjectileTargetSolution solution = new NoFPSProjectileTargetSolution();
        solution.SetWeaponInfo(Vector3.zero, Quaternion.identity, Vector3.zero, 100);
        solution.SetProjectileInfo(-9.81f, 50);
        solution.SetTargetInfo(new Vector3(0, 0, 100), new Vector3(10, 0, 0), 10);
        // Ignoring gravity, a 50/s shot meets a target 100 ahead moving 10/s sideways when (10t)²
        // + 100² = (50t)², so t ≈ 2.04 s and the lead is about 20.4 along X.
        Console.WriteLine("Target 100 ahead moving 10/s sideways, shot 50/s: solved " + solution.CalculateSolution(false) + ", aim " + solution.mAimPos);
        solution.SetTargetInfo(new Vector3(0, 0, 100), new Vector3(60, 0, 0), 60);
        // At 60/s sideways the target outruns a 50/s shot, because (60t)² + 100² = (50t)² has no
        // real t.
        Console.WriteLine("Moving 60/s: solved " + solution.CalculateSolution(false));

        GameObject road = new GameObject("Road");
        road.AddComponent<MeshCollider>().sharedMesh = Grid();
        NoMeshSmoothCollider smooth = road.AddComponent<NoMeshSmoothCollider>();
        smooth.Init();
        // Grid maps UV to column × 1/3 and row × 1/3, so (0.5, 0.5) is column 1.5 and row 1.5.
        // That is x 1.5 and z 3, inside the raised middle where the height is 1.
        NoMeshSmoothCollider.SurfaceInfoRequest surface = new NoMeshSmoothCollider.SurfaceInfoRequest { mInUV = new Vector2(0.5f, 0.5f) };
        smooth.GetSurfaceInfo(ref surface);
        Console.WriteLine("Bump road at UV (0.5, 0.5): " + surface.mOutPos + ", forward " + surface.mOutForward + ", up " + surface.mOutUp);
        // Grid emits two triangles per quad, taking quads in order of their first vertex (0, 1, 2,
        // 4, ...). Triangle 7 is therefore the second triangle of the quad starting at vertex 4,
        // made of vertices 5, 8 and 9, all on the raised rows.
        NoMeshSmoothCollider.QuadStripInfoRequest strip = new NoMeshSmoothCollider.QuadStripInfoRequest { mInTriangle = 7, mInFrontU = 0.5f };
        smooth.GetQuadStripInfo(ref strip);
        Console.WriteLine("Strip of triangle 7 at U 0.5: front " + strip.mOutFrontUPos + ", back " + strip.mOutBackUPos + "; centre line " + smooth.centerLineDis);

        Vector3 velocity = Vector3.zero;
        // Under ForceMode.Impulse, 10 on mass 2 changes velocity by 10 / 2 = 5, giving (5, 0, 0)
        // from rest.
        NoUtilPhysics.AddForce(new Vector3(10, 0, 0), ForceMode.Impulse, ref velocity, 2);
        Console.WriteLine("Impulse 10 on mass 2: " + velocity);
        GameObject body = new GameObject("Body");
        body.AddComponent<BoxCollider>().size = new Vector3(1, 2, 3);
        body.AddComponent<SphereCollider>().radius = 1;
        // The box holds 1 × 2 × 3 = 6 and the unit sphere holds 4π/3 ≈ 4.19, about 10.19 together.
        Console.WriteLine("Volume of a 1x2x3 box and a sphere of radius 1: " + NoUtilPhysics.GetVolumeMass(body.transform));
        NoUtilPhysics.SphereCollisionResults results = new NoUtilPhysics.SphereCollisionResults();
        // One sphere starts at the origin moving 10 along Z and the other rests 5 further along Z,
        // so the first heads straight at the second's centre.
        Console.WriteLine("Sphere moving 10 at a resting one 5 ahead: hit "
            + NoUtilPhysics.SphereCollision(Vector3.zero, new Vector3(0, 0, 10), new Vector3(0, 0, 5), Vector3.zero, 1, 1, 1, 1, ref results)
            + ", velocities " + results.mVelA + " " + results.mVelB);

        // Packs the six fields into one float and unpacks them, so the log shows what survives the
        // round trip.
        NoUtilTime time = NoUtilTime.GetTime(NoUtilTime.GetFloat(new NoUtilTime(1, 2, 3, 4, 5, 6)));
        Console.Write("1 h 2 min 3.456 s and back: ");
        NoUtilTime.Log(time);

        StandIn.AddPrefab("Net/Ship", root => root.AddComponent<NetworkIdentity>());
        StandIn.AddPrefab("Net/Rock", root => { });
        NoClientSpawn spawner = new GameObject("Spawner").AddComponent<NoClientSpawn>();
        spawner.Spawn("Net/Ship", spawned => Console.WriteLine("Spawned " + spawned.name + ", net id " + spawned.GetComponent<NetworkIdentity>().netId));
        // rock stays null unless the Rock callback runs, so the printed flag shows whether a
        // prefab without a NetworkIdentity was spawned.
        GameObject rock = null;
        spawner.Spawn("Net/Rock", spawned => rock = spawned);
        Console.WriteLine("Rock without a NetworkIdentity spawned: " + (rock != null));
        RecordedStates states = new GameObject("States").AddComponent<RecordedStates>();
        // Five recordings, one per state in the pool from GetCustomInactiveStates.
        for (int i = 0; i < 5; ++i)
        {
            states.Record();
        }
    }

    static NoFPSTarget AddTarget(string inName, int inTeamId, Vector3 inPosition)
    {
        GameObject target = new GameObject(inName);
        target.transform.position = inPosition;
        NoFPSTarget component = target.AddComponent<NoFPSTarget>();
        component.mTeamId = inTeamId;
        return component;
    }

    /// <summary>3 x 3 quads, 1 wide and 2 long, the middle row raised by 1.</summary>
    static Mesh Grid()
    {
        Vector3[] vertices = new Vector3[16];
        Vector2[] uv = new Vector2[16];
        List<int> triangles = new List<int>();
        for (int i = 0; i < 16; ++i)
        {
            int row = i / 4;
            int column = i % 4;
            // Rows 1 and 2 sit at height 1, and each row lies 2 further along Z. Vertex 5, at row
            // 1 and column 1, is therefore (1, 1, 2).
            vertices[i] = new Vector3(column, row == 1 || row == 2 ? 1 : 0, row * 2);
            uv[i] = new Vector2(column / 3f, row / 3f);
            // Only vertices off the last row and column start a quad, which gives 9 quads and 18
            // triangles.
            if (row < 3 && column < 3)
            {
                // Seen from above, each triangle winds clockwise, for example (0, 4, 1) then (1,
                // 4, 5) for the first quad. Unity draws that winding as facing up.
                triangles.AddRange(new int[] { i, i + 4, i + 1, i + 1, i + 4, i + 5 });
            }
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles.ToArray();
        return mesh;
    }
}
