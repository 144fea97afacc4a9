/*
 * Runs a UFO through three chained coroutines: fly straight to Earth, hover at a fixed radius
 * doing random walks and pauses for a random lifetime, then fly outward without end. During pauses
 * it raycasts forward and passes itself to any Human it hits. Update destroys it once it has been
 * seen and then leaves view, or once it is over 50 units from Earth.
 */
using UnityEngine;
using System.Collections;

public class UFOScript : MonoBehaviour {

    [SerializeField]
    private float p_mySpeed;
    [SerializeField]
    private float p_myDistance;
    [SerializeField]
    private float p_myWalkTime;
    [SerializeField]
    private float p_myWaitTime;
    [SerializeField]
    private float p_myLifeTime;

    [SerializeField]
    private AudioSource p_myAudioSource;

    private GameObject p_myEarth;

    // Use this for initialization
    void Start()
    {
        // The sound is the sixth child of the Sound-tagged object, replacing any serialized
        // AudioSource.
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(5).GetComponent<AudioSource>();

        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }

        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        StartCoroutine(ApproachEarth());
    }

    /// <summary>
    /// Stays false until the renderer is first visible, so a UFO spawned off-screen is not
    /// destroyed before it enters view.
    /// </summary>
    private bool canDestroy;
    // Update is called once per frame
    void Update()
    {
        if (GetComponent<Renderer>().isVisible)
        {
            canDestroy = true;
        }
        else
        {
            if (canDestroy)
            {
                Destroy(gameObject);
            }
        }

        if (Vector3.Distance(p_myEarth.transform.position, transform.position) > 50)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator ApproachEarth()
    {
        float dist = Vector3.Distance(transform.position, p_myEarth.transform.position);
        // The check uses the distance measured before the latest move, so one more step can be
        // taken after reaching range.
        while (dist > p_myDistance)
        {
            dist = Vector3.Distance(transform.position, p_myEarth.transform.position);
            transform.LookAt(p_myEarth.transform.position);
            transform.position += transform.forward * p_mySpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(IAUFO());
    }

    IEnumerator IAUFO()
    {        
        // Lifetime is only tested between full walk-and-wait rounds, so a UFO can run past it by
        // up to one round.
        float lifeTime = RandomManager.getFloatRandom(p_myLifeTime);
        while (lifeTime > 0)
        {
            float walkTime = RandomManager.getFloatRandom(p_myWalkTime);
            // Next's upper bound is exclusive, so the angle is 0 to 359.
            float angle = RandomManager.getIntRandom(0, 360);
            while (walkTime > 0)
            {
                transform.LookAt(p_myEarth.transform.position);
                // Sets the position p_myDistance back along the view direction from the world
                // origin, keeping the UFO on a sphere of that radius around the origin.
                transform.position = transform.forward * -p_myDistance;
                // Rolling by the random angle turns transform.right, giving the sideways step a
                // random heading.
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, angle);
                transform.position += transform.right * p_mySpeed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
                lifeTime -= Time.deltaTime;
                walkTime -= Time.deltaTime;
            }

            float waitTime = RandomManager.getFloatRandom(p_myWaitTime);
            while (waitTime > 0)
            {
                RaycastHit hit;
                if (Physics.Raycast(transform.position, transform.forward, out hit))
                {
                    if (hit.collider.tag == "Human")
                    {
                        // Each frame of the pause, a Human hit by the forward ray is handed this
                        // UFO.
                        hit.collider.GetComponent<HumanScript>().setUfo(this.gameObject);
                    }
                }
                yield return new WaitForEndOfFrame();
                lifeTime -= Time.deltaTime;
                waitTime -= Time.deltaTime;
            }
        }
        StartCoroutine(LeaveEarth());
    }


    IEnumerator LeaveEarth()
    {
        transform.LookAt(p_myEarth.transform.position);
        // A point one unit behind the UFO as seen from Earth; looking at it turns the UFO away
        // from Earth.
        Vector3 newPos = transform.position + transform.forward * -1;
        transform.LookAt(newPos);
        // Never exits; Update's visibility or distance checks end it by destroying the object.
        while (true)
        {
            transform.position += transform.forward * p_mySpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }
}
