/*
 * Tints the first material of carMesh, forcing alpha to 0.2 when the same object has a CarGhost so
 * ghosts stay see-through.
 */
using UnityEngine;

public class CarVisuals : MonoBehaviour
{
    public MeshRenderer carMesh;

    public void SetCarColor(Color color)
    {
        if (this.gameObject.GetComponent<CarGhost>())
        {
            Color col = new Color(color.r, color.g, color.b, 0.2f);
            carMesh.materials[0].color = col;
        }
        else
        {
            carMesh.materials[0].color = color;
        }
    }
}
