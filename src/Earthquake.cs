/*
 * Places an earthquake effect: the base Power shakes the screen and may start its cooldown, then
 * the prefab is spawned at pos under the Earth-tagged object and a sound plays.
 */
using UnityEngine;

public class Earthquake : Power
{
    [SerializeField]
    private GameObject p_myPrefabEarthQuake;

    [SerializeField]
    private AudioSource p_myAudioSource;

	public override void PowerEffect(Vector3 pos)
    {
        base.PowerEffect(pos);

        GameObject newObj = GameObject.Instantiate(p_myPrefabEarthQuake, pos, Quaternion.identity);
        newObj.transform.parent = GameObject.FindGameObjectWithTag("Earth").transform;

        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
    }
}
