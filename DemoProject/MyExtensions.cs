using System;
using System.Globalization;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Cache;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DemoProject
{
    public static class MyExtensions
    {
        /// <summary>
        /// The last iLength characters, or the whole text when it is shorter.
        /// </summary>
        public static string Right(this string sText, int iLength)
        {
            return sText == null || sText.Length <= iLength ? sText : sText.Substring(sText.Length - iLength);
        }

        /// <summary>
        /// The date as the server writes it: yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public static string MySQL(this DateTime oDateTime)
        {
            return oDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A date that was never set (or was cleared) is DateTime.MinValue.
        /// </summary>
        public static bool IsEmpty(this DateTime oDateTime)
        {
            return oDateTime == DateTime.MinValue;
        }

        public static bool IsEmpty(this Entry oEntry)
        {
            return string.IsNullOrWhiteSpace(oEntry.Text);
        }

        /// <summary>
        /// True when no picture is set; Source = "" gives a file source without a file.
        /// </summary>
        public static bool IsEmptySourceFile(this Image oImage)
        {
            return oImage.Source == null || oImage.Source is FileImageSource oFile && string.IsNullOrEmpty(oFile.File);
        }

        /// <summary>
        /// Takes the view out of its layout and keeps it, so it can be put back later.
        /// </summary>
        public static View GetRemoved(this View oView)
        {
            (oView.Parent as Layout<View>)?.Children.Remove(oView);
            return oView;
        }

        /// <summary>
        /// Puts oOther in the place of the view in its layout.
        /// </summary>
        public static View GetSwapped(this View oView, View oOther)
        {
            Layout<View> oLayout = (Layout<View>)oView.Parent;
            oLayout.Children.Insert(oLayout.Children.IndexOf(oView), oOther);
            oLayout.Children.Remove(oView);
            return oView;
        }

        /// <summary>
        /// Lets the list row holding the element take its new height.
        /// </summary>
        public static void ResizeViewCell(this Element oElement)
        {
            while (oElement != null && !(oElement is ViewCell))
            {
                oElement = oElement.Parent;
            }
            (oElement as ViewCell)?.ForceUpdateSize();
        }

        /// <summary>
        /// A deep copy through JSON.
        /// </summary>
        public static T JsonClone<T>(this T oObject)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(oObject));
        }

        /// <summary>
        /// Drops the picture behind the URL from the image cache, so it is loaded again.
        /// </summary>
        public static Task InvalidateCache(this string sURL)
        {
            return string.IsNullOrEmpty(sURL) ? Task.CompletedTask : ImageService.Instance.InvalidateCacheEntryAsync(sURL, CacheType.All, true);
        }
    }
}
