using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A civilian's animations (idle, chat, shop talk, hit) and chat state; it does not move by
/// itself. PointsManager pauses its NavMeshAgent and starts and ends its chats and shop talks.
/// </summary>
public class CivilianBehaviour : MonoBehaviour
{
	public enum Tasks
	{
		SitOnTable,
		GoToShop,
		GoToRandomPoint
	}

	// -1 while the civilian is in no chat.
	public int chatId = -1;
	public bool ChatAvailability = true;
	public bool isTalkingWithShopKeeper;

	Animator anim;
	NavMeshAgent agent;

	void Awake ()
	{
		anim = GetComponent<Animator> ();
		agent = GetComponent<NavMeshAgent> ();
	}

	public void PauseCivilian (bool isPause)
	{
		if (agent) {
			agent.isStopped = isPause;
		}
	}

	public void IdleAnim ()
	{
		if (anim) {
			anim.SetTrigger ("Idle");
		}
	}

	public void StartTalkOnShop (bool isTalk)
	{
		if (anim) {
			anim.SetBool ("TalkOnShop", isTalk);
		}
	}

	public void StartIdleChat (bool isChat)
	{
		if (anim) {
			anim.SetBool ("IdleChat", isChat);
		}
	}

	/// <summary>
	/// Plays the hit reaction, and a hit civilian leaves its chat, freeing the other one too.
	/// </summary>
	public void CivilianHit ()
	{
		if (anim) {
			anim.SetTrigger ("Hit");
		}
		if (chatId != -1 && PointsManager.instance) {
			PointsManager.instance.MakeChatFree (chatId);
		}
	}
}
