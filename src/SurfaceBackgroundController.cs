using UnityEngine;

public class SurfaceBackgroundController : MonoBehaviour
{
    public EnvElement[] VisualElements;

    #region MonoBehaviour
    private void OnEnable()
    {
        // GameManager.Instance must already exist whenever this is enabled.
        GameManager.Instance.ChangedDaytime += UpdateDayTime;
    }

    private void OnDisable()
    {
        GameManager.Instance.ChangedDaytime -= UpdateDayTime;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    #endregion

    /// <summary>
    /// Runs on every day-time change; each element picks its own sprite.
    /// </summary>
    public void UpdateDayTime()
    {
        // If there are no elements or array is empty, do not proceed
        if (VisualElements == null)
            return;
        if (VisualElements.Length == 0)
            return;
        for (int i = 0; i < VisualElements.Length; i++)
        {
            VisualElements[i].ChangeSprite();
        }
    }
}
