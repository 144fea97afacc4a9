using UnityEngine;

public class SunScript : MonoBehaviour {

    [SerializeField]
    private float p_myRotationSpeed;

	// Update is called once per frame
	void Update ()
    {
        // Turns about the Y axis at p_myRotationSpeed degrees per second.
        transform.eulerAngles += new Vector3(0, p_myRotationSpeed * Time.deltaTime, 0);
	}
}
