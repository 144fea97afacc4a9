using UnityEngine;

public class ColorMaterial : MonoBehaviour {
    //Color to change
    [SerializeField] private Color p_myColor;
    // Unity Api
    void Start ()
    {
        // Accessing .material makes a per-renderer copy, so only this object changes colour.
        GetComponent<Renderer>().material.color = p_myColor;
    }

}
