/*
 * Drives a building placed on the earth: it shows one of four child models for its role and draws
 * a human from PoolManager at random intervals. When destroyed, it releases the effect for its
 * role (gas cloud, Cthulhu or UFO) and returns itself to the pool. Pooled buildings start through
 * Initialize, which PoolManager calls on each reuse; objects not tagged Building start spawning
 * from Start instead. The spawn time recorded in Initialize decides which of two colliding
 * buildings survives.
 */
using UnityEngine;
using System.Collections;

public class BuildingScript : MonoBehaviour
{
    [SerializeField] private float p_myTimeToSpawnMin;
    [SerializeField] private float p_myTimeToSpawnMax;
    [SerializeField] private GameObject p_myHumanPrefab;
    [SerializeField] private GameObject p_myEarth;
    [SerializeField] private GameObject p_myGaz;
    [SerializeField] private GameObject p_myCthulhu;
    [SerializeField] private GameObject p_myUFO;
    [SerializeField] private AudioSource p_myAudioSource;
    //models
    private GameObject p_myModel1;
    private GameObject p_myModel2;
    private GameObject p_myModel3;
    private GameObject p_myModel4;

    private float p_mySpawnTime;

    /// <summary>
    /// Set by setRole and read by Death to choose the effect released on destruction.
    /// </summary>
    private role p_myRole;

    //----
    // Publics Methods
    //----
    public void setRole(role _role)
    {
        // Children are fetched lazily on the first call, and getModel hides all four then; on
        // later calls nothing is hidden here, so hiding the previous model relies on Death and
        // OnCollisionEnter.
        if (p_myModel1 == null)
        {
            getModel();
        }
        p_myRole = _role;
        // Role to child index here: Nothing 0, Radio 1, Cthulu 2, Scientist 3. HumanScript maps
        // roles to its own children in a different order.
        switch (_role)
        {
            case role.Nothing:
                p_myModel1.SetActive(true);
                break;
            case role.Cthulu:
                p_myModel3.SetActive(true);
                break;
            case role.Radio:
                p_myModel2.SetActive(true);
                break;
            case role.Scientist:
                p_myModel4.SetActive(true);
                break;
        }
    }

    //----
    // Privates Methods
    //----

    private void getModel()
    {
        p_myModel1 = transform.GetChild(0).gameObject;
        p_myModel2 = transform.GetChild(1).gameObject;
        p_myModel3 = transform.GetChild(2).gameObject;
        p_myModel4 = transform.GetChild(3).gameObject;

        p_myModel1.SetActive(false);
        p_myModel2.SetActive(false);
        p_myModel3.SetActive(false);
        p_myModel4.SetActive(false);
    }

    private void Start()
    {
        // Child 1 of the Sound-tagged object holds the building sound.
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(1).GetComponent<AudioSource>();
        // Objects tagged Building wait for PoolManager to call Initialize; anything else starts
        // spawning humans here and looks up the earth itself.
        if (tag != "Building")
        { 
            p_myEarth = GameObject.FindGameObjectWithTag("Earth");
            StartCoroutine(SpawnHuman());
        }     
    }

    public void Initialize(GameObject earth)
    {
        // Initialize can run before Start on a pooled object's first activation, so the audio
        // source may still be unset here.
        if (p_myAudioSource == null)
        {
            p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(1).GetComponent<AudioSource>();
        }

        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }

        // Time of this activation; OnCollisionEnter compares it so that the later of two
        // overlapping buildings is removed.
        p_mySpawnTime = Time.time;
        p_myEarth = earth;
        StartCoroutine(SpawnHuman());
    }

    public float getSpawnTime()
    {
        return p_mySpawnTime;
    }

    void OnCollisionEnter(Collision collision)
    { 
        // Only the newer building leaves: with A spawned at 5 s and B at 8 s, B's handler sees 5 <
        // 8 and pools B, while A's handler sees 8 < 5 as false. getModel hides all models before
        // the object goes back to the pool.
        if (collision.gameObject.tag == "Building" && collision.gameObject.GetComponent<BuildingScript>().getSpawnTime() < getSpawnTime())
        {
            getModel();
            PoolManager.Death(gameObject);
        }

        if (collision.gameObject.tag == "Gaz")
        {
            Death();
        }
    }

    private IEnumerator SpawnHuman()
    {
        while (true)
        {
            // The wait is a RandomManager.getFloatRandom draw over the span, offset by the
            // minimum; with min 2 and max 5 it is getFloatRandom(3) + 2.
            float timeToSpawn = RandomManager.getFloatRandom(p_myTimeToSpawnMax - p_myTimeToSpawnMin) + p_myTimeToSpawnMin;
            yield return new WaitForSeconds(timeToSpawn);
            Spawn();
        }   
    }

    private void Spawn()
    {
            // The human comes from the pool by its prefab's tag and is kept under the earth so it
            // turns with it.
            GameObject newHuman = PoolManager.Instantiation(p_myHumanPrefab.tag, transform.position, Quaternion.identity);
            newHuman.transform.parent = p_myEarth.transform;
    }

    public void Death()
    {
        // Only Building-tagged objects react; the role picks the effect, then the models are
        // hidden and the object is pooled, which deactivates it and stops SpawnHuman.
        if(tag == "Building")
        { 
            switch (p_myRole)
            {
                case role.Cthulu:
                    CthulhuSpawn();
                    break;
                case role.Nothing:
                    break;
                case role.Scientist:
                    ScientistSpawn();
                    break;
                case role.Radio:
                    UFOSpawn();
                    break;
            }

            p_myModel1.SetActive(false);
            p_myModel2.SetActive(false);
            p_myModel3.SetActive(false);
            p_myModel4.SetActive(false);
            PoolManager.Death(gameObject);

        }
    }

    private void ScientistSpawn()
    {

        GameObject toxiClouds = Instantiate(p_myGaz, transform.position, Quaternion.identity);
        toxiClouds.transform.parent = p_myEarth.transform;
        toxiClouds.transform.LookAt(p_myEarth.transform.position);

    }

    private void CthulhuSpawn()
    {
        // A new Cthulhu appears only while none exists in the scene, unless infinity mode is on.
        if (GameObject.FindGameObjectWithTag("Cthulhu") == null || HumanManager.getInfinity())
        {
            GameObject cthulhu = Instantiate(p_myCthulhu, transform.position, Quaternion.identity);
            cthulhu.transform.parent = p_myEarth.transform;
            cthulhu.transform.LookAt(p_myEarth.transform.position);
        }

    }

    private void UFOSpawn()
    {

        GameObject UFO = Instantiate(p_myUFO, transform.position, Quaternion.identity);
        // The UFO is moved to 20 units from the earth's position along this building's forward
        // axis and is not parented to the earth.
        UFO.transform.position = p_myEarth.transform.position + transform.forward * 20;

    }
}
