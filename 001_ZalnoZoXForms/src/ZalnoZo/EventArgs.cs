/*
 * Event arguments carrying a single typed Value, fixed at construction.
 */
using System;

namespace ZalnoZo
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }
        public T Value { get; private set; }
    }
}
