/*
 * Declares shared delegate types for string callbacks and nested-action callbacks, and a Language
 * enum whose None value is -1.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public delegate void IOSCallback(string str);


public delegate void NestedAction(Action callback);

/// <summary>
/// 语言
/// </summary>
public enum Language
{
    None = -1,
    Chinese = 0,
    English = 1,
    Japanese = 2,
    French = 3,
    Spanish = 4,
    Portuguese = 5,
}
