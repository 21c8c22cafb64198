using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Wraps a slider whose value of 0 to 10 is shown and returned as 0 to 100.
/// </summary>
public class SettingsSliderController: MonoBehaviour
{
    public TextMeshProUGUI sliderValueText;
    public Slider slider;

    private float currentValue;
    public void OnValueChanged() {
        currentValue = slider.value * 10; 
        sliderValueText.text = currentValue.ToString();
    }

    public int GetValue() {
        // Scaled before the cast, so a slider value of 7.6 returns 76, as shown.
        return (int) (slider.value * 10);
    }

    public void SetValue(float value) {
        this.slider.value = value;
        this.OnValueChanged();
    }
}
