using UnityEngine;
using UnityEngine.UI;

public class CurrentSpeed : MonoBehaviour
{
    public ArcadeCarController player;
    private Text textObject;
    // Start is called before the first frame update
    void Start()
    {
        textObject = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Shows rigidbody speed in Unity units per second with the fraction dropped, e.g. 12.9
        // shows as 12.
        textObject.text = "Your Speed is: "+System.Math.Truncate(player.Rigidbody.velocity.magnitude).ToString();
    }
}
