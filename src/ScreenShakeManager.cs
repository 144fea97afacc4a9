/*
 * Singleton that shakes the camera. Start records the local position of the main camera's parent;
 * each ScreenShake runs a coroutine that moves it to a random offset around that position once per
 * frame for the set repetition count, then restores it.
 */
using UnityEngine;
using System.Collections;

public class ScreenShakeManager : MonoBehaviour
{
    public static ScreenShakeManager instance;

    [SerializeField]
    private float p_myDistance;

    [SerializeField]
    private int p_myRepetition;

    private GameObject camera;
    private Vector3 initPos;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroy(this) removes only the duplicate component, not its GameObject.
            Destroy(this);
        }
    }

	// Use this for initialization
	void Start ()
    {
        camera = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.gameObject;
        initPos = camera.transform.localPosition;
    }

    public void ScreenShake()
    {
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {
        for (int i = 0; i < p_myRepetition; i++)
        {
            Vector3 newPos = initPos;
            // Subtracting d from a draw in [0, 2d) gives an offset in [-d, d); with d 0.5, a draw
            // of 0.8 yields 0.3.
            newPos.x += RandomManager.getFloatRandom(p_myDistance * 2) - p_myDistance;
            newPos.y += RandomManager.getFloatRandom(p_myDistance * 2) - p_myDistance;
            newPos.z += RandomManager.getFloatRandom(p_myDistance * 2) - p_myDistance;

            camera.transform.position = newPos;

            yield return new WaitForEndOfFrame();
        }
        camera.transform.localPosition = initPos;
    }
}
