/*
 * Handles UI buttons: every press plays a click sound unless one is already playing, and the
 * Earthquake button selects that power on ControllerManager.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    //Variables

    [SerializeField]
    private Earthquake p_myEarthquake;

    [SerializeField]
    private AudioSource p_myAudioSource;

    // Use this for initialization
    void Start ()
    {
	}

    // Update is called once per frame
    void Update ()
    {
	}

    public void ButtonPressed(string ButtonName)
    {
        Sound();
        // Names other than Earthquake only play the sound.
        switch (ButtonName)
        {
            case "Earthquake":
                ControllerManager.instance.setPower(p_myEarthquake);
                break;
        }
    }

    private void Sound()
    {
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
    }
}
