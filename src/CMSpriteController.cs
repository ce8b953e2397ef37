using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CMSpriteController : MonoBehaviour {

    public TextMeshProUGUI NameLabel;
    public Toggle EnabledToggle;
    public Toggle SilhouetteToggle;
    public InputField ColorField;
    public Image ColorPreview;
    public Material UISilhouetteMat;
    public Material SilhouetteMat;
    public Material DefaultMat;

    public SpriteRenderer SR { get; private set; }
    /// <summary>
    /// Initialize the CMSpriteController object. Displays the name of the sprite renderer as well as its current state.
    /// </summary>
    /// <param name="sr">the sprite renderer to display and act upon</param>
    public void Init(SpriteRenderer sr) {
        SR = sr;

        // The current color is captured as the reset default, so Init must run before any edits.
        ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(SR.color);
        NameLabel.text = sr.name;
        EnabledToggle.isOn = SR.enabled;
        // The silhouette toggle is forced off without touching the material, assuming the renderer
        // starts on its default look.
        SilhouetteToggle.isOn = false;
        ColorPreview.color = SR.color;
        ColorPreview.sprite = SR.sprite;

        defaultColor = SR.color;
        tmp = defaultColor;
    }

    /// <summary>Enables or disables the sprite renderer this CMSpriteController controls.</summary>
    /// <param name="value">enable or disable the sprite renderer</param>
    public void SetEnabled(bool value) {
        SR.enabled = value;
    }

    /// <summary>Enables or disables the silhouette look of the controlled sprite renderer.</summary>
    /// <param name="value">enables or disables the silhouette look</param>
    public void SetSilhouette(bool value) {
        // The world sprite and the UI preview each need their own material, and the preview falls
        // back to the Image default when cleared.
        SR.material = value ? SilhouetteMat : DefaultMat;
        ColorPreview.material = value ? UISilhouetteMat : null;
    }

    private Color tmp;
    private Color defaultColor;
    /// <summary> Tries to parse the desired html string to update the sprite color of the controlled sprite renderer and outputs the color.</summary>
    /// <param name="newValue">the color to update, parsed in format #RGBA</param>
    public void UpdateColor(string newValue) {
        // When parsing fails, the field is restored from the renderer's current color instead of
        // keeping the bad text.
        if(ColorUtility.TryParseHtmlString(newValue, out tmp)) {
            SR.color = tmp;
            ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(SR.color);
        } else {
            ColorField.text = "#" + ColorUtility.ToHtmlStringRGBA(SR.color);
        }
    }

    /// <summary>
    /// This also picks up color changes made elsewhere, not only through this panel.
    /// </summary>
    private void Update() {
        if(ColorPreview) {
            ColorPreview.color = SR.color;
        }
    }

    /// <summary> Resets the sprite renderer and UI preview back to its default value.</summary>
    public void ResetSpriteColor() {
        // Turning the toggle off also clears the silhouette material if the toggle's event calls
        // SetSilhouette.
        SilhouetteToggle.isOn = false;
        UpdateColor("#" + ColorUtility.ToHtmlStringRGBA(defaultColor));
    }
}
