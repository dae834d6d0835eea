/*
 * Full-width details overview row presenter that paints its background black when it is built from
 * a details presenter alone. Its bind and unbind overrides forward to the base class unchanged.
 */
using Android.Graphics;
using Android.Runtime;
using AndroidX.Leanback.Widget;
using System;
using System.Collections.Generic;
using Object = Java.Lang.Object;

namespace FenbeVio
{
    public class FullViewItemPresenter : FullWidthDetailsOverviewRowPresenter
    {
        /// <summary>
        /// Handle constructor that the Xamarin runtime uses when it wraps an existing Java
        /// instance.
        /// </summary>
        protected FullViewItemPresenter(IntPtr javaReference, JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
        }

        public FullViewItemPresenter(Presenter detailsPresenter)
            : base(detailsPresenter)
        {
            try
            {
                BackgroundColor = (int)Color.Black;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // The exception is logged and then rethrown, so a failed construction still
                // reaches the caller.
                throw;
            }
        }

        public FullViewItemPresenter(Presenter detailsPresenter, DetailsOverviewLogoPresenter logoPresenter) :
            base(detailsPresenter, logoPresenter)
        {
        }

        public override void OnBindViewHolder(Presenter.ViewHolder viewHolder, Object item, IList<Object> payloads)
        {
            base.OnBindViewHolder(viewHolder, item, payloads);
        }

        protected override void OnUnbindRowViewHolder(RowPresenter.ViewHolder vh)
        {

            base.OnUnbindRowViewHolder(vh);
        }
    }
}
