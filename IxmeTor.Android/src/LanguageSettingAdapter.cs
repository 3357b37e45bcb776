/*
 * Fills list rows with an array of language names, inflating item_language only when no recycled
 * view is given. Each row's language comes from its position in LanguageOfRow. It is compared with
 * the view model's current language to pick the row's background colour.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using IxmeTor.Core;

namespace IxmeTor.Android
{
    /// <summary>
    /// Language rows in the order Danish, German, English; the current language is highlighted.
    /// </summary>
    public class LanguageSettingAdapter : BaseAdapter<string>
    {
        /// <summary>
        /// Matched by position to the languages array passed in: that array must list names in this
        /// same order and have at most three entries, or GetView reads past the end of this table.
        /// </summary>
        private static readonly LanguageCode[] LanguageOfRow = { LanguageCode.Danish, LanguageCode.German, LanguageCode.English };

        private readonly Activity activity;
        private readonly string[] languages;
        private readonly LanguageSettingViewModel viewModel;

        public LanguageSettingAdapter(Activity activity, string[] languages, LanguageSettingViewModel languageSettingViewModel)
        {
            this.activity = activity;
            this.languages = languages;
            this.viewModel = languageSettingViewModel;
        }

        public override string this[int position]
        {
            get { return languages[position]; }
        }

        public override int Count
        {
            get { return languages.Length; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reused views keep their old background, so the colour below is set for every row and
            // not just the highlighted one.
            var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.item_language, null);
            view.FindViewById<TextView>(Resource.Id.languageName).Text = languages[position];

            // No language chosen yet counts as English, the language the app then shows.
            var current = viewModel.CurrentLanguageCode == LanguageCode.Default ? LanguageCode.English : viewModel.CurrentLanguageCode;
            var colorId = LanguageOfRow[position] == current ? Resource.Color.villageSelectedBackground : Resource.Color.white;
            view.SetBackgroundColor(activity.Resources.GetColor(colorId));
            return view;
        }
    }
}
