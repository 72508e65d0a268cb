using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Conterdown : MonoBehaviour
{
    private float GameTime;
    public float CountDownTime;
    public Text GameCountTimeText;
    float timer;
    public GameObject gameOverImage;
    // Start is called before the first frame update
    void Start()
    {
        GameTime = CountDownTime;
    }

    // Update is called once per frame
    void Update()
    {
        // Minutes and seconds are taken before the decrement, so the text shows the value from the
        // start of this second.
        int minute = (int)(GameTime /60);
        float second = GameTime % 60;

        timer += Time.deltaTime;
        
        if(timer>=1f){
            timer =0;
            GameTime--;
            GameCountTimeText.text = minute.ToString()+":"+string.Format("{0:00}", second); 
            
            // Both parts reach zero only once the displayed time is 0:00, then the track scene
            // reloads; the timer stops there, so the load is started once.
            if(minute <=0 & second<=0){
                enabled = false;
                SceneManager.LoadSceneAsync("TrackGenerator");
            }
           
        }
    }
}
