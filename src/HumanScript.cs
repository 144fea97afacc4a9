/*
 * Controls one pooled human. Initialize draws its role by weighted chance, shows the matching
 * model and starts IA. IA walks the human over the earth, pauses and places a building carrying
 * the same role, over and over. Once setUfo supplies a UFO, IA switches to pulling the human
 * toward it, and touching a UFO sends the human through Death back to the pool with a scream.
 */
using UnityEngine;
using System.Collections;

public class HumanScript : MonoBehaviour {
    //Human speed
    [SerializeField] private float p_mySpeed;
    [SerializeField] private float p_myForwardTime;
    [SerializeField] private float p_myIdleTime;
    [SerializeField] private float p_myDistanceWithEarth;
    //Building prefab to instantiate
    [SerializeField] private GameObject p_myBuildingPrefab;

    //Distribution probability
    [SerializeField] private float p_myChanceToCthulu;
    [SerializeField] private float p_myChanceToRadio;
    [SerializeField] private float p_myChanceToScientist;
    [SerializeField] private float p_myChanceToNothing;
    /// <summary>
    /// Sum of the weights used by the draw; rebuilt in each Initialize.
    /// </summary>
    private float p_myChanceTotal;

    //Player role
    private role p_myRole;

    private float p_myTimer;
    private int angle;
    [SerializeField] private GameObject p_myEarth;
    [SerializeField] private AudioSource p_myAudioSource;
    //models
    private GameObject p_myModel1;
    private GameObject p_myModel2;
    private GameObject p_myModel3;
    private GameObject p_myModel4;
    private GameObject p_myUfo;
    /// <summary>
    /// Copied from HumanManager at Initialize; in infinity mode the Nothing weight is left out of
    /// the total.
    /// </summary>
    private bool p_myInfinity;

    //public Methods
    public void setUfo(GameObject ufo)
    {
        p_myUfo = ufo;
    }

    /// <summary>
    /// Hides all four child models so that Initialize shows only the one for the drawn role.
    /// </summary>
    public void getModel()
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
    
    public role getRole()
    {
        return p_myRole;
    }
    
    void Start()
    {
        // Child 0 of the Sound-tagged object is the human sound.
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(0).GetComponent<AudioSource>();
    }

    public void Initialize(GameObject earth)
    {
        // Initialize can run before Start on a pooled object's first activation, so the source may
        // still be unset here.
        if (p_myAudioSource == null)
        {
            p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(0).GetComponent<AudioSource>();
        }

        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
        p_myInfinity = HumanManager.getInfinity();
        //Calcul Total for probability
        p_myChanceTotal = p_myChanceToCthulu + p_myChanceToRadio + p_myChanceToScientist;
        if(!p_myInfinity)
        {
            p_myChanceTotal += p_myChanceToNothing;
        }

        //Take a random value from the probability
        float tirage = RandomManager.getFloatRandom(p_myChanceTotal);
        getModel();
        // The weights are walked in the order Cthulu, Radio, Scientist, subtracting each one
        // missed. With weights 1, 1, 2, 4 and a draw of 2.5: 2.5 > 1 leaves 1.5, 1.5 > 1 leaves
        // 0.5, and 0.5 ≤ 2 picks Scientist. A draw past all three gives Nothing, which in infinity
        // mode happens only if the draw exceeds their sum.
        if(tirage <= p_myChanceToCthulu)
        {
            p_myRole = role.Cthulu;
            // Role to child index here: Cthulu 3, Radio 2, Scientist 1, Nothing 0.
            p_myModel4.SetActive(true);
        }
        else
        {
            tirage -= p_myChanceToCthulu;
            if (tirage <= p_myChanceToRadio)
            {
                p_myRole = role.Radio;
                p_myModel3.SetActive(true);
            }
            else
            {
                tirage -= p_myChanceToRadio;
                if (tirage <= p_myChanceToScientist)
                {
                    p_myRole = role.Scientist;
                    p_myModel2.SetActive(true);
                }
                else
                {
                    p_myRole = role.Nothing;
                    p_myModel1.SetActive(true);
                }
            }
        }

        p_myEarth = earth;
        // Parenting to the earth comes before addHuman because HumanManager counts HumanScript
        // components under the earth.
        transform.parent = p_myEarth.transform;
        HumanManager.addHuman();
        StartCoroutine(IA());
    }

    IEnumerator IA()
    {
        // A UFO assigned mid-walk ends the walk, but that round's idle wait and building placement
        // still run before the pull starts.
        while(p_myUfo == null)
        {
            angle = RandomManager.getIntRandom(0, 360);
            p_myTimer = 0;
            float forwardTime = RandomManager.getFloatRandom(p_myForwardTime);
            while (p_myTimer < forwardTime && p_myUfo == null)
            {
                transform.LookAt(p_myEarth.transform.position);
                // The position is reset each frame to p_myDistanceWithEarth from the world origin
                // on the side facing away from the earth, then moved sideways. This keeps the
                // human at that distance while it heads along the angle chosen for this leg.
                transform.position = (transform.forward * -p_myDistanceWithEarth);
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, angle);
                p_myTimer += Time.deltaTime;
                transform.position += transform.right * p_mySpeed * Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            float idleTime = RandomManager.getFloatRandom(p_myIdleTime);
            yield return new WaitForSeconds(idleTime);

            GameObject newBuilding = PoolManager.Instantiation(p_myBuildingPrefab.tag, transform.position, Quaternion.identity);
            newBuilding.transform.LookAt(p_myEarth.transform.position);
            // Moves the building 0.2 units along the human's backward axis, which after LookAt
            // points away from the earth.
            newBuilding.transform.position += -transform.forward * 0.2f ;
            newBuilding.transform.parent = p_myEarth.transform;
            // The building takes over the human's role, which decides the effect when the building
            // is destroyed.
            newBuilding.GetComponent<BuildingScript>().setRole(p_myRole);
        }

        while(p_myUfo != null)
        {
            // Each frame covers a fraction (p_mySpeed / 5) * deltaTime of the remaining distance,
            // so the approach slows as it nears the UFO.
            transform.position = Vector3.Lerp(transform.position, p_myUfo.transform.position, (p_mySpeed / 5)*Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    public void Death()
    {
        GameObject screams = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(12).gameObject;
        int rand = RandomManager.getIntRandom(0, screams.transform.childCount);
        AudioSource scream = screams.transform.GetChild(rand).GetComponent<AudioSource>();
        
        int i = 0;
        // Makes up to 10 more random picks to find a scream that is not playing; if every pick is
        // busy, no scream starts.
        while (scream.isPlaying && i < 10)
        {
            i++;
            rand = RandomManager.getIntRandom(0, screams.transform.childCount);
            scream = screams.transform.GetChild(rand).GetComponent<AudioSource>();
        }

        if (!scream.isPlaying)
        {
            scream.Play();
        }

        // PoolManager.Death takes the count once this human has left the earth for the pool.
        PoolManager.Death(gameObject);
    }
    void OnCollisionEnter(Collision collision)
    { 
        //Si il touche une soucoupe il se fait téléporter dessus
        if (collision.gameObject.tag == "UFO")
        {
            // Clearing the UFO lets IA begin with walking again when the pool reuses this human.
            p_myUfo = null;
            Death();
        }
    }
}
