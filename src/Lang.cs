using System.Globalization;

public static class Lang
{
	// True for the cultures that write simplified Chinese: zh-CN, zh-SG and zh-Hans.
	public static bool IsSimplifiedChinese() {
		string name = CultureInfo.CurrentCulture.Name;
		return name == "zh-CN" || name == "zh-SG" || name.StartsWith("zh-Hans");
	}
}
