/*
 * Holds a text value and an option that callers can change later; the action is fixed to "Delete"
 * by the constructor, and text and action are read-only.
 */
namespace CyvaNix.Controller
{
	public class Data
	{
		private string _text;
		private string _option;
		private string _action;

		// Constructor
		public Data(string text, string option)
		{
			_action = "Delete";
			_option = option;
			_text = text;
		}

		public string Text
		{
			get { return _text; }
		}

		public string Option
		{
			get { return _option; }
			set { _option = value; }
		}

		public string Action
		{
			get { return _action; }
		}
	}
}
