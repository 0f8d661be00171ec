/*
 * Keeps an ordered list of download URLs and rotates through it from the last URL used. The list
 * is seeded from a '|'-separated settings value, where each piece is decrypted. It can then be
 * reconciled against a list of currently working URLs. SelectNextUrl reads the stored last URL
 * preference to pick the entry after it.
 */
using System;
using System.Collections.Generic;
using Interface;

namespace Download
{
	class DownloadUrl
	{
		readonly string _urls;
		public readonly List<string> UrlArray;

		public DownloadUrl (string hostkey)
		{
			// A missing key gives null here, which GenerateUrlArray treats as no URLs.
			_urls = ConfigurationManager.AppsSettings [hostkey];
			UrlArray = new List<string> ();
		}

		public int Length => UrlArray.Count;

		/// <summary>
		/// Appends without clearing, so a second call adds every decrypted entry again.
		/// </summary>
		public void GenerateUrlArray ()
		{
			if (!string.IsNullOrEmpty (_urls)) {
				var urls = _urls.Split ('|');
				foreach (var url in urls) {
					UrlArray.Add (EncryptClass.DecryptString (url, EncryptClass.Key));
				}
			}
		}

		/// <summary>
		/// Reconciles the list case-insensitively: entries absent from currentWorkingUrl are
		/// dropped and missing ones are appended. Surviving entries keep their order. For example,
		/// [A, B] with working [b, C] drops A, keeps B and appends C, giving [B, C].
		/// </summary>
		public void UpdateUrLs (List<string> currentWorkingUrl)
		{
			var removeTempList = new List<string> ();
			foreach (var url in UrlArray) {
				var foundFlag = false;
				foreach (var newUrl in currentWorkingUrl) {
					if (string.Compare (newUrl, url, StringComparison.CurrentCultureIgnoreCase) == 0) {
						foundFlag = true;
						break;
					}
				}
				if (!foundFlag) {
					removeTempList.Add (url);
				}
			}
			// Removal happens after the scan because a List cannot be modified while it is being
			// enumerated.
			foreach (var url in removeTempList) {
				UrlArray.Remove (url);
			}

			foreach (var url in currentWorkingUrl) {
				AddNewUrl (url);
			}

		}

		private void AddNewUrl (string newUrl)
		{
			var foundInList = false;
			foreach (var url in UrlArray) {
				if (string.Compare (url, newUrl, StringComparison.CurrentCultureIgnoreCase) == 0) {
					foundInList = true;
					break;
				}
			}
			if (!foundInList) {
				UrlArray.Add (newUrl);
			}
		}

		/// <summary>
		/// Returns null on an empty list and the first entry when no last URL is stored. Otherwise
		/// it returns the entry after the stored one, wrapping around, so with [A, B, C] and last C
		/// the result is A. If no entry matches, an entry is picked at random.
		/// </summary>
		public string SelectNextUrl ()
		{
			var selectedUrl = string.Empty;
			if (UrlArray.Count.Equals (0)) {
				return null;
			}
			if (string.IsNullOrEmpty (PreferenceClass.Lasturl)) {
				selectedUrl = UrlArray [0];
				return selectedUrl;
			}

			for (var i = 0; i < UrlArray.Count; i++) {
				if (string.Compare (PreferenceClass.Lasturl, UrlArray[i], StringComparison.CurrentCultureIgnoreCase) == 0) {
					selectedUrl = i == UrlArray.Count - 1 ? UrlArray [0] : UrlArray [i + 1];
				}
			}
			if (string.IsNullOrEmpty (selectedUrl)) {
				var random = new Random (DateTime.Now.Millisecond);
				selectedUrl = UrlArray [random.Next (UrlArray.Count)];
			}
			return selectedUrl;
		}

		/// <summary>
		/// Returns the second-to-last host label, e.g. "a.b.c" gives "b". A single-label host is
		/// returned whole. The Uri constructor throws if the value is not an absolute URI.
		/// </summary>
		public static string GetHostName (string url)
		{
			var uri = new Uri (url);
			var hostname = uri.Host;
			var nameArray = hostname.Split ('.');
			if (nameArray.Length > 1) {
				var num = nameArray.Length;
				return nameArray [num - 2];
			} else {
				return hostname;
			}
		}
	}
}
