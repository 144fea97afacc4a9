/*
 * Spins the object around the world Y axis at p_myRotationSpeed degrees per second.
 */
using UnityEngine;

public class EarthRotationScript : MonoBehaviour {

    [SerializeField] private float p_myRotationSpeed;
    void Update ()
    {
        transform.eulerAngles += new Vector3(0.0f, p_myRotationSpeed * Time.deltaTime, 0.0f);
    }
}
