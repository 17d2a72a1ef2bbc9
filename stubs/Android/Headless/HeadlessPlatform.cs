// Stand-in for what Xamarin.Forms' Android renderers give Xamarin.Forms: a headless platform, not the real thing.
// One main-thread queue (BeginInvokeOnMainThread, timers on the real clock, async continuations), animations
// that finish at once, pages platform-enabled when shown, and alerts / action sheets kept for the device to answer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Headless
{
    public static class HeadlessPlatform
    {
        static readonly object mLock = new object();
        static readonly LinkedList<Action> mQueue = new LinkedList<Action>();
        static readonly List<Tuple<long, Action>> mTimers = new List<Tuple<long, Action>>();
        static readonly Stopwatch mClock = Stopwatch.StartNew();
        static readonly AutoResetEvent mSignal = new AutoResetEvent(false);
        static readonly MainContext mContext = new MainContext();
        // ThreadPool.PendingWorkItemCount of the runtime: work queued for the pool and not yet begun.
        static readonly PropertyInfo mPendingWork = typeof(ThreadPool).GetProperty("PendingWorkItemCount");
        static long PendingWork => (long?)mPendingWork?.GetValue(null) ?? 0;
        static int mMainThread;
        static int mOperations;

        /// <summary>Alerts (AlertArguments) and action sheets (ActionSheetArguments) waiting for an answer, oldest first.</summary>
        public static readonly List<object> Dialogs = new List<object>();
        /// <summary>Raised on the main thread after each piece of queued work.</summary>
        public static event Action Ran;

        static HeadlessPlatform()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(Dialogs, Page.AlertSignalName, (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Dialogs, Page.ActionSheetSignalName, (p, a) => Dialogs.Add(a));
        }

        public static void Init()
        {
            lock (mLock)
            {
                mQueue.Clear();
                mTimers.Clear();
            }
            Dialogs.Clear();
            mOperations = 0;
            mMainThread = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(mContext);
            Device.PlatformServices = new Services();
            // A new start begins without the popups of an earlier one.
            PopupNavigation.Instance.PopAllAsync();
            Device.Info = new Info();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Resources>();
            Registrar.RegisterAll(new[] { typeof(HandlerAttribute) });
        }

        /// <summary>LoadApplication: the app becomes current, and starts (OnStart) before the work it queued.</summary>
        public static void Start(Application app)
        {
            Application.Current = app;
            lock (mLock)
                mQueue.AddFirst(app.SendStart);
            mSignal.Set();
        }

        public static void Post(Action action)
        {
            lock (mLock)
                mQueue.AddLast(action);
            mSignal.Set();
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Action oTick = null;
            oTick = () =>
            {
                if (mRepeated = callback())
                    StartTimer(interval, callback);
            };
            lock (mLock)
                mTimers.Add(Tuple.Create(mClock.ElapsedMilliseconds + (long)interval.TotalMilliseconds, oTick));
            mSignal.Set();
        }

        public static bool IsMainThread => Environment.CurrentManagedThreadId == mMainThread;

        /// <summary>Runs action as the main thread: the calling thread becomes it, with the queue's SynchronizationContext.</summary>
        public static void OnMain(Action action)
        {
            var oOld = SynchronizationContext.Current;
            bool bOld = mAppWork.Value;
            mMainThread = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(mContext);
            mAppWork.Value = true;
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oOld);
                mAppWork.Value = bOld;
            }
        }

        // Set in the work the main thread runs and carried on into what it starts (a Task.Run, an await), not in the test host's own work.
        static readonly AsyncLocal<bool> mAppWork = new AsyncLocal<bool>();

        // A timer tick that goes on ticking (e.g. a clock) is no work the app is busy with.
        static bool mRepeated;

        /// <summary>Runs the queued work and the timers that are due; true if anything ran besides ticks that go on.</summary>
        public static bool RunPending()
        {
            bool bRan = false;
            OnMain(() =>
            {
                Action oNext;
                for (int i = 0; i < 10000 && (oNext = Next()) != null; i++)
                {
                    mRepeated = false;
                    try
                    {
                        oNext();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("! " + e);
                    }
                    bRan |= !mRepeated;
                    Ran?.Invoke();
                }
                EnablePages();
            });
            return bRan;
        }

        /// <summary>
        /// Runs the queue until the app waits: nothing ran and the process was (nearly) idle for quietMs and no async handler is still going, or the app
        /// waits for the user (an alert, or the same popup on top for a second); never while a request of HttpClient is under way or a Task.Delay has
        /// not run out (its work comes back later). At most timeoutMs; false if that ran out.
        /// </summary>
        public static bool RunUntilIdle(int timeoutMs = 10000, int quietMs = 50)
        {
            var oWatch = Stopwatch.StartNew();
            long lQuiet = 0, lPopupSince = 0, lSample = 0;
            object oPopup = null;
            var oProcess = Process.GetCurrentProcess();
            TimeSpan tCpu = oProcess.TotalProcessorTime;
            while (oWatch.ElapsedMilliseconds < timeoutMs)
            {
                if (RunPending() || PendingWork > 0)
                    lQuiet = oWatch.ElapsedMilliseconds;
                long lNow = oWatch.ElapsedMilliseconds;
                // Work off the main thread (a Task.Run, a continuation on its way back) keeps the process busy.
                if (lNow - lSample >= 50)
                {
                    oProcess.Refresh();
                    if ((oProcess.TotalProcessorTime - tCpu).TotalMilliseconds > (lNow - lSample) / 4.0)
                        lQuiet = lNow;
                    tCpu = oProcess.TotalProcessorTime;
                    lSample = lNow;
                }
                var oTop = PopupNavigation.Instance.PopupStack.LastOrDefault();
                if (oTop != oPopup)
                {
                    oPopup = oTop;
                    lPopupSince = lNow;
                }
                if (lNow - lQuiet >= quietMs && mRequests.Count <= 0 && mRequests.Delays.Count <= 0 && (mOperations <= 0 || Dialogs.Count > 0 || (oPopup != null && lNow - lPopupSince >= 1000)))
                    return true;
                mSignal.WaitOne(5);
            }
            return false;
        }

        // Requests of HttpClient still under way (its own events), and each Task.Delay of the app's work until it runs out (the
        // runtime's task events): the app waits for the network or its own pause, not for the user.
        static readonly Requests mRequests = new Requests();

        class Requests : System.Diagnostics.Tracing.EventListener
        {
            public int Count;
            public readonly HashSet<int> Delays = new HashSet<int>();

            protected override void OnEventSourceCreated(System.Diagnostics.Tracing.EventSource source)
            {
                if (source.Name == "System.Net.Http")
                    EnableEvents(source, System.Diagnostics.Tracing.EventLevel.Informational);
                else if (source.Name == "System.Threading.Tasks.TplEventSource")
                    EnableEvents(source, System.Diagnostics.Tracing.EventLevel.Informational, (System.Diagnostics.Tracing.EventKeywords)8); // AsyncCausalityOperation
            }

            protected override void OnEventWritten(System.Diagnostics.Tracing.EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart")
                    Interlocked.Increment(ref Count);
                else if (e.EventName == "RequestStop")
                    Interlocked.Decrement(ref Count);
                else if (e.EventName == "TraceOperationBegin" && (string)e.Payload[1] == "Task.Delay" && mAppWork.Value)
                    lock (Delays) Delays.Add((int)e.Payload[0]);
                else if (e.EventName == "TraceOperationEnd")
                    lock (Delays) Delays.Remove((int)e.Payload[0]);
            }
        }

        static Action Next()
        {
            lock (mLock)
            {
                if (mQueue.Count > 0)
                {
                    var oFirst = mQueue.First.Value;
                    mQueue.RemoveFirst();
                    return oFirst;
                }
                var oDue = mTimers.Where(t => t.Item1 <= mClock.ElapsedMilliseconds).OrderBy(t => t.Item1).FirstOrDefault();
                if (oDue == null)
                    return null;
                mTimers.Remove(oDue);
                return oDue.Item2;
            }
        }

        // Xamarin.Forms holds a page's alerts until the page is platform-enabled, as a renderer does when it shows it.
        static void EnablePages()
        {
            var oMain = Application.Current?.MainPage;
            Enable(oMain);
            if (oMain != null)
                foreach (var oModal in oMain.Navigation.ModalStack)
                    Enable(oModal);
            foreach (var oPopup in PopupNavigation.Instance.PopupStack)
                Enable(oPopup);
        }

        static void Enable(Page page)
        {
            if (page == null)
                return;
            // As the drawer's renderer does: the back key closes the open menu.
            if (page is FlyoutPage oFlyout && !page.IsPlatformEnabled)
                ((IFlyoutPageController)oFlyout).BackButtonPressed += (sender, args) =>
                {
                    if (oFlyout.IsPresented)
                    {
                        oFlyout.IsPresented = false;
                        args.Handled = true;
                    }
                };
            page.IsPlatformEnabled = true;
            foreach (var oChild in ((IElementController)page).LogicalChildren.OfType<Page>())
                Enable(oChild);
        }

        class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { HeadlessPlatform.Post(() => d(state)); }
            public override void Send(SendOrPostCallback d, object state) { d(state); }
            public override void OperationStarted() { Interlocked.Increment(ref mOperations); }
            public override void OperationCompleted() { Interlocked.Decrement(ref mOperations); }
            public override SynchronizationContext CreateCopy() { return this; }
        }

        // Animations finish at the next turn of the queue; a repeating one ticks every 100 ms.
        class HeadlessTicker : Ticker
        {
            bool mOn;
            protected override void EnableTimer()
            {
                mOn = true;
                Post(Tick);
            }
            protected override void DisableTimer() { mOn = false; }
            void Tick()
            {
                if (!mOn)
                    return;
                SendFinish();
                if (mOn)
                    HeadlessPlatform.StartTimer(TimeSpan.FromMilliseconds(100), () => { Tick(); return false; });
            }
        }

        class Info : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(411, 731);
            public override double ScalingFactor => 2.625;
        }

        class Resources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() { return new ResourceDictionary(); }
        }

        // The app's isolated storage (UriImageSource keeps its cache there): a real folder.
        class Store : IIsolatedStorageFile
        {
            static string mRoot => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "IsolatedStorage");
            static string Full(string path) { return Path.Combine(mRoot, path); }
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.FromResult(0); }
            public Task<bool> GetDirectoryExistsAsync(string path) { return Task.FromResult(Directory.Exists(Full(path))); }
            public Task<bool> GetFileExistsAsync(string path) { return Task.FromResult(File.Exists(Full(path))); }
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) { return Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path)))); }
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) { return OpenFileAsync(path, mode, access, FileShare.Read); }
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) { return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share)); }
        }

        class Services : IPlatformServices
        {
            public bool IsInvokeRequired => !IsMainThread;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) { Post(action); }
            public Ticker CreateTicker() { return new HeadlessTicker(); }
            public Assembly[] GetAssemblies() { return AppDomain.CurrentDomain.GetAssemblies(); }
            public string GetHash(string input) { return GetMD5Hash(input); }
            public string GetMD5Hash(string input)
            {
                using (var oMd5 = MD5.Create())
                    return string.Concat(oMd5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }
            public Color GetNamedColor(string name) { return Color.Default; }
            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return await new HttpClient().GetStreamAsync(uri);
            }
            public IIsolatedStorageFile GetUserStoreForApplication() { return new Store(); }
            public void OpenUriAction(Uri uri) { Console.Error.WriteLine("open " + uri); }
            public void StartTimer(TimeSpan interval, Func<bool> callback) { HeadlessPlatform.StartTimer(interval, callback); }
            public void QuitApplication() { Console.Error.WriteLine("quit"); }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) { return new SizeRequest(new Size(100, 20)); }
        }
    }
}
