/*
 * Spawns one enemy half a second after the first Update, at this object's position, with the
 * prefab chosen by the player's level and the enemy parented to the inventory's current target
 * room.
 */
using UnityEngine;
using System.Collections;

public class Respawn : MonoBehaviour {
	public GameObject[] prefabEnemy;
	Inventory inventory;
	int level;
	GameObject player;
	GameObject respEnemy;
	GameObject targetRoom;
	string namePrefab;
	// Use this for initialization

	bool ready = true;
	void Start () {
		player = GameObject.FindWithTag ("Player");

		inventory = player.GetComponent<Inventory> ();

		//уровни сложности врагов не должны быть выше, чем префабов врагов
	}
	
	// Update is called once per frame
	void Update () {
		if (ready)
			StartCoroutine (SpawnEnemy ());
	}

	/// <summary>
	/// ready is cleared at once and never set back, so Update starts this coroutine only once.
	/// </summary>
	IEnumerator SpawnEnemy(){
		ready = false;
		yield return new WaitForSeconds (0.5f);
		level = player.GetComponent<СharacteristicsHero> ().level;
		// The level is capped at the prefab count and used as a 1-based index, so level 5 with 3
		// prefabs picks prefabEnemy[2]; the prefab's Item supplies the Resources path that is
		// loaded.
		if (level > prefabEnemy.Length) {
			level = prefabEnemy.Length;
		}
		namePrefab = prefabEnemy [level-1].GetComponent<Item> ().prefab;
		targetRoom = inventory.targetRoom;
		respEnemy = Instantiate (Resources.Load<GameObject> (namePrefab));
		// The NavMeshAgent stays off while the enemy gets its start point, position and parent,
		// and is turned on only after that.
		respEnemy.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
		if (respEnemy.GetComponent<Goblin1> () != null) {
			respEnemy.GetComponent<Goblin1> ().startPoint = this.gameObject.transform;
		}
		if (respEnemy.GetComponent<Wizard> () != null) {
			respEnemy.GetComponent<Wizard> ().startPoint = this.gameObject.transform;
		}
		respEnemy.transform.position = this.gameObject.transform.position;
		respEnemy.transform.SetParent (targetRoom.transform);



		respEnemy.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
	}	
}
