/*
 * Spins its object about the Z axis at RotationSpeed degrees per second, with the direction
 * flipped at random once in Start when RandomizeDirection is set.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public bool RandomizeDirection = false;
    public float RotationSpeed = 100;

    void Start()
    {
        if (RandomizeDirection)
            RotationSpeed *= Dalmevan.mUtility.RandomSign();
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 0, RotationSpeed * Time.deltaTime);
    }
}
