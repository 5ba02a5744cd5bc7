/*
 * Defines one collectible as a ScriptableObject asset: an id, name, description, hint, a shadow
 * sprite and a color sprite, an optional link to another collection with a count, and a list of
 * LevelInfo entries. Instances come from one of two places. LoadAll reads them from Resources and
 * sorts them by id. CreateInstance builds one in code by writing the protected fields directly.
 * The other members are read-only accessors over the serialized fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class Collection : ScriptableObject
{
    public const int DefaultId = 0;
    public const int TimeOverCollectionId = 11;
    public const int DefaultAppCollectionId = 12;
    [SerializeField]
    protected int id;
    [SerializeField]
    protected string name;
    [SerializeField]
    private Collection dependencyCollection;
    [SerializeField]
    private int dependencyCollectionCount;
    [Multiline(4)]
    [SerializeField]
    protected string description;
    [Multiline(3)]
    [SerializeField]
    protected string hint;
    [SerializeField]
    protected Sprite shadowSprite;
    [SerializeField]
    protected Sprite colorSprite;
    [SerializeField]
    protected List<LevelInfo> levelInfos;

    public int Id {
        get
        {
            return this.id;
        }
    }

    /// <summary>
    /// コレクションの名前
    /// <summary>
    public string Name {
        get
        {
            return this.name;
        }
    }

    /// <summary>
    /// 依存されるコレクション
    /// <summary>
    public Collection DependencyCollection {
        get {
            return this.dependencyCollection;
        }
    }

    /// <summary>
    /// 依存されるコレクションの数
    /// <summary>
    public int DependencyCollectionCount {
        get {
            return this.dependencyCollectionCount;
        }
    }

    /// <summary>
    /// コレクションの説明
    /// <summary>
    public string Description {
        get
        {
            return this.description;
        }
    }

    public string Hint {
        get
        {
            return this.hint;
        }
    }

    /// <summary>
    /// 未収集時の影のイメージ
    /// <summary>
    public Sprite ShadowSprite {
        get
        {
            return this.shadowSprite;
        }
    }

    /// <summary>
    /// 収集時の色付きイメージ
    /// <summary>
    public Sprite ColorSprite {
        get
        {
            return this.colorSprite;
        }
    }

    /// <summary>
    /// 生成までの時間
    /// <summary>
    public ReadOnlyCollection<LevelInfo> LevelInfos {
        get
        {
            // Each call wraps the list in a new read-only view. The view reflects later changes to
            // the underlying list, and a null list makes the ReadOnlyCollection constructor throw.
            return new ReadOnlyCollection<LevelInfo>(this.levelInfos);
        }
    }

    public bool HasDependencyCollection()
    {
        // Checks only the reference; DependencyCollectionCount plays no part in this answer.
        return this.dependencyCollection != null;
    }

    public static ReadOnlyCollection<Collection> LoadAll()
    {
        // Loads every Collection asset under Resources/Collections and sorts them by id in
        // ascending order. OrderBy is stable, so equal ids keep their load order. If there are no
        // assets, the result is empty.
        return new ReadOnlyCollection<Collection>(
				Resources
                .LoadAll<Collection>("Collections")
                .OrderBy(it => it.id)
                .ToArray()
        );
    }

    /// <summary>
    /// Leaves the dependency fields unset, so an instance built here has no dependency and a count
    /// of zero. It keeps a reference to the caller's list rather than a copy, so later edits to
    /// that list show through LevelInfos.
    /// </summary>
    public static Collection CreateInstance(int id, string name, string description, string hint, Sprite colorSprite, Sprite shadowSprite, List<LevelInfo> levelInfos)
    {
        var instance = CreateInstance<Collection>();
        instance.id = id;
        instance.name = name;
        instance.description = description;
        instance.hint = hint;
        instance.colorSprite = colorSprite;
        instance.shadowSprite = shadowSprite;
        instance.levelInfos = levelInfos;
        return instance;
    }
}
