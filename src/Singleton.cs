/*
 * Lazily creates one shared T on the first read of Instance; constructing another T after instance
 * is set throws.
 */
using UnityEngine;
using System;

public abstract class Singleton<T> where T : class, new()
{
    protected static T instance;
    protected Singleton()
    {
        if (instance != null)
        {
            throw new Exception("This " + typeof(T).ToString() + "Singleton Instance is not null!");
        }
        Init();
    }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }

    /// <summary>
    /// Runs from the base constructor, before instance is assigned.
    /// </summary>
    protected virtual void Init()
    {
    }
}
