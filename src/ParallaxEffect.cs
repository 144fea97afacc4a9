/*
 * Scrolls the shared material's main texture sideways over time, keeping the vertical offset read
 * at start.
 */
using UnityEngine;

public class ParallaxEffect : MonoBehaviour
{
    [SerializeField]
    private float p_myScrollSpeed;

    private Vector2 p_mySavedOffset;

	// Use this for initialization
	void Start ()
    {
        p_mySavedOffset = GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");
	}

	// Update is called once per frame
	void Update ()
    {
        // Repeat wraps the scroll into 0 to 1; speed 0.25 at time 5 gives 1.25, wrapped to 0.25.
        float offset = Mathf.Repeat(Time.time * p_myScrollSpeed, 1);
        Vector2 offsetVector = new Vector2(offset, p_mySavedOffset.y);
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offsetVector);
	}
}
