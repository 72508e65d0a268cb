using UnityEngine;

/// <summary>
/// Start trigger with no behaviour yet; it only marks the object.
/// </summary>
public class TrackStartTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
