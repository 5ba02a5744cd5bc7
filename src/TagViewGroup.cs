/*
 * Turns an app's tags into labels on a fixed set of tag views, or shows a placeholder message when
 * there are none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class TagViewGroup : MonoBehaviour
{
	[SerializeField] List<TagView> tagViewList;
	[SerializeField] Text text;

	public void Hide()
	{
		foreach (var tagView in tagViewList)
		{
			tagView.gameObject.SetActive(false);
		}
	}
	public void Set(AppData appData)
	{
		Set(Tag.Create(appData));
	}
	public void Set(GooglePlayAppInfo googlePlayAppInfo)
	{
		Set(Tag.Create(googlePlayAppInfo));
	}
	public void Set(AppData appData, GooglePlayAppInfo googlePlayAppInfo)
	{
		Set(Tag.Create(appData, googlePlayAppInfo));
	}

	void Set(IEnumerable<Tag> tags)
	{
		// Every view is hidden first, so views left over from a previous app do not stay visible.
		foreach (var tagView in tagViewList)
		{
			tagView.gameObject.SetActive(false);
		}

		if (tags.Any())
		{
			text.text = string.Empty;
			// Views are activated only for the pairs ZipForeach hands over, and the rest stay
			// hidden.
			tagViewList.ZipForeach(tags, (tagView, tag) =>
			{
				tagView.gameObject.SetActive(true);
				tagView.Set(tag);
			});
		}
		else
		{
			text.text = "このアプリはまだタグがありません";
		}
	}
}
