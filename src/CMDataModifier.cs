/*
 * Edits one saved game value from a debug panel row. Initialize picks the value, shows its label
 * and current number, SetValue writes parsed text through DataManager.Set, and Reset re-runs
 * Initialize with the stored choice. DataManager.Instance must exist before any of these run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CMDataModifier : MonoBehaviour {

    public TextMeshProUGUI ParamName;
    public InputField ValueField;

    public enum ControlledParam { Length, Strength, Offline, Cash };
    private ControlledParam controlledParam;

    private long tmpValue;

    public void Initialize(ControlledParam cp) {
        controlledParam = cp;
        // Cash shows the live Money, but the three level choices show DataManager's cheat level
        // fields, not the owned counts. So after SetValue, Reset shows those fields again rather
        // than the value just set.
        switch(cp) {
            case ControlledParam.Cash:
                ParamName.text = "Money";
                tmpValue = DataManager.Instance.Money;
                break;
            case ControlledParam.Length:
                ParamName.text = "Length";
                tmpValue = DataManager.Instance.LengthLevel;
                break;
            case ControlledParam.Strength:
                ParamName.text = "Strength";
                tmpValue = DataManager.Instance.StrengthLevel;
                break;
            case ControlledParam.Offline:
                ParamName.text = "Offline";
                tmpValue = DataManager.Instance.EarningsLevel;
                break;
        }

        ValueField.text = tmpValue.ToString();
    }

    public void Reset() {
        Initialize(controlledParam);
    }

    public void SetValue(string v) {
        // Text that is not a whole number returns here and leaves DataManager untouched.
        if(!long.TryParse(v, out tmpValue)) return;

        DataManager.Instance.Set(controlledParam, tmpValue);
    }
}
