/*
 * Keeps reusable humans and buildings. Awake creates each configured prefab's copies inactive
 * under the Pool-tagged object, Instantiation hands one out with its Initialize called, and Death
 * puts it back. Lookups go by tag, so each pool is identified by its prefab's tag and objects must
 * keep that tag. Instantiation and Death depend on the statics filled in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{
    //Variables

    [SerializeField]
    private List<Pool> listPool;
    /// <summary>
    /// Static copy of the Inspector list, so the static methods can reach the prefabs when a pool
    /// runs dry.
    /// </summary>
    static private List<Pool> p_myListPool;

    static private GameObject p_myPool;
    static private List<ListPool> p_myObjPool;

    static private GameObject p_myEarth;

    //Fonctions

    void Awake()
    {
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        p_myListPool = this.listPool;

        p_myObjPool = new List<ListPool>();
        p_myPool = GameObject.FindGameObjectWithTag("Pool");

        foreach (Pool myObj in p_myListPool)
        {
            List<GameObject> newList = new List<GameObject>();
            for (int i = 0; i < myObj.getNumber(); i++)
            {
                GameObject newObj = Instantiate(myObj.getPrefab(), p_myPool.transform.position, Quaternion.identity);
                newList.Add(newObj);
                newObj.transform.parent = p_myPool.transform;
                // Copies are kept inactive so they neither update nor collide until handed out.
                newObj.SetActive(false);
            }

            ListPool newListPool = new ListPool(myObj.getPrefab().tag, newList);
            p_myObjPool.Add(newListPool);
        }
    }

    static public GameObject Instantiation(string tag, Vector3 position, Quaternion rotation)
    {
        foreach (ListPool myObjList in p_myObjPool)
        {
            // The first list with a matching tag is used.
            if (myObjList.getTag() == tag)
            {
                List<GameObject> list = myObjList.getList();

                if (list.Count != 0)
                {
                    GameObject temp = list[0];
                    temp.transform.position = position;
                    temp.transform.rotation = rotation;
                    // The object is activated before Initialize because coroutines cannot be
                    // started on an inactive object.
                    temp.SetActive(true);

                    // Anything not tagged Human is treated as a building and must carry
                    // BuildingScript.
                    if (temp.tag == "Human")
                    {
                        temp.GetComponent<HumanScript>().Initialize(p_myEarth);
                    }
                    else
                    {
                        temp.GetComponent<BuildingScript>().Initialize(p_myEarth);
                    }

                    list.RemoveAt(0);
                    return temp;
                }
                else
                {
                    // An empty pool does not fail: a fresh copy is created and initialized, and
                    // Death later adds it to the list like the rest.
                    foreach (Pool myObj in p_myListPool)
                    {
                        if (myObj.getPrefab().tag == tag)
                        {
                            Debug.Log(tag);
                            GameObject newObj = GameObject.Instantiate(myObj.getPrefab(), position, rotation);
                            if (newObj.tag == "Human")
                            {
                                newObj.GetComponent<HumanScript>().Initialize(p_myEarth);
                            }
                            else
                            {
                                newObj.GetComponent<BuildingScript>().Initialize(p_myEarth);
                            }
                            return newObj;
                        }
                    }                  
                }
            }
        }

        // Null when no pool has this tag.
        return null;
    }

    static public void Death(GameObject obj)
    {
        foreach (ListPool myObjList in p_myObjPool)
        {
            // An object whose tag matches no pool is left as it is.
            if (myObjList.getTag() == obj.tag)
            {
                // Leaving the earth before removeHuman matters, since HumanManager recounts the
                // humans under the earth.
                obj.transform.parent = p_myPool.transform;
                if(obj.tag == "Human")
                {
                    HumanManager.removeHuman();
                }
                myObjList.getList().Add(obj);
                obj.transform.position = p_myPool.transform.position;
                // Deactivating stops the object's coroutines, which ends its walking or spawning
                // loops.
                obj.SetActive(false);
            }
        }
    }
}
