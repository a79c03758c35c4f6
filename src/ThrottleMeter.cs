/*
 * Turns a boost charge into a fill bar offset and an icon swap: Awake measures the bar's track
 * once, and each SetBoostValue call moves the fill and switches icons only when full is crossed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ThrottleMeter : MonoBehaviour
{ 
    [Range(0f,1f)]
    public float chargedValue;

    public float startValue;
    public float endValue;
    public float deltaValue;

    public Image loadSprite;
    public Image sheepIdle;
    public Image sheepActive;

    private bool throttleLightActive = false;


    public bool IsBoostEnabled { get { return chargedValue >= 1.0f; } }

    private void Awake()
    {
        startValue = loadSprite.rectTransform.localPosition.x;
        endValue = startValue + loadSprite.rectTransform.sizeDelta.x;
        // Fill travels 90% of the image width; a width of 200 gives a delta of 180, so full charge
        // shifts it 180 units.
        deltaValue = (endValue - startValue) * 0.9f;
        
        SetBoostValue(0.0f);
    }

    private void Start()
    {
        
    }

    private void Update()
    {
    }

    public void SetBoostValue(float value)
    {
        chargedValue = Mathf.Min(value,1f);

        Vector3 pos = loadSprite.rectTransform.localPosition;
        pos.x = startValue + deltaValue * chargedValue;
        loadSprite.rectTransform.localPosition = pos;

        // The flag keeps the icons from being reset every call; they change only when the charge
        // crosses full.
        if (chargedValue >= 1f && !throttleLightActive)
        {
          ActiveThrottleLight(true);
        }

        if (chargedValue < 1f && throttleLightActive)
        {
            ActiveThrottleLight(false);
        }
    }

    private void ActiveThrottleLight(bool state)
    {
        sheepIdle.gameObject.SetActive(!state);
        sheepActive.gameObject.SetActive(state);
        throttleLightActive = state;
    }
}
