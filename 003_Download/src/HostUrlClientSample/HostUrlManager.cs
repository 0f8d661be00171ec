/*
 * Chooses service endpoints for live queries and database downloads. All of its state is static,
 * so every instance shares the same cached lists and indices. Live query URLs are fetched from the
 * discover services on first use, cached, and dropped either after a fixed number of reads or when
 * the error rotation runs past the end. Download server lists are fetched per version and country
 * on every request, with built-in fallback lists for two versions. Caller errors advance an index
 * into the shared list, which is refetched when the end is reached.
 */
using System;
using System.Linq;
using Download;
using Download.com.telvanor.www1;

namespace HostUrlClientSample
{
	public class HostUrlManager
	{
		private static readonly string [] BackupUrls;
		/// <summary>
		/// Each read maps every backup entry through WithServerUrl again, so any change in that
		/// mapping shows up without caching.
		/// </summary>
		public static string [] backupUrls => BackupUrls.Select (Interface.PreferenceClass.WithServerUrl).ToArray ();
		private static string [] _liveUrls;
		private static Random rnd = new Random ();
		/// <summary>
		/// Number of GetCurrentLiveUrl calls before the cached live list is discarded and fetched
		/// again.
		/// </summary>
		private const int REFRESH_URL_THRESHOLD = 250;

		public enum DownloadVersion
		{
			V12 = 1,
			V125 = 2,
			V13 = 3,
			V125Canada = 4,
		}
		private static DownloadVersion _currentDownloadVersion;

		static HostUrlManager ()
		{
			BackupUrls = new []{
				"https://search1.example/LiveQuery.asmx",
				"http://www.portal.example/LiveSearch/LiveQuery.asmx",
				"https://search2.example/LiveQuery.asmx",
				"http://www.backup.example/LiveSearchServiceHttps/LiveQuery.asmx",
			};
			CurrentUrlIndex = 0;
			RefreshUrlCounter = 0;
			DiscoverUrls = new [] {
				"https://search1.example/DiscoverService.asmx",
				"https://search2.example/DiscoverService.asmx",
				"http://www.portal.example/LiveSearch/DiscoverService.asmx",
				"http://www.backup.example/LiveSearchServiceHttps/DiscoverService.asmx"
			};
		}

		private static string [] DiscoverUrls { get; }

		/// <summary>
		/// A null backing field makes the next read run GetAllLiveUrls, so assigning null forces
		/// rediscovery.
		/// </summary>
		private static string [] LiveUrls
		{
			get { return _liveUrls ?? (_liveUrls = GetAllLiveUrls ()); }
			set { _liveUrls = value; }
		}

		private static ServerUrl2 [] _downloadUrls;

		private static ServerUrl2 [] DownloadUrls
		{
			get { return _downloadUrls; }
			set { _downloadUrls = value; }
		}

