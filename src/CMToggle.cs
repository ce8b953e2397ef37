using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CMToggle : MonoBehaviour {

    public Toggle UIToggle;
    public TextMeshProUGUI Label;

    /// <summary>
    /// Value changes only through SetValue, which the toggle's change event is expected to call.
    /// </summary>
    public bool Value { get; private set; }
    
    /// <summary>
    /// Initialize the CMToggle object. Displays the name of the bool value as well as the starting value.
    /// </summary>
    /// <param name="name">the name to display, same as animator parameters</param>
    /// <param name="v">the starting value as well as the default value</param>
    public void Init(string name, bool v) {
        Label.text = name;
        // Init does not set Value itself, so it stays false unless setting isOn fires the toggle
        // event.
        UIToggle.isOn = v;
    }

    public void SetValue(bool v) {
        Value = v;
    }
}
