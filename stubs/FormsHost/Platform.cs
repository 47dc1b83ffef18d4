/*
 * Stand-in for the phone's part of a Xamarin.Forms app: the platform services that Forms asks for
 * (runtime platform Android, the main thread, timers, sizes). The main thread is one thread that
 * runs every posted action in order; awaits started on it come back to it. Animations end at once.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    /// <summary>
    /// The main thread: a queue of actions run one after another.
    /// </summary>
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int busy;

        public DateTime LastWork { get; private set; } = DateTime.Now;

        /// <summary>
        /// Runs after every action, as the platform reacts to what the app did.
        /// </summary>
        public Action AfterEach { get; set; }

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        public bool Idle => queue.Count == 0 && busy == 0;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
                d(state);
            else
                Invoke(() => d(state));
        }

        public void Enqueue(Action action)
        {
            LastWork = DateTime.Now;
            queue.Add(action);
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it.
        /// </summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
                return func();
            var done = new TaskCompletionSource<T>();
            Enqueue(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref busy);
                try
                {
                    action();
                    AfterEach?.Invoke();
                }
                catch (Exception e) { Console.WriteLine("[host] app error: " + e); }
                finally
                {
                    Interlocked.Decrement(ref busy);
                    LastWork = DateTime.Now;
                }
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public PlatformServices(MainLoop loop) { this.loop = loop; }

        public bool IsInvokeRequired => !loop.IsMainThread;

        /// <summary>
        /// Android, or the platform the setting QUIZ_PLATFORM names (UWP for the generators).
        /// </summary>
        public string RuntimePlatform { get; } = Environment.GetEnvironmentVariable("QUIZ_PLATFORM") ?? Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Enqueue(action);

        public Ticker CreateTicker() => new InstantTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Console.WriteLine("[device] browser opens " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Enqueue(() =>
            {
                if (timer != null && !callback())
                {
                    timer.Dispose();
                    timer = null;
                }
            }), null, interval, interval);
        }

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>
        /// A text is as wide as its characters and one line high; other views take a fixed size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text;
            double w = text == null ? 40 : Math.Max(10, text.Length * 8);
            return new SizeRequest(new Size(double.IsInfinity(widthConstraint) ? w : Math.Min(w, widthConstraint), 30));
        }
    }

    /// <summary>
    /// A ticker that is off, so every animation jumps to its end.
    /// </summary>
    class InstantTicker : Ticker
    {
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
