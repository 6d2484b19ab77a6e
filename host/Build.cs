// Helpers for building the scenes and prefabs in code, in the plainest form: meshes are boxes,
// materials plain colours, audio sources silent.
using System;
using UnityEngine;

namespace Host
{
    public static class Build
    {
        /// <summary>A new object under inParent (or at the root) at a local position.</summary>
        public static GameObject Make(string inName, Transform inParent, Vector3 inLocalPosition, params Type[] inComponents)
        {
            GameObject go = new GameObject(inName, inComponents);
            if (inParent != null)
            {
                go.transform.SetParent(inParent, false);
            }
            go.transform.localPosition = inLocalPosition;
            return go;
        }

        public static GameObject Make(string inName, Transform inParent, params Type[] inComponents)
        {
            return Make(inName, inParent, Vector3.zero, inComponents);
        }

        public static Material Colour(Color inColor)
        {
            Material material = new Material(Shader.Find("Unlit/Color"));
            material.color = inColor;
            return material;
        }

        /// <summary>A box mesh of the given size around its centre.</summary>
        public static Mesh Box(Vector3 inSize)
        {
            Mesh mesh = new Mesh();
            Vector3 h = inSize * 0.5f;
            Vector3[] vertices = new Vector3[8];
            for (int i = 0; i < 8; ++i)
            {
                vertices[i] = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
            }
            mesh.vertices = vertices;
            mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            return mesh;
        }

        /// <summary>A visible box: a mesh filter with a box mesh and a plain coloured renderer.</summary>
        public static GameObject BoxModel(string inName, Transform inParent, Vector3 inLocalPosition, Vector3 inSize, Color inColor)
        {
            GameObject go = Make(inName, inParent, inLocalPosition, typeof(MeshFilter), typeof(MeshRenderer));
            go.GetComponent<MeshFilter>().sharedMesh = Box(inSize);
            go.GetComponent<MeshRenderer>().sharedMaterial = Colour(inColor);
            return go;
        }

        /// <summary>A box collider of the given size on a new child.</summary>
        public static BoxCollider BoxCollider(string inName, Transform inParent, Vector3 inLocalPosition, Vector3 inSize, bool inIsTrigger)
        {
            BoxCollider box = Make(inName, inParent, inLocalPosition, typeof(BoxCollider)).GetComponent<BoxCollider>();
            box.size = inSize;
            box.isTrigger = inIsTrigger;
            return box;
        }

        /// <summary>A UI object (with a RectTransform) under inParent.</summary>
        public static GameObject Ui(string inName, Transform inParent, params Type[] inComponents)
        {
            Type[] types = new Type[inComponents.Length + 1];
            types[0] = typeof(RectTransform);
            inComponents.CopyTo(types, 1);
            return Make(inName, inParent, types);
        }

        /// <summary>Children named after each sound, each with a silent AudioSource.</summary>
        public static void AudioChildren(Transform inParent, params string[] inNames)
        {
            foreach (string name in inNames)
            {
                Make(name, inParent, typeof(AudioSource));
            }
        }
    }
}
