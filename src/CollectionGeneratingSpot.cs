/*
 * Grows a collection at one spot: while growing, Update adds frame time times a per-level rate to
 * GrowingRatio, swaps the level1 character for level2 at the halfway mark, and at 1 hides both and
 * spawns a CollectionObject whose id comes from the decision function. When that object is
 * collected, its callback clears the reference and restarts growth after a random 0 to 3 s delay.
 * Saved state can be restored either as an existing collection or as a partly grown ratio, and
 * Reset clears both.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class CollectionGeneratingSpot : MonoBehaviour
{
    const float MaxEnergyToGrowing = 1f;

    /// <summary>
    /// Rates are ratio per second, so full growth takes 10 s at level 4, 1200 s at level 3, 16200 s
    /// at level 2 and 43200 s at level 1, while fever mode's rate of 1 takes 1 s.
    /// </summary>
    public const float GrowingVelocityLevel4 = 0.1f;

    public const float GrowingVelocityLevel3 = 0.0008333333333333334f;

    public const float GrowingVelocityLevel2 = 0.00006172839506172839f;

    public const float GrowingVelocityLevel1 = 0.000023148148148148147f;

    public const float GrowingVelocityFeverMode = 1;

    [SerializeField]
    int id;

    [SerializeField]
    int collectionSortingOrder;

    [SerializeField]
    GameObject level1Character;

    [SerializeField]
    GameObject level2Character;

    bool isFeverMode;
    int currentLevel;
    CollectionObject collectionObject;
    /// <summary>
    /// Set through SetCollectionDecisionFunc; CreateCollection() calls it directly whenever growth
    /// finishes.
    /// </summary>
    Func<int> collectionDecisionFunc;

    readonly Dictionary<int, float> velocityDictionary = new Dictionary<int, float>()
    {
        {1, GrowingVelocityLevel1},
        {2, GrowingVelocityLevel2},
        {3, GrowingVelocityLevel3},
        {4, GrowingVelocityLevel4}
    };

    public int Id
    {
        get
        {
            return id;
        }
    }

    public bool IsGrowing
    {
        get;
        private set;
    }

    public float GrowingRatio
    {
        get;
        private set;
    }

    public DateTime CreatedCollectionAt
    {
        get;
        private set;
    }

    public bool HasCollection
    {
        get
        {
            return collectionObject != null;
        }
    }

    /// <summary>
    /// Dereferences collectionObject, so it is only valid while HasCollection is true.
    /// </summary>
    public int CollectionId
    {
        get
        {
            return collectionObject.Id;
        }
    }

    /// <summary>
    /// Set CollectionSpot Level
    /// これ呼び出しただけじゃcollectionは生成できない
    /// </summary>
    /// <param name="level"></param>
    public void SetLevel(int level)
    {
        currentLevel = level;
    }

    public void InitializeWithCollection(int collectionId, DateTime createdAt)
    {
        CreateCollection(collectionId);
        CreatedCollectionAt = createdAt;
    }

    public void InitializeWithGrowing(float growingRatio, DateTime createdAt)
    {
        CreatedCollectionAt = createdAt;
        if (GrowingRatio >= MaxEnergyToGrowing)
        {
            CreateCollection();
        }
        else
        {
            IsGrowing = true;
            GrowingRatio = growingRatio;
            // Ratios below 0.5 show the level1 character and others the level2 one, matching where
            // Update would have switched.
            if (GrowingRatio < (MaxEnergyToGrowing / 2))
            {
                ShowLevel1();
            }
            else
            {
                ShowLevel2();
            }
        }
    }

    public void SetCollectionDecisionFunc(Func<int> func)
    {
        collectionDecisionFunc = func;
    }

    public void Reset()
    {
        // A growth waiting out its random delay is dropped too.
        StopAllCoroutines();
        GrowingRatio = 0;
        IsGrowing = false;
        HideGrowingCharacter();
        if (collectionObject != null)
        {
            Destroy(collectionObject.gameObject);
            collectionObject = null;
        }
    }

    IEnumerator StartGrowingAfterRandomTimeCoroutine()
    {
        // The creation time is stamped when regrowth begins, before the random delay.
        CreatedCollectionAt = DateTime.Now;
        GrowingRatio = 0;
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 3f));
        IsGrowing = true;
        ShowLevel1();
    }

    void Update()
    {
        if (IsGrowing == false)
        {
            return;
        }

        // Outside fever mode currentLevel must be a key from 1 to 4, or the dictionary lookup
        // throws.
        var incrementedValue = (isFeverMode ? GrowingVelocityFeverMode : velocityDictionary[currentLevel]);
        var growingRatio = GrowingRatio + (Time.deltaTime * incrementedValue);
        // True only on the frame the ratio crosses 0.5; for example, in fever mode 0.49 plus a
        // 0.02 s frame gives 0.51 and switches to level2 once.
        var isShuffleLevel1 = ((GrowingRatio < (MaxEnergyToGrowing / 2)) && (growingRatio >= (MaxEnergyToGrowing / 2)));
        if (isShuffleLevel1)
        {
            ShowLevel2();
        }
        GrowingRatio = growingRatio;
        if (GrowingRatio >= MaxEnergyToGrowing)
        {
            IsGrowing = false;
            HideGrowingCharacter();
            CreateCollection();
        }
    }

    public void StartFeverMode()
    {
        isFeverMode = true;
    }

    public void StopFeverMode()
    {
        isFeverMode = false;
    }

    void CreateCollection()
    {
        CreateCollection(collectionDecisionFunc());
    }

    void CreateCollection(int id)
    {
        FindObjectOfType<SeManager>().PlayBornCollectionSound();

        // First throws if no loaded collection has this id.
        var collection = Collection.LoadAll().First(it => it.Id == id);
        // The collected callback ignores its argument and calls OnCollectedColllection.
        collectionObject = CollectionObject.Instantiate(collection, transform.position, (_) => { OnCollectedColllection(); }, DateTime.Now);
        collectionObject.GetComponent<SpriteRenderer>().sortingOrder = collectionSortingOrder;
    }

    void OnCollectedColllection()
    {
        collectionObject = null;
        StartCoroutine(StartGrowingAfterRandomTimeCoroutine());
    }

    void ShowLevel1()
    {
        level1Character.gameObject.SetActive(true);
        level2Character.gameObject.SetActive(false);
    }

    void ShowLevel2()
    {
        level1Character.gameObject.SetActive(false);
        level2Character.gameObject.SetActive(true);
    }

    void HideGrowingCharacter()
    {
        level1Character.gameObject.SetActive(false);
        level2Character.gameObject.SetActive(false);
    }

}
