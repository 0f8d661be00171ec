/*
 * Holds one category's display data (name, image index, image name, drawable and media type id),
 * its trigger list and its sales rank color list. The class derives from Java.Lang.Object so
 * instances can be handed to Android Java APIs. The two constructors differ: only the
 * parameterless one fills the obsolete ProfitTriggers list with defaults.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Java.Lang;

namespace Interface.Models 
{
	public class CategoryModel : Java.Lang.Object
	{
		private string name;
		private int imageIndex;
		private int mediaTypeId;
		private string imageName;
		private Drawable image;

		private IList<TriggerModel> triggers;
		private IList<SalesRankModel> salesRankColors;

		public CategoryModel()
		{
			triggers = new List<TriggerModel>();
			salesRankColors = new List<SalesRankModel>();
			ProfitTriggers = ProfitTrigger.DefaultTriggers();
		}

		/// <summary>
		/// Unlike the parameterless constructor, this one does not set ProfitTriggers, so the
		/// property stays null for objects built here.
		/// </summary>
		public CategoryModel(string n, int ii)
		{
			triggers = new List<TriggerModel>();
			salesRankColors = new List<SalesRankModel>();
			name = n;
			imageIndex = ii;
		}

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }

        public string ImageName
        {
            get { return imageName; }
            set { imageName = value; }
        }

        public Drawable Image
		{
			get { return image; }
			set { image = value; }
		}

        /// <summary>
        /// There is no setter, so callers add or remove triggers on the returned list itself. After
        /// either constructor the list is never null.
        /// </summary>
        public IList<TriggerModel> Triggers 
		{
			get { return triggers; }
		}

        public int MediaTypeId
        {
            get { return mediaTypeId;}
            set { mediaTypeId = value; }
        }

        /// <summary>
        /// Unlike Triggers, this list can be replaced, including with null, so readers cannot
        /// assume it is non-null after a set.
        /// </summary>
        public IList<SalesRankModel> SalesRankColors
        {
            get { return salesRankColors; }
            set { salesRankColors = value;}
        }

        [System.ObsoleteAttribute("This property is deprecated. Please don't use it for profit trigger page. There is new class that uses new file to store profit triggers, it is ProfitTriggerSetManager.Instance. You can get profit trigger list by using this code  ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory.ProfitTriggerList. The property is used only for old version of the app, which doesn't have new file(xml file) and app creates new file by using this old property(only for internal use)")]
        public List<ProfitTrigger> ProfitTriggers { get; set; }
    }
}
