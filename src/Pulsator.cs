/*
 * Swings the object's scale along a sine between its starting scale and that scale times
 * OtherScale, at Frequency radians per second.
 */
using UnityEngine;

public class Pulsator : MonoBehaviour
{
    public float Frequency;
    public float OtherScale;

    private Vector3 initialScale;

    private void Start()
    {
        initialScale = transform.localScale;
    }

    private void Update()
    {
        transform.localScale = Vector3.Lerp(initialScale, initialScale * OtherScale, (Mathf.Sin(Time.time * Frequency) + 1) / 2);
    }
}
