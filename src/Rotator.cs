using UnityEngine;

public class Rotator : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Spins 45 degrees per second about the local Z axis.
        transform.Rotate(new Vector3(0, 0, 45) * Time.deltaTime);
    }
}
