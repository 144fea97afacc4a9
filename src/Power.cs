/*
 * Base class for powers. PowerEffect shakes the screen and, once setActive has been called and the
 * power is loaded, starts a cooldown coroutine that counts a timer up to the cooldown; getRatio
 * reports timer over cooldown.
 */
using UnityEngine;
using System.Collections;

public enum role { Cthulu, Radio, Scientist, Nothing}

public abstract class Power : MonoBehaviour
{
    [SerializeField]
    private float p_myCoolDown;

    [SerializeField]
    private int p_myClickNumber;

    private float p_myTimer;
    private bool p_myIsActive;
    private bool p_myIsLoaded = true;



    public int getClickNumber()
    {
        return p_myClickNumber;
    }

    public void setActive()
    {
        p_myIsActive = true;
    }

    public float getRatio()
    {
        // The ratio climbs from 0 toward 1 during cooldown; a cooldown of 2 with timer 0.5 gives
        // 0.25.
        return (p_myTimer / p_myCoolDown);
    }

    void PowerActivated()
    {
        if (p_myIsActive && p_myIsLoaded)
        {
            StartCoroutine(CoolDown());
        }
    }

    IEnumerator CoolDown()
    {
        // Clearing loaded blocks further cooldowns until this loop finishes.
        p_myIsLoaded = false;
        p_myTimer = 0;
        // The do-while lets at least one frame pass even when the cooldown is zero.
        do
        {
            p_myTimer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        while (p_myTimer < p_myCoolDown);
        p_myIsLoaded = true;
    }

    virtual public void PowerEffect(Vector3 pos)
    {
        ScreenShakeManager.instance.ScreenShake();
        PowerActivated();
    }
}
