/*
 * Pool is the Inspector entry for one prefab and how many copies to create up front; ListPool
 * holds the idle copies for one tag. PoolManager builds one ListPool per Pool entry, keyed by the
 * prefab's tag, and takes and returns objects through the list that getList exposes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Pool
{
    [SerializeField]
    private GameObject p_myPrefab;
    [SerializeField]
    private int p_myNumber;

    public GameObject getPrefab()
    {
        return p_myPrefab;
    }

    public int getNumber()
    {
        return p_myNumber;
    }
}

public class ListPool
{
    private string p_myTag;
    private List<GameObject> p_myList;

    public ListPool()
    {
        p_myTag = string.Empty;
        p_myList = new List<GameObject>();
    }

    public ListPool(string tag)
    {
        p_myTag = tag;
        p_myList = new List<GameObject>();
    }

    public ListPool(string tag, List<GameObject> list)
    {
        p_myTag = tag;
        // Stores the caller's list itself, so changes made through getList affect that same list.
        p_myList = list;
    }

    public string getTag()
    {
        return p_myTag;
    }

    public List<GameObject> getList()
    {
        return p_myList;
    }
}
