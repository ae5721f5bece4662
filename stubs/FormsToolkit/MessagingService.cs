// Stands in for FormsToolkit's MessagingService: named messages delivered to their subscribers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FormsToolkit
{
    public interface IMessagingService
    {
        void SendMessage(string message);
        void SendMessage<T>(string message, T args);
        void Subscribe(string message, Action<IMessagingService> callback);
        void Subscribe<T>(string message, Action<IMessagingService, T> callback);
        void Unsubscribe(string message);
    }

    public class MessagingService : IMessagingService
    {
        public static IMessagingService Current { get; } = new MessagingService();
        readonly Dictionary<string, List<Delegate>> subscribers = new Dictionary<string, List<Delegate>>();

        Delegate[] For(string message)
        {
            lock (subscribers)
                return subscribers.TryGetValue(message, out var list) ? list.ToArray() : new Delegate[0];
        }

        void Add(string message, Delegate callback)
        {
            lock (subscribers)
            {
                if (!subscribers.TryGetValue(message, out var list))
                    subscribers[message] = list = new List<Delegate>();
                list.Add(callback);
            }
        }

        public void SendMessage(string message)
        {
            foreach (var callback in For(message).OfType<Action<IMessagingService>>())
                callback(this);
        }

        public void SendMessage<T>(string message, T args)
        {
            foreach (var callback in For(message).OfType<Action<IMessagingService, T>>())
                callback(this, args);
        }

        public void Subscribe(string message, Action<IMessagingService> callback) => Add(message, callback);
        public void Subscribe<T>(string message, Action<IMessagingService, T> callback) => Add(message, callback);

        public void Unsubscribe(string message)
        {
            lock (subscribers)
                subscribers.Remove(message);
        }
    }
}
