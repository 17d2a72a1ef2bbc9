// Stand-in for the phone and its user, not a real device: starts the Android head's launcher activity on the
// headless Xamarin.Forms platform, draws the shown view as text and carries out the user's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AndroidPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace Headless
{
    public class Phone
    {
        class Item
        {
            public Action Tap;
            public Action<string> Type;
            public Action<int> Pick;
        }

        object mActivity;
        Label mHeader;
        ListView mPull;
        CarouselView mCarousel;
        // The view made for each item of an items view, made once as a renderer does.
        readonly System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, Dictionary<object, View>> mCells = new System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        readonly List<Item> mItems = new List<Item>();
        // The elements the platform made a renderer for when shown; it keeps each while the element is on the app's pages.
        readonly List<VisualElement> mRendered = new List<VisualElement>();

        public bool Stopped { get; private set; }
        public object Activity => mActivity;
        /// <summary>The screens shown while the app started, each one that differed from the one before.</summary>
        public readonly List<string> Started = new List<string>();

        /// <summary>What Android does: creates the MainLauncher activity, OnCreate(null), OnStart, OnResume; then runs the queue.</summary>
        public void Start()
        {
            Type oType = Assembly.Load("DemoProject.Droid").GetTypes().First(t => t.GetCustomAttributesData().Any(a =>
                a.AttributeType.Name == "ActivityAttribute" && a.NamedArguments.Any(n => n.MemberName == "MainLauncher" && true.Equals(n.TypedValue.Value))));
            HeadlessPlatform.OnMain(() =>
            {
                mActivity = Activator.CreateInstance(oType);
                Call("OnCreate", (object)null);
                Call("OnStart");
                Call("OnResume");
            });
            Started.Clear();
            Action oShown = () =>
            {
                try
                {
                    string sScreen = Screen();
                    if (Started.LastOrDefault() != sScreen)
                        Started.Add(sScreen);
                }
                catch (Exception)
                {
                    // a screen half built
                }
            };
            HeadlessPlatform.Ran += oShown;
            try
            {
                RunUntilIdle();
            }
            finally
            {
                HeadlessPlatform.Ran -= oShown;
            }
        }

        public bool RunUntilIdle(int timeoutMs = 10000) { return HeadlessPlatform.RunUntilIdle(timeoutMs); }

        void Call(string name, params object[] args)
        {
            var oMethod = mActivity.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                oMethod.Invoke(mActivity, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// Commands: tap n, type n text, pick n index, menu, back, refresh (pulls the shown list down), swipe (the shown carousel to its next item), an alert's button (text or number), quit;
        /// an empty command only waits. Afterwards the queue runs until the app waits and the screen stays the same.
        /// </summary>
        public void Do(string command)
        {
            Screen();
            string[] aWords = (command ?? "quit").Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string sVerb = aWords.Length > 0 ? aWords[0].ToLowerInvariant() : "";
            var oDialog = HeadlessPlatform.Dialogs.FirstOrDefault();
            Action oAction = null;
            if (sVerb == "quit")
            {
                Stopped = true;
                return;
            }
            if (sVerb != "" && oDialog != null)
                oAction = Answer(oDialog, command.Trim());
            else if (sVerb != "")
                switch (sVerb)
                {
                    case "tap":
                        oAction = Find(aWords, 2, i => i.Tap);
                        break;
                    case "type":
                        var oType = Find(aWords, 2, i => i.Type);
                        oAction = () => oType(aWords.Length > 2 ? aWords[2] : "");
                        break;
                    case "pick":
                        var oPick = Find(aWords, 3, i => i.Pick);
                        int iIndex = int.Parse(aWords[2]);
                        oAction = () => oPick(iIndex);
                        break;
                    case "menu":
                        var oFlyout = Flyout(Application.Current?.MainPage) ?? throw new ArgumentException("no menu here");
                        oAction = () => oFlyout.IsPresented = true;
                        break;
                    case "back":
                        oAction = () => Call("OnBackPressed");
                        break;
                    case "refresh":
                        var oPull = mPull ?? throw new ArgumentException("no list to pull here");
                        oAction = oPull.BeginRefresh;
                        break;
                    case "swipe":
                        var oCarousel = mCarousel ?? throw new ArgumentException("no carousel here");
                        // The swipe stops at the last item whatever the carousel's Loop property
                        // says. A Xamarin.Forms carousel with Loop set wraps to the first item
                        // instead.
                        oAction = () => oCarousel.Position = Math.Min(oCarousel.Position + 1, oCarousel.ItemsSource.Cast<object>().Count() - 1);
                        break;
                    default:
                        throw new ArgumentException("unknown command: " + command);
                }
            // The user's input reaches the app through the main-thread queue, as a touch does.
            if (oAction != null)
                HeadlessPlatform.Post(oAction);
            RunUntilIdle();
            // A person's next command comes later: the device waits until the screen stays the same.
            for (int i = 0; i < 10; i++)
            {
                string sScreen = Screen();
                RunUntilIdle();
                if (Screen() == sScreen)
                    break;
            }
            // As Android disposes the renderers of a page taken off the screen.
            HeadlessPlatform.OnMain(() =>
            {
                foreach (var oGone in mRendered.Where(e => !Attached(e)).ToList())
                {
                    AndroidPlatform.GetRenderer(oGone).Dispose();
                    mRendered.Remove(oGone);
                }
            });
            // An activity that finished (the back key on the first page) ends the app, as on Android.
            if ((mActivity as Android.App.Activity)?.IsFinishing == true && !Stopped)
            {
                HeadlessPlatform.OnMain(() =>
                {
                    Call("OnPause");
                    Call("OnStop");
                    Call("OnDestroy");
                });
                Stopped = true;
            }
        }

        T Find<T>(string[] words, int count, Func<Item, T> what) where T : class
        {
            if (words.Length < count || !int.TryParse(words[1], out int n) || n < 1 || n > mItems.Count || what(mItems[n - 1]) == null)
                throw new ArgumentException("no such element for " + words[0] + ": " + string.Join(" ", words.Skip(1)));
            return what(mItems[n - 1]);
        }

        static List<string> Buttons(object dialog)
        {
            if (dialog is AlertArguments oAlert)
                return new[] { oAlert.Accept, oAlert.Cancel }.Where(s => s != null).ToList();
            var oSheet = (ActionSheetArguments)dialog;
            return (oSheet.Buttons ?? new string[0]).Concat(new[] { oSheet.Destruction, oSheet.Cancel }).Where(s => s != null).ToList();
        }

        static Action Answer(object dialog, string answer)
        {
            var vButtons = Buttons(dialog);
            string sButton = int.TryParse(answer, out int n) && n >= 1 && n <= vButtons.Count ? vButtons[n - 1]
                : vButtons.FirstOrDefault(b => b.Equals(answer, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("answer the dialog " + ((dialog as AlertArguments)?.Message ?? "") + " with one of: " + string.Join(", ", vButtons));
            return () =>
            {
                HeadlessPlatform.Dialogs.Remove(dialog);
                if (dialog is AlertArguments oAlert)
                    oAlert.SetResult(sButton == oAlert.Accept);
                else
                    ((ActionSheetArguments)dialog).SetResult(sButton);
            };
        }

        /// <summary>The screen as text: title, the shown view's elements, the top popup, a pending alert.</summary>
        public string Screen()
        {
            var vLines = new List<string>();
            HeadlessPlatform.OnMain(() =>
            {
                mItems.Clear();
                mPull = null;
                mCarousel = null;
                string sTitle = "";
                Page oPage = Shown(Application.Current?.MainPage, ref sTitle);
                // The app draws its own header: a label that the page hands out with GetHeader().
                mHeader = oPage?.GetType().GetMethod("GetHeader", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(oPage, null) as Label;
                if (!string.IsNullOrEmpty(mHeader?.Text))
                    sTitle = mHeader.Text;
                vLines.Add("== " + sTitle + " ==");
                if (oPage != null)
                    Walk(oPage, vLines);
                var oPopup = PopupNavigation.Instance.PopupStack.LastOrDefault();
                if (oPopup != null)
                {
                    vLines.Add("-- Popup --");
                    Walk(oPopup, vLines);
                }
                var oDialog = HeadlessPlatform.Dialogs.FirstOrDefault();
                if (oDialog != null)
                {
                    var oAlert = oDialog as AlertArguments;
                    vLines.Add("-- " + (oAlert?.Title ?? ((ActionSheetArguments)oDialog).Title) + " --");
                    if (!string.IsNullOrEmpty(oAlert?.Message))
                        vLines.Add(oAlert.Message);
                    vLines.Add(string.Join("  ", Buttons(oDialog).Select((b, i) => "(" + (i + 1) + ") " + b)));
                }
            });
            return string.Join(Environment.NewLine, vLines);
        }

        static bool Attached(Element element) => element is Application || element != null && Attached(element.Parent);

        Xamarin.Forms.Platform.Android.IVisualElementRenderer Renderer(VisualElement element)
        {
            // A renderer is made here only for elements that Walk asks for, such as the video
            // player. On Android, Xamarin.Forms makes a renderer for every element of a shown
            // page.
            if (AndroidPlatform.GetRenderer(element) == null)
            {
                AndroidPlatform.SetRenderer(element, AndroidPlatform.CreateRendererWithContext(element, (Android.Content.Context)mActivity));
                mRendered.Add(element);
            }
            return AndroidPlatform.GetRenderer(element);
        }

        static Page Shown(Page page, ref string title)
        {
            if (page == null)
                return null;
            if (!string.IsNullOrEmpty(page.Title))
                title = page.Title;
            switch (page)
            {
                case FlyoutPage oFlyout: return Shown(oFlyout.IsPresented ? oFlyout.Flyout : oFlyout.Detail, ref title);
                case NavigationPage oNavigation: return Shown(oNavigation.CurrentPage, ref title);
                default: return page;
            }
        }

        static FlyoutPage Flyout(Page page)
        {
            switch (page)
            {
                case FlyoutPage oFlyout: return oFlyout;
                case NavigationPage oNavigation: return Flyout(oNavigation.CurrentPage);
                default: return null;
            }
        }

        string Number(Item item)
        {
            mItems.Add(item);
            return "[" + mItems.Count + "] ";
        }

        static Action Tapper(Element element)
        {
            var oGesture = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            return oGesture == null ? null : (Action)(() => oGesture.SendTapped((View)element));
        }

        // What a renderer does for an entry or editor shown: the app's Focus() / Unfocus() give or take its focus.
        VisualElement mFocused;

        /// <summary>
        /// Focus is always granted here, and no keyboard appears. On Android the renderer asks its
        /// native view for focus, and that request can fail.
        /// </summary>
        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
        {
            if (args.Focus && mFocused != null && mFocused != sender)
                ((IVisualElementController)mFocused).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            mFocused = args.Focus ? (VisualElement)sender : null;
            ((IVisualElementController)sender).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, args.Focus);
            args.Result = true;
        }

        static string Name(VisualElement element)
        {
            return (element as InputView)?.Placeholder is string s && s != "" ? s : element.StyleId ?? element.AutomationId ?? element.GetType().Name;
        }

        // group false: the element is drawn as a row already, its own tap belongs to the row.
        void Walk(Element element, List<string> lines, bool group = true)
        {
            if (element is VisualElement oVisual && !oVisual.IsVisible || element == mHeader)
                return;
            Action oTap = group ? Tapper(element) : null;
            switch (element)
            {
                case InputView oInput:
                    string sText = Text(oInput.Text) ?? "";
                    oInput.FocusChangeRequested -= OnFocusChangeRequested;
                    oInput.FocusChangeRequested += OnFocusChangeRequested;
                    // Typing sets the whole text in one change, so TextChanged fires once and
                    // MaxLength is not applied. On a phone the text changes key by key, and the
                    // Android renderer's length filter cuts it at MaxLength.
                    lines.Add(Number(new Item { Type = s => oInput.Text = s }) + Name(oInput) + ": " + (oInput is Entry oEntry && oEntry.IsPassword ? new string('*', sText.Length) : sText) + (oInput.IsFocused ? "  (focus)" : ""));
                    return;
                case Button oButton:
                    lines.Add(Number(new Item { Tap = oButton.SendClicked }) + "<" + Text(oButton.Text) + ">");
                    return;
                case Picker oPicker:
                    lines.Add(Number(new Item { Pick = i => oPicker.SelectedIndex = i }) + (oPicker.Title ?? Name(oPicker)) + ": " + (oPicker.SelectedIndex >= 0 && oPicker.SelectedIndex < oPicker.Items.Count ? oPicker.Items[oPicker.SelectedIndex] : "")
                        + "  (" + string.Join(", ", oPicker.Items.Select((s, i) => i + " " + s)) + ")");
                    return;
                case DatePicker oDate:
                    lines.Add(Number(new Item { Type = s => oDate.Date = DateTime.Parse(s) }) + Name(oDate) + ": " + oDate.Date.ToString("d"));
                    return;
                case Label oLabel:
                    string sLabel = Text(oLabel.FormattedText?.ToString() ?? oLabel.Text);
                    if (oTap != null)
                        lines.Add(Number(new Item { Tap = oTap }) + sLabel);
                    else if (!string.IsNullOrWhiteSpace(sLabel))
                        lines.Add(sLabel);
                    return;
                // The app's video player shows what its renderer's VideoView plays.
                case View oVideo when oVideo.GetType().FullName == "DemoProject.Controls.Video":
                    var oRenderer = Renderer(oVideo);
                    var oPlayer = (Android.Widget.VideoView)oRenderer.GetType().GetProperty("Control").GetValue(oRenderer);
                    lines.Add("video " + Path.GetFileName(oPlayer.VideoPath) + (oPlayer.IsPlaying ? " (plays)" : " (stopped)"));
                    return;
                case Xamarin.Forms.GoogleMaps.Map oMap:
                    lines.AddRange(oMap.Pins.Select(p => "pin " + p.Label + " | " + p.Address));
                    return;
                case ListView oList:
                    if (oList.IsPullToRefreshEnabled)
                        mPull = oList;
                    if (oList.IsRefreshing)
                        lines.Add("(refreshing)");
                    var vCells = ((ITemplatedItemsView<Cell>)oList).TemplatedItems;
                    for (int i = 0; i < vCells.Count; i++)
                    {
                        int iRow = i;
                        Cell oCell = vCells[i];
                        Row(oCell is ViewCell oViewCell ? oViewCell.View : null, null, () => oList.NotifyRowTapped(iRow, oCell), lines);
                    }
                    if (oList.Footer is Element oFooter)
                        Walk(oFooter, lines);
                    return;
                case ItemsView oItems:
                    var vItems = oItems.ItemsSource?.Cast<object>() ?? new object[0];
                    // A carousel shows the one item at its position.
                    if (oItems is CarouselView oShown)
                        vItems = vItems.Skip((mCarousel = oShown).Position).Take(1);
                    mCells.TryGetValue(oItems, out var vOld);
                    var vViews = new Dictionary<object, View>(ReferenceEqualityComparer.Instance);
                    foreach (object oItem in vItems)
                    {
                        View oContent = null;
                        if (vOld?.TryGetValue(oItem, out oContent) != true)
                        {
                            oContent = oItems.ItemTemplate?.CreateContent() as View;
                            if (oContent != null)
                            {
                                oContent.BindingContext = oItem;
                                oContent.Parent = oItems;
                            }
                        }
                        vViews[oItem] = oContent;
                        var oSelectable = oItems as SelectableItemsView;
                        Row(oContent, oContent == null ? oItem?.ToString() : null, oSelectable != null && oSelectable.SelectionMode != SelectionMode.None ? () => oSelectable.SelectedItem = oItem : (Action)null, lines);
                    }
                    mCells.AddOrUpdate(oItems, vViews);
                    return;
            }
            var vChildren = ((IElementController)element).LogicalChildren.ToList();
            if (oTap != null)
            {
                Row(element as View, null, oTap, lines, true);
                return;
            }
            foreach (var oChild in vChildren)
                Walk(oChild, lines);
        }

        // One line; icon font glyphs (private use area) show as their code, e.g. \uf00d.
        static string Text(string text)
        {
            return text == null ? null : Regex.Replace(text.Replace("\n", " "), "[\ue000-\uf8ff]", m => "\\u" + ((int)m.Value[0]).ToString("x4"));
        }

        // Image, ImageButton and the image stand-ins all have a Source; a font image shows its font and glyph.
        static string Picture(Element element)
        {
            var oSource = element?.GetType().GetProperty("Source")?.GetValue(element) as ImageSource;
            return oSource is FileImageSource oFile ? "image " + Path.GetFileNameWithoutExtension(oFile.File) : oSource is UriImageSource oUri ? "image " + oUri.Uri
                : oSource is FontImageSource oFont ? "image " + Path.GetFileNameWithoutExtension(oFont.FontFamily?.Split('#')[0]) + " " + Text(oFont.Glyph)
                : oSource is StreamImageSource ? "image (stream)" : null;
        }

        // One numbered line for a list row or a tappable group: its texts joined; the elements in it keep their own numbers.
        // A tappable group with controls in it (keep) shows its elements in their order after its number instead.
        void Row(View content, string text, Action tap, List<string> lines, bool keep = false)
        {
            var oItem = new Item();
            string sNumber = Number(oItem);
            int iAt = mItems.Count;
            var vInner = new List<string>();
            if (content != null)
            {
                vInner.Add(Picture(content) ?? "");
                Walk(content, vInner, false);
            }
            oItem.Tap = Tapper(content) ?? tap;
            var vNumbered = vInner.Where(s => Regex.IsMatch(s, @"^\[\d+\] ")).ToList();
            // A row whose only control is one tappable element is that element.
            if (oItem.Tap == null && vNumbered.Count == 1 && mItems.Count == iAt + 1 && mItems[iAt].Type == null && mItems[iAt].Pick == null)
            {
                oItem.Tap = mItems[iAt].Tap;
                mItems.RemoveAt(iAt);
                vInner[vInner.IndexOf(vNumbered[0])] = Regex.Replace(vNumbered[0], @"^\[\d+\] ", "");
                vNumbered.Clear();
            }
            if (keep && vNumbered.Count > 0)
            {
                lines.Add(sNumber + "(tap)");
                lines.AddRange(vInner.Where(s => !string.IsNullOrWhiteSpace(s)));
                return;
            }
            string sTexts = string.Join(" | ", vInner.Except(vNumbered).Concat(new[] { text }).Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()));
            lines.Add(sNumber + (sTexts == "" ? "-" : sTexts));
            lines.AddRange(vNumbered);
        }
    }
}
