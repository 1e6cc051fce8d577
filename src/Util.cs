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
    /// <summary>
    /// None is -1 so it stays apart from the real languages, which count up from 0.
    /// </summary>
    None = -1,
    Chinese = 0,
    English = 1,
    Japanese = 2,
    French = 3,
    Spanish = 4,
    Portuguese = 5,
}

/// <summary>
/// 按钮类型
/// </summary>
public enum ButtonType
{
    //默认按钮
    Button = 1,
    //空壳按钮,面板可以响应的按钮
    Panel = 1 << 1,
    //选项卡类型的按钮
    Toggle = 1 << 2,
}