		/// <summary>
		/// Tries each discover endpoint in turn. Country checks come before the version checks, so
		/// Canada and the UK ignore the requested version. Exceptions are reported and the loop
		/// moves on to the next endpoint.
		/// </summary>
		private static void PopulateDownloadUrls (DownloadVersion version)
		{
			_downloadUrls = null;
			foreach (var url in DiscoverUrls) {
				var webService = new DiscoverService () {
					Url = Interface.PreferenceClass.WithServerUrl (url)
				};
				try {
					if (Interface.PreferenceClass.CurrentCountry == Interface.StaticHolder.SupportedCountry.Canada) {
						_downloadUrls = webService.GetDownloadDbUrlV125CA ();
					} else 	if (Interface.PreferenceClass.CurrentCountry == Interface.StaticHolder.SupportedCountry.UnitedKingdom) {
						_downloadUrls = webService.GetDownloadDbUrlV125UK ();
					} else if (version == DownloadVersion.V12) {
						_downloadUrls = webService.GetDownloadDbUrlV12 ();
					} else if (version == DownloadVersion.V125) {
						// After two or more decompression failures, load balancing is switched off
						// in the stored preferences, not only for this call.
						if (Interface.PreferenceClass.SevenZipUncompressFail >= 2) {
							Interface.PreferenceClass.LoadBalance = false;
						}
						if (Interface.PreferenceClass.LoadBalance &&
						Interface.PreferenceClass.CurrentCountry == Interface.StaticHolder.SupportedCountry.UnitedStates) {
							// The first argument is 2 for the new database version and 1
							// otherwise. Load balancing is requested only for the US with
							// LoadBalance on.
							_downloadUrls = webService.GetDownloadDbUrlGeneric_USA (Interface.PreferenceClass.NewDatabaseVersion ? (byte) 2 : (byte) 1, true);
						} else {
							_downloadUrls = webService.GetDownloadDbUrlGeneric_USA (Interface.PreferenceClass.NewDatabaseVersion ? (byte)2 : (byte)1, false);
						}
					} else if (version == DownloadVersion.V13) {
						_downloadUrls = webService.GetDownloadDbUrlV13 ();
					}
				} catch(Exception ex) {
					Interface.StaticHolder.ReportCrash ("PopulateDownloadUrls", ex, 129, "PopulateDownloadUrls");
				}
				if (_downloadUrls != null && _downloadUrls.Length > 0)
					 break;
				// The fallback is built after the break check, so the loop still queries the next
				// endpoint and may overwrite it. V13 and V125Canada have no built-in list and stay
				// null or empty.
				if (_downloadUrls == null || _downloadUrls.Length.Equals (0)) {
					if (version == DownloadVersion.V12) {
						var dv12 = new ServerUrl2 {
							AmazonServiceUrl = "http://www.data1.example/LocalDbServiceV12/DownloadService.asmx",
							DisplayText = "V12 www.data1.example",
							DownloadUrl = "http://www.data1.example/Data12/{0}/WebDownload/{1}"
						};
						var dv12ast = new ServerUrl2 {
							AmazonServiceUrl = "http://www.data2.example/LocalDbServiceV12/DownloadService.asmx",
							DisplayText = "V12 www.data2.example",
							DownloadUrl = "http://www.data2.example/Data12/{0}/WebDownload/{1}"
						};
						_downloadUrls = new[] { dv12, dv12ast };
					} else if (version == DownloadVersion.V125) {
						var dv125 = new ServerUrl2 {
							AmazonServiceUrl = "http://www.data1.example/LocalDbServiceV125/DownloadService.asmx",
							DisplayText = "V12.5 www.data1.example",
							DownloadUrl = "http://www.data1.example/Data125/{0}/WebDownload/{1}"
						};
						var dv125Pelnelin = new ServerUrl2 {
							AmazonServiceUrl = "http://www.data2.example/LocalDbServiceV125/DownloadService.asmx",
							DisplayText = "V12.5 www.data2.example",
							DownloadUrl = "http://www.data2.example/Data125/{0}/WebDownload/{1}"
						};
						_downloadUrls = new[] { dv125, dv125Pelnelin };
					} else {
						Interface.StaticHolder.ReportCrash ("Missing Download Urls", new NullReferenceException ("Missing Download Urls"), 167, "PopulateDownloadUrls");
					}
				}
			}
		}

