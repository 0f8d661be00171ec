/*
 * Maps a fixed set of named app colors to Android RGB colors through one static switch. Callers
 * pass an AppColorType value, and GetColor returns the matching Android.Graphics.Color, or white
 * for any value the switch does not list.
 */
namespace Interface.Models
{
	public class AppColor
	{
		/// <summary>
		/// Each member has an explicit number from 0 to 28, so a value stored or passed as an int
		/// keeps the same color even if members are reordered. Every member has a matching case in
		/// GetColor.
		/// </summary>
		public enum AppColorType
		{
			LightGreen = 0,
			White = 1,
			Yellow = 2,
			Orange = 3,
			Red = 4,
			Pink = 5,
			Lavender = 6,
			Purple = 7,
			Navy = 8,
			Blue = 9,
			SkyBlue = 10,
			LimeGreen = 11,
			Green = 12,
			DarkGreen = 13,
			Beige = 14,
			Brown = 15,
			LightGray = 16,
			Gray = 17,
			DarkGray = 18,
			Gold = 19,
			Silver = 20,
			Black = 21,
			NewGreen = 22,
			DarkRed = 23,
            MainText = 24,
            MainBG = 25,
            Whie10Darken = 26,
            ColumnMF = 27,
            TitleProfitRow4 = 28
		}

		/// <summary>
		/// All 29 members have a case, so the default branch is reached only by an int cast to
		/// AppColorType outside 0 to 28; for example, (AppColorType)40 gives white.
		/// </summary>
		public static Android.Graphics.Color GetColor(AppColorType colorType)
		{
			switch (colorType)
			{
				case AppColorType.LightGreen:
					return Android.Graphics.Color.Rgb(144, 238, 144);
				case AppColorType.White:
					// White uses the platform constant, while the other cases build an opaque
					// color from red, green and blue bytes.
					return Android.Graphics.Color.White;
				case AppColorType.Yellow:
					return Android.Graphics.Color.Rgb(250, 208, 44);
				case AppColorType.Orange:
					return Android.Graphics.Color.Rgb(241, 132, 46);
				case AppColorType.Red:
					return Android.Graphics.Color.Rgb(184, 57, 14);
				case AppColorType.Pink:
					return Android.Graphics.Color.Rgb(241, 46, 144);
                case AppColorType.Lavender:
					return Android.Graphics.Color.Rgb(193, 151, 210);
				case AppColorType.Purple:
					return Android.Graphics.Color.Rgb(105, 94, 147);
				case AppColorType.Navy:
					return Android.Graphics.Color.Rgb(63, 94, 152);
				case AppColorType.Blue:
					return Android.Graphics.Color.Rgb(4, 88, 171);
				case AppColorType.SkyBlue:
					return Android.Graphics.Color.Rgb(0, 174, 239);
				case AppColorType.LimeGreen:
					return Android.Graphics.Color.Rgb(136, 202, 94);
                case AppColorType.DarkGreen:
					return Android.Graphics.Color.Rgb(57, 182, 75);
				case AppColorType.Beige:
					return Android.Graphics.Color.Rgb(181, 159, 132);
				case AppColorType.Brown:
					return Android.Graphics.Color.Rgb(86, 56, 45);
                case AppColorType.LightGray:
					return Android.Graphics.Color.Rgb(173, 179, 188);
                case AppColorType.Gray:
					return Android.Graphics.Color.Rgb(153, 153, 153);
				case AppColorType.DarkGray:
					return Android.Graphics.Color.Rgb(68, 68, 68);
				case AppColorType.Gold:
					return Android.Graphics.Color.Rgb(251, 221, 0);
                case AppColorType.Silver:
					return Android.Graphics.Color.Rgb(188, 190, 192);
				// Black here is a dark gray of 50, 50, 50, so it is not the same value as
				// Color.Black.
				case AppColorType.Black:
					return Android.Graphics.Color.Rgb(50, 50, 50);
                case AppColorType.Green:
                    return Android.Graphics.Color.Rgb(29, 116, 27);
                case AppColorType.NewGreen:
                    return Android.Graphics.Color.Rgb(57, 180, 74);
                case AppColorType.DarkRed:
                    return Android.Graphics.Color.Rgb(191, 41, 67);
                case AppColorType.MainText:
                    return Android.Graphics.Color.Rgb(30, 30, 30);
                case AppColorType.MainBG:
                    return Android.Graphics.Color.Rgb(240, 240, 240);
                // Whie10Darken returns the same value as White, which is 255 on every channel.
                case AppColorType.Whie10Darken:
                    return Android.Graphics.Color.Rgb(255, 255, 255);
                case AppColorType.ColumnMF:
                    // The profit and rank row under a title shown on top.
                    return Android.Graphics.Color.Rgb(255, 243, 224);
                case AppColorType.TitleProfitRow4:
                    // The profit and rank row with the title at the bottom.
                    return Android.Graphics.Color.Rgb(227, 236, 245);
				default:
					return Android.Graphics.Color.White;
			}
		}
	}
}
