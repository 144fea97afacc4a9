/*
 * Moves a Cthulhu over the earth's surface in random directions for a random lifetime, killing any
 * human or building it touches. On Start it finds the earth and its sound, then runs a walking
 * coroutine and a lifetime coroutine side by side.
 */
using UnityEngine;
using System.Collections;

public class CthulhuScript : MonoBehaviour {
    //Cthulhu speed
    [SerializeField] private float p_mySpeed;
    [SerializeField] private float p_myWalkTime;
    [SerializeField] private float p_myLifeTime;
    [SerializeField] private float p_myDistanceWithEarth;

    private float p_myTimer;

    private GameObject p_myEarth;
    [SerializeField] private AudioSource p_myAudioSource;

    // Use this for initialization
    void Start ()
    {
        // Child 2 of the Sound-tagged object is the Cthulhu sound.
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(2).GetComponent<AudioSource>();
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }

        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        p_myTimer = RandomManager.getFloatRandom(p_myLifeTime);
        StartCoroutine(IACthulhu());
        StartCoroutine(LifeTime());
    }

    // private Methods

    private IEnumerator IACthulhu()
    {
        while (true)
        {
            float angle = RandomManager.getIntRandom(0, 360);
            float timer = 0;
            float forwardTime = RandomManager.getFloatRandom(p_myWalkTime);
            while (timer < forwardTime)
            {
                // Each frame the position is reset to p_myDistanceWithEarth from the world origin,
                // opposite the facing toward the earth, and then moved sideways along
                // transform.right, so the walk stays at that distance. The z angle fixed for each
                // leg sets the walking direction.
                transform.LookAt(p_myEarth.transform.position);
                transform.position = (transform.forward * -p_myDistanceWithEarth);
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, angle);
                timer += Time.deltaTime;
                transform.position += transform.right * p_mySpeed * Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }
        }
    }

    private IEnumerator LifeTime()
    {
        // The Cthulhu is destroyed, not pooled, after the random lifetime.
        yield return new WaitForSeconds(p_myTimer);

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
