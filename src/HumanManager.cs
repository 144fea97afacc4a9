/*
 * Tracks the population as static state: Awake caches the earth, canvas and earth material, and
 * each add or remove recounts the HumanScript components under the earth. The count drives the
 * population text and darkens the earth material. It also ends the game by freezing time and
 * showing a win or loss message.
 */
using UnityEngine;

using UnityEngine.UI;
public class HumanManager : MonoBehaviour
{
    //Number of humans max = end
    [SerializeField] private int p_myNumberOfHumansMax;
    static private GameObject p_myEarth;
    static private GameObject p_myCanvas;
    static private Text p_myText;
    static private Material p_myMaterial;

    static private int p_myNumberOfHumans;
    static private int p_myMax;
    static private bool p_myInfinity;

    public static void setInfinity(bool value)
    {
        p_myInfinity = value;
    }

    public static bool getInfinity()
    {
        return p_myInfinity;
    }

    void Awake()
    {
        p_myCanvas = GameObject.FindGameObjectWithTag("Canvas");
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        p_myNumberOfHumans = 0;
        p_myMax = p_myNumberOfHumansMax;
        p_myMaterial = GameObject.FindGameObjectWithTag("Earth").transform.GetChild(0).GetComponent<Renderer>().material;
    }
    // public Methods

    public static void addHuman()
    {
        Ratio();
    }

    public static void removeHuman()
    {
        Ratio();
    }

    public static void Ratio()
    {
        // Recounting instead of incrementing keeps the value correct as long as callers change the
        // earth's children before calling.
        p_myNumberOfHumans = p_myEarth.GetComponentsInChildren<HumanScript>().Length;
        // The text is looked up on the first call.
        if(p_myText == null)
        {
            p_myText = GameObject.FindGameObjectWithTag("Population").GetComponent<Text>();
        }
        // Zero and one both use the singular form.
        if (p_myNumberOfHumans < 2)
        {
            p_myText.text = "Population : " + p_myNumberOfHumans + " human";
        }
        else
        {
            p_myText.text = "Population : " + p_myNumberOfHumans + " humans";
        }
        // With 50 humans and a maximum of 200, gradient is 0.25, so the earth sits a quarter of
        // the way from white to black.
        float gradient = (float)p_myNumberOfHumans / p_myMax;

        p_myMaterial.color = Color.Lerp(Color.white, Color.black, gradient);

        // The win is checked only outside infinity mode; the loss at the maximum applies in both
        // modes.
        if (!p_myInfinity && p_myNumberOfHumans == 0)
        {
            Time.timeScale = 0;
            p_myCanvas.GetComponent<CanvasScript>().End("You win");
        }

        if(p_myNumberOfHumans >= p_myMax)
        {
            Time.timeScale = 0;
            p_myCanvas.GetComponent<CanvasScript>().End("You lose");
        }
    }
}
