using UnityEngine;

/// <summary>
/// Spawns one marker per mesh vertex; vertices are local mesh coordinates but are used as world
/// positions.
/// </summary>
public class CurveTest : MonoBehaviour
{
    public GameObject vertexObj;
    // Start is called before the first frame update
    void Start()
    {
        var mesh = GetComponent<MeshFilter>().mesh;
        Debug.Log(mesh.vertices.Length);
        // mesh.vertices returns a new array copy each access, so this loop copies the array every
        // iteration.
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            Instantiate(vertexObj, mesh.vertices[i], Quaternion.identity);
        }
    }
}
