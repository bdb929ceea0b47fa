/*
 * Checks that EventAggregator delivers a published value to typed subscribers and a bare publish
 * to parameterless ones, and stops delivering after Unsubscribe.
 */
using DravoVel.Framework.Notify;

namespace DravoVel.Tests.Framework;

public class EventAggregatorTests
{
    [Fact]
    public void Subscribers_receive_published_messages_until_they_unsubscribe()
    {
        // A unique event name keeps subscriptions made by other tests on the shared Instance out
        // of this test.
        var name = "test-" + Guid.NewGuid();
        var received = new List<string>();
        var plain = 0;
        Action<string> handler = received.Add;
        EventAggregator.Instance.Subscribe(name, handler);
        EventAggregator.Instance.Subscribe(name, () => plain++);

        EventAggregator.Instance.Publish(name, "hello");
        EventAggregator.Instance.Publish(name);
        EventAggregator.Instance.Unsubscribe(name, handler);
        EventAggregator.Instance.Publish(name, "after");

        Assert.Equal(new[] { "hello" }, received);
        Assert.Equal(1, plain);
    }
}
