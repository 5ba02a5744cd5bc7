/// <summary>
/// Treats enum values from 10000 up to but not including 20000 as category tags.
/// </summary>
public static class TagEnumExtensions
{
	public static bool IsCategoryTag(this TagEnum tagEnum)
	{
		var value = (int)tagEnum;
		return value >= 10000 && value < 20000; // 10,000 ~ 20,000: GooglePlay のカテゴリタグ
	}
}
