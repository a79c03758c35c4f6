/*
 * Device facts from the platform: GetCountryCode gives the two-letter country of the device's region
 * settings, from the current region or else the LC_ALL / LANG locale (e.g. "en_US.UTF-8" gives "US"),
 * and "" when neither names one.
 */
using System;
using System.Globalization;

namespace com.draritec.lib {
public static class Native {
	public static string GetCountryCode() {
		string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
		if (code != "IV") {
			return code;
		}

		string locale = Environment.GetEnvironmentVariable("LC_ALL");
		if (string.IsNullOrEmpty(locale)) {
			locale = Environment.GetEnvironmentVariable("LANG");
		}
		if (string.IsNullOrEmpty(locale) || locale.IndexOf('_') < 0) {
			return "";
		}
		string region = locale.Substring(locale.IndexOf('_') + 1);
		int end = region.IndexOfAny(new char[] { '.', '@' });
		if (end >= 0) {
			region = region.Substring(0, end);
		}
		return region.ToUpperInvariant();
	}
}

}
