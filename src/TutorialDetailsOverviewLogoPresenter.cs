/*
 * Logo presenter for a details overview row whose two overrides hand straight to
 * DetailsOverviewLogoPresenter, so logos are created and bound exactly as in the base class.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.Leanback.Widget;
using Object = Java.Lang.Object;

namespace FenbeVio
{

    public class TutorialDetailsOverviewLogoPresenter : DetailsOverviewLogoPresenter
    {
        public override Presenter.ViewHolder? OnCreateViewHolder(ViewGroup? parent)
        {
            return base.OnCreateViewHolder(parent);
        }

        public override void OnBindViewHolder(Presenter.ViewHolder? viewHolder, Object? item)
        {
            base.OnBindViewHolder(viewHolder, item);
        }
    }

}
