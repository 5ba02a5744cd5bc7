/*
 * Fills a fixed list of cells with recommended apps. Show uses the saved list when it is valid,
 * and otherwise starts the loader and polls it. Each app paired with a cell downloads its icon
 * separately, and tapping a loaded icon opens the detail view for that app.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

public class RecommendAppView : MonoBehaviour {

    [SerializeField]
    List<RecommendAppCell> recommendAppCellList;
    [SerializeField]
    RecommendAppLoader recommendAppLoader;
    [SerializeField]
    RecommendAppDetailView recommendAppDetailView;
    [SerializeField]
    LoadingView loadingView;

    /// <summary>
    /// The running poll, kept so Hide can stop it.
    /// </summary>
    Coroutine showCoroutine;

    public void Show(Sex sex, int age)
    {
        gameObject.SetActive(true);

        if (RecommendAppSaveData.HasValidRecommendAppInfoList())
        {
            SetRecommendAppList(RecommendAppSaveData.GetRecommendAppInfoList());
        }
        else
        {
            showCoroutine = StartCoroutine(UpdateRecommendAppCoroutine(sex, age));
        }
    }

    public void Hide()
    {
        if (showCoroutine != null)
        {
            StopCoroutine(showCoroutine);
            showCoroutine = null;
        }

        gameObject.SetActive(false);
    }

    IEnumerator UpdateRecommendAppCoroutine(Sex sex, int age)
    {
        recommendAppLoader.StartLoadRecommendApp(sex, age);
        loadingView.Show();

        // Cells are emptied while waiting so earlier icons do not linger.
        foreach (var cell in recommendAppCellList)
        {
            cell.ClearIcon();
        }

        // Checks every 0.25 s until the loader has saved a list or reports an error.
        while (true) {

            if (recommendAppLoader.HasFinished || recommendAppLoader.HasErrored)
            {
                break;
            }
            yield return new WaitForSeconds(0.25f);
        }

        loadingView.Hide();
        // On error the loading view is gone and the cells stay empty.
        if (recommendAppLoader.HasErrored)
        {
            yield break;
        }
        SetRecommendAppList(RecommendAppSaveData.GetRecommendAppInfoList());
        showCoroutine = null;
    }

    void SetRecommendAppList(List<GooglePlayAppInfo> recommendAppList) {

        // Each paired cell shows loading first; its icon download replaces that once done.
        recommendAppList.ZipForeach(recommendAppCellList, (app, cell) => 
            {
                // ローディング
                cell.SetLoading();

                StartCoroutine(GetImage(app.icon_url, iconSprite => 
                    {
                        cell.SetContent(iconSprite, () =>
                            {
                                recommendAppDetailView.Show(app, iconSprite);
                            });
                    }));
            });
    }

    IEnumerator GetImage(string url, System.Action<Sprite> callback)
    {
        var www = new WWW(url);

        yield return www;

        // A failed download never calls back, so that cell keeps its loading animation.
        if (www.error != null) {
            yield break;
        }

        var iconSprite = CreateSprite(www.bytes);
        callback.Invoke(iconSprite);
    }

    Sprite CreateSprite(byte[] bytes)
    {
        var size = 100;
        var texture = new Texture2D(size, size, TextureFormat.ARGB32, false);
        // LoadImage resizes the texture to the image's own size, so the rect below uses the loaded
        // width and height rather than 100.
        texture.LoadImage(bytes);

        // Pivot at the bottom-left corner.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
    }
}
