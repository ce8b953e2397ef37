using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CMColor : MonoBehaviour {

    public TextMeshProUGUI Label;
    public InputField ColorField;
    public Image ColorPreview;

    public Color Value { get; private set; }
    /// <summary> Initialize the CMColor object. Displays the name of the value as well as the starting value.</summary>
    /// <param name="name">the name to display, same as animator parameters</param>
    /// <param name="value">the starting value as well as the default value</param>
    public void Init(string name, Color value) {
        // The field always shows eight hex digits with alpha, so a value typed without alpha comes
        // back expanded.
        ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(value);
        Label.text = name;
        ColorPreview.color = value;
        defaultColor = value;
        tmp = defaultColor;
        Value = value;
    }

    private Color defaultColor;
    private Color tmp;
    /// <summary> Tries to parse the desired html string to update the color object and outputs the color.</summary>
    /// <param name="newValue">the color to update, parsed in format #RGBA</param>
    public void UpdateColor(string newValue) {
        // A failed parse leaves Value unchanged and rewrites the field from it, undoing the bad
        // input.
        if(ColorUtility.TryParseHtmlString(newValue, out tmp)) {
            Value = tmp;
            ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(Value);
        } else {
            ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(Value);
        }
    }

    /// <summary>
    /// The preview is refreshed every frame from Value instead of on each change.
    /// </summary>
    private void Update() {
        if(ColorPreview) {
            ColorPreview.color = Value;
        }
    }

    /// <summary> Resets the color value and UI preview back to its default value.</summary>
    public void ResetColor() {
        // Reset goes through the same parse path, so the field text is rewritten too.
        UpdateColor("#" + ColorUtility.ToHtmlStringRGBA(defaultColor));
    }
}
