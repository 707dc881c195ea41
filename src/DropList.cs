/*
 * Rolls loot from groups of objects and spawns copies around this object. getItem picks one random
 * entry per group and keeps it when a roll from 1 to 100 is at most that entry's Type.chanceDrop,
 * so each group gives at most one item. Drop loads each kept item's prefab from Resources by the
 * name stored on its Item or HandItem component, and NewObject places the copies in a spiral
 * around this transform, under its parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropList: MonoBehaviour
{
    [SerializeField] public DropGroup[] dropList0;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public List<GameObject> getItem()
    {
        List<GameObject> itemList = new List<GameObject>();
        System.Random rnd = new System.Random();

        foreach (DropGroup list in dropList0)
        {
            GameObject randItem;
            int randChild = rnd.Next(0, list.dropList.Length);
            randItem = list.dropList[randChild];

            // Example: chanceDrop 30 keeps the item on rolls 1 to 30, a 30% chance; chanceDrop 0
            // never drops it and 100 or more always does.
            int randChance = rnd.Next(1, 101);
            if (randChance >= 1 && randChance <= randItem.GetComponent<Type>().chanceDrop)
            {
                itemList.Add(randItem);
            }
        }
        return itemList;
    }

    public void Drop()
    {
        GameObject newObj;
        List<GameObject> items = getItem();
        // i is the 1-based spawn position handed to NewObject; it advances for every kept item,
        // even one with neither Item nor HandItem, which spawns nothing but still uses up a
        // position.
        int i = 1;
        if (items.Count != 0)
        {
            foreach (GameObject item in items)
            {
                if (item.GetComponent<Item>() != null)
                {
                    newObj = Instantiate(Resources.Load<GameObject>(item.GetComponent<Item>().prefab));
                    NewObject(newObj, item, i);
                }
                else if (item.GetComponent<HandItem>() != null)
                {
                    newObj = Instantiate(Resources.Load<GameObject>(item.GetComponent<HandItem>().prefab));
                    NewObject(newObj, item, i);
                    newObj.transform.Find("Particle System").gameObject.SetActive(true);
                }
                i++;
            }
        }

    }
    void NewObject(GameObject newObj, GameObject gameObj, int count)
    {
        double radius = 0.5;
        double vx = radius / 2;
        double vy = -0.3 * radius;
        double x;
        double y;
        // Item 1 sits at this object's position and item 2 half a unit along x. From item 3 on,
        // the loop starts at (0.5, 0) and takes count steps of length radius, each turned mostly
        // sideways from the current offset with a slight inward pull from vy; the first step goes
        // from (0.5, 0) to about (0.36, -0.48).
        switch (count)
        {
            case 1:
                x = 0;
                y = 0;
                break;
            case 2:
                x = 0;
                y = 0;
                x = x + radius;
                break;
            default:
                x = 0;
                y = 0;
                x = x + radius;
                for (int i = 0; i < count; i++)
                {
                    double x1 = System.Math.Sqrt(x * x + y * y);
                    double xp = vy * x + x1 * y;
                    double yp = vy * y - x1 * x;
                    double xp1 = System.Math.Sqrt(xp * xp + yp * yp);
                    double xp2 = radius / xp1;
                    x = x + xp * xp2;
                    y = y + yp * xp2;
                }
                break;
        }
        // The offset lies on the horizontal x/z plane, 0.5 units up; the copy is tagged Item,
        // named after the source object, given a Rigidbody so physics moves it, and parented to
        // this object's parent.
        newObj.transform.position = transform.position + new Vector3((float)x, 0.5f, (float)y);
        newObj.tag = "Item";
        newObj.name = gameObj.name;
        newObj.AddComponent<Rigidbody>();
        newObj.transform.SetParent(gameObject.transform.parent.gameObject.transform);
    }
    /// <summary>
    /// Serializable so each group's dropList array can be filled in the inspector.
    /// </summary>
    [System.Serializable]
    public class DropGroup
    {
        public GameObject[] dropList;
    }
}
