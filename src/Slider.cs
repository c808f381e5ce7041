/*
 * A settings slider. Start measures the bar's world-space horizontal extent into xMin/xMax and
 * places the button from the saved PlayerPrefs value. While the dragging flag is set, Update keeps
 * the button between those limits. SetNewValue turns the button's x position into a value, stores
 * it, applies it to music volume, sound volume, graphics quality or traffic, and clears the drag
 * flag. The bar's extent must be measured before any placement or conversion, because both depend
 * on xMin and xMax.
 */
using System;
using UnityEngine;

public class Slider : MonoBehaviour {

    /// <summary>
    /// Its renderer bounds give the track's left and right world-space limits.
    /// </summary>
    public GameObject sliderBar;
    public GameObject sliderButton;
    /// <summary>
    /// x is the value at the left end of the bar and y the value at the right end.
    /// </summary>
    public Vector2 range = new Vector2(0, 1);
    public SliderMode sliderMode = SliderMode.music;
    public TextMesh valueText;
    /// <summary>
    /// This is set true from outside, and SetNewValue sets it false again.
    /// </summary>
    [NonSerialized]
    public bool dragging = false;

    /// <summary>
    /// These are world-space x limits, valid only after Start has run.
    /// </summary>
    private float xMin;
    private float xMax;

    // Use this for initialization
    void Start () {

        // The centre minus half the rendered width gives the left edge. For example, a bar at x=2
        // that is 4 units wide spans 0 to 4.
        xMin = sliderBar.transform.position.x - sliderBar.GetComponent<Renderer>().bounds.size.x/2;
        xMax = sliderBar.transform.position.x + sliderBar.GetComponent<Renderer>().bounds.size.x / 2;

        // This runs after the limits are known, since placement is interpolated between them.
        UpdateSlider();
    }
	
	// Update is called once per frame
	void Update () {

        // The button is clamped only during a drag, so it can never be released outside the bar.
        if (dragging)
        {
            if (sliderButton.transform.position.x < xMin)
            {
                sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
            }
            else if (sliderButton.transform.position.x > xMax)
            {
                sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
            }
        }
    
    }

    /// <summary>
    /// This is called when a drag ends. It reads the button's position, applies the setting for the
    /// current mode, and ends the drag.
    /// </summary>
    public void SetNewValue()
    {
        float width = xMax - xMin;
        // This is the fraction of the bar to the left of the button. With a 0 to 4 bar and the
        // button at 3, it is 0.75.
        float currentValue = (sliderButton.transform.position.x - xMin) / width;

        // The fraction is mapped into range. With range (0,1), 0.75 stays 0.75, and with range
        // (0,2) it becomes 1.5.
        currentValue = range.x + (range.y - range.x) * currentValue;

        if (sliderMode == SliderMode.music)
        {
            // The saved value is what UpdateSlider reads back on the next Start.
            PlayerPrefs.SetFloat("musicValue", currentValue);
            SoundManager.instance.SetMusicVolume(currentValue);
        }
        else if (sliderMode == SliderMode.sound)
        {
            PlayerPrefs.SetFloat("soundValue", currentValue);
            SoundManager.instance.SetSoundVolume(currentValue);

            // The engine sound controller may not exist in every scene, hence the null check.
            if (EngineSoundController.instance != null)
                EngineSoundController.instance.SetVolume(currentValue);
        }
        else if (sliderMode == SliderMode.graphics)
        {
            // Graphics snaps to three stops: at most 0.33 gives the left end, at most 0.66 the
            // middle, and anything above that the right end.
            if (currentValue <= 0.33f)
            {
                sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, 
                                                              sliderButton.transform.position.z);
 
                // The false argument skips the expensive changes (such as anti-aliasing) that
                // Unity could otherwise apply at once.
                QualitySettings.SetQualityLevel(0, false);
                PlayerPrefs.SetInt("graphics", 0);
            }
            else if (currentValue <= 0.66f)
            {
                sliderButton.transform.position = new Vector3((xMin+xMax)/2, sliderButton.transform.position.y, 
                                                              sliderButton.transform.position.z);
                // The stored index is 1 while the quality level applied is 2, so the saved value
                // counts stops, not Unity levels.
                QualitySettings.SetQualityLevel(2, false);
                PlayerPrefs.SetInt("graphics", 1);
            }
            else
            {
                sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, 
                                                              sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(4, false);
                PlayerPrefs.SetInt("graphics", 2);
            }
        }
        else if (sliderMode == SliderMode.traffic)
        {
            PlayerPrefs.SetFloat("traffic", currentValue);
            // The value is shown as a whole-number percentage, so 0.5 is displayed as 50 percent.
            valueText.text = currentValue.ToString("P0");
        }
        dragging = false;
    }

    /// <summary>
    /// This places the button from the saved setting. Volumes and traffic are treated as a fraction
    /// of the bar width, with 0.5 (the midpoint) when nothing has been saved.
    /// </summary>
    private void UpdateSlider()
    {
        float pos = xMin;

        if (sliderMode == SliderMode.music)
        {
            pos += (xMax - xMin) * PlayerPrefs.GetFloat("musicValue", 0.5f);
        }
        else if (sliderMode == SliderMode.sound)
        {
            pos += (xMax - xMin) * PlayerPrefs.GetFloat("soundValue", 0.5f);
        }
        else if (sliderMode == SliderMode.graphics)
        {
            // A stored graphics stop of 0, 1 or 2 maps to left, middle or right. Any other number
            // leaves pos at xMin.
            int level = PlayerPrefs.GetInt("graphics", 0);

            if (level == 0)
                pos = xMin;
            else if (level == 1)
                pos = (xMin + xMax)/2;
            else if (level == 2)
                pos = xMax;
        }
        else if (sliderMode == SliderMode.traffic)
        {
            pos += (xMax - xMin) * PlayerPrefs.GetFloat("traffic", 0.5f);
        }


        // Only x is changed, so the button keeps its y and z.
        Vector3 target = sliderButton.transform.position;
        target.x = pos;
        sliderButton.transform.position = target;
    }

    public enum SliderMode
    {
        music,
        sound,
        graphics,
        traffic
    };

}
