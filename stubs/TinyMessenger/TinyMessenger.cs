// Stand-in for TinyMessenger's hub and interfaces (outside library): only what the game's scripts
// call. Compiled into 002_Assets/Assets.csproj because it uses the game's own
// TinyMessageSubscriptionToken and DefaultTinyMessageProxy. Real publish/subscribe with strong
// references, delivered at once on the publishing thread.
using System;
using System.Collections.Generic;

/// <summary>A message that can be published through the hub.</summary>
public interface ITinyMessage
{
    object Sender { get; }
}

/// <summary>One subscriber's delivery of one message type.</summary>
public interface ITinyMessageSubscription
{
    TinyMessageSubscriptionToken SubscriptionToken { get; }

    bool ShouldAttemptDelivery(ITinyMessage message);

    void Deliver(ITinyMessage message);
}

/// <summary>Hands a message to a subscription (for example to marshal it to another thread).</summary>
public interface ITinyMessageProxy
{
    void Deliver(ITinyMessage message, ITinyMessageSubscription subscription);
}

public interface ITinyMessengerHub
{
    /// <summary>Subscribes, with a strong reference, to messages of TMessage (or derived types).</summary>
    TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
        where TMessage : class, ITinyMessage;

    /// <summary>Removes the subscription; TinyMessageSubscriptionToken.Dispose finds this by reflection.</summary>
    void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken)
        where TMessage : class, ITinyMessage;

    /// <summary>Delivers to every subscription whose type the message's runtime type matches.</summary>
    void Publish<TMessage>(TMessage message)
        where TMessage : class, ITinyMessage;
}

public sealed class TinyMessengerHub : ITinyMessengerHub
{
    private readonly object _subscriptionsLock = new object();
    private readonly List<SubscriptionItem> _subscriptions = new List<SubscriptionItem>();

    public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
        where TMessage : class, ITinyMessage
    {
        if (deliveryAction == null)
        {
            throw new ArgumentNullException("deliveryAction");
        }

        var token = new TinyMessageSubscriptionToken(this, typeof(TMessage));
        var subscription = new StrongSubscription<TMessage>(token, deliveryAction);
        lock (_subscriptionsLock)
        {
            _subscriptions.Add(new SubscriptionItem(DefaultTinyMessageProxy.Instance, subscription));
        }

        return token;
    }

    public void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken)
        where TMessage : class, ITinyMessage
    {
        if (subscriptionToken == null)
        {
            throw new ArgumentNullException("subscriptionToken");
        }

        lock (_subscriptionsLock)
        {
            _subscriptions.RemoveAll(item => ReferenceEquals(item.Subscription.SubscriptionToken, subscriptionToken));
        }
    }

    /// <summary>
    /// Delivers to a snapshot of the subscriptions, so handlers may subscribe or unsubscribe while
    /// it runs. A handler's exception is logged and the others still get the message.
    /// </summary>
    public void Publish<TMessage>(TMessage message)
        where TMessage : class, ITinyMessage
    {
        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        List<SubscriptionItem> targets;
        lock (_subscriptionsLock)
        {
            targets = _subscriptions.FindAll(item => item.Subscription.ShouldAttemptDelivery(message));
        }

        foreach (var item in targets)
        {
            try
            {
                item.Proxy.Deliver(message, item.Subscription);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }
    }

    private sealed class SubscriptionItem
    {
        public SubscriptionItem(ITinyMessageProxy proxy, ITinyMessageSubscription subscription)
        {
            Proxy = proxy;
            Subscription = subscription;
        }

        public ITinyMessageProxy Proxy { get; }

        public ITinyMessageSubscription Subscription { get; }
    }

    private sealed class StrongSubscription<TMessage> : ITinyMessageSubscription
        where TMessage : class, ITinyMessage
    {
        private readonly Action<TMessage> _deliveryAction;

        public StrongSubscription(TinyMessageSubscriptionToken subscriptionToken, Action<TMessage> deliveryAction)
        {
            SubscriptionToken = subscriptionToken;
            _deliveryAction = deliveryAction;
        }

        public TinyMessageSubscriptionToken SubscriptionToken { get; }

        public bool ShouldAttemptDelivery(ITinyMessage message)
        {
            return message is TMessage;
        }

        public void Deliver(ITinyMessage message)
        {
            var typed = message as TMessage;
            if (typed != null)
            {
                _deliveryAction(typed);
            }
        }
    }
}
