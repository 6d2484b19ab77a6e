// Stand-in engine (not Unity): networking where the game is its own server and client, so Command
// and ClientRpc methods run locally.
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {

        public bool isClient
        {
            get { return true; }
        }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        static uint sNextId = 1;

        public uint netId { get; internal set; }

        internal void Spawned()
        {
            netId = sNextId++;
        }
    }

    public static class NetworkServer
    {
        /// <summary>Gives the object's NetworkIdentity its id; an object without one is refused, as Unity does.</summary>
        public static void Spawn(GameObject inObject)
        {
            NetworkIdentity identity = inObject.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + inObject.name + " has no NetworkIdentity. Please add a NetworkIdentity to " + inObject.name);
                return;
            }
            identity.Spawned();
        }
    }
}
