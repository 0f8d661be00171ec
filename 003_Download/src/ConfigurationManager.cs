/*
 * Holds one shared, process-wide name/value settings collection that starts out empty.
 */
using System.Collections.Specialized;

namespace Download
{
	public static class ConfigurationManager
	{
		public static NameValueCollection AppsSettings { get; }  = new NameValueCollection();


    }
}
