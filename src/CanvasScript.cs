/*
 * Runs the UI flow: the menu starts normal or infinity play, shows credits or quits, and End swaps
 * the in-game panel for the end panel with a result text. The canvas's first four children are the
 * menu, in-game, credits and end panels. Music switches from the menu track to either the game
 * track or an infinity intro followed by a looping track.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CanvasScript : MonoBehaviour {
    //GameObjects serialized
    [SerializeField] private float p_myTimerBeforePlaying;

    //Menu GameObjects
    private GameObject p_myMenu;
    private GameObject p_myInGame;
    private GameObject p_myCredit;
    private GameObject p_myEnd;
    //UFO
    [SerializeField] private GameObject p_mySpaceShip;
    
    [SerializeField] private AudioSource p_myAudioSource;
    [SerializeField] private AudioSource p_myMenuAudio;
    [SerializeField] private AudioSource p_myInGameAudio;
    [SerializeField] private AudioSource p_myInfinityIntro;
    [SerializeField] private AudioSource p_myInfinityLoop;
    [SerializeField] private Text p_myText;

    /// <summary>
    /// Set when infinity mode starts; it lets Update chain the infinity loop after its intro.
    /// </summary>
    private bool Infinitybool;

    // Unity API

    private void Awake()
    {
        // HumanManager freezes time with timeScale 0 at the end of a game, and timeScale keeps its
        // value across Reload, so it is restored here for the new scene.
        Time.timeScale = 1.0f;
    }

    // Use this for initialization
    private void Start ()
    {
        p_myMenuAudio.Play();
        //In-Game GameObject
        p_myMenu = transform.GetChild(0).gameObject;
        p_myInGame = transform.GetChild(1).gameObject;
        p_myCredit = transform.GetChild(2).gameObject;
        p_myEnd = transform.GetChild(3).gameObject;


        p_myInGame.SetActive(false);
        p_myCredit.SetActive(false);
        p_myEnd.SetActive(false);
    }

    void Update()
    {
        // Once the intro has stopped, the loop is restarted whenever neither track is playing.
        if(Infinitybool && !p_myInfinityIntro.isPlaying && !p_myInfinityLoop.isPlaying)
        {
            p_myInfinityLoop.Play();
        }
    }

    // Public Methods
    public void StartGame()
    {
        Sound();
        
        p_myMenu.SetActive(false);
        p_mySpaceShip.GetComponent<SpaceShipScript>().setIsPlaying(true);
        // Normal mode: HumanManager declares a win when the population reaches zero.
        HumanManager.setInfinity(false);
        StartCoroutine(AllowPlaying());
        p_myMenuAudio.Stop();
        p_myInGameAudio.Play();


    }

    public void Infinity()
    {
        Sound();

        p_myMenu.SetActive(false);
        p_mySpaceShip.GetComponent<SpaceShipScript>().setIsPlaying(true);
        // Infinity mode: there is no win at zero population, and buildings may spawn a Cthulhu
        // even while one exists.
        HumanManager.setInfinity(true);
        StartCoroutine(AllowPlaying());
        p_myMenuAudio.Stop();
        p_myInfinityIntro.Play();
        Infinitybool = true;
    }

    public void Credits()
    {
        Sound();

        p_myMenu.SetActive(false);
        p_myCredit.SetActive(true);
    }

    public void Quit()
    {
        Sound();
        Application.Quit();
    }
    public void Back()
    {
        Sound();

        p_myEnd.SetActive(false);
        p_myCredit.SetActive(false);

        p_myMenu.SetActive(true);


    }

    /// <summary>
    /// The in-game panel appears only after p_myTimerBeforePlaying seconds.
    /// </summary>
    private IEnumerator AllowPlaying()
    {
        yield return new WaitForSeconds(p_myTimerBeforePlaying);
        p_myInGame.SetActive(true);
    }

    private void Sound()
    {
        // The click sound is not restarted while it is still playing.
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
    }

    public void End(string text)
    {
        p_myText.text = text;
        p_myInGame.SetActive(false);
        p_myEnd.SetActive(true);
    }

    public void Reload()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
}
