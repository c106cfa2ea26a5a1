/*
 * Keeps one combined delegate per EGameEvent in a static dictionary, so senders and receivers
 * never hold references to each other. The typed AddListener and RemoveListener overloads all go
 * through Add and Remove, which merge or strip handlers with Delegate.Combine and Delegate.Remove.
 * Before merging, Add checks that the new handler's delegate type equals the one already stored.
 * Broadcast reads the entry cast to the expected Callback shape and invokes it only when that cast
 * succeeds, so a broadcast whose argument types differ from the registered handlers does nothing.
 */
using System;
using System.Collections.Generic;

//事件中心：每个EGameEvent一个委托
internal static class CGameEvent
{
    static Dictionary<EGameEvent, Delegate> s_pcEventDic = new Dictionary<EGameEvent, Delegate>();

    static void OnAdding(EGameEvent eEvent, Delegate pcListener)
    {
        Delegate pcOld;
        // A null entry, which is what remains once the last handler is removed, skips this check,
        // so an event can change its delegate type after all its listeners are gone. With
        // Callback<int,int> listeners still present, adding a Callback<int> throws.
        if (s_pcEventDic.TryGetValue(eEvent, out pcOld) && null != pcOld && pcOld.GetType() != pcListener.GetType())
        {
            throw new Exception("CGameEvent: " + eEvent + " has listeners of " + pcOld.GetType().Name + ", not " + pcListener.GetType().Name);
        }
    }

    static void Add(EGameEvent eEvent, Delegate pcListener)
    {
        OnAdding(eEvent, pcListener);
        Delegate pcOld;
        s_pcEventDic.TryGetValue(eEvent, out pcOld);
        // TryGetValue leaves pcOld null for a new event, and Delegate.Combine(null, x) returns x,
        // so the first listener is stored as is; adding the same handler twice makes it run twice.
        s_pcEventDic[eEvent] = Delegate.Combine(pcOld, pcListener);
    }

    static void Remove(EGameEvent eEvent, Delegate pcListener)
    {
        Delegate pcOld;
        if (s_pcEventDic.TryGetValue(eEvent, out pcOld))
        {
            // Delegate.Remove drops the last matching occurrence and gives null when nothing
            // remains; the key then stays in the dictionary with a null value.
            s_pcEventDic[eEvent] = Delegate.Remove(pcOld, pcListener);
        }
    }

    static T Get<T>(EGameEvent eEvent) where T : class
    {
        Delegate pcDelegate;
        s_pcEventDic.TryGetValue(eEvent, out pcDelegate);
        // as gives null when the stored delegate's type differs from T, and Broadcast treats that
        // the same as having no listener.
        return pcDelegate as T;
    }

    public static void AddListener(EGameEvent eEvent, Callback pcHandler) { Add(eEvent, pcHandler); }
    public static void AddListener<T>(EGameEvent eEvent, Callback<T> pcHandler) { Add(eEvent, pcHandler); }
    public static void AddListener<T, U>(EGameEvent eEvent, Callback<T, U> pcHandler) { Add(eEvent, pcHandler); }
    public static void AddListener<T, U, V>(EGameEvent eEvent, Callback<T, U, V> pcHandler) { Add(eEvent, pcHandler); }

    public static void RemoveListener(EGameEvent eEvent, Callback pcHandler) { Remove(eEvent, pcHandler); }
    public static void RemoveListener<T>(EGameEvent eEvent, Callback<T> pcHandler) { Remove(eEvent, pcHandler); }
    public static void RemoveListener<T, U>(EGameEvent eEvent, Callback<T, U> pcHandler) { Remove(eEvent, pcHandler); }
    public static void RemoveListener<T, U, V>(EGameEvent eEvent, Callback<T, U, V> pcHandler) { Remove(eEvent, pcHandler); }

    public static void Broadcast(EGameEvent eEvent)
    {
        Callback pcCallback = Get<Callback>(eEvent);
        if (null != pcCallback) pcCallback();
    }

    public static void Broadcast<T>(EGameEvent eEvent, T arg1)
    {
        Callback<T> pcCallback = Get<Callback<T>>(eEvent);
        if (null != pcCallback) pcCallback(arg1);
    }

    public static void Broadcast<T, U>(EGameEvent eEvent, T arg1, U arg2)
    {
        Callback<T, U> pcCallback = Get<Callback<T, U>>(eEvent);
        if (null != pcCallback) pcCallback(arg1, arg2);
    }

    public static void Broadcast<T, U, V>(EGameEvent eEvent, T arg1, U arg2, V arg3)
    {
        Callback<T, U, V> pcCallback = Get<Callback<T, U, V>>(eEvent);
        if (null != pcCallback) pcCallback(arg1, arg2, arg3);
    }
}
