/*
 * Turns the mesh inside out at start by negating every normal and reversing each triangle's
 * winding in all submeshes, then gives the result to the MeshCollider.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (filter != null)
        {
            // MeshFilter.mesh returns this object's own instance, so the shared mesh asset is left
            // unchanged.
            Mesh mesh = filter.mesh;
            Vector3[] normals = mesh.normals;
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = -normals[i];
            }
            mesh.normals = normals;

            for (int m = 0; m < mesh.subMeshCount; m++)
            {
                int[] triangles = mesh.GetTriangles(m);
                for (int i = 0; i < triangles.Length; i += 3)
                {
                    // Swapping the first two indices reverses the winding, for example (0,1,2)
                    // becomes (1,0,2), which flips which side faces the camera.
                    int temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                }
                // The edited index array takes effect only once it is written back for each
                // submesh.
                mesh.SetTriangles(triangles, m);
            }
        }
        GetComponent<MeshCollider>().sharedMesh = filter.mesh;
    }

}
