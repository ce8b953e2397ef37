/*
 * A MonoBehaviour whose Start and Update methods do nothing.
 */
using TMPro;
using UnityEngine;

public class CMParticlesControl : MonoBehaviour 
{

    void Start () 
    {
        
    }
	
	void Update ()
    {
    }
}
