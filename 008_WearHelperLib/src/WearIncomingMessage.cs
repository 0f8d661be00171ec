/*
 * Carries an ID, a string payload and a numeric code together.
 */
namespace WearHelperLib
{
	public class WearIncomingMessage
	{
		public string ID { get; set; }
		public string Data { get; set; }
		public int Code { get; set; }
	}
}
