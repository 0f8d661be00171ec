#pragma warning disable 1591

namespace Download {
	
	
	/// <summary>
	///  Gibt den konstanten Pool für alle Ressourcen Ihrer Anwendung aus.
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public class Resource {
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public Resource()
		{
		}
		
		public class Animation
		{
			
			// aapt resource value: 0x7f010000
			public static int SfChart_Fade_In = 2130771968;
			
			// aapt resource value: 0x7f010001
			public static int SfChart_Fade_Out = 2130771969;
			
			// aapt resource value: 0x7f010002
			public static int SfChart_Scale_In = 2130771970;
			
			// aapt resource value: 0x7f010003
			public static int SfChart_Scale_Out = 2130771971;
			
			static Animation()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation()
			{
			}
		}
		
		public class Attribute
		{
			
			// aapt resource value: 0x7f020000
			public static int colorPalette = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int deferredUpdateDelay = 2130837505;
			
			// aapt resource value: 0x7f020002
			public static int deferredUpdateEnabled = 2130837506;
			
			// aapt resource value: 0x7f020003
			public static int enableTooltip = 2130837507;
			
			// aapt resource value: 0x7f020004
			public static int enableTrackball = 2130837508;
			
			// aapt resource value: 0x7f020005
			public static int enableZooming = 2130837509;
			
			// aapt resource value: 0x7f020006
			public static int leftThumbBackground = 2130837510;
			
			// aapt resource value: 0x7f020007
			public static int leftThumbHeight = 2130837511;
			
			// aapt resource value: 0x7f020008
			public static int leftThumbLineColor = 2130837512;
			
			// aapt resource value: 0x7f020009
			public static int leftThumbLineWidth = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public static int leftThumbStroke = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public static int leftThumbStrokeWidth = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public static int leftThumbWidth = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public static int leftTooltipBackgroundColor = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public static int leftTooltipMargin = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public static int leftTooltipStrokeColor = 2130837519;
			
			// aapt resource value: 0x7f020010
			public static int leftTooltipStrokeWidth = 2130837520;
			
			// aapt resource value: 0x7f020011
			public static int leftTooltipTextColor = 2130837521;
			
			// aapt resource value: 0x7f020012
			public static int leftTooltipTextSize = 2130837522;
			
			// aapt resource value: 0x7f020013
			public static int legendDockPosition = 2130837523;
			
			// aapt resource value: 0x7f020014
			public static int legendIconHeight = 2130837524;
			
			// aapt resource value: 0x7f020015
			public static int legendIconWidth = 2130837525;
			
			// aapt resource value: 0x7f020016
			public static int legendItemMarginBottom = 2130837526;
			
			// aapt resource value: 0x7f020017
			public static int legendItemMarginLeft = 2130837527;
			
			// aapt resource value: 0x7f020018
			public static int legendItemMarginRight = 2130837528;
			
			// aapt resource value: 0x7f020019
			public static int legendItemMarginTop = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public static int legendOrientation = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public static int legendTitleText = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public static int legendVisibility = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public static int majorScaleGridLineColor = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public static int majorScaleGridLineWidth = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public static int majorScaleLabelAlignment = 2130837535;
			
			// aapt resource value: 0x7f020020
			public static int majorScaleLabelBackground = 2130837536;
			
			// aapt resource value: 0x7f020021
			public static int majorScaleLabelFormat = 2130837537;
			
			// aapt resource value: 0x7f020022
			public static int majorScaleLabelMargin = 2130837538;
			
			// aapt resource value: 0x7f020023
			public static int majorScaleLabelStroke = 2130837539;
			
			// aapt resource value: 0x7f020024
			public static int majorScaleLabelStrokeWidth = 2130837540;
			
			// aapt resource value: 0x7f020025
			public static int majorScaleLabelTextColor = 2130837541;
			
			// aapt resource value: 0x7f020026
			public static int majorScaleLabelTextSize = 2130837542;
			
			// aapt resource value: 0x7f020027
			public static int majorScalePosition = 2130837543;
			
			// aapt resource value: 0x7f020028
			public static int majorScaleSelectedLabelBackground = 2130837544;
			
			// aapt resource value: 0x7f020029
			public static int majorScaleSelectedLabelMargin = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public static int majorScaleSelectedLabelStroke = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public static int majorScaleSelectedLabelStrokeWidth = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public static int majorScaleSelectedLabelTextColor = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public static int majorScaleSelectedLabelTextSize = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public static int majorScaleTickColor = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public static int majorScaleTickWidth = 2130837551;
			
			// aapt resource value: 0x7f020030
			public static int majorScaleVisibility = 2130837552;
			
			// aapt resource value: 0x7f020031
			public static int maximumValue = 2130837553;
			
			// aapt resource value: 0x7f020032
			public static int minimumValue = 2130837554;
			
			// aapt resource value: 0x7f020033
			public static int minorScaleGridLineColor = 2130837555;
			
			// aapt resource value: 0x7f020034
			public static int minorScaleGridLineWidth = 2130837556;
			
			// aapt resource value: 0x7f020035
			public static int minorScaleLabelAlignment = 2130837557;
			
			// aapt resource value: 0x7f020036
			public static int minorScaleLabelBackground = 2130837558;
			
			// aapt resource value: 0x7f020037
			public static int minorScaleLabelFormat = 2130837559;
			
			// aapt resource value: 0x7f020038
			public static int minorScaleLabelMargin = 2130837560;
			
			// aapt resource value: 0x7f020039
			public static int minorScaleLabelStroke = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public static int minorScaleLabelStrokeWidth = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public static int minorScaleLabelTextColor = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public static int minorScaleLabelTextSize = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public static int minorScalePosition = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public static int minorScaleSelectedLabelBackground = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public static int minorScaleSelectedLabelMargin = 2130837567;
			
			// aapt resource value: 0x7f020040
			public static int minorScaleSelectedLabelStroke = 2130837568;
			
			// aapt resource value: 0x7f020041
			public static int minorScaleSelectedLabelStrokeWidth = 2130837569;
			
			// aapt resource value: 0x7f020042
			public static int minorScaleSelectedLabelTextColor = 2130837570;
			
			// aapt resource value: 0x7f020043
			public static int minorScaleSelectedLabelTextSize = 2130837571;
			
			// aapt resource value: 0x7f020044
			public static int minorScaleTickColor = 2130837572;
			
			// aapt resource value: 0x7f020045
			public static int minorScaleTickWidth = 2130837573;
			
			// aapt resource value: 0x7f020046
			public static int minorScaleVisibility = 2130837574;
			
			// aapt resource value: 0x7f020047
			public static int overlayColor = 2130837575;
			
			// aapt resource value: 0x7f020048
			public static int rightThumbBackground = 2130837576;
			
			// aapt resource value: 0x7f020049
			public static int rightThumbHeight = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public static int rightThumbLineColor = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public static int rightThumbLineWidth = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public static int rightThumbStroke = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public static int rightThumbStrokeWidth = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public static int rightThumbWidth = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public static int rightTooltipBackground = 2130837583;
			
			// aapt resource value: 0x7f020050
			public static int rightTooltipMargin = 2130837584;
			
			// aapt resource value: 0x7f020051
			public static int rightTooltipStroke = 2130837585;
			
			// aapt resource value: 0x7f020052
			public static int rightTooltipStrokeWidth = 2130837586;
			
			// aapt resource value: 0x7f020053
			public static int rightTooltipTextColor = 2130837587;
			
			// aapt resource value: 0x7f020054
			public static int rightTooltipTextSize = 2130837588;
			
			// aapt resource value: 0x7f020055
			public static int showMajorGridLines = 2130837589;
			
			// aapt resource value: 0x7f020056
			public static int showMinorGridLines = 2130837590;
			
			// aapt resource value: 0x7f020057
			public static int titleBackgroundColor = 2130837591;
			
			// aapt resource value: 0x7f020058
			public static int titleColor = 2130837592;
			
			// aapt resource value: 0x7f020059
			public static int titlePaddingBottom = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public static int titlePaddingLeft = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public static int titlePaddingRight = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public static int titlePaddingTop = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public static int titleSize = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public static int titleText = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public static int tooltipDisplayMode = 2130837599;
			
			// aapt resource value: 0x7f020060
			public static int tooltipFormat = 2130837600;
			
			// aapt resource value: 0x7f020061
			public static int viewRangeEnd = 2130837601;
			
			// aapt resource value: 0x7f020062
			public static int viewRangeStart = 2130837602;
			
			// aapt resource value: 0x7f020063
			public static int xAxis = 2130837603;
			
			// aapt resource value: 0x7f020064
			public static int xAxisLineColor = 2130837604;
			
			// aapt resource value: 0x7f020065
			public static int xAxisLineWidth = 2130837605;
			
			// aapt resource value: 0x7f020066
			public static int xAxisMajorGridLineColor = 2130837606;
			
			// aapt resource value: 0x7f020067
			public static int xAxisMajorGridLineWidth = 2130837607;
			
			// aapt resource value: 0x7f020068
			public static int xAxisTitleBackgroundColor = 2130837608;
			
			// aapt resource value: 0x7f020069
			public static int xAxisTitleSize = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public static int xAxisTitleText = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public static int xAxisTitleTextColor = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public static int yAxis = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public static int yAxisLineColor = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public static int yAxisLineWidth = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public static int yAxisMajorGridLineColor = 2130837615;
			
			// aapt resource value: 0x7f020070
			public static int yAxisMajorGridLineWidth = 2130837616;
			
			// aapt resource value: 0x7f020071
			public static int yAxisTitleBackgroundColor = 2130837617;
			
			// aapt resource value: 0x7f020072
			public static int yAxisTitleSize = 2130837618;
			
			// aapt resource value: 0x7f020073
			public static int yAxisTitleText = 2130837619;
			
			// aapt resource value: 0x7f020074
			public static int yAxisTitleTextColor = 2130837620;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Id
		{
			
			// aapt resource value: 0x7f030000
			public static int always = 2130903040;
			
			// aapt resource value: 0x7f030001
			public static int annotationLayout = 2130903041;
			
			// aapt resource value: 0x7f030002
			public static int auto = 2130903042;
			
			// aapt resource value: 0x7f030003
			public static int axisLayout = 2130903043;
			
			// aapt resource value: 0x7f030004
			public static int bottom = 2130903044;
			
			// aapt resource value: 0x7f030005
			public static int bottom_labels = 2130903045;
			
			// aapt resource value: 0x7f030006
			public static int category = 2130903046;
			
			// aapt resource value: 0x7f030007
			public static int center = 2130903047;
			
			// aapt resource value: 0x7f030008
			public static int chartBehaviorLayout = 2130903048;
			
			// aapt resource value: 0x7f030009
			public static int chartLegendScrollView = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public static int content = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public static int custom = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public static int dataMarkerLayout = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public static int dateTime = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public static int dateTimeCategory = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public static int floating = 2130903055;
			
			// aapt resource value: 0x7f030010
			public static int gone = 2130903056;
			
			// aapt resource value: 0x7f030011
			public static int gridLineLayout = 2130903057;
			
			// aapt resource value: 0x7f030012
			public static int gridLinesLayout = 2130903058;
			
			// aapt resource value: 0x7f030013
			public static int horizontal = 2130903059;
			
			// aapt resource value: 0x7f030014
			public static int iconView = 2130903060;
			
			// aapt resource value: 0x7f030015
			public static int inside = 2130903061;
			
			// aapt resource value: 0x7f030016
			public static int label = 2130903062;
			
			// aapt resource value: 0x7f030017
			public static int left = 2130903063;
			
			// aapt resource value: 0x7f030018
			public static int legendHeader = 2130903064;
			
			// aapt resource value: 0x7f030019
			public static int legendItemsLayout = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public static int legendLayout = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public static int legendScrollView = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public static int legendViewGroup = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public static int logarithmic = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public static int metro = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public static int natural = 2130903071;
			
			// aapt resource value: 0x7f030020
			public static int none = 2130903072;
			
			// aapt resource value: 0x7f030021
			public static int numerical = 2130903073;
			
			// aapt resource value: 0x7f030022
			public static int onDemand = 2130903074;
			
			// aapt resource value: 0x7f030023
			public static int outside = 2130903075;
			
			// aapt resource value: 0x7f030024
			public static int pineapple = 2130903076;
			
			// aapt resource value: 0x7f030025
			public static int right = 2130903077;
			
			// aapt resource value: 0x7f030026
			public static int rootLayout = 2130903078;
			
			// aapt resource value: 0x7f030027
			public static int seriesLayout = 2130903079;
			
			// aapt resource value: 0x7f030028
			public static int stripLinesLayout = 2130903080;
			
			// aapt resource value: 0x7f030029
			public static int technicalIndicatorLayout = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public static int thumbLayout = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public static int titleLayout = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public static int tomatoSpectrum = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public static int top = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public static int top_labels = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public static int vertical = 2130903087;
			
			// aapt resource value: 0x7f030030
			public static int visible = 2130903088;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7f040000
			public static int chart_layout = 2130968576;
			
			// aapt resource value: 0x7f040001
			public static int chart_legend = 2130968577;
			
			// aapt resource value: 0x7f040002
			public static int chart_legend_item = 2130968578;
			
			// aapt resource value: 0x7f040003
			public static int range_navigator_layout = 2130968579;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7f050000
			public static int ApplicationName = 2131034112;
			
			// aapt resource value: 0x7f050001
			public static int Hello = 2131034113;
			
			// aapt resource value: 0x7f050002
			public static int q = 2131034114;
			
			// aapt resource value: 0x7f050003
			public static int quarter = 2131034115;
			
			// aapt resource value: 0x7f050007
			public static int sfchart_close_label = 2131034119;
			
			// aapt resource value: 0x7f050008
			public static int sfchart_decrease_label = 2131034120;
			
			// aapt resource value: 0x7f050009
			public static int sfchart_high_label = 2131034121;
			
			// aapt resource value: 0x7f05000a
			public static int sfchart_increase_label = 2131034122;
			
			// aapt resource value: 0x7f05000b
			public static int sfchart_low_label = 2131034123;
			
			// aapt resource value: 0x7f05000c
			public static int sfchart_maximum_label = 2131034124;
			
			// aapt resource value: 0x7f050004
			public static int sfchart_Median_label = 2131034116;
			
			// aapt resource value: 0x7f05000d
			public static int sfchart_minimum_label = 2131034125;
			
			// aapt resource value: 0x7f05000e
			public static int sfchart_open_label = 2131034126;
			
			// aapt resource value: 0x7f05000f
			public static int sfchart_others_label = 2131034127;
			
			// aapt resource value: 0x7f050005
			public static int sfchart_Q1_label = 2131034117;
			
			// aapt resource value: 0x7f050006
			public static int sfchart_Q3_label = 2131034118;
			
			// aapt resource value: 0x7f050010
			public static int sfchart_total_label = 2131034128;
			
			// aapt resource value: 0x7f050011
			public static int w = 2131034129;
			
			// aapt resource value: 0x7f050012
			public static int week = 2131034130;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public class Styleable
		{
			
			// aapt resource value: { 0x7f020000,0x7f020004,0x7f020005,0x7f020013,0x7f020014,0x7f020015,0x7f020016,0x7f020017,0x7f020018,0x7f020019,0x7f02001a,0x7f02001b,0x7f02001c,0x7f020057,0x7f020058,0x7f020059,0x7f02005a,0x7f02005b,0x7f02005c,0x7f02005d,0x7f02005e,0x7f020063,0x7f020064,0x7f020065,0x7f020066,0x7f020067,0x7f020068,0x7f020069,0x7f02006a,0x7f02006b,0x7f02006c,0x7f02006d,0x7f02006e,0x7f02006f,0x7f020070,0x7f020071,0x7f020072,0x7f020073,0x7f020074 }
			public static int[] SfChart = new int[] {
					2130837504,
					2130837508,
					2130837509,
					2130837523,
					2130837524,
					2130837525,
					2130837526,
					2130837527,
					2130837528,
					2130837529,
					2130837530,
					2130837531,
					2130837532,
					2130837591,
					2130837592,
					2130837593,
					2130837594,
					2130837595,
					2130837596,
					2130837597,
					2130837598,
					2130837603,
					2130837604,
					2130837605,
					2130837606,
					2130837607,
					2130837608,
					2130837609,
					2130837610,
					2130837611,
					2130837612,
					2130837613,
					2130837614,
					2130837615,
					2130837616,
					2130837617,
					2130837618,
					2130837619,
					2130837620};
			
			// aapt resource value: 0
			public static int SfChart_colorPalette = 0;
			
			// aapt resource value: 1
			public static int SfChart_enableTrackball = 1;
			
			// aapt resource value: 2
			public static int SfChart_enableZooming = 2;
			
			// aapt resource value: 3
			public static int SfChart_legendDockPosition = 3;
			
			// aapt resource value: 4
			public static int SfChart_legendIconHeight = 4;
			
			// aapt resource value: 5
			public static int SfChart_legendIconWidth = 5;
			
			// aapt resource value: 6
			public static int SfChart_legendItemMarginBottom = 6;
			
			// aapt resource value: 7
			public static int SfChart_legendItemMarginLeft = 7;
			
			// aapt resource value: 8
			public static int SfChart_legendItemMarginRight = 8;
			
			// aapt resource value: 9
			public static int SfChart_legendItemMarginTop = 9;
			
			// aapt resource value: 10
			public static int SfChart_legendOrientation = 10;
			
			// aapt resource value: 11
			public static int SfChart_legendTitleText = 11;
			
			// aapt resource value: 12
			public static int SfChart_legendVisibility = 12;
			
			// aapt resource value: 13
			public static int SfChart_titleBackgroundColor = 13;
			
			// aapt resource value: 14
			public static int SfChart_titleColor = 14;
			
			// aapt resource value: 15
			public static int SfChart_titlePaddingBottom = 15;
			
			// aapt resource value: 16
			public static int SfChart_titlePaddingLeft = 16;
			
			// aapt resource value: 17
			public static int SfChart_titlePaddingRight = 17;
			
			// aapt resource value: 18
			public static int SfChart_titlePaddingTop = 18;
			
			// aapt resource value: 19
			public static int SfChart_titleSize = 19;
			
			// aapt resource value: 20
			public static int SfChart_titleText = 20;
			
			// aapt resource value: 21
			public static int SfChart_xAxis = 21;
			
			// aapt resource value: 22
			public static int SfChart_xAxisLineColor = 22;
			
			// aapt resource value: 23
			public static int SfChart_xAxisLineWidth = 23;
			
			// aapt resource value: 24
			public static int SfChart_xAxisMajorGridLineColor = 24;
			
			// aapt resource value: 25
			public static int SfChart_xAxisMajorGridLineWidth = 25;
			
			// aapt resource value: 26
			public static int SfChart_xAxisTitleBackgroundColor = 26;
			
			// aapt resource value: 27
			public static int SfChart_xAxisTitleSize = 27;
			
			// aapt resource value: 28
			public static int SfChart_xAxisTitleText = 28;
			
			// aapt resource value: 29
			public static int SfChart_xAxisTitleTextColor = 29;
			
			// aapt resource value: 30
			public static int SfChart_yAxis = 30;
			
			// aapt resource value: 31
			public static int SfChart_yAxisLineColor = 31;
			
			// aapt resource value: 32
			public static int SfChart_yAxisLineWidth = 32;
			
			// aapt resource value: 33
			public static int SfChart_yAxisMajorGridLineColor = 33;
			
			// aapt resource value: 34
			public static int SfChart_yAxisMajorGridLineWidth = 34;
			
			// aapt resource value: 35
			public static int SfChart_yAxisTitleBackgroundColor = 35;
			
			// aapt resource value: 36
			public static int SfChart_yAxisTitleSize = 36;
			
			// aapt resource value: 37
			public static int SfChart_yAxisTitleText = 37;
			
			// aapt resource value: 38
			public static int SfChart_yAxisTitleTextColor = 38;
			
			// aapt resource value: { 0x7f020001,0x7f020002,0x7f020003,0x7f020006,0x7f020007,0x7f020008,0x7f020009,0x7f02000a,0x7f02000b,0x7f02000c,0x7f02000d,0x7f02000e,0x7f02000f,0x7f020010,0x7f020011,0x7f020012,0x7f02001d,0x7f02001e,0x7f02001f,0x7f020020,0x7f020021,0x7f020022,0x7f020023,0x7f020024,0x7f020025,0x7f020026,0x7f020027,0x7f020028,0x7f020029,0x7f02002a,0x7f02002b,0x7f02002c,0x7f02002d,0x7f02002e,0x7f02002f,0x7f020030,0x7f020031,0x7f020032,0x7f020033,0x7f020034,0x7f020035,0x7f020036,0x7f020037,0x7f020038,0x7f020039,0x7f02003a,0x7f02003b,0x7f02003c,0x7f02003d,0x7f02003e,0x7f02003f,0x7f020040,0x7f020041,0x7f020042,0x7f020043,0x7f020044,0x7f020045,0x7f020046,0x7f020047,0x7f020048,0x7f020049,0x7f02004a,0x7f02004b,0x7f02004c,0x7f02004d,0x7f02004e,0x7f02004f,0x7f020050,0x7f020051,0x7f020052,0x7f020053,0x7f020054,0x7f020055,0x7f020056,0x7f02005f,0x7f020060,0x7f020061,0x7f020062 }
			public static int[] SfDateTimeRangeNavigator = new int[] {
					2130837505,
					2130837506,
					2130837507,
					2130837510,
					2130837511,
					2130837512,
					2130837513,
					2130837514,
					2130837515,
					2130837516,
					2130837517,
					2130837518,
					2130837519,
					2130837520,
					2130837521,
					2130837522,
					2130837533,
					2130837534,
					2130837535,
					2130837536,
					2130837537,
					2130837538,
					2130837539,
					2130837540,
					2130837541,
					2130837542,
					2130837543,
					2130837544,
					2130837545,
					2130837546,
					2130837547,
					2130837548,
					2130837549,
					2130837550,
					2130837551,
					2130837552,
					2130837553,
					2130837554,
					2130837555,
					2130837556,
					2130837557,
					2130837558,
					2130837559,
					2130837560,
					2130837561,
					2130837562,
					2130837563,
					2130837564,
					2130837565,
					2130837566,
					2130837567,
					2130837568,
					2130837569,
					2130837570,
					2130837571,
					2130837572,
					2130837573,
					2130837574,
					2130837575,
					2130837576,
					2130837577,
					2130837578,
					2130837579,
					2130837580,
					2130837581,
					2130837582,
					2130837583,
					2130837584,
					2130837585,
					2130837586,
					2130837587,
					2130837588,
					2130837589,
					2130837590,
					2130837599,
					2130837600,
					2130837601,
					2130837602};
			
			// aapt resource value: 0
			public static int SfDateTimeRangeNavigator_deferredUpdateDelay = 0;
			
			// aapt resource value: 1
			public static int SfDateTimeRangeNavigator_deferredUpdateEnabled = 1;
			
			// aapt resource value: 2
			public static int SfDateTimeRangeNavigator_enableTooltip = 2;
			
			// aapt resource value: 3
			public static int SfDateTimeRangeNavigator_leftThumbBackground = 3;
			
			// aapt resource value: 4
			public static int SfDateTimeRangeNavigator_leftThumbHeight = 4;
			
			// aapt resource value: 5
			public static int SfDateTimeRangeNavigator_leftThumbLineColor = 5;
			
			// aapt resource value: 6
			public static int SfDateTimeRangeNavigator_leftThumbLineWidth = 6;
			
			// aapt resource value: 7
			public static int SfDateTimeRangeNavigator_leftThumbStroke = 7;
			
			// aapt resource value: 8
			public static int SfDateTimeRangeNavigator_leftThumbStrokeWidth = 8;
			
			// aapt resource value: 9
			public static int SfDateTimeRangeNavigator_leftThumbWidth = 9;
			
			// aapt resource value: 10
			public static int SfDateTimeRangeNavigator_leftTooltipBackgroundColor = 10;
			
			// aapt resource value: 11
			public static int SfDateTimeRangeNavigator_leftTooltipMargin = 11;
			
			// aapt resource value: 12
			public static int SfDateTimeRangeNavigator_leftTooltipStrokeColor = 12;
			
			// aapt resource value: 13
			public static int SfDateTimeRangeNavigator_leftTooltipStrokeWidth = 13;
			
			// aapt resource value: 14
			public static int SfDateTimeRangeNavigator_leftTooltipTextColor = 14;
			
			// aapt resource value: 15
			public static int SfDateTimeRangeNavigator_leftTooltipTextSize = 15;
			
			// aapt resource value: 16
			public static int SfDateTimeRangeNavigator_majorScaleGridLineColor = 16;
			
			// aapt resource value: 17
			public static int SfDateTimeRangeNavigator_majorScaleGridLineWidth = 17;
			
			// aapt resource value: 18
			public static int SfDateTimeRangeNavigator_majorScaleLabelAlignment = 18;
			
			// aapt resource value: 19
			public static int SfDateTimeRangeNavigator_majorScaleLabelBackground = 19;
			
			// aapt resource value: 20
			public static int SfDateTimeRangeNavigator_majorScaleLabelFormat = 20;
			
			// aapt resource value: 21
			public static int SfDateTimeRangeNavigator_majorScaleLabelMargin = 21;
			
			// aapt resource value: 22
			public static int SfDateTimeRangeNavigator_majorScaleLabelStroke = 22;
			
			// aapt resource value: 23
			public static int SfDateTimeRangeNavigator_majorScaleLabelStrokeWidth = 23;
			
			// aapt resource value: 24
			public static int SfDateTimeRangeNavigator_majorScaleLabelTextColor = 24;
			
			// aapt resource value: 25
			public static int SfDateTimeRangeNavigator_majorScaleLabelTextSize = 25;
			
			// aapt resource value: 26
			public static int SfDateTimeRangeNavigator_majorScalePosition = 26;
			
			// aapt resource value: 27
			public static int SfDateTimeRangeNavigator_majorScaleSelectedLabelBackground = 27;
			
			// aapt resource value: 28
			public static int SfDateTimeRangeNavigator_majorScaleSelectedLabelMargin = 28;
			
			// aapt resource value: 29
			public static int SfDateTimeRangeNavigator_majorScaleSelectedLabelStroke = 29;
			
			// aapt resource value: 30
			public static int SfDateTimeRangeNavigator_majorScaleSelectedLabelStrokeWidth = 30;
			
			// aapt resource value: 31
			public static int SfDateTimeRangeNavigator_majorScaleSelectedLabelTextColor = 31;
			
			// aapt resource value: 32
			public static int SfDateTimeRangeNavigator_majorScaleSelectedLabelTextSize = 32;
			
			// aapt resource value: 33
			public static int SfDateTimeRangeNavigator_majorScaleTickColor = 33;
			
			// aapt resource value: 34
			public static int SfDateTimeRangeNavigator_majorScaleTickWidth = 34;
			
			// aapt resource value: 35
			public static int SfDateTimeRangeNavigator_majorScaleVisibility = 35;
			
			// aapt resource value: 36
			public static int SfDateTimeRangeNavigator_maximumValue = 36;
			
			// aapt resource value: 37
			public static int SfDateTimeRangeNavigator_minimumValue = 37;
			
			// aapt resource value: 38
			public static int SfDateTimeRangeNavigator_minorScaleGridLineColor = 38;
			
			// aapt resource value: 39
			public static int SfDateTimeRangeNavigator_minorScaleGridLineWidth = 39;
			
			// aapt resource value: 40
			public static int SfDateTimeRangeNavigator_minorScaleLabelAlignment = 40;
			
			// aapt resource value: 41
			public static int SfDateTimeRangeNavigator_minorScaleLabelBackground = 41;
			
			// aapt resource value: 42
			public static int SfDateTimeRangeNavigator_minorScaleLabelFormat = 42;
			
			// aapt resource value: 43
			public static int SfDateTimeRangeNavigator_minorScaleLabelMargin = 43;
			
			// aapt resource value: 44
			public static int SfDateTimeRangeNavigator_minorScaleLabelStroke = 44;
			
			// aapt resource value: 45
			public static int SfDateTimeRangeNavigator_minorScaleLabelStrokeWidth = 45;
			
			// aapt resource value: 46
			public static int SfDateTimeRangeNavigator_minorScaleLabelTextColor = 46;
			
			// aapt resource value: 47
			public static int SfDateTimeRangeNavigator_minorScaleLabelTextSize = 47;
			
			// aapt resource value: 48
			public static int SfDateTimeRangeNavigator_minorScalePosition = 48;
			
			// aapt resource value: 49
			public static int SfDateTimeRangeNavigator_minorScaleSelectedLabelBackground = 49;
			
			// aapt resource value: 50
			public static int SfDateTimeRangeNavigator_minorScaleSelectedLabelMargin = 50;
			
			// aapt resource value: 51
			public static int SfDateTimeRangeNavigator_minorScaleSelectedLabelStroke = 51;
			
			// aapt resource value: 52
			public static int SfDateTimeRangeNavigator_minorScaleSelectedLabelStrokeWidth = 52;
			
			// aapt resource value: 53
			public static int SfDateTimeRangeNavigator_minorScaleSelectedLabelTextColor = 53;
			
			// aapt resource value: 54
			public static int SfDateTimeRangeNavigator_minorScaleSelectedLabelTextSize = 54;
			
			// aapt resource value: 55
			public static int SfDateTimeRangeNavigator_minorScaleTickColor = 55;
			
			// aapt resource value: 56
			public static int SfDateTimeRangeNavigator_minorScaleTickWidth = 56;
			
			// aapt resource value: 57
			public static int SfDateTimeRangeNavigator_minorScaleVisibility = 57;
			
			// aapt resource value: 58
			public static int SfDateTimeRangeNavigator_overlayColor = 58;
			
			// aapt resource value: 59
			public static int SfDateTimeRangeNavigator_rightThumbBackground = 59;
			
			// aapt resource value: 60
			public static int SfDateTimeRangeNavigator_rightThumbHeight = 60;
			
			// aapt resource value: 61
			public static int SfDateTimeRangeNavigator_rightThumbLineColor = 61;
			
			// aapt resource value: 62
			public static int SfDateTimeRangeNavigator_rightThumbLineWidth = 62;
			
			// aapt resource value: 63
			public static int SfDateTimeRangeNavigator_rightThumbStroke = 63;
			
			// aapt resource value: 64
			public static int SfDateTimeRangeNavigator_rightThumbStrokeWidth = 64;
			
			// aapt resource value: 65
			public static int SfDateTimeRangeNavigator_rightThumbWidth = 65;
			
			// aapt resource value: 66
			public static int SfDateTimeRangeNavigator_rightTooltipBackground = 66;
			
			// aapt resource value: 67
			public static int SfDateTimeRangeNavigator_rightTooltipMargin = 67;
			
			// aapt resource value: 68
			public static int SfDateTimeRangeNavigator_rightTooltipStroke = 68;
			
			// aapt resource value: 69
			public static int SfDateTimeRangeNavigator_rightTooltipStrokeWidth = 69;
			
			// aapt resource value: 70
			public static int SfDateTimeRangeNavigator_rightTooltipTextColor = 70;
			
			// aapt resource value: 71
			public static int SfDateTimeRangeNavigator_rightTooltipTextSize = 71;
			
			// aapt resource value: 72
			public static int SfDateTimeRangeNavigator_showMajorGridLines = 72;
			
			// aapt resource value: 73
			public static int SfDateTimeRangeNavigator_showMinorGridLines = 73;
			
			// aapt resource value: 74
			public static int SfDateTimeRangeNavigator_tooltipDisplayMode = 74;
			
			// aapt resource value: 75
			public static int SfDateTimeRangeNavigator_tooltipFormat = 75;
			
			// aapt resource value: 76
			public static int SfDateTimeRangeNavigator_viewRangeEnd = 76;
			
			// aapt resource value: 77
			public static int SfDateTimeRangeNavigator_viewRangeStart = 77;
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
