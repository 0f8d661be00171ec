/*
 * Centralises badge colours, background drawables and icons keyed by LevelType. The colour
 * properties parse their hex strings on every read. The two background builders return a new
 * GradientDrawable per call and differ only in fill: a fixed light fill for inactive badges and a
 * per-level fill for active ones. The image methods map each level to a drawable resource resolved
 * against the context's theme.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AmazonPriceChecker_mono.Levels.Models;

namespace AmazonPriceChecker_mono.Levels.Theme
{
    public static class BadgeStyle
    {

        /// <summary>
        /// Stroke colour shared by the active and inactive backgrounds.
        /// </summary>
        public static Color BorderColor => Color.ParseColor ("#CCCCCC");

        public static Color InactiveBadgeBackground => Color.ParseColor ("#F0F0F0");

        public static Color InactiveTextColor => Color.ParseColor ("#ACACAC");

        public static Color InactiveTextColor2 => Color.ParseColor ("#D0D0D0");

        /// <summary>
        /// ActiveTextColor2 and InactiveTextColor2 colour the scan-count line, the other two the
        /// name and level lines.
        /// </summary>
        public static Color ActiveTextColor => Color.Black;

        public static Color ActiveTextColor2 => Color.ParseColor ("#999999");

        /// <summary>
        /// Corner radius and stroke width go to GradientDrawable, which takes them in pixels, so
        /// they do not scale with screen density.
        /// </summary>
        public static float BadgeCornerRadius => 30f;

        public static int BadgeBorderWidth => 8;

        /// <summary>
        /// A new drawable per call lets each list row own its background instead of sharing one
        /// mutable instance.
        /// </summary>
        public static GradientDrawable GetInactiveBadgeBackground ()
        {
	        var background = new GradientDrawable ();
	        background.SetShape (ShapeType.Rectangle);
	        background.SetCornerRadius (BadgeCornerRadius);
	        background.SetStroke (BadgeBorderWidth, BorderColor);
	        background.SetColor ((int)InactiveBadgeBackground);          
            return background;
        }

        /// <summary>
        /// Same shape and border as the inactive background, so only the fill changes when a badge
        /// becomes active.
        /// </summary>
        public static GradientDrawable GetActiveBadgeBackground (LevelType levelType)
        {
	        var background = new GradientDrawable ();
	        background.SetShape (ShapeType.Rectangle);
	        background.SetCornerRadius (BadgeCornerRadius);
	        background.SetStroke (BadgeBorderWidth, BorderColor);
	        var activeColor = GetBadgeActiveColor (levelType);
	        background.SetColor ((int)activeColor);          
            return background;
        }

        /// <summary>
        /// Onyx and any value not listed fall through to the default, which uses the same fill
        /// string as InactiveBadgeBackground.
        /// </summary>
        public static Color GetBadgeActiveColor(LevelType levelType ) 
        {
	        switch ( levelType )
	        {
	        case LevelType.Rookie:
		        return Color.ParseColor ("#ECFFEB");
	        case LevelType.Copper:
                return Color.ParseColor("#FFB478");
	        case LevelType.Bronze:
		        return Color.ParseColor ("#FFC88C");
	        case LevelType.Silver:
		        return Color.ParseColor ("#D7D7D7");
	        case LevelType.Gold:
		        return Color.ParseColor("#FFE6AA");
	        case LevelType.Platinum:
		        return Color.ParseColor("#EDEDED");
	        case LevelType.Diamond:
		        return Color.ParseColor("#E6F8FF");
	        default:
		        return Color.ParseColor("#F0F0F0");
	        }	
        }
        /// <summary>
        /// Icon for the badge list; an unlisted value falls back to the Rookie icon instead of
        /// failing.
        /// </summary>
        public static Drawable GetBadgeImage (Context context, LevelType type)
        {            
            switch (type)
            {
            case LevelType.Rookie:
                    return context.Resources.GetDrawable(Resource.Drawable.rookieicon, context.Theme);
                case LevelType.Copper:
                    return context.Resources.GetDrawable(Resource.Drawable.coppericon, context.Theme);
                case LevelType.Bronze:
                    return context.Resources.GetDrawable(Resource.Drawable.bronzeicon, context.Theme);
                case LevelType.Silver:
                    return context.Resources.GetDrawable(Resource.Drawable.silvericon, context.Theme);
                case LevelType.Gold:
                    return context.Resources.GetDrawable(Resource.Drawable.goldicon, context.Theme);
                case LevelType.Platinum:
                    return context.Resources.GetDrawable(Resource.Drawable.platinumicon, context.Theme);
                case LevelType.Diamond:
                    return context.Resources.GetDrawable(Resource.Drawable.diamondicon, context.Theme);
                case LevelType.Onyx:
                    return context.Resources.GetDrawable(Resource.Drawable.onyxicon, context.Theme);               
                default:
                    return context.Resources.GetDrawable(Resource.Drawable.rookieicon, context.Theme); 
            }
        }

        /// <summary>
        /// Some cases use raw resource ids instead of Resource constants; unlisted values fall back
        /// to the same id as Rookie.
        /// </summary>
        public static Drawable GetLevelImage ( Context context , LevelType type )
        {
            switch ( type )
            {
                case LevelType.Rookie:
                    return context.Resources.GetDrawable (2131231031, context.Theme);
                case LevelType.Copper:
                    return context.Resources.GetDrawable (Resource.Drawable.ic_laurel_copper, context.Theme);
                case LevelType.Bronze:
                    return context.Resources.GetDrawable (Resource.Drawable.ic_laurel_bronze, context.Theme);
                case LevelType.Silver:
                    return context.Resources.GetDrawable (2131231032, context.Theme);
                case LevelType.Gold:
                    return context.Resources.GetDrawable (Resource.Drawable.ic_laurel_gold, context.Theme);
                case LevelType.Platinum:
                    return context.Resources.GetDrawable (2131231030, context.Theme);
                case LevelType.Diamond:
                    return context.Resources.GetDrawable (Resource.Drawable.ic_laurel_diamond, context.Theme);
                case LevelType.Onyx:
                    return context.Resources.GetDrawable (2131231029, context.Theme);
                default:
                    return context.Resources.GetDrawable (2131231031, context.Theme);
            }
        }
    }
}
