/*
 * Turns category identifier text back into its AppCategoryEnum member.
 */
using System;

/// <summary>
/// AppCategoryEnumに対する拡張メソッドをまとめたクラス。
/// </summary>
public static class AppCategoryEnumExtensions
{
    public static AppCategoryEnum FromString(string categoryName)
    {
        // The match is case-sensitive. An unknown name throws ArgumentException.
        return (AppCategoryEnum)Enum.Parse(typeof(AppCategoryEnum), categoryName);
    }
}
