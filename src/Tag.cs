/*
 * Builds the list of labelled tags shown for an app from local usage data, from store listing
 * data, or from both. Each Create overload concatenates its results in a fixed order: local-data
 * tags, then store-data tags, then the fixed package-list tag. The local checks query
 * LogDataUtility and AppDataUtility on every call, while the app category list is loaded once and
 * kept in a static field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using UnityEngine;

public class Tag
{
	static ReadOnlyCollection<AppCategory> appCategories;

	public Tag(string name, TagEnum tagEnum)
	{
		Name = name;
		TagEnum = tagEnum;
	}

	public bool IsCategoryTag()
	{
		return TagEnum.IsCategoryTag();
	}

	public string Name { get; private set; }


	public TagEnum TagEnum { get; private set; }

	static ReadOnlyCollection<AppCategory> AppCategories
	{
		get
		{
			// The list is loaded on first use and shared by every later call.
			if (appCategories == null)
			{
				appCategories = AppCategory.LoadAll();
			}

			return appCategories;
		}
	}

	public static List<Tag> Create(AppData appData)
	{
		return CheckFromGoogleAppData(appData).Concat(CheckIsOjisanApp(appData.PackageName)).ToList();
	}

	public static List<Tag> Create(GooglePlayAppInfo googlePlayAppInfo)
	{
		return CheckFromGooglePlayAppInfo(googlePlayAppInfo).Concat(CheckIsOjisanApp(googlePlayAppInfo.package_name)).ToList();
	}

	public static List<Tag> Create(AppData appData, GooglePlayAppInfo googlePlayAppInfo)
	{
		return
			CheckFromGoogleAppData(appData).Concat(CheckFromGooglePlayAppInfo(googlePlayAppInfo))
				.Concat(CheckIsOjisanApp(appData.PackageName)).ToList();
	}

	static List<Tag> CheckIsOjisanApp(string packageName)
	{
		var ojisanAppPackageNames = new string[]
		{
			"jp.co.example.trimtab_android",
			"jp.co.example.catenary.android",
			"jp.co.example.qr_ojisan_android",
			"jp.co.example.taxi_ojisan_android",
			"jp.co.example.calculator_ojisan_android",
			"jp.co.example.light_ojisan_android",
			"jp.co.example.ojisan_2048_mobile",
			"jp.co.example.kaki_ojisan_mobile",
		};

		// This is an exact match on the full package name, so at most one tag results.
		return ojisanAppPackageNames.Contains(packageName) ? new List<Tag>() { new Tag("おじさん", TagEnum.OJISAN_APP) } : new List<Tag>();
	}

	public static Tag ToCategoryTag(GooglePlayAppInfo googlePlayAppInfo)
	{
		// Both the display name and the enum value are found by matching the category string
		// against enum names, and First throws if nothing matches.
		var name = AppCategories.First(it => it.Enum.ToString() == googlePlayAppInfo.category).CategoryName;
		var tagEnum = ((TagEnum[])Enum.GetValues(typeof(TagEnum))).First(it => it.ToString() == googlePlayAppInfo.category);
		return new Tag(name, tagEnum);
	}

	static List<Tag> CheckFromGooglePlayAppInfo(GooglePlayAppInfo googlePlayAppInfo)
	{
		var tags = new List<Tag>();
		if (AppCategories.Any(it => it.CodeName == googlePlayAppInfo.category))
		{
			tags.Add(ToCategoryTag(googlePlayAppInfo));
		}
		// The lower bound of the download range must reach one million.
		if (googlePlayAppInfo.total_downloads_lower >= 1000000)
		{
			tags.Add(new Tag("インストール多", TagEnum.MANY_INSTALLED));
		}
		// Both limits are strict: 101 ratings at 4.0 qualifies, while 100 ratings or a 3.9 average
		// does not.
		if (googlePlayAppInfo.rating_count > 100 && googlePlayAppInfo.rating_value > 3.9f)
		{
			tags.Add(new Tag("評判いい", TagEnum.GOOD_REPUTATION));
		}
		return tags;
	}

	static List<Tag> CheckFromGoogleAppData(AppData appData)
	{
		var tags = new List<Tag>();

		var launchCount = LogDataUtility.GetLaunchCount(appData.PackageName);
		if (launchCount > 10)
		{
			tags.Add(new Tag("よく使う", TagEnum.USED_MANY_TIMES));
		}

		var isReInstalldApp = LogDataUtility.IsReInstalledApp(appData.PackageName);
		if (isReInstalldApp)
		{
			tags.Add(new Tag("再インストール", TagEnum.RE_INSTALLED));
		}

		// The app must have been installed less than seven days before now, measured in elapsed
		// time rather than calendar days.
		if (DateTime.Now - appData.FirstInstallTime < TimeSpan.FromDays(7.0f))
		{
			tags.Add(new Tag("最近インストール", TagEnum.RECENT_INSTALLED));
		}

		var appSize = AppDataUtility.LoadAppSize(appData.PackageName);
		// Packages under this prefix are never tagged. Others need code plus data of at least
		// 50,000,000 bytes, for example 30,000,000 + 25,000,000.
		if (!appData.PackageName.StartsWith("jp.co.example") && (appSize.CodeSize + appSize.DataSize) >= 50 * 1000000)
		{
			tags.Add(new Tag("容量大", TagEnum.HEAVY_DISC));
		}

		if (IsConsumePower(appData.PackageName))
		{
			tags.Add(new Tag("電池食う", TagEnum.CONSUME_POWER));
		}

		return tags;
	}

	static bool IsConsumePower(string packageName)
	{
		if (packageName.StartsWith("jp.co.example"))
		{
			return false;
		}

		var networkData = LogDataUtility.GetNetworkUsageValue(packageName);
		var networkUsage = networkData.RxBytes + networkData.TxBytes;

		double networkRatio;
		// Network traffic scales the CPU figure: over 100,000,000 bytes gives 1.25, over 1,000,000
		// gives 1.1, and anything else gives 1.0.
		if (networkUsage > 100 * 1000000)
		{
			networkRatio = 1.25f;
		}
		else if (networkUsage > 1 * 1000000)
		{
			networkRatio = 1.1f;
		}
		else
		{
			networkRatio = 1.0f;
		}

		var cpuUsage = LogDataUtility.GetCpuUsageValue(packageName);
		// The threshold is integer 125,000. For example, CPU 120,000 with 5,000,000 bytes of
		// traffic gives 120,000 × 1.1 = 132,000, which passes.
		return (cpuUsage * networkRatio) > 1000 * 1000 / 8;
	}
}