		/// <summary>
		/// Returns the first non-empty list any discover endpoint gives, minus entries containing
		/// one excluded address; filtering can leave that result empty. Web exceptions are skipped
		/// silently, and other exceptions record the host and are reported. If nothing usable comes
		/// back, the backup list is returned in random order.
		/// </summary>
		public static string [] GetAllLiveUrls ()
		{
			string [] liveUrls = null;

			// Starts as a single space so that, after Trim, a non-empty value shows that at least
			// one endpoint answered.
			var sb = new System.Text.StringBuilder (" ");
			var num = string.Empty;
			Exception ex1 = new ApplicationException ("not set yet");
			var urlIndex = 0;
			foreach (var url in DiscoverUrls) {
				urlIndex++;
				var webService = new DiscoverService () { Url = Interface.PreferenceClass.WithServerUrl (url) };
				try {
					liveUrls = webService.GetLiveSearchUrls ();
					sb.Append (liveUrls != null
						? $"return {liveUrls.Length} servers"
						: "liveUrls is null");
					if (liveUrls != null && liveUrls.Length > 0) {
						var liveUrlList = liveUrls.ToList ();
						// remove excluded server URL
						liveUrlList.RemoveAll ((c) => c.Contains ("203.0.113.13"));
						liveUrls = liveUrlList.ToArray ();
						break;
					}
					// An answer of null or no servers clears hosts recorded from earlier failures,
					// so the summary report covers only failures after it.
					num = string.Empty;
				} catch (System.Net.WebException) {
					// ignore
				} catch (Exception ex) {
					Uri host = new Uri (url);
					num = num + host.Host + " ";
					ex1 = ex;
					Interface.StaticHolder.ReportCrash ("GetAllLiveUrls: " + host.Host, ex, 224, "GetAllLiveUrls");
				}
			}
			if (!string.IsNullOrEmpty (num)) {
				Interface.StaticHolder.ReportCrash ($"GetAllLiveUrls: {DiscoverUrls.Length}:{urlIndex}:{num}", ex1, 231, "GetAllLiveUrls");
			}
			if (liveUrls == null || liveUrls.Length.Equals (0)) {
				if (!string.IsNullOrEmpty (sb.ToString ().Trim ())) {
					Interface.StaticHolder.ReportCrash ($"URL count={DiscoverUrls.Length} sb={sb}", new ApplicationException ("No live URL"), 238, "GetAllLiveUrls");
				}
				// random the URL list
				liveUrls = backupUrls.OrderBy (x => rnd.Next ()).ToArray ();
			}
			return liveUrls;
		}

		private static int CurrentUrlIndex { get; set; }
		private static int CurrentDownloadUrlIndex { get; set; }
		private static int RefreshUrlCounter { get; set; }

		/// <summary>
		/// The counter goes from 0 to 250 over 250 calls, so the 251st call drops the list and
		/// refetches it at index 0.
		/// </summary>
		public string GetCurrentLiveUrl ()
		{
			if (RefreshUrlCounter >= REFRESH_URL_THRESHOLD) {
				LiveUrls = null;
				RefreshUrlCounter = 0;
				CurrentUrlIndex = 0;
			} else {
				RefreshUrlCounter++;
			}
			return LiveUrls [CurrentUrlIndex];
		}

		public string GetNextLiveUrlOnError ()
		{
			// With four URLs, an error at index 3 refetches the list and restarts at index 0
			// instead of advancing.
			if (CurrentUrlIndex < LiveUrls.Length - 1) {
				CurrentUrlIndex += 1;
			} else {
				LiveUrls = null;
				CurrentUrlIndex = 0;
			}
			return LiveUrls [CurrentUrlIndex];
		}

		/// <summary>
		/// Refetches the server list on every call and restarts the error rotation at the first
		/// entry.
		/// </summary>
		public ServerUrl2 GetCurrentDownloadUrl (DownloadVersion version)
		{
			_currentDownloadVersion = version;
			PopulateDownloadUrls (_currentDownloadVersion);
			CurrentDownloadUrlIndex = 0;			
			return DownloadUrls [CurrentDownloadUrlIndex];
		}

		public static ServerUrl2 [] GetAllDownloadUrls (DownloadVersion version)
		{
			// Also sets the shared version that GetNextDownloadUrlOnError uses when it refetches.
			_currentDownloadVersion = version;
			PopulateDownloadUrls (_currentDownloadVersion);
			return DownloadUrls;
		}
		
		public ServerUrl2 GetNextDownloadUrlOnError ()
		{
			// Past the last entry, the list is fetched again for the version from the most recent
			// request.
			if (CurrentDownloadUrlIndex < DownloadUrls.Length - 1) {
				CurrentDownloadUrlIndex += 1;
			} else {
				PopulateDownloadUrls (_currentDownloadVersion);
				CurrentDownloadUrlIndex = 0;
			}
			return DownloadUrls [CurrentDownloadUrlIndex];
		}

		
	}
}
