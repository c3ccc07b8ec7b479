using UnityEngine;
using System;

public static class EnumHelper
{
    public static TEnum ToEnum<TEnum> (this string strEnumValue, TEnum defaultValue)
    {
        if (!Enum.IsDefined(typeof(TEnum), strEnumValue))
            return defaultValue;
        return (TEnum) Enum.Parse(typeof(TEnum), strEnumValue);
    }
}
