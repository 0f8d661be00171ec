/*
 * Lists the achievement badges in a sticky-header list and scrolls it to the badge that matches
 * the stored total item count.
 */
using Android.App;
using Android.OS;
using StickyListHeaders;
using AmazonPriceChecker_mono.Levels.Adapters;

namespace AmazonPriceChecker_mono
{
    [Activity]
    public class AchievementsActivity : BaseActivity
    {
        StickyListHeadersListView listView;

        /// <summary>
        /// Recomputed from PreferenceClass.TotalItems on every read, so OnCreate and OnStart each
        /// get the value current at that moment.
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                var badgeIndex = AmazonPriceChecker_mono.Levels.Models.LevelConfiguration.GetBadgeIndexFromScan(Interface.PreferenceClass.TotalItems);
                return badgeIndex;
            }
        }

        BadgeAdapter adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityAchievements);

            listView = FindViewById<StickyListHeadersListView>(Resource.Id.listView);

            listView.Divider = null;

            adapter = new BadgeAdapter(this, CurrentLevel);

            listView.Adapter = adapter;
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Runs on every start, so returning to this screen scrolls back to the current badge.
            listView.SetSelection(CurrentLevel);

        }

    }


}
