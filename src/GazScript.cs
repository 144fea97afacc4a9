/*
 * Plays the gas sound and destroys the gas cloud after a random lifetime; BuildingScript destroys
 * any building that collides with an object tagged Gaz.
 */
using UnityEngine;
using System.Collections;

public class GazScript : MonoBehaviour {
    //Gaz lifeTime
    [SerializeField] private float p_myLifeTime;

    private float p_myTimer;

    [SerializeField] private AudioSource p_myAudioSource;

    // Use this for initialization
    void Start()
    {
        // Child 7 of the Sound-tagged object is the gas sound.
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(7).GetComponent<AudioSource>();
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
        p_myTimer = RandomManager.getFloatRandom(p_myLifeTime);
        StartCoroutine(LifeTime());
    }

    // private Methods

    private IEnumerator LifeTime()
    {
        yield return new WaitForSeconds(p_myTimer);

        Destroy(gameObject);
    }
    
}
