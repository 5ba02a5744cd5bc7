/*
 * Pages through the device's package names and fills a fixed set of cells on each page. Missing
 * app data is loaded through AndroidAppLoader before a page is drawn, and tapping a cell opens a
 * detail panel. Initilize must run before Show, since it sets up the loader, builds the page list
 * and wires the page buttons. Confirming in the panel records the chosen app as current, redraws
 * the page and logs an analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UniRx;

public class PossessionAppView:MonoBehaviour
{
	[SerializeField]
	private List<PossessionAppCell> possessionAppCellList;

	[SerializeField]
	private Button prevButton;

	[SerializeField]
	private Button nextButton;

	[SerializeField]
	private PossessionAppDetailView possessionAppDetailView;

	[SerializeField]
	private Text pageNumText;

	[SerializeField]
	private AndroidAppLoader androidAppLoader;

	[SerializeField]
	private LoadingView loadingView;

	[SerializeField]
	private TutorialAppView tutorialView;

	private int currentPageIndex;
	private string currentPackageName;

	private Coroutine pageContentLoadingCoroutine;
	private Coroutine showWithMoveButtonCoroutine;


	private List<string> packageNames;

	public void Initilize()
	{
		androidAppLoader.Initilize();

		currentPackageName = CurrentApp.GetCurrentAppPackageName();
		// Distinct keeps each name's first occurrence in the reversed list, so a duplicate keeps
		// the position of its last occurrence in the loader's list.
		packageNames = Enumerable.Reverse(androidAppLoader.AllPackageNames).Distinct().ToList();
		var pageCount = CalculatePageCount(packageNames.Count, possessionAppCellList.Count);

		currentPageIndex = 0;
		pageNumText.text = string.Format("{0}/{1}", currentPageIndex + 1, pageCount);


		nextButton.onClick.AddListener(() => 
			{
				currentPageIndex++;
				if (pageContentLoadingCoroutine != null)
				{
					StopCoroutine(pageContentLoadingCoroutine);
				}
				pageContentLoadingCoroutine = StartCoroutine(UpdatePageContent(currentPageIndex));
				UpdateButtons(currentPageIndex);
			}
		);

		prevButton.onClick.AddListener(() => 
			{
				currentPageIndex--;
				if (pageContentLoadingCoroutine != null)
				{
					StopCoroutine(pageContentLoadingCoroutine);
				}
				pageContentLoadingCoroutine = StartCoroutine(UpdatePageContent(currentPageIndex));
				UpdateButtons(currentPageIndex);
			}
		);

		UpdateButtons(currentPageIndex);

	}

	private void UpdateButtons(int pageIndex)
	{
		var pageCount = CalculatePageCount(packageNames.Count, possessionAppCellList.Count);

		var isFirstPage = pageIndex == 0;
		prevButton.gameObject.SetActive(!isFirstPage);

		var isLastPage = pageIndex == (pageCount - 1);
		nextButton.gameObject.SetActive(!isLastPage);

		pageNumText.text = string.Format("{0}/{1}", currentPageIndex + 1, pageCount);
	}

	private int CalculatePageCount(int appCount, int numPerPage)
	{
		// This is ceiling division: 25 apps at 10 per page give (25 + 9) / 10 = 3 pages.
		return (appCount + numPerPage - 1) / numPerPage;
	}

	public void Hide()
	{
		if (pageContentLoadingCoroutine != null)
		{
			StopCoroutine(pageContentLoadingCoroutine);
			pageContentLoadingCoroutine = null;
		}
		if (showWithMoveButtonCoroutine != null)
		{
			StopCoroutine(showWithMoveButtonCoroutine);
			showWithMoveButtonCoroutine = null;
		}

		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		pageContentLoadingCoroutine = StartCoroutine(UpdatePageContent(currentPageIndex));
	}

	private System.Collections.IEnumerator UpdatePageContent(int currentPageIndex)
	{
		// On page 2 with 10 cells this takes names 20 to 29; the last page may hold fewer names
		// than there are cells.
		var currentPagePackageNames = packageNames.Skip(possessionAppCellList.Count * currentPageIndex).Take(possessionAppCellList.Count).ToArray();

		for (var i = 0; i < (possessionAppCellList.Count); i++)
		{
			var cell = possessionAppCellList[i];
			// Cells past this page's names are hidden, and the rest show the loading state until
			// their data arrives.
			if (i < (currentPagePackageNames.Length))
			{
				cell.gameObject.SetActive(true);
				cell.SetLoading();
			}
			else
			{
				cell.gameObject.SetActive(false);
			}
		}

		bool isLoadAppDataRequired = !androidAppLoader.ContainsAll(currentPagePackageNames);
		if (isLoadAppDataRequired)
		{
			loadingView.Show();
			// Yielding the Coroutine waits until the loader has cached every name on this page, so
			// GetAppDataList below finds them all.
			yield return androidAppLoader.StartLoading(currentPagePackageNames);
			loadingView.Hide();
		}

		var appDataList = androidAppLoader.GetAppDataList(currentPagePackageNames);
		possessionAppCellList.ZipForeach(appDataList, (cell, data) =>
			{
				// A cell is marked used when its package is the current app, and tapping it starts
				// LoadAndShowCoroutine for that package.
				cell.SetContent(data,currentPackageName==data.PackageName,()=>{
					StartCoroutine(LoadAndShowCoroutine(data.PackageName));
				});
			}
		);

		// The field is cleared at the end so that Hide does not stop a coroutine that has already
		// finished.
		pageContentLoadingCoroutine = null;
	}

	private void ShowDetailView(AppData appData, GooglePlayAppInfo googlePlayAppInfo)
	{
		var setCount = CurrentApp.GetSetCount(appData.PackageName);

		possessionAppDetailView.Show(appData, setCount, googlePlayAppInfo, () =>
			{
				UpdateCurrentApp(appData, googlePlayAppInfo);
			}
		);
	}

	private void UpdateCurrentApp(AppData appData, GooglePlayAppInfo googlePlayAppInfo)
	{
        // The set count rises only when the chosen app differs from the current one, so confirming
        // the same app again does not count it.
        if(appData.PackageName!=currentPackageName)
        {
            CurrentApp.IncrementSetCount(appData.PackageName);
        }

		currentPackageName=appData.PackageName;
		pageContentLoadingCoroutine=StartCoroutine(UpdatePageContent(currentPageIndex));

		CurrentApp.PutCurrentAppPackageName(appData.PackageName);
		CurrentApp.PutCurrentAppGooglePlayInfo(googlePlayAppInfo);

		AnalyticsWrapper.LogEvent("App", "Set", Player.HasSaveData() ? Player.Load() : null); 
	}


	private System.Collections.IEnumerator LoadAndShowCoroutine(string packageName)
	{

		// The tutorial is shown on a tap until its close callback marks it finished; loading goes
		// on meanwhile.
		if (!TutorialSaveData.HasFinishedAppTutorial2())
		{
			tutorialView.Show(() => {
				tutorialView.gameObject.SetActive(false);
				TutorialSaveData.SetFinisheAppdTutorial2();
			});
		}


		var appData = androidAppLoader.GetAppData(packageName);

		// When saved info for this package is valid the panel opens at once; otherwise info for
		// the whole current page is fetched and saved first.
		if (GooglePlayAppInfoSaveData.HasValidGooglePlayAppInfo(packageName))
		{
			var googlePlayAppInfo = GooglePlayAppInfoSaveData.GetGooglePlayAppInfo(packageName);
			ShowDetailView(appData, googlePlayAppInfo);
			showWithMoveButtonCoroutine = null;
		}
		else
		{
			loadingView.Show();

			var currentPagePackageNames = packageNames.Skip(possessionAppCellList.Count * currentPageIndex).Take(possessionAppCellList.Count).ToList();
			yield return GooglePlayAppInfoManager.LoadGooglePlayAppInfoManager(currentPagePackageNames)
				.Do(result => 
					{

						foreach (var info in result)
						{
							GooglePlayAppInfoSaveData.PutGooglePlayAppInfo(info.package_name, info);
						}
						// Packages on the page that the result leaves out are saved with null
						// info.
						foreach (var pkgName in currentPagePackageNames.Except(result.Select(it => it.package_name)))
						{
							GooglePlayAppInfoSaveData.PutGooglePlayAppInfo(pkgName, null);
						}
					}
				)
				.StartAsCoroutine(
					exception => 
					{
					}
				);

			loadingView.Hide();

			// The panel gets whatever info was saved, possibly null, in which case its tags come
			// from the app data alone.
			ShowDetailView(appData, GooglePlayAppInfoSaveData.GetGooglePlayAppInfo(packageName));
			showWithMoveButtonCoroutine = null;
		}
	}
}
