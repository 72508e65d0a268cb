/*
 * Fades a light in and out. enableLight and disableLight only set the target, and Update moves
 * brightness toward 1 or 0 at Speed per second, lerping the material colour, emission colour and
 * spotlight intensity.
 */
using UnityEngine;

public class StartLight : MonoBehaviour
{
    public float Speed = 1f;

    public Color OffColor;
    public Color OnColor;
    public Renderer lightRenderer;
    public Light spotlight;
    public float lightIntensity = 2.0f;


    private MaterialPropertyBlock _propBlock;
    private float brightness = 0;
    private bool on = false;

    private void Awake()
    {
        _propBlock = new MaterialPropertyBlock();
        // Gives this renderer its own material copy so colour changes do not touch other users of
        // the shared material.
        lightRenderer.material = Instantiate(lightRenderer.material);
    }
    // Update is called once per frame
    void Update()
    {
        // Runs only while fading; with Speed 1, a full fade from off to on takes one second and
        // ends at lightIntensity.
        if ((on && brightness < 1) || (!on && brightness > 0)) {

            brightness = brightness + Time.deltaTime * Speed * (on ? 1: -1);
            brightness = Mathf.Max(0, Mathf.Min(1, brightness));
            lightRenderer.material.color = Color.Lerp(OffColor, OnColor, brightness);
            lightRenderer.material.SetColor("_EmissionColor", Color.Lerp(OffColor, OnColor, brightness));
            spotlight.intensity = lightIntensity * brightness;
        }
    }
    public void enableLight()
    {
        on = true;
    }
    public void disableLight()
    {
        on = false;
    }
}
