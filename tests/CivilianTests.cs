/*
 * Loads level 1 through Play and checks civilians in two ways: the timing of a shop conversation
 * and a standing chat, and how PointsManager hands out and frees points. The checks read animator
 * bools such as TalkOnShop and IdleChat, each civilian's chatId and ChatAvailability, the
 * NavMeshAgent's isStopped flag and the manager's conversationData list. Time only moves through
 * Play.Do commands, so each check depends on the sum of the waits before it.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CivilianTests
{
    [Fact]
    public void ShopTalkAndStandingChatStartAndEndOnBothSides()
    {
        GamePlayScene scene = Play.Level(1);
        CivilianBehaviour keeper = scene.civilians[0], customer = scene.civilians[1];
        Animator k = keeper.GetComponent<Animator>(), c = customer.GetComponent<Animator>();
        // The waits check a staggered schedule. At 1.05 s only the customer talks, and by 1.25 s
        // the keeper has joined. By 3.25 s the customer has stopped while the keeper still talks,
        // and by 4.25 s the keeper has stopped too.
        scene.points.StartShopConversation(keeper.gameObject, customer.gameObject, 2);
        Play.Do("wait 1.05");
        Assert.True(customer.isTalkingWithShopKeeper && c.GetBool("TalkOnShop"));
        Assert.False(k.GetBool("TalkOnShop"));
        Play.Do("wait 0.2");
        Assert.True(k.GetBool("TalkOnShop"));
        Play.Do("wait 2");
        Assert.False(customer.isTalkingWithShopKeeper || c.GetBool("TalkOnShop"));
        Assert.True(k.GetBool("TalkOnShop"));
        Play.Do("wait 1");
        Assert.False(k.GetBool("TalkOnShop"));
        scene.points.StartStandingConversation(keeper, customer);
        // A live chat gives both civilians the same chatId other than -1, marks both unavailable
        // and stops the customer's agent. Within 25 s all of that is undone and the conversation
        // entry is gone.
        Assert.NotEqual(-1, keeper.chatId);
        Assert.Equal(keeper.chatId, customer.chatId);
        Assert.False(keeper.ChatAvailability || customer.ChatAvailability);
        Assert.True(customer.GetComponent<NavMeshAgent>().isStopped);
        Play.Do("wait 3");
        Assert.True(k.GetBool("IdleChat") && c.GetBool("IdleChat"));
        Play.Do("wait 22");
        Assert.Equal((-1, -1), (keeper.chatId, customer.chatId));
        Assert.True(keeper.ChatAvailability && customer.ChatAvailability);
        Assert.False(k.GetBool("IdleChat") || c.GetBool("IdleChat") || customer.GetComponent<NavMeshAgent>().isStopped);
        Assert.Empty(scene.points.conversationData);
    }

    [Fact]
    public void PointsAreTakenAndFreedAndAPunchedCivilianEndsItsChat()
    {
        GamePlayScene scene = Play.Level(1);
        PointsManager points = scene.points;
        CivilianBehaviour first = scene.civilians[0], second = scene.civilians[1];
        // GetPoint takes the civilian's current point (null here), a task and the civilian. The
        // returned point turns unavailable, and the next call, with it as the current point, frees
        // it again, as the seat and then the shop show.
        PointBehaviour seat = points.GetPoint(null, CivilianBehaviour.Tasks.SitOnTable, first.gameObject).GetComponent<PointBehaviour>();
        Assert.Contains(seat, points.sittingPoints);
        Assert.False(seat.isAvailable);
        PointBehaviour shop = points.GetPoint(seat.gameObject, CivilianBehaviour.Tasks.GoToShop, first.gameObject).GetComponent<PointBehaviour>();
        Assert.True(seat.isAvailable);
        Assert.Same(points.goToShopPoints[0], shop);
        PointBehaviour corner = points.GetPoint(shop.gameObject, CivilianBehaviour.Tasks.GoToRandomPoint, first.gameObject).GetComponent<PointBehaviour>();
        Assert.Contains(corner, points.randomPointsInScene);
        Assert.True(shop.isAvailable);
        Assert.False(corner.isAvailable);
        points.MakePointFree(corner.gameObject);
        Assert.True(corner.isAvailable);
        points.StartStandingConversation(first, second);
        // The moves bring the player to the first civilian, and one punch leaves it at 75 health
        // while ending the standing chat on both sides.
        Play.Do("start", "move 0 1", "wait 0.7", "move -1 0", "wait 1.1", "move 0 0", "action");
        Assert.Equal(75f, first.GetComponent<HealthManager>().health);
        Assert.True(first.GetComponent<Animator>().GetBool("Hit"));
        Assert.Equal((-1, -1), (first.chatId, second.chatId));
        Assert.True(first.ChatAvailability && second.ChatAvailability);
        Assert.Empty(points.conversationData);
        // The freed chat's coroutine is stopped, so it doesn't turn the idle chat back on.
        Play.Do("wait 1");
        Assert.False(second.GetComponent<Animator>().GetBool("IdleChat"));
    }
}
