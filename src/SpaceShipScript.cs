/*
 * Flies a ship to the Earth-tagged object and lands it there. While setIsPlaying(true) holds,
 * Update eases the ship toward Earth. Within the set distance, it spawns pooled humans, parents
 * itself to Earth and plays its sound. It enables its building script if HumanManager reports
 * infinity, then removes this component.
 */
using UnityEngine;

public class SpaceShipScript : MonoBehaviour
{
    private GameObject p_myEarth;
    [SerializeField]
    private float p_mySpeed;
    [SerializeField]
    private float p_myDistance;

    [SerializeField]
    private float p_myHumans;

    [SerializeField]
    private GameObject p_myHumanPrefab;

    [SerializeField]
    private AudioSource p_myAudioSource;

    private bool p_myIsPlaying;

    private BuildingScript p_myBuildingScript;

    public void setIsPlaying(bool value)
    {
        p_myIsPlaying = value;
    }

	// Use this for initialization
	void Start ()
    {
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        transform.LookAt(p_myEarth.transform.position);

        p_myBuildingScript = GetComponent<BuildingScript>();
        // The building script stays disabled until landing; only the landing branch can turn it
        // back on.
        p_myBuildingScript.enabled = false;
    }

	// Update is called once per frame
	void Update ()
    {
        if (p_myIsPlaying)
        {
            float dist = Vector3.Distance(transform.position, p_myEarth.transform.position);
            if (dist > p_myDistance)
            {
                // Lerp moves a fraction of the remaining gap each frame, slowing near Earth; speed
                // 2 at 60 fps covers about 3% per frame.
                transform.position = Vector3.Lerp(transform.position, p_myEarth.transform.position, p_mySpeed * Time.deltaTime);
            }
            else
            {
                // The count is a float, so 2.5 spawns three humans (i = 0, 1, 2).
                for (int i = 0; i < p_myHumans; i ++)
                {
                    // The pool is looked up by the prefab's tag.
                    GameObject temp = PoolManager.Instantiation(p_myHumanPrefab.tag, transform.position, Quaternion.identity);
                    temp.transform.parent = p_myEarth.transform;
                }
                transform.parent = p_myEarth.transform;

                if (!p_myAudioSource.isPlaying)
                {
                    p_myAudioSource.Play();
                }

                if (HumanManager.getInfinity())
                {
                    p_myBuildingScript.enabled = true;
                }
                // Removing this component makes landing run once while the ship stays on Earth as
                // a child.
                Destroy(this);
            }
        }
    }
}
