/*
 * Cycles through a set of advertising banners, handing out one per call and wrapping around at the
 * end. SetBanners replaces the ring and Next advances it, both under one shared lock so a reset
 * never interleaves with an advance.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Banners
{
    using System.Collections.Generic;
    using WebAPIModels = DaldaFen.AldaRex.WebAPI.Models;

    public class BannerRotator
    {
        object _locker = new object();
        /// <summary>
        /// Holds its own copy of the caller's list, so later changes to that list do not affect the
        /// rotation.
        /// </summary>
        LinkedList<WebAPIModels.Banners.AdvBannerModel> _banners;
        LinkedListNode<WebAPIModels.Banners.AdvBannerModel> _current;

        public void SetBanners(List<WebAPIModels.Banners.AdvBannerModel> banners)
        {
            lock (_locker)
            {
                // Null or empty input clears both fields, so Next then returns null until a
                // non-empty list is set.
                if (banners == null || banners.Count == 0)
                {
                    _banners = null;
                    _current = null;
                    return;
                }

                _banners = new LinkedList<WebAPIModels.Banners.AdvBannerModel>(banners);

                // Next moves before it reads, so with [A, B, C] the calls return B, C, A, B, and
                // so on; a single banner is returned every time.
                _current = _banners.First;
            }
        }

        public WebAPIModels.Banners.AdvBannerModel Next()
        {
            lock (_locker)
            {
                if (_current == null)
                    return null;

                _current = _current.Next ?? _banners.First;

                return _current.Value;
            }
        }
    }
}
