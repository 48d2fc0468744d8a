/*
 * A CustomBitmap subclass that only keeps the Uri it was built with and exposes it read-only
 * through PlaceholderUri.
 */
using System;

namespace ElveDex.Imaging
{
    internal sealed class PlaceholderBitmap : CustomBitmap
    {
        private readonly Uri placeholderUri;

        public PlaceholderBitmap(Uri placeholderUri)
        {
            this.placeholderUri = placeholderUri;
        }

        public Uri PlaceholderUri
        {
            get
            {
                return this.placeholderUri;
            }
        }
    }
}
