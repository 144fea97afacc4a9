/*
 * Grows a sphere outward until its x scale reaches p_myRadius and then destroys it; any human or
 * building it touches dies.
 */
using UnityEngine;
using System.Collections;

public class EarthquakeDestruction : MonoBehaviour {
    //Max radius of the sphere
    [SerializeField] private float p_myRadius;
    //Expansion speed
    [SerializeField] private float p_mySpeed;

    // Use this for initialization
    void Start () {
        StartCoroutine(Explosion());
    }

    IEnumerator Explosion()
    {
        while(transform.localScale.x < p_myRadius)
        {
            Vector3 newScale = transform.localScale;
            // Growth is multiplicative: at speed 2 and 0.02 s per frame the scale rises 4% a
            // frame, and a zero starting scale never grows.
            newScale *= 1 + p_mySpeed * Time.deltaTime;
            transform.localScale = newScale;

            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Human")
        {
            collision.gameObject.GetComponent<HumanScript>().Death();
        }
        else if (collision.gameObject.tag == "Building")
        {
            collision.gameObject.GetComponent<BuildingScript>().Death();
        }
    }
}
