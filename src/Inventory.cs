/*
 * Keeps the hero's item list, held weapon and three skill slots, and drives two mirrored copies (R
 * and L) of every inventory and hero panel, applying each change to both. Start rebuilds this
 * state from PlayerPrefs: it splits a saved string into prefab names for the item list, then
 * instantiates the saved weapon and skills from Resources and attaches them to the hand or to
 * holder objects on the hips. Update starts a throttled save, records use presses and toggles the
 * inventory, building grid icons when it opens and destroying them when it closes. While the
 * inventory is open, FixedUpdate reads the cursor targets, shows item info, and either acts on
 * button tags or passes the clicked icon to Use. Use equips, unequips or consumes by item type and
 * writes the change to PlayerPrefs; AddHand and AddSkill drop the previous object into the room
 * before attaching the new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class Inventory : MonoBehaviour {
	private Timer timer;
	private Animator animator;
	private List<Item> list;
	/// <summary>
	/// Gate for SaveInventory: the coroutine clears it when it starts and sets it again after 5
	/// seconds, so Update writes the prefs at most once per 5 seconds.
	/// </summary>
	private bool getSave = true;
	/// <summary>
	/// A use press seen by Update, kept for the next FixedUpdate.
	/// </summary>
	private bool use;
	/// <summary>
	/// Save appends this whole string after each prefab name, while load splits on each of its
	/// characters with empty entries removed; for prefabs A and B the saved text is
	/// "A&lt;&gt;B&lt;&gt;", which splits back to A and B.
	/// </summary>
	private string separators = "<>";
	

	/// <summary>
	/// The enum values 0, 1 and 2 are what is written to the animator's "typeWeapon" integer.
	/// </summary>
	private enum TypeWeapon { empty, greatSword, sword };

	/// <summary>
	/// inventoryR's active state is the single test for whether the inventory is open, in both
	/// Update and FixedUpdate.
	/// </summary>
	public GameObject inventoryR;
	public GameObject inventoryL;
	public GameObject heroInterfaceR;
	public GameObject heroInterfaceL;
	public Slider slidderExp;
	public Text levelText;
	public Text expText;
	public GameObject buttonQuitR;
	public GameObject buttonQuitL;
	/// <summary>
	/// Prefab cloned for every icon; it needs an Image, and R-side icons also need a Drag, which is
	/// how a clicked icon finds its item.
	/// </summary>
	public GameObject container;
	private UnityChan.UnityChanControlScriptWithRgidBody1 controller;
	private СharacteristicsHero charHero;
	private TargetIdentity targetIdentity;
	/// <summary>
	/// Start replaces the inspector value with Level_1/corridor_0; dropped weapons and skills are
	/// reparented here.
	/// </summary>
	public GameObject targetRoom;
	private MooveCursor mooveCursor;
	/// <summary>
	/// Start overwrites both cursors with the VRpointer found under each inventory's parent canvas.
	/// </summary>
	[SerializeField]
	private GameObject cursorR;
	[SerializeField]
	private GameObject cursorL;
	/// <summary>
	/// Refreshed every fixed step from MooveCursor while the cursor is shown; the R target drives
	/// tags, info and Use, while the L target's Drag decides whether Use runs.
	/// </summary>
	public GameObject targetObjR;
	public GameObject targetObjL;
	public bool moove = false;
	private Use us;
	/// <summary>
	/// AddHand parents the held weapon here and uses the HandItem's position and rotation as local
	/// offsets.
	/// </summary>
	public Transform rHand;
	private GameObject infoPanelR;
	private GameObject infoPanelL;

	public string obj;
	public int numTypeWeap;
	private HandItem weapon;
	[SerializeField]
	private Skills indefinitelySkill;
	[SerializeField]
	private Skills toBattleSkill;
	[SerializeField]
	private Skills toSessionSkill;

	/// <summary>
	/// Hip holder objects; AddSkill parents a newly equipped skill object under the matching one.
	/// </summary>
	private GameObject indefinitely;
	private GameObject toBattle;
	private GameObject toSession;

	[SerializeField]
	private GameObject panelSkillsR;
	[SerializeField]
	private GameObject panelSkillsL;
	private Transform pointIndefinitelyR;
	private Transform pointIndefinitelyL;
	private Transform pointToBattleR;
	private Transform pointToBattleL;
	private Transform pointToSessionR;
	private Transform pointToSessionL;

	private GameObject panelEquipWeaponR;
	private Text panelNameEWR;
	private GameObject panelEquipWeaponL;
	private Text panelNameEWL;

	/// <summary>
	/// Copied from indefinitelySkill.missDamage every frame while that skill is set, and it keeps
	/// its last value once the skill is removed.
	/// </summary>
	public int missdam;

	public GameObject panelChatR;
	public GameObject panelChatL;

	/// <summary>
	/// Equip-panel icons for the held weapon; AddHand destroys them when another weapon replaces
	/// it.
	/// </summary>
	private GameObject equipWeaponR;
	private GameObject equipWeaponL;

	/// <summary>
	/// Filled through EquipSkill's ref parameter; AddSkill destroys the previous pair through a
	/// ParametrSkill copy.
	/// </summary>
	private GameObject equipIndefinitelySkillR;
	private GameObject equipIndefinitelySkillL;
	private GameObject equipToBattleSkillR;
	private GameObject equipToBattleSkillL;
	private GameObject equipToSessionSkillR;
	private GameObject equipToSessionSkillL;

	/// <summary>
	/// Path from this transform to the trail used while no weapon is held.
	/// </summary>
	private string emptyHandTrail = "Character1_Reference/Character1_Hips/Character1_Spine/Character1_Spine1/Character1_Spine2/Character1_RightShoulder/Character1_RightArm/Character1_RightForeArm/Character1_RightHand/Character1_RightHandMiddle1/Trail";

	//Object Input
	public OverrideInput overrideInput;

	/// <summary>
	/// Copies one slot's current skill, holder and icon references, chosen by key, from the
	/// Inventory on the Player-tagged object, so this component must sit on that object. AddSkill
	/// uses the copy to discard the old skill, so it has to be built before the slot field is
	/// replaced; an unknown key leaves every field null.
	/// </summary>
	private class ParametrSkill
	{
		private Inventory inventory;
		public Skills skill;
		public GameObject sellSkill;
		public GameObject equipSkillR;
		public GameObject equipSkillL;
		private Transform pointPictoR;
		private Transform pointPictoL;

		public ParametrSkill(string key)
		{
			switch(key)
			{
			case "indefinitelySkill":
				inventory = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>();
				skill = inventory.GetIndefinitelySkill();
				sellSkill = inventory.indefinitely;
				equipSkillR = inventory.equipIndefinitelySkillR;
				equipSkillL = inventory.equipIndefinitelySkillL;
				pointPictoR = inventory.pointIndefinitelyR;
				pointPictoL = inventory.pointIndefinitelyL;
				break;

			case "toBattleSkill":
				inventory = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>();
				skill = inventory.GetToBattleSkill();
				sellSkill = inventory.toBattle;
				equipSkillR = inventory.equipToBattleSkillR;
				equipSkillL = inventory.equipToBattleSkillL;
				pointPictoR = inventory.pointToBattleR;
				pointPictoL = inventory.pointToBattleL;
				break;

			case "toSessionSkill":
				inventory = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>();
				skill = inventory.GetToSessionSkill();
				sellSkill = inventory.toSession;
				equipSkillR = inventory.equipToSessionSkillR;
				equipSkillL = inventory.equipToSessionSkillL;
				pointPictoR = inventory.pointToSessionR;
				pointPictoL = inventory.pointToSessionL;
				break;
			}
		}
	}

	public HandItem GetWeapon()
	{
		return weapon;
	}

	public void SetWeapon(HandItem item)
	{
		weapon = item;
	}

	public void SetIndefinitelySkill(Skills skil)
	{
		indefinitelySkill = skil;
	}

	public Skills GetIndefinitelySkill ()
	{
		return indefinitelySkill;
	}

	public void SetToBattleSkill(Skills skil)
	{
		toBattleSkill = skil;
	}

	public Skills GetToBattleSkill()
	{
		return toBattleSkill;
	}

	public void SetToSessionSkill(Skills skil)
	{
		toSessionSkill = skil;
	}

	public Skills GetToSessionSkill()
	{
		return toSessionSkill;
	}

	/// <summary>
	/// Right cursor first, then left.
	/// </summary>
	public GameObject[] GetCursor()
	{
		return new GameObject[] {cursorR, cursorL};
	}

	/// <summary>
	/// Returns the live list itself, so callers' changes show up in the next save and in the next
	/// opening of the grid.
	/// </summary>
	public List<Item> GetList()
	{
		return list;
	}

	/// <summary>
	/// Appends without touching any open grid; icons appear the next time Update opens the
	/// inventory. The list only exists after Start, so a call before that fails on a null list.
	/// </summary>
	public void SetList(Item item)
	{
		list.Add(item);
	}

	// Use this for initialization
	void Start () 
	{
		animator = GetComponent<Animator> ();
		// Every other method reads these lookups, so Start must run before any of them.
		list = new List<Item>();
		controller = GetComponent<UnityChan.UnityChanControlScriptWithRgidBody1>();
		charHero = GetComponent<СharacteristicsHero> ();
		cursorR = inventoryR.transform.parent.Find ("Canvas/VRpointer").gameObject;
		cursorL = inventoryL.transform.parent.Find ("Canvas/VRpointer").gameObject;
		moove = false;
		targetRoom = GameObject.Find("Level_1/corridor_0");
		indefinitely = transform.Find("Character1_Reference/Character1_Hips/indefinitely").gameObject;
		toBattle = transform.Find("Character1_Reference/Character1_Hips/toBattle").gameObject;
		toSession = transform.Find("Character1_Reference/Character1_Hips/toSession").gameObject;
		panelEquipWeaponR = heroInterfaceR.transform.Find("PanelEquip/PointEquipWeapon").gameObject;
		panelNameEWR = heroInterfaceR.transform.Find("PanelEquip/nameWeapon").GetComponent<Text>();
		panelEquipWeaponL = heroInterfaceL.transform.Find("PanelEquip/PointEquipWeapon").gameObject;
		panelNameEWL = heroInterfaceL.transform.Find("PanelEquip/nameWeapon").GetComponent<Text>();
		panelSkillsR = heroInterfaceR.transform.Find("PanelSkills").gameObject;
		panelSkillsL = heroInterfaceL.transform.Find("PanelSkills").gameObject;
		pointIndefinitelyR = panelSkillsR.transform.Find("PointIindefinitely");
		pointIndefinitelyL = panelSkillsL.transform.Find("PointIindefinitely");
		pointToBattleR = panelSkillsR.transform.Find("PointToBattle");
		pointToBattleL = panelSkillsL.transform.Find("PointToBattle");
		pointToSessionR = panelSkillsR.transform.Find("PointToSession");
		pointToSessionL = panelSkillsL.transform.Find("PointToSession");
		infoPanelR = heroInterfaceR.transform.Find("PanelDescription").gameObject;
		infoPanelL = heroInterfaceL.transform.Find("PanelDescription").gameObject;
		mooveCursor = GetComponent<MooveCursor>();
		timer = GameObject.Find("Timer").GetComponent<Timer>();
		overrideInput = timer.gameObject.GetComponent<OverrideInput>();

		// The loop runs to the saved count rather than the split length; SaveInventory writes
		// count and string together. Each entry is the Item component on the loaded prefab itself;
		// nothing is instantiated.
		if (PlayerPrefs.HasKey ("listLenght")) 
		{
			string[] loadInvenString = PlayerPrefs.GetString ("inventory").Split (separators.ToCharArray (), StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < PlayerPrefs.GetInt ("listLenght"); i++) 
			{
				Item item = Resources.Load<GameObject>(loadInvenString[i]).GetComponent<Item> ();
				list.Add (item);
			}
		}

		// Restores the held weapon: a fresh instance goes into the hand with its collider off, and
		// Use turns the collider back on when it is dropped.
		if(PlayerPrefs.HasKey ("weaponInHand")) 
		{
			string key = PlayerPrefs.GetString ("weaponInHand");
			var handItem = Instantiate (Resources.Load<GameObject>(key)).GetComponent<HandItem> ();
			AddHand (handItem);
			handItem.GetComponent<BoxCollider>().enabled = false;
			weapon = handItem;
			GetComponent<TrailWeapon> ().SetTrail(weapon.gameObject.transform.Find("Trail"));
			
			// Maps the weapon's type string to the animator integer; any other value, null
			// included, falls to default and sets empty.
			switch (handItem.typeWeapon) 
			{
			case "greatSword":
				animator.SetInteger ("typeWeapon", (int)TypeWeapon.greatSword);
				break;

			case "sword":
				animator.SetInteger ("typeWeapon", (int)TypeWeapon.sword);
				break;
				
			default:
				animator.SetInteger ("typeWeapon", (int)TypeWeapon.empty);
				break;
			}

			// Only the R icon gets the item through Drag, so clicking it is what unequips; the L
			// icon is just a picture.
			equipWeaponR = Instantiate (container);
			equipWeaponR.transform.SetParent (panelEquipWeaponR.transform);
			equipWeaponR.transform.position = panelEquipWeaponR.transform.position;
			equipWeaponR.transform.rotation = panelEquipWeaponR.transform.rotation;
			equipWeaponR.transform.localScale = new Vector3 (1, 1, 1);
			equipWeaponR.GetComponent<Image> ().sprite = Resources.Load<Sprite> (handItem.sprite);
			equipWeaponR.GetComponent<Drag> ().SetItem (handItem);
			panelNameEWR.text = handItem.nameItem;
			equipWeaponL = Instantiate (container);
			equipWeaponL.transform.SetParent (panelEquipWeaponL.transform);
			equipWeaponL.transform.position = panelEquipWeaponL.transform.position;
			equipWeaponL.transform.rotation = panelEquipWeaponL.transform.rotation;
			equipWeaponL.transform.localScale = new Vector3 (1, 1, 1);
			equipWeaponL.GetComponent<Image> ().sprite = Resources.Load<Sprite> (handItem.sprite);
			panelNameEWL.text = handItem.nameItem;
		}else 
		{
			// With no saved weapon the trail follows the empty hand.
			GetComponent<TrailWeapon> ().SetTrail (transform.Find(emptyHandTrail));
		}

		// Each saved skill is instantiated, placed on its hip holder, named on both panels, and
		// given icons in both skill panels.
		if(PlayerPrefs.HasKey ("indefinitelySkill"))
		{
			string key = PlayerPrefs.GetString ("indefinitelySkill");
			var handItem = Instantiate (Resources.Load<GameObject>(key)).GetComponent<HandItem> ();
			indefinitelySkill = handItem.GetComponent<Skills>();
			indefinitelySkill.ReapingStrike ();
			ParametrSkill pSkill = new ParametrSkill ("indefinitelySkill");
			AddSkill(pSkill, handItem);
			heroInterfaceR.transform.Find("PanelSkills/indefinitely/Text").GetComponent<Text> ().text = indefinitelySkill.nameSkill;
			heroInterfaceL.transform.Find("PanelSkills/indefinitely/Text").GetComponent<Text> ().text = indefinitelySkill.nameSkill;
			EquipSkill (ref equipIndefinitelySkillR, pointIndefinitelyR, handItem, true);
			EquipSkill (ref equipIndefinitelySkillL, pointIndefinitelyL, handItem, false);
		}

		if(PlayerPrefs.HasKey ("toBattleSkill"))
		{
			string key = PlayerPrefs.GetString ("toBattleSkill");
			var handItem = Instantiate (Resources.Load<GameObject>(key)).GetComponent<HandItem> ();
			ParametrSkill pSkill = new ParametrSkill ("toBattleSkill");
			AddSkill(pSkill, handItem);
			toBattleSkill = handItem.GetComponent<Skills>();
			toBattleSkill.ReapingStrike ();
			heroInterfaceR.transform.Find("PanelSkills/toBattle/Text").GetComponent<Text> ().text = toBattleSkill.nameSkill;
			heroInterfaceL.transform.Find("PanelSkills/toBattle/Text").GetComponent<Text> ().text = toBattleSkill.nameSkill;
			EquipSkill (ref equipToBattleSkillR, pointToBattleR, handItem, true);
			EquipSkill (ref equipToBattleSkillL, pointToBattleL, handItem, false);
		}

		// The session skill gets only its name on both panels; no instance and no icon are made
		// for it.
		if(PlayerPrefs.HasKey ("toSessionSkill"))
		{
			string key = PlayerPrefs.GetString ("toSessionSkill");
			toSessionSkill = Resources.Load<GameObject>(key).GetComponent<Skills>();
			heroInterfaceR.transform.Find("PanelSkills/toSession/Text").GetComponent<Text> ().text = toSessionSkill.nameSkill;
			heroInterfaceL.transform.Find("PanelSkills/toSession/Text").GetComponent<Text> ().text = toSessionSkill.nameSkill;
		}
	}
	void Update()
	{
		if(indefinitelySkill != null)
		{
			missdam = indefinitelySkill.missDamage;
		}

		// Starts a save at most every 5 seconds, whether or not the inventory changed.
		if (getSave) 
		{
			StartCoroutine (SaveInventory ());
		}

		// FixedUpdate may run no time or several times in a frame: the next one takes this press once.
		if (Input.GetButtonUp ("Fire2") || overrideInput.GetButtonUp(OverrideInput.ButtonName.KeyUse)) 
		{
			use = true;
		}

		// Closing hides both copies and removes the first icon in each slot; opening shows them
		// and rebuilds icons from the list.
		if (Input.GetButtonUp ("Fire3") || Input.GetKeyUp (KeyCode.I) || overrideInput.GetButtonUp (OverrideInput.ButtonName.KeyMenu)) 
		{
			if (inventoryR.activeSelf) 
			{
				inventoryR.SetActive(false);
				inventoryL.SetActive(false);
				buttonQuitR.SetActive(false);
				buttonQuitL.SetActive(false);
				cursorR.SetActive(false);
				cursorL.SetActive(false);
				heroInterfaceR.SetActive(false);
				heroInterfaceL.SetActive(false);

				// Index i walks the R grid's slots and is used for the L grid too, so both grids
				// need the same slot count and matching contents.
				for (int i = 0; i < inventoryR.transform.childCount; i++) 
				{
					if (inventoryR.transform.GetChild (i).transform.childCount > 0) 
					{
						Destroy (inventoryR.transform.GetChild (i).transform.GetChild (0).gameObject);
						Destroy (inventoryL.transform.GetChild (i).transform.GetChild (0).gameObject);
					}
				}
			}
			else 
			{
				inventoryR.SetActive(true);
				inventoryL.SetActive(true);
				buttonQuitR.SetActive(true);
				buttonQuitL.SetActive(true);
				cursorR.SetActive(true);
				cursorL.SetActive(true);
				heroInterfaceR.SetActive(true);
				heroInterfaceL.SetActive(true);

				// Items are placed in list order, one per slot; with 12 items and 10 slots only
				// the first 10 get icons and the loop breaks at the eleventh.
				for (int i = 0, j = list.Count; i < j; i++) 
				{
					Item item = list [i];

					if (inventoryR.transform.childCount > i) 
					{
						GameObject iconR = Instantiate (container);
						iconR.transform.SetParent (inventoryR.transform.GetChild (i).transform);
						iconR.transform.position = inventoryR.transform.GetChild (i).transform.position;
						iconR.transform.rotation = inventoryR.transform.GetChild (i).transform.rotation;
						iconR.transform.localScale = new Vector3 (1, 1, 1);
						iconR.GetComponent<Image> ().sprite = Resources.Load<Sprite> (item.sprite);
						iconR.GetComponent<Drag> ().SetItem (item);

						GameObject iconL = Instantiate (container);
						iconL.transform.SetParent (inventoryL.transform.GetChild (i).transform);
						iconL.transform.position = inventoryL.transform.GetChild (i).transform.position;
						iconL.transform.rotation = inventoryL.transform.GetChild (i).transform.rotation;
						iconL.transform.localScale = new Vector3 (1, 1, 1);
						iconL.GetComponent<Image> ().sprite = Resources.Load<Sprite> (item.sprite);
					}else { break; }
				}
			}
		}
	}

	void FixedUpdate()
	{
		// Movement stays off while the inventory is open and is turned back on in every fixed step
		// while it is closed.
		if (inventoryR.activeSelf) 
		{
			controller.SetCanMoove (false);
			if (cursorR.activeSelf) 
			{
				targetObjR = mooveCursor.GetTargetObjR ();
				targetObjL = mooveCursor.GetTargetObjL ();

				// The info panels follow the R target: shown with the item's info over an icon,
				// hidden over anything else; with no target they keep their state.
				if (targetObjR != null) 
				{
					Drag drag = targetObjR.GetComponent<Drag> ();

					if (drag != null) 
					{ // Если прицельным клином навести на предмет, появится панель с информацией о предмете. Если перестать, панель пропадет.
						string info = drag.GetItem ().info;
						infoPanelR.SetActive (true);
						infoPanelL.SetActive (true);
						infoPanelR.transform.Find ("Text").gameObject.GetComponent<Text> ().text = info;
						infoPanelL.transform.Find ("Text").gameObject.GetComponent<Text> ().text = info;
					}
					else if (infoPanelR.activeSelf) 
					{
						infoPanelR.SetActive (false);
						infoPanelL.SetActive (false);
					}
				}

				// Tags are checked one after another on the same target, and the Drag test follows
				// regardless of which tag matched.
				if (use && targetObjR != null) 
				{
					if (targetObjR.tag == "quit")
					{
						// The quit time is stored as local-time text before scene 0 is loaded.
						PlayerPrefs.SetString ("saveTime", DateTime.Now.ToString ());

						if (PlayerPrefs.HasKey ("buyT") || PlayerPrefs.GetInt ("buyT") != 0) 
						{
							timer.LoadADS ();
						}

						if (PlayerPrefs.HasKey ("buyT") || PlayerPrefs.GetInt ("buyT") == 0) 
						{
							UnityEngine.SceneManagement.SceneManager.LoadScene (0);
						}

						UnityEngine.SceneManagement.SceneManager.LoadScene (0);
					}

					if (targetObjR.tag == "ReRoll") 
					{
						charHero.ReRoll ();
					}

					if (targetObjR.tag == "LvlUp") 
					{
						charHero.LvlUp ();
					}

					if(targetObjR.tag == "BBattleLog")
					{
						panelChatR.SetActive (!panelChatR.activeSelf);
						panelChatL.SetActive (!panelChatL.activeSelf);
					}
						
					// The L icon decides and is destroyed here, while Use receives the R icon's
					// Drag and destroys that one, so the mirrored pair goes away together.
					Drag drag = targetObjL.GetComponent<Drag> ();

					if (drag != null) 
					{ // Если есть предмет в выбранном ячейке, то после нажатия кнопки "FIRE2" предмет будет извлечен из ячейки и будет дейтсвовать в соответствии с нажатием кнопки.
						this.Use(targetObjR.GetComponent<Drag> ());
						Destroy (targetObjL);
						moove = false;
					}
				}
			}
		}
		else 
		{
			controller.SetCanMoove (true);
		}
		// Cleared at the end of every fixed step, so one press reaches one FixedUpdate, whether or
		// not the inventory was open.
		use = false;
	}

	private void Use(Drag drag)
	{
		if(drag != null)
		{
			// The item's type string chooses the action; an unlisted type does nothing but still
			// falls through to the list removal below.
			if(drag.GetItem().type == "food") // Метод употребления пищи.
			{
				// SetHealth adds: the hero regains a quarter of its maximum health, so a hero with
				// maximum 100 gets 25 back.
				charHero.SetHealth (charHero.health / 4);
				transform.Find ("Particle_HealPotion").GetComponent<ParticleSystem> ().Play ();
			}
			else if(drag.GetItem().type == "hand") // Меняет оружие в руках.
			{
				// An icon sitting in the equip panel means unequip; an icon from the grid means
				// equip.
				if(drag.gameObject.transform.parent.name == "PointEquipWeapon")
				{
					if(weapon != null)
					{
						// The dropped weapon becomes a physics object in the room, and the saved
						// key is deleted so Start will not restore it.
						weapon.transform.SetParent (targetRoom.transform);
						weapon.transform.Find ("Particle System").GetComponent<ParticleSystem> ().Play ();
						weapon.GetComponent<BoxCollider>().enabled = true;
						weapon.gameObject.AddComponent<Rigidbody> ();
						PlayerPrefs.DeleteKey ("weaponInHand");
						panelNameEWR.text = " ";
						panelNameEWL.text = " ";
						animator.SetInteger ("typeWeapon", (int)TypeWeapon.empty);
						GetComponent<TrailWeapon>().SetTrail (transform.Find(emptyHandTrail));
						weapon = null;

						// ReapingStrike is called again after every weapon change, including
						// unequipping.
						if(indefinitelySkill != null)
						{
							indefinitelySkill.ReapingStrike ();
						}
					}
				}else 
				{
					// A new instance is made from the item's prefab; AddHand drops any held weapon
					// and its icons first.
					var handItem = Instantiate (Resources.Load<GameObject>(drag.GetItem().prefab)).GetComponent<HandItem> ();
					AddHand (handItem);
					PlayerPrefs.SetString ("weaponInHand", handItem.prefab);
					handItem.GetComponent<BoxCollider>().enabled = false;

					switch (drag.GetItem ().typeWeapon) 
					{
					case "greatSword":
						animator.SetInteger ("typeWeapon", (int)TypeWeapon.greatSword);
						break;

					case "sword":
						animator.SetInteger ("typeWeapon", (int)TypeWeapon.sword);
						break;

					default:
						animator.SetInteger ("typeWeapon", (int)TypeWeapon.empty);
						break;
					}

					equipWeaponR = Instantiate (container);
					equipWeaponR.transform.SetParent (panelEquipWeaponR.transform);
					equipWeaponR.transform.position = panelEquipWeaponR.transform.position;
					equipWeaponR.transform.rotation = panelEquipWeaponR.transform.rotation;
					equipWeaponR.transform.localScale = new Vector3 (1, 1, 1);
					equipWeaponR.GetComponent<Image> ().sprite = Resources.Load<Sprite> (handItem.sprite);
					equipWeaponR.GetComponent<Drag> ().SetItem (handItem);
					panelNameEWR.text = handItem.nameItem;
					equipWeaponL = Instantiate (container);
					equipWeaponL.transform.SetParent (panelEquipWeaponL.transform);
					equipWeaponL.transform.position = panelEquipWeaponL.transform.position;
					equipWeaponL.transform.rotation = panelEquipWeaponL.transform.rotation;
					equipWeaponL.transform.localScale = new Vector3 (1, 1, 1);
					equipWeaponL.GetComponent<Image> ().sprite = Resources.Load<Sprite> (handItem.sprite);
					panelNameEWL.text = handItem.nameItem;

					if(indefinitelySkill != null)
					{
						indefinitelySkill.ReapingStrike ();
					}
				}
			}
			else if(drag.GetItem().type == "indefinitelySkill") // Меняет бесконечный скил (индиферентный).
			{
				// Same equip and unequip pattern as the weapon, keyed on the PointIindefinitely
				// slot and the indefinitelySkill pref.
				if(drag.gameObject.transform.parent.name == "PointIindefinitely")
				{
					if(indefinitelySkill != null)
					{
						indefinitelySkill.transform.SetParent (targetRoom.transform);
						indefinitelySkill.GetComponent<BoxCollider>().enabled = true;
						indefinitelySkill.gameObject.AddComponent<Rigidbody> ();
						indefinitelySkill.transform.Find ("Particle System").GetComponent<ParticleSystem> ().Play ();
						// The dropped skill takes back its prefab's scale, undoing the scale it
						// had on the holder.
						indefinitelySkill.transform.localScale = Resources.Load<GameObject> (drag.GetItem().prefab).transform.localScale;
						PlayerPrefs.DeleteKey ("indefinitelySkill");
						heroInterfaceR.transform.Find("PanelSkills/indefinitely/Text").GetComponent<Text> ().text = " ";
						heroInterfaceL.transform.Find("PanelSkills/indefinitely/Text").GetComponent<Text> ().text = " ";
						indefinitelySkill = null;
					}
				}else 
				{
					// The ParametrSkill copy is taken while indefinitelySkill still holds the old
					// skill, so AddSkill can drop it before the field is reassigned.
					var handItem = Instantiate (Resources.Load<GameObject>(drag.GetItem().prefab)).GetComponent<HandItem> ();
					ParametrSkill pSkill = new ParametrSkill ("indefinitelySkill");
					AddSkill (pSkill, handItem);
					indefinitelySkill = handItem.GetComponent<Skills>();
					indefinitelySkill.ReapingStrike ();
					heroInterfaceR.transform.Find ("PanelSkills/indefinitely/Text").GetComponent<Text> ().text = indefinitelySkill.nameSkill;
					heroInterfaceL.transform.Find ("PanelSkills/indefinitely/Text").GetComponent<Text> ().text = indefinitelySkill.nameSkill;
					PlayerPrefs.SetString ("indefinitelySkill", drag.GetItem().prefab);
					EquipSkill (ref equipIndefinitelySkillR, pointIndefinitelyR, handItem, true);
					EquipSkill (ref equipIndefinitelySkillL, pointIndefinitelyL, handItem, false);
				}
			}
			else if(drag.GetItem().type == "toBattleSkill") // Меняет боевой скил.
			{
				// Mirrors the indefinite-skill branch for the PointToBattle slot and the
				// toBattleSkill pref.
				if(drag.gameObject.transform.parent.name == "PointToBattle")
				{
					if(toBattleSkill != null)
					{
						toBattleSkill.transform.SetParent (targetRoom.transform);
						toBattleSkill.GetComponent<BoxCollider>().enabled = true;
						toBattleSkill.gameObject.AddComponent<Rigidbody> ();
						toBattleSkill.transform.Find ("Particle System").GetComponent<ParticleSystem> ().Play ();
						toBattleSkill.transform.localScale = Resources.Load<GameObject> (drag.GetItem().prefab).transform.localScale;
						PlayerPrefs.DeleteKey ("toBattleSkill");
						heroInterfaceR.transform.Find("PanelSkills/toBattle/Text").GetComponent<Text> ().text = " ";
						heroInterfaceL.transform.Find("PanelSkills/toBattle/Text").GetComponent<Text> ().text = " ";
						toBattleSkill = null;
					}
				}else
				{
					var handItem = Instantiate (Resources.Load<GameObject>(drag.GetItem().prefab)).GetComponent<HandItem>();
					ParametrSkill pSkill = new ParametrSkill ("toBattleSkill");
					AddSkill(pSkill, handItem);
					toBattleSkill = handItem.GetComponent<Skills>();
					toBattleSkill.ReapingStrike ();
					heroInterfaceR.transform.Find("PanelSkills/toBattle/Text").GetComponent<Text> ().text = toBattleSkill.nameSkill;
					heroInterfaceL.transform.Find("PanelSkills/toBattle/Text").GetComponent<Text> ().text = toBattleSkill.nameSkill;
					PlayerPrefs.SetString ("toBattleSkill", drag.GetItem().prefab);
					EquipSkill (ref equipToBattleSkillR, pointToBattleR, handItem, true);
					EquipSkill (ref equipToBattleSkillL, pointToBattleL, handItem, false);
				}
			}
			else if(drag.GetItem().type == "toSessionSkill") // Меняет скил вне боя.
			{
				// The session slot has no unequip path; choosing another session skill replaces
				// the reference and the saved key.
				toSessionSkill = Resources.Load<GameObject>(drag.GetItem().prefab).GetComponent<Skills>();
				toSessionSkill.ReapingStrike ();
				heroInterfaceR.transform.Find("PanelSkills/toSession/Text").GetComponent<Text> ().text = toSessionSkill.nameSkill;
				heroInterfaceL.transform.Find("PanelSkills/toSession/Text").GetComponent<Text> ().text = toSessionSkill.nameSkill;
				PlayerPrefs.SetString ("toSessionSkill", drag.GetItem().prefab);
			}

			// Removes the first matching entry; an equipped item being unequipped is not in the
			// list, so the list stays unchanged and the dropped object is not added back.
			list.Remove (drag.GetItem());
			Destroy (drag.gameObject);
		}
	}

	private void Remove(Drag drag) // Удаляет предмет из инвентаря.
	{
		// Spawns a fresh copy of the item's prefab at targetIdentity's point, then deletes the
		// icon and the list entry.
		Item item = drag.GetItem ();
		var prefabItem = Instantiate (Resources.Load<GameObject> (item.prefab));
		prefabItem.transform.position = targetIdentity.GetPoint ();
		Destroy (drag.gameObject);
		list.Remove (item);
	}

	private void EquipWeapons(string typeWeapons)
	{

	}

	IEnumerator SaveInventory()
	{ // Сохранить инвентарь.
		getSave = false;
		// Count and names are written together so that Start can read exactly that many names
		// back.
		PlayerPrefs.SetInt ("listLenght", list.Count);
		string inventoryString = string.Empty;

		foreach(Item item in list)
		{
			inventoryString += item.prefab + separators;
		}

		PlayerPrefs.SetString ("inventory", inventoryString);

		// The 5-second wait before getSave is reset is what limits how often Update saves.
		yield return new WaitForSeconds(5);
		getSave = true;
	}

	public void AddHand(HandItem myItem)
	{ // Добавить оружие в руки.
		// The previous weapon is dropped into the room as a physics object and its equip icons are
		// destroyed; the caller builds new icons afterwards.
		if (weapon != null)
		{
			weapon.GetComponent<BoxCollider> ().enabled = true;
			weapon.transform.SetParent (targetRoom.transform);
			weapon.transform.Find ("Particle System").GetComponent<ParticleSystem> ().Play ();
			weapon.gameObject.AddComponent<Rigidbody> ();
			Destroy (equipWeaponR);
			Destroy (equipWeaponL);
		}
		myItem.transform.parent = rHand;
		myItem.transform.localPosition = myItem.position;
		myItem.transform.localRotation = Quaternion.Euler(myItem.rotation);
		// Removing the Rigidbody keeps physics from moving the weapon out of the hand.
		Destroy (myItem.GetComponent<Rigidbody>());
		weapon = myItem;
		GetComponent<TrailWeapon> ().SetTrail(weapon.gameObject.transform.Find("Trail"));
		// The animator is told a weapon is held and gets its radius, and the weapon's particle
		// effect is stopped while it is in hand.
		animator.SetBool ("isHand", true);
		animator.SetFloat ("radius", myItem.radius);
		weapon.transform.Find("Particle System").GetComponent<ParticleSystem> ().Stop ();
	}

	/// <summary>
	/// Builds one slot icon from the container prefab at the slot's position and rotation, and keeps
	/// it in the slot's icon field. Only the right-hand icon gets the item, matching the grid rule.
	/// </summary>
	private void EquipSkill(ref GameObject equipSkill, Transform pointSkill, HandItem itemSkill, bool right)
	{
		// The ref parameter writes the new icon straight into the caller's field, which
		// ParametrSkill later reads so AddSkill can destroy it.
		equipSkill = Instantiate (container);
		equipSkill.transform.SetParent (pointSkill);
		equipSkill.transform.position = pointSkill.position;
		equipSkill.transform.rotation = pointSkill.rotation;
		equipSkill.transform.localScale = new Vector3 (1, 1, 1);
		equipSkill.GetComponent<Image> ().sprite = Resources.Load<Sprite> (itemSkill.sprite);

		if(right)
		{
			equipSkill.GetComponent<Drag> ().SetItem (itemSkill);
		}
	}

	private void AddSkill(ParametrSkill pSkill, HandItem handItem)
	{
		// The old skill is dropped into the room at half the new item's prefab scale, with a
		// Rigidbody added only if it has none; a prefab scale of (2,2,2) gives (1,1,1).
		if(pSkill.skill != null)
		{
			pSkill.skill.transform.localScale = Resources.Load<GameObject> (handItem.prefab).transform.localScale/2;
			pSkill.skill.transform.SetParent (targetRoom.transform);

			if (pSkill.skill.gameObject.GetComponent<Rigidbody> () == null) 
			{
				pSkill.skill.gameObject.AddComponent<Rigidbody> ();
			}

			Destroy (pSkill.equipSkillR);
			Destroy (pSkill.equipSkillL);
		}

		// The new skill object goes under the slot's hip holder, with its local pose and scale
		// taken from the HandItem fields and its Rigidbody removed.
		handItem.transform.SetParent (pSkill.sellSkill.transform);
		handItem.transform.localPosition = handItem.position;
		handItem.transform.localRotation = Quaternion.Euler (handItem.rotation);
		handItem.transform.localScale = handItem.scale;
		Destroy (handItem.GetComponent<Rigidbody>());
	}

	private void LoadInventory()
	{

	}
}
