/*
 * Lets the user pick one pricing trigger type from a group of radio buttons and leave with Save or
 * Cancel. OnCreate looks up each radio button into a static array indexed by its
 * PricingTriggerType value. It then routes clicks from both buttons and every radio button to one
 * nested listener. The listener maps a tapped radio button back to its trigger type and checks it
 * through TapTriggerRadioButton. Save scans the array for the checked slot and passes that index
 * to SaveTriggerType before finishing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using WebApiLib;
using Interface;
using Java.Security;
using Android.Content.PM;

namespace AmazonPriceChecker_mono
{
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "Setup Pricing Trigger")]
	public class TriggerActivity : BaseActivity
	{

		private RadioGroup _rgTrigger;
		/// <summary>
		/// Static and shared by all instances, so the nested listener reads it directly. Each
		/// constructor replaces it with a fresh empty array, which OnCreate then fills.
		/// </summary>
		private static RadioButton[] _rbTriggerTypes;
		private Button _btnTriggerSave;
		private Button _btnTriggerCancel;

		/// <summary>
		/// One listener instance serves Save, Cancel and every radio button, telling them apart by
		/// view id.
		/// </summary>
		private TriggerOnClickListener _tocl;

		public TriggerActivity() : base()
		{
			Init();
		}

		private void Init()
		{
			// One slot per PricingTriggerType value up to the last detector, indexed by the value
			// cast to int.
			_rbTriggerTypes = new RadioButton[(int)PricingTriggerType.MOCK_TWO + 1];
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.change_trigger);

			_btnTriggerSave = (Button)FindViewById(Resource.Id.triggerSaveButton);
			_btnTriggerCancel = (Button)FindViewById(Resource.Id.triggerCancelButton);

			// Each slot's index is the trigger type cast to int, so the array follows the enum
			// order rather than the layout order. Any slot not assigned here stays null, which is
			// why the loops below check for null.
			_rbTriggerTypes[(int)PricingTriggerType.IMAGE_PRICE_TAG_DETECTOR] 		= (RadioButton)FindViewById(Resource.Id.radioDetectPriceTag);
			_rbTriggerTypes[(int)PricingTriggerType.IMAGE_UPC_DETECTOR] 			= (RadioButton)FindViewById(Resource.Id.radioDetectBarcode);
			_rbTriggerTypes[(int)PricingTriggerType.VIBRATION_SENSOR]			= (RadioButton)FindViewById(Resource.Id.radioDetectVibration);
			_rbTriggerTypes[(int)PricingTriggerType.MIC_LOUD_NOISE] 			= (RadioButton)FindViewById(Resource.Id.radioDetectNoise);
			_rbTriggerTypes[(int)PricingTriggerType.PIEZO_SENSOR] 				= (RadioButton)FindViewById(Resource.Id.radioDetectImpact);
			_rbTriggerTypes[(int)PricingTriggerType.LIGHT_SENSOR] 				= (RadioButton)FindViewById(Resource.Id.radioDetectLight);
			_rbTriggerTypes[(int)PricingTriggerType.MOTION_SENSOR] 				= (RadioButton)FindViewById(Resource.Id.radioDetectMotion);
			_rbTriggerTypes[(int)PricingTriggerType.CAPACITIANCE_SENSOR] 		= (RadioButton)FindViewById(Resource.Id.radioDetectCapacitance);
			_rbTriggerTypes[(int)PricingTriggerType.BUTTON_TEST] 				= (RadioButton)FindViewById(Resource.Id.radioButton);
			_rbTriggerTypes[(int)PricingTriggerType.MOCK_ONE] 					= (RadioButton)FindViewById(Resource.Id.radioDetectTestOne);
			_rbTriggerTypes[(int)PricingTriggerType.MOCK_TWO] 					= (RadioButton)FindViewById(Resource.Id.radioDetectTestTwo);

			_rgTrigger = (RadioGroup)FindViewById(Resource.Id.triggerTypeRadioGroup);

			_tocl = new TriggerOnClickListener(this);

			_btnTriggerSave.SetOnClickListener(_tocl);
			_btnTriggerCancel.SetOnClickListener(_tocl);

			foreach (var r in _rbTriggerTypes)
			{
				if (r != null)
				{
					r.SetOnClickListener(_tocl);
				}
			}

			LoadTriggerType();
		}

		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			try
			{
				if (resultCode == Result.Ok)
				{
				}
			}
			catch (Exception e)
			{
				System.Console.WriteLine(e.StackTrace);
			}
		}

		/// <summary>
		/// Checks the radio button for the given type, saving first if asked. The listener always
		/// passes false, so a tap only changes the selection and nothing is stored until Save.
		/// </summary>
		private void TapTriggerRadioButton(PricingTriggerType triggerType, bool save)
		{
			if (save)
			{
				SaveTriggerType((int) triggerType);
			}
			_rbTriggerTypes[(int) triggerType].Checked = true;
		}

		private void LoadTriggerType()
		{
		}

		private static void SaveTriggerType(int ptt)
		{
		}

		private class TriggerOnClickListener : Java.Lang.Object, View.IOnClickListener
		{
			/// <summary>
			/// Holds the owning activity so the listener can call its instance methods and finish
			/// it.
			/// </summary>
			readonly private TriggerActivity _ta;

			public TriggerOnClickListener(TriggerActivity ta)
			{
				_ta = ta;
			}

			public void OnClick(View v)
			{
				if (v.Id == Resource.Id.triggerSaveButton)
				{
					// Finds the first checked slot, and ptt becomes its trigger type value. For
					// example, if the light sensor button is checked, the loop stops at
					// (int)PricingTriggerType.LIGHT_SENSOR. If nothing is checked, ptt ends equal
					// to the array length, one past MOCK_TWO.
					int ptt = 0;
					for (; ptt < _rbTriggerTypes.Length; ++ptt)
					{
						if (_rbTriggerTypes[ptt] != null && _rbTriggerTypes[ptt].Checked)
						{
							break;
						}
					}
					SaveTriggerType(ptt);
					_ta.Finish();
				}
				else if (v.Id == Resource.Id.triggerCancelButton)
				{
					_ta.Finish();
				}
				else if (v.Id == Resource.Id.radioDetectPriceTag)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.IMAGE_PRICE_TAG_DETECTOR, false);
				}
				else if (v.Id == Resource.Id.radioDetectBarcode)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.IMAGE_UPC_DETECTOR, false);
				}
				else if (v.Id == Resource.Id.radioDetectVibration)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.VIBRATION_SENSOR, false);
				}
				else if (v.Id == Resource.Id.radioDetectImpact)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.PIEZO_SENSOR, false);
				}
				else if (v.Id == Resource.Id.radioDetectLight)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.LIGHT_SENSOR, false);
				}
				else if (v.Id == Resource.Id.radioDetectMotion)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.MOTION_SENSOR, false);
				}
				else if (v.Id == Resource.Id.radioDetectCapacitance)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.CAPACITIANCE_SENSOR, false);
				}
				else if (v.Id == Resource.Id.radioButton)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.BUTTON_TEST, false);
				}
				else if (v.Id == Resource.Id.radioDetectTestOne)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.MOCK_ONE, false);
				}
				else if (v.Id == Resource.Id.radioDetectTestTwo)
				{
					_ta.TapTriggerRadioButton(PricingTriggerType.MOCK_TWO, false);
				}
			}

		}

	}

}
