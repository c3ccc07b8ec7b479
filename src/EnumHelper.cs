/*
 * String-to-enum parsing with a default fallback, and a test for membership in a set of actor
 * flags.
 */
using UnityEngine;
using System;

public static class EnumHelper
{
    public static TEnum ToEnum<TEnum> (this string strEnumValue, TEnum defaultValue)
    {
        if (strEnumValue == null || !Enum.IsDefined(typeof(TEnum), strEnumValue))
            return defaultValue;
        return (TEnum) Enum.Parse(typeof(TEnum), strEnumValue);
    }

    public static bool Has(this eActorFlag flags, eActorFlag flag)
    {
        // True only if every bit of flag is set in flags, so a zero flag always returns true.
        return (flags & flag) == flag;
    }
}
