/*
 * Turns this object to face the Earth-tagged object once, at start.
 */
using UnityEngine;

public class _TestScript : MonoBehaviour
{
    private GameObject p_myEarth;

    // Use this for initialization
    void Start ()
    {
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        transform.LookAt(p_myEarth.transform.position);
    }
}
