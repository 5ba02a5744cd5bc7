/*
 * Holds a ScriptableObject that pairs a display name with an AppCategoryEnum value. LoadAll reads
 * every such asset under the Resources path "AppCategory". CreateAll builds one new, unsaved
 * instance for each enum member.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// ゲーム情報における、カテゴリー
/// </summary>
public class AppCategory : ScriptableObject
{
    [SerializeField]
    string categoryName = null;
    [SerializeField]
    AppCategoryEnum appCategoryEnum;

    public string CategoryName
    {
        get { return categoryName; }
    }

    public AppCategoryEnum Enum
    {
        get { return appCategoryEnum; }
    }

    public string CodeName
    {
        // Gives the enum member's identifier text, which AppCategoryEnumExtensions.FromString can
        // parse back to the same member.
        get { return appCategoryEnum.ToString(); }
    }

    public static ReadOnlyCollection<AppCategory> LoadAll()
    {
        return Resources.LoadAll<AppCategory>("AppCategory").ToReadOnlyCollection();
    }

    public static List<AppCategory> CreateAll()
    {
        var result = new List<AppCategory>();
        // Enum.GetValues lists members in ascending value order, so the result follows that order.
        // categoryName is left null on these instances.
        foreach (AppCategoryEnum e in System.Enum.GetValues(typeof(AppCategoryEnum)))
        {
            var newAppCategory = ScriptableObject.CreateInstance<AppCategory>();
            newAppCategory.appCategoryEnum = e;
            result.Add(newAppCategory);
        }
        return result;
    }
}
