using UnityEngine;

public class EnableDrive : MonoBehaviour
{
    public GameObject player;
    public ArcadeCarController controller;
    // Start is called before the first frame update
    void Start()
    {
        // Unlocks driving on the first frame through the player object's own controller component.
        player.GetComponent<ArcadeCarController>().EnableDriving();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
