/*
 * Builds a flat six-vertex strip mesh in the z = 0 plane, two units wide and one tall, and assigns
 * it to the MeshFilter on the scene object "face" when the scene starts.
 */
using UnityEngine;

public class CGOCtrl_TestMesh : MonoBehaviour
{
    private int		VERTICES_COUNT = 6;

    void Start()
    {
        MeshFilter meshFilter = (MeshFilter)GameObject.Find("face").GetComponent(typeof(MeshFilter));
        Mesh		mesh = meshFilter.mesh;

        // With 6 vertices, triangle_count is 6 - 2 = 4 and the index array holds 4 * 3 = 12
        // entries.
        Vector3[]       vertices = new Vector3[VERTICES_COUNT];

        int             triangle_count = VERTICES_COUNT - 2;

        int[]           indices = new int[triangle_count * 3];

        vertices[0] = new Vector3(0.0f, 0.0f, 0.0f);
        vertices[1] = new Vector3(0.0f, 1.0f, 0.0f);
        vertices[2] = new Vector3(1.0f, 0.0f, 0.0f);
        vertices[3] = new Vector3(1.0f, 1.0f, 0.0f);
        vertices[4] = new Vector3(2.0f, 0.0f, 0.0f);
        vertices[5] = new Vector3(2.0f, 1.0f, 0.0f);

        // Vertices are assigned before triangles because Unity checks that each triangle index
        // refers to an existing vertex.
        mesh.vertices = vertices;

        for (int n = 0; n < triangle_count; n++)
        {
            for (int i = 0; i < 3; i++)
            {
                // Odd triangles reverse their order so every triangle keeps the same winding. For
                // example, n = 0 gives 0,1,2, n = 1 gives 3,2,1, n = 2 gives 2,3,4 and n = 3 gives
                // 5,4,3.
                if (n % 2 == 0)
                {
                    indices[n * 3 + i] = n + i;
                }
                else
                {
                    indices[n * 3 + i] = n + 2 - i;
                }
            }
        }

        mesh.triangles = indices;
    }
}
