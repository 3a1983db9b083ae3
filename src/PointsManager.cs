/*
 * Hands out scene points to civilians and runs their shop and standing conversations. GetPoint
 * frees a civilian's previous point and then picks an available point from the list for its task,
 * marking it taken, so PointBehaviour.isAvailable is the shared state. Shop talks run as timed
 * coroutines that turn talking on and off for customer and shopkeeper. Standing talks pair two
 * civilians under a random chat id recorded in conversationData, and the stored coroutine ends the
 * talk unless FreeChat or MakeChatFree stops it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PointsManager : MonoBehaviour
{
	public delegate void CivilianReachedOnShop (int shopNumber, GameObject customerOnShop);

	/// <summary>
	/// Static, so subscribers must unsubscribe themselves; it is raised only through
	/// CallShopKeeperEvent.
	/// </summary>
	public static event CivilianReachedOnShop civilianReachedOnShop;

	/// <summary>
	/// The first enabled manager is kept; later ones leave it unchanged, and nothing here clears
	/// it.
	/// </summary>
	public static PointsManager instance;

	public LayerMask layerMask;
	public List<PointBehaviour> sittingPoints;
	public List<PointBehaviour> goToShopPoints;
	public List<PointBehaviour> randomPointsInScene;



	/// <summary>
	/// Inspector-set points for one shop's keeper, keyed by the shop string.
	/// </summary>
	[System.Serializable]
	public class ShopKeeperPoints
	{
		public GameObject sitPoint;
		public GameObject talkWithCustomerPoint;
		public string shop = "Shop1";

	}

	public List<ShopKeeperPoints> shopKeeperPoints;

	int randomIndex;
	int chatValue;

	public float randomPointSphereDistance = 200f;

	/// <summary>
	/// One standing conversation: its id, the two civilians, and the EndStandingTalk coroutine,
	/// kept so FreeChat can stop it.
	/// </summary>
	[System.Serializable]
	public class ConversationData
	{
		public int chatId;
		public CivilianBehaviour firstPerson;
		public CivilianBehaviour secondPerson;
		public IEnumerator endTalk;
	}

	void OnEnable ()
	{
		if (instance == null) {
			instance = this;
		}
	}

	public void CallShopKeeperEvent (int shopId, GameObject customerOnShop)
	{
		// The null check skips raising the event when no one has subscribed.
		if (civilianReachedOnShop != null) {
			civilianReachedOnShop (shopId, customerOnShop);
		}
	}

	/// <summary>
	/// Null, or a point without PointBehaviour, is ignored, so a civilian's first request can pass
	/// null.
	/// </summary>
	public void MakePointFree (GameObject point)
	{
		if (point && point.GetComponent<PointBehaviour> ())
			point.GetComponent<PointBehaviour> ().isAvailable = true;
	}

	/// <summary>
	/// The three handled tasks free the previous point and pick by type. Any other task leaves the
	/// previous point taken and returns a random sitting point without reserving it.
	/// </summary>
	public GameObject GetPoint (GameObject previousPoint, CivilianBehaviour.Tasks taskType, GameObject currentPosition)
	{
		if (taskType == CivilianBehaviour.Tasks.SitOnTable) {
			MakePointFree (previousPoint);
			return GetPointWithType (taskType, currentPosition);
		} else if (taskType == CivilianBehaviour.Tasks.GoToShop) {
			MakePointFree (previousPoint);
			return GetPointWithType (taskType, currentPosition);
		} else if (taskType == CivilianBehaviour.Tasks.GoToRandomPoint) {
			MakePointFree (previousPoint);
			return GetPointWithType (taskType, currentPosition);
		}
		return sittingPoints [Random.Range (0, sittingPoints.Count)].transform.gameObject;
	}

	/// <summary>
	/// Makes Count random tries rather than a scan, so a free point can be missed: with 4 points
	/// and one free, all 4 tries miss with chance (3/4)^4, about 0.32. The fallback returns a
	/// random point without reserving it, which may already be in use. Each list must hold at least
	/// one point, or the fallback index throws.
	/// </summary>
	GameObject GetPointWithType (CivilianBehaviour.Tasks task, GameObject referencePosition)
	{
		if (task == CivilianBehaviour.Tasks.SitOnTable) {
			for (int i = 0; i < sittingPoints.Count; i++) {
				randomIndex = Random.Range (0, sittingPoints.Count);
				if (sittingPoints [randomIndex].isAvailable) {
					sittingPoints [randomIndex].isAvailable = false;
					return sittingPoints [randomIndex].transform.gameObject;
				}
			}
			return sittingPoints [Random.Range (0, sittingPoints.Count)].transform.gameObject;
		} else if (task == CivilianBehaviour.Tasks.GoToShop) {
			for (int i = 0; i < goToShopPoints.Count; i++) {
				randomIndex = Random.Range (0, goToShopPoints.Count);
				if (goToShopPoints [randomIndex].isAvailable) {
					goToShopPoints [randomIndex].isAvailable = false;
					return goToShopPoints [randomIndex].transform.gameObject;
				}
			}
			return goToShopPoints [Random.Range (0, goToShopPoints.Count)].transform.gameObject;
		} else if (task == CivilianBehaviour.Tasks.GoToRandomPoint) {
			for (int i = 0; i < randomPointsInScene.Count; i++) {
				randomIndex = Random.Range (0, randomPointsInScene.Count);
				if (randomPointsInScene [randomIndex].isAvailable) {
					randomPointsInScene [randomIndex].isAvailable = false;
					return randomPointsInScene [randomIndex].transform.gameObject;
				}
			}
			return randomPointsInScene [Random.Range (0, randomPointsInScene.Count)].transform.gameObject;
		}
		return sittingPoints [Random.Range (0, sittingPoints.Count)].transform.gameObject;
	}

	/// <summary>
	/// The customer turns to face the shopkeeper at once; the talk animations begin in waitForChat
	/// after a 1 s delay.
	/// </summary>
	public void StartShopConversation (GameObject shopKeeper, GameObject customer, float conversationTime)
	{
		StartCoroutine (waitForChat (shopKeeper, customer, conversationTime));
		customer.transform.LookAt (shopKeeper.transform);
		StartCoroutine (waitForChat (shopKeeper, customer, conversationTime));
	}

	/// <summary>
	/// Example with timeToEndChat 5, counted from the call: the customer talks from 1.0 s to 6.1 s
	/// and the shopkeeper from 1.1 s to 7.1 s, because EndTalk is scheduled only after both have
	/// started.
	/// </summary>
	IEnumerator waitForChat (GameObject shopKeeper, GameObject customer, float timeToEndChat)
	{
		yield return new WaitForSeconds (1);
		if (customer.GetComponent<CivilianBehaviour> ()) {
			customer.GetComponent<CivilianBehaviour> ().isTalkingWithShopKeeper = true;
			customer.GetComponent<CivilianBehaviour> ().StartTalkOnShop (true);
		}
		yield return new WaitForSeconds (0.1f);
		if (shopKeeper.GetComponent<CivilianBehaviour> ()) {
			shopKeeper.GetComponent<CivilianBehaviour> ().StartTalkOnShop (true);
		}
		StartCoroutine (EndTalk (shopKeeper, customer, timeToEndChat));
	}

	IEnumerator EndTalk (GameObject shopKeeper, GameObject customer, float time)
	{
		yield return new WaitForSeconds (time);
		if (customer.GetComponent<CivilianBehaviour> ()) {
			customer.GetComponent<CivilianBehaviour> ().isTalkingWithShopKeeper = false;
			customer.GetComponent<CivilianBehaviour> ().StartTalkOnShop (false);
		}
		yield return new WaitForSeconds (1);
		if (shopKeeper.GetComponent<CivilianBehaviour> ()) {
			shopKeeper.GetComponent<CivilianBehaviour> ().StartTalkOnShop (false);
		}
	}

	//chats

	public List<ConversationData> conversationData = new List<ConversationData> ();

	/// <summary>
	/// Does nothing unless both civilians are free to chat. Otherwise it locks and pauses both,
	/// turns them to face each other, starts EndStandingTalk and records the pair under a new id.
	/// </summary>
	public void StartStandingConversation (CivilianBehaviour firstPerson, CivilianBehaviour secondPerson)
	{
		if (firstPerson.ChatAvailability && secondPerson.ChatAvailability) {
			
			firstPerson.ChatAvailability = false;
			secondPerson.ChatAvailability = false;

			firstPerson.PauseCivilian (true);
			secondPerson.PauseCivilian (true);

			firstPerson.IdleAnim ();
			secondPerson.IdleAnim ();

			firstPerson.transform.LookAt (secondPerson.transform);
			secondPerson.transform.LookAt (firstPerson.transform);

			IEnumerator endTalk = EndStandingTalk (firstPerson, secondPerson);
			StartCoroutine (endTalk);


			// Draws ids from 0..9999 until none in conversationData matches, so recorded
			// conversations never share an id.
			do {
				chatValue = Random.Range (0, 10000);
			} while (CheckChatId (chatValue, firstPerson, secondPerson));
			AddConversation (firstPerson, secondPerson, chatValue);
			// The new entry is last, so its coroutine handle goes to index Count - 1 for FreeChat
			// to stop later.
			conversationData [conversationData.Count - 1].endTalk = endTalk;
		}
	}

	/// <summary>
	/// Timeline: the first person chats at 0.5 s and the second at 2.5 s; both walk again after a
	/// further 10 to 19 whole seconds, and the record is removed 2.5 s after that.
	/// </summary>
	IEnumerator EndStandingTalk (CivilianBehaviour firstPerson, CivilianBehaviour secondPerson)
	{
		yield return new WaitForSeconds (0.5f);
		firstPerson.StartIdleChat (true);
		yield return new WaitForSeconds (2f);
		secondPerson.StartIdleChat (true);
		yield return new WaitForSeconds (Random.Range (10, 20));
		MoveAgain (firstPerson, secondPerson);
		yield return new WaitForSeconds (2.5f);
		FreeChat (firstPerson, secondPerson,false);

	}

	/// <summary>
	/// Undoes the locks set in StartStandingConversation; the record stays until FreeChat removes
	/// it.
	/// </summary>
	void MoveAgain (CivilianBehaviour firstPerson, CivilianBehaviour secondPerson)
	{
		firstPerson.ChatAvailability = true;
		secondPerson.ChatAvailability = true;
		firstPerson.PauseCivilian (false);
		secondPerson.PauseCivilian (false);
		firstPerson.StartIdleChat (false);
		secondPerson.StartIdleChat (false);
	}

	/// <summary>
	/// Both civilians carry the pair's id, so FreeChat can find the record from either one.
	/// </summary>
	void AddConversation (CivilianBehaviour firstCivilian, CivilianBehaviour secondCivilian, int id)
	{
		conversationData.Add (new ConversationData () {
			firstPerson = firstCivilian,
				secondPerson = secondCivilian,
				chatId = id
		});
		firstCivilian.chatId = chatValue;
		secondCivilian.chatId = chatValue;
	}

	/// <summary>
	/// True when the id already belongs to a recorded conversation.
	/// </summary>
	bool CheckChatId (int id, CivilianBehaviour firstPerson, CivilianBehaviour secondPerson)
	{
		if (conversationData.Count > 0) {
			for (int i = 0; i < conversationData.Count; i++) {
				if (conversationData [i].chatId == id) {
					return true;
				}
			}
		}
		return false;
	}

	bool CheckForCivilian (CivilianBehaviour firstPerson, CivilianBehaviour secondPerson)
	{
		for (int i = 0; i < conversationData.Count; i++) {
			if (conversationData [i].firstPerson == firstPerson) {
				return false;
			}
			if (conversationData [i].secondPerson == secondPerson) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Acts only when both civilians carry the same recorded id. With isStopCoroutine true the talk
	/// is cut short: its coroutine stops and both move again before the record is removed; with
	/// false only the record is removed, as at the natural end. In both cases both ids become -1.
	/// </summary>
	public void FreeChat (CivilianBehaviour firstPerson, CivilianBehaviour secondPerson,bool isStopCoroutine)
	{
		if (firstPerson.chatId == secondPerson.chatId && conversationData.Count > 0) {
			for (int i = 0; i < conversationData.Count; i++) {
				if (conversationData [i].chatId == firstPerson.chatId) {
					if (isStopCoroutine) {
						// Stops this pair's running EndStandingTalk.
						StopCoroutine (conversationData [i].endTalk);
						MoveAgain (firstPerson, secondPerson);
						conversationData.RemoveAt (i);
						firstPerson.chatId = -1;
						secondPerson.chatId = -1;
					} else {
						conversationData.RemoveAt (i);
					}
					firstPerson.chatId = -1;
					secondPerson.chatId = -1;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Ends the recorded conversation with this id early through FreeChat, stopping its coroutine;
	/// an unknown id does nothing.
	/// </summary>
	public void MakeChatFree (int id)
	{
		for (int i = 0; i < conversationData.Count; i++) {
			if (conversationData [i].chatId == id) {
				FreeChat (conversationData [i].firstPerson, conversationData [i].secondPerson,true);
			}
		}
	}





}
