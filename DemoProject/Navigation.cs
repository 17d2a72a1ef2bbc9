/*
 * Keeps an in-app stack of content views and shows one at a time inside the detail page's content
 * area, instead of using the platform navigation stack. Push records each view with its menu mode
 * and title, swaps it into the detail page, and updates the header and the menu. Pop drops the top
 * entry and pushes the one below again, which restores that view's mode and title. Three parallel
 * lists hold the views, modes and titles. Popup pages go through the popup plugin's own stack,
 * which is separate from these lists.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using DemoProject.Pages;

using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using DemoProject.Pages.Views;
using System.Text.RegularExpressions;
using Xamarin.Essentials;

namespace DemoProject
{
    public class Navigation
    {
        public Navigation()
        {
            mViews = new List<ContentView>();
            mModes = new List<String>();
            mTitles = new List<String>();
        }

        /// <summary>
        /// Sets the header label on the detail page now shown and keeps the text in mTitle, which
        /// Push uses when it gets no title. Off the main thread, the label change is queued to the
        /// main thread, and an alert is shown when ThisApp.IsDebug() is true. mTitle is updated at
        /// once in both cases.
        /// </summary>
        public void SetTitle(string sText)
        {
            AppDetailPage oAppPage = (AppDetailPage)((NavigationPage)((MasterDetailPage)ThisApp.CurrentApp.MainPage).Detail).CurrentPage;
            Label oLabel = oAppPage.GetHeader();
            if (!MainThread.IsMainThread)
                Device.BeginInvokeOnMainThread(async () =>
                {

                    oLabel.Text = sText;
                    if (ThisApp.IsDebug())
                    {
                        await ThisApp.DisplayAlert("Navigation.SetTitle: wrong thread", sText, "OK");
                    }
                });
            else
                oLabel.Text = sText;

            mTitle = sText;
        }

        public void UpdateBadges()
        {
            AppMasterPage oAppMasterPage = (AppMasterPage)((MasterDetailPage)ThisApp.CurrentApp.MainPage).Master;
            oAppMasterPage.UpdateBadges();
        }

        /// <summary>
        /// Counts from the top, where 0 is the top; e.g. with three views, Active(1) returns
        /// mViews[1]. Returns null when the stack holds no more than iPosition views.
        /// </summary>
        public View Active(int iPosition = 0)
        {
            if (mViews.Count > iPosition)
            {
                return mViews[mViews.Count - 1 - iPosition];
            }
            return null;
        }

        /// <summary>
        /// Makes oView the new top. It stops the video or map of the current top and sets the menu:
        /// bHide hides it, otherwise bNormal chooses normal mode over back mode. It removes an
        /// earlier matching entry, then appends view, mode and title. An empty sTitle reuses
        /// mTitle. Any exception is tracked and shown as an alert, and oView is still returned.
        /// </summary>
        public View Push(ContentView oView, bool bNormal = true, string sTitle = "", bool bHide = false)
        {
            // The regex keeps the text after the last dot, so a view whose text is A.B.C is logged
            // as P:C.
            ThisApp.CurrentApp.TrackJourney("P:" + Regex.Match(oView.ToString(), @"[^.]+$"));
            AppDetailPage oAppDetailPage = (AppDetailPage)((NavigationPage)((MasterDetailPage)ThisApp.CurrentApp.MainPage).Detail).CurrentPage;

            ContentView oContent = oAppDetailPage.GetContent();
            Label oHeader = oAppDetailPage.GetHeader();
            try
            {
                oAppDetailPage.BackgroundColor = oView.BackgroundColor;

                // GetTotalMemory(true) collects before it measures, so the logged figure reflects
                // live memory.
                if (ThisApp.IsDebug()) ThisApp.CurrentApp.Utils.PrintDebug("Push: " + GC.GetTotalMemory(true) + " / " + ThisApp.CurrentApp.Utils.GetMemoryInfo());

                GC.Collect();

                // Only the outgoing top view is stopped; views further down the stack are left as
                // they are.
                if (Active() != null)
                {       
                    if (Active().GetType().ToString().Contains("VideosDetailPage"))
                    {
                        ((VideosDetailPage)Active()).StopVideo();                        
                    }
                    else
                    if (Active().GetType().ToString().Contains("KursePage"))
                    {
                        ((KursePage)Active()).StopGoogleMaps();
                    }
                    else
                    if (Active().GetType().ToString().Contains("KurseOrtePage"))
                    {
                        ((KurseOrtePage)Active()).StopGoogleMaps();
                    }
                }

                if (bHide)
                {
                    ((AppMasterDetailPage)ThisApp.CurrentApp.MainPage).DetailPage.HideMenu();
                }
                else
                if (bNormal)
                {
                    ((AppMasterDetailPage)ThisApp.CurrentApp.MainPage).DetailPage.SetMenuToNormalMode();
                }
                else
                {
                    ((AppMasterDetailPage)ThisApp.CurrentApp.MainPage).DetailPage.SetMenuToBackMode();
                }


                // Removing the match at the same index from all three lists keeps them aligned;
                // the break means only the first match is removed.
                for (int i = 0; i < mViews.Count; i++)
                {
                    if (mViews[i].ToString().Equals(oView.GetType().ToString()))
                    {
                        mViews[i] = null;
                        mViews.RemoveAt(i);
                        mModes.RemoveAt(i);
                        mTitles.RemoveAt(i);
                        break;
                    }
                }

                // Mode and title are added before the view, and SetTitle then shows the title just
                // added.
                mModes.Add(bNormal ? "N" : "B");
                mTitles.Add(String.IsNullOrEmpty(sTitle) ? mTitle : sTitle);
                SetTitle(mTitles[mTitles.Count - 1]);

                // Off the main thread the swap is queued, so the view may be added to mViews
                // before it actually appears.
                if (!MainThread.IsMainThread)
                    Device.BeginInvokeOnMainThread(async () =>
                    {

                        oContent.Content = oView;

                        if (ThisApp.IsDebug())
                        {
                            await ThisApp.DisplayAlert("Navigation.Push: wrong thread", oView.GetType().ToString(), "OK");
                        }
                    });
                else
                    oContent.Content = oView;

                mViews.Add(oView);

                // Location updates keep running while any stacked view's text contains Kurse;
                // otherwise they are stopped.
                for (int i=0;i<mViews.Count;i++)
                {
                    if (mViews[i].ToString().Contains("Kurse"))
                    {                        
                        return oView;
                    }
                }

                ThisApp.CurrentApp.Utils.StopLocationUpdates();
            }
            catch (Exception e)
            {
                ThisApp.CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", e.Message);
                ThisApp.CurrentApp.Utils.PrintDebug(e.ToString());

                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    await ThisApp.DisplayAlert("Ein Fehler ist aufgetreten", "Bitte probieren Sie es noch einmal", "OK");
                });
            }

            return oView;
        }

        /// <summary>
        /// Clears all three lists so that oView becomes the only entry, titled with the fallback
        /// mTitle.
        /// </summary>
        public View PushEx(ContentView oView, bool bNormal = true)
        {
            while(mViews.Count > 0)
            {
                mViews[mViews.Count - 1] = null;
                mViews.RemoveAt(mViews.Count - 1);
                mModes.RemoveAt(mModes.Count - 1);
                mTitles.RemoveAt(mTitles.Count - 1);
            }

            return Push(oView, bNormal);
        }

        /// <summary>
        /// Removes the top entry, then also removes the new top and pushes it again, which
        /// redisplays it with its saved mode and title. E.g. [A,B,C] becomes [A,B] with B shown and
        /// returns true; [A] becomes empty, returns false and leaves the display unchanged.
        /// </summary>
        public bool Pop()
        {
            if (mViews.Count > 0)
            {
                ContentView oView = mViews[mViews.Count - 1];
                mViews[mViews.Count - 1] = null;
                mViews.RemoveAt(mViews.Count - 1);
                mModes.RemoveAt(mModes.Count - 1);
                mTitles.RemoveAt(mTitles.Count - 1);
                
                if (mViews.Count > 0)
                {
                    oView = mViews[mViews.Count - 1];
                    String sMode = mModes[mModes.Count - 1];   
                    String sTitle = mTitles[mTitles.Count - 1];
                    mViews[mViews.Count - 1] = null;
                    mViews.RemoveAt(mViews.Count - 1);
                    mModes.RemoveAt(mModes.Count - 1);
                    mTitles.RemoveAt(mTitles.Count - 1);

                    // Setting mTitle first lets Push, which is called with an empty title, restore
                    // the saved title.
                    mTitle = sTitle;
                    Push(oView, sMode == "N", "", false);
                }

                return mViews.Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Removes entries from the top until the top's exact type equals oType and then returns
        /// true; returns false once the stack is empty. Only the lists change; content, header and
        /// menu are not updated.
        /// </summary>
        public bool PopEx(Type oType)
        {
            while(mViews.Count > 0)
            {
                if (mViews[mViews.Count - 1].GetType() != oType)
                {
                    mViews[mViews.Count - 1] = null;
                    mViews.RemoveAt(mViews.Count - 1);
                    mModes.RemoveAt(mModes.Count - 1);
                    mTitles.RemoveAt(mTitles.Count - 1);
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true once the popup plugin has pushed the page.
        /// </summary>
        public async Task<bool> PushPopup(PopupPage oPopupPage)
        {
            await PopupNavigation.Instance.PushAsync(oPopupPage);
            return true;
        }

        /// <summary>
        /// Pops only when the plugin's popup stack is non-empty; otherwise it records a tracking
        /// event. Returns true in both cases.
        /// </summary>
        public async Task<bool> PopPopup()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                ThisApp.CurrentApp.Utils.TrackEvent("POPPOPUP_ERROR");
            }
            return true;
        }

        /// <summary>
        /// Searches from the top, so the most recent view of exactly oType is returned; subclasses
        /// do not match.
        /// </summary>
        public View GetPageByType(Type oType)
        {
            for (int i = mViews.Count - 1; i >= 0; i--)
            {
                View oView = mViews[i];
                if (oView.GetType() == oType)
                {
                    return oView;
                }
            }

            return null;
        }

        /// <summary>
        /// Same counting as Active, but defaults to one below the top. GetPage, by contrast, counts
        /// from the bottom, where index 0 is the first view pushed.
        /// </summary>
        public View GetPreviousPage(int iPos = 1)
        {
            if (iPos < mViews.Count)
            {
                return mViews[mViews.Count - 1 - iPos];
            }

            return null;
        }

        public int GetPageCount()
        {
            return mViews.Count;
        }

        public View GetPage(int iPos)
        {
            if (iPos < mViews.Count)
            {
                return mViews[iPos];
            }

            return null;
        }

        /// <summary>
        /// mViews, mModes and mTitles are parallel: index i in each describes the same stacked
        /// view. mModes holds N for normal menu mode or B for back mode.
        /// </summary>
        List<ContentView> mViews;
        List<String> mModes;
        List<String> mTitles;
        /// <summary>
        /// Last title passed to SetTitle, used by Push when it gets no title of its own.
        /// </summary>
        string mTitle;
    }

    /// <summary>
    /// Holds one file to send: a name, a filename, a stream, and a content type that defaults to
    /// application/octet-stream.
    /// </summary>
    public class UploadFile
    {
        public UploadFile()
        {
            this.ContentType = "application/octet-stream";
        }
        public string Name { get; set; }
        public string Filename { get; set; }
        public string ContentType { get; set; }
        public System.IO.Stream Stream { get; set; }
    }
}
