/*
 * A key and text pair that WearManager serializes between the devices.
 */
namespace WearHelperLib
{
	public class Msg
	{
		public string Key { get; set; }
		public string Message { get; set; }
	}
}
