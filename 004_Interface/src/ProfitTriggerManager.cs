/*
 * Keeps one shared, cached list of profit triggers read from an XML file. Callers go through
 * Instance, then ProfitTriggerList, which loads on first use; LoadProfitTriggerList rereads the
 * file on every call and leaves the cache alone.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml;
using Interface.Models;

namespace Interface
{
	public class ProfitTriggerManager
	{
		private static ProfitTriggerManager instance = null;
		private List<ProfitTrigger> profitTriggerList;

		public static ProfitTriggerManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ProfitTriggerManager();
				}
				return instance;
			}
		}

		public List<ProfitTrigger> ProfitTriggerList()
		{
			// An empty result is cached too, so a file created later is not picked up here.
			if (profitTriggerList == null)
			{
				profitTriggerList = LoadProfitTriggerList();
			}
			return profitTriggerList;
		}

		public List<ProfitTrigger> LoadProfitTriggerList()
		{
			if (string.IsNullOrEmpty(StaticHolder.ApplicationPath))
			{
				return new List<ProfitTrigger>();
			}
			string profitTriggerPath = StaticHolder.ProfitTriggerFile;
			if (!File.Exists(profitTriggerPath))
			{
				return new List<ProfitTrigger>();
			}
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while loading.
			doc.XmlResolver = null;
			doc.Load(profitTriggerPath);
			List<ProfitTrigger> list = new List<ProfitTrigger>();
			// Matches Trigger elements at any depth, not only direct children of the root.
			XmlNodeList triggerlist = doc.GetElementsByTagName("Trigger");
			if (triggerlist.Count > 0)
			{
				foreach (XmlNode node in triggerlist)
				{
					ProfitTrigger trigger = ProfitTrigger.LoadFromXml(node);
					list.Add(trigger);
				}
				return list;
			}
			// A file without Trigger elements yields the defaults, whereas a missing file yields
			// an empty list.
			return ProfitTrigger.DefaultTriggers();
		}
	}
}
