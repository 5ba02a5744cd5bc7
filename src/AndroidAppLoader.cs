/*
 * Caches AppData by package name in a dictionary. The cache is filled one package at a time by
 * GetAppData, or in batches by a coroutine that loads one missing package per frame. Initilize
 * must run first, because it reads the list of package names and creates the empty cache that
 * every lookup here uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

public class AndroidAppLoader : MonoBehaviour
{
    [SerializeField]
    private List<AppData> dummyAppDataList;

    public ReadOnlyCollection<AppData> DummyAppDataList
    {
        get { return dummyAppDataList.ToReadOnlyCollection(); }
    }

    private Dictionary<string,AppData> appDataDictionary;
    private List<string> packageNames;



    public void Initilize()
    {
        packageNames = AppDataUtility.LoadPackageNames().ToList();
        appDataDictionary = new Dictionary<string, AppData>();
    }

    public List<string> AllPackageNames
    {
        get { return packageNames; }
    }

    public bool ContainsAll(IEnumerable<string> packageNames)
    {
        // True when every given name is already cached, so an empty input gives true.
        return !packageNames.Except(appDataDictionary.Keys).Any();
    }

    public bool Contains(string packageName)
    {
        return appDataDictionary.ContainsKey(packageName);
    }

    public List<AppData> GetAppDataList(IEnumerable<string> packgeNames)
    {
        // Throws KeyNotFoundException for any name not yet cached, so callers check ContainsAll or
        // load first.
        return packgeNames.Select(packageName => appDataDictionary[packageName]).ToList();
    }

    public AppData GetAppData(string packageName)
    {
        if (appDataDictionary.ContainsKey(packageName))
        {
            return appDataDictionary[packageName];
        }

        var appData = AppDataUtility.LoadAppData(packageName);
        appDataDictionary[packageName] = appData;
        return appData;
    }


    public Coroutine StartLoading(IEnumerable<string> loadingTargetPackageNames)
    {
        return StartCoroutine(LoadCoroutine(loadingTargetPackageNames));
    }
    public System.Collections.IEnumerator LoadCoroutine(IEnumerable<string> packageNames)
{
    foreach (var packageName in packageNames)
    {
        if (appDataDictionary.ContainsKey(packageName))
        {
            continue;
        }

        var appData = AppDataUtility.LoadAppData(packageName);
        appDataDictionary[appData.PackageName] = appData;

        // Waits for the end of the frame only after an actual load, which spreads the work over
        // frames; names already cached are skipped without waiting.
        yield return new WaitForEndOfFrame();
    }
}
}
