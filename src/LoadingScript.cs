/*
 * Plays the two intro sounds once and loads the Main scene on the first frame where neither is
 * still playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour
{
    [SerializeField] private AudioSource p_myAudioSource;
    [SerializeField] private AudioSource p_myName;
    private Image p_mySecondImage;
    // Use this for initialization
    void Start ()
    {
        p_myAudioSource.Play();
        p_myName.Play();
    }

    // Update is called once per frame
    void Update () {

        

        if (!p_myAudioSource.isPlaying && !p_myName.isPlaying)
        {
            Application.LoadLevel("Main");
        }
    }
}
