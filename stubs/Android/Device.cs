// Plain stand-in of the phone itself for the device stand-in: the main looper (one UI thread with a
// message queue and a SynchronizationContext), the activity stack and its lifecycle, broadcasts,
// services, the app's resources and layouts, and a record of what the screen shows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace DeviceStandIn
{
    public static class Device
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private static Thread uiThread;
        private static volatile bool running;
        private static int pendingWork;
        private static readonly List<Tuple<Context, BroadcastReceiver, IntentFilter>> receivers = new List<Tuple<Context, BroadcastReceiver, IntentFilter>>();
        private static Type launcherType;

        /// <summary>The app's folder holding Resources/ and Assets/ (defaults to the program's folder).</summary>
        public static string AppFolder { get; private set; }
        public static Application Application { get; private set; }
        public static ResourceTable Resources { get; private set; }
        public static readonly List<Activity> Activities = new List<Activity>();
        public static bool InBackground { get; private set; }
        public static bool NetworkConnected { get; private set; } = true;
        public static string DeviceId { get; set; } = "standin-device-0001";
        public static string GcmToken { get; set; } = "standin-gcm-token-0001";
        public static int SdkInt { get; set; } = 26;

        /// <summary>Pool threads the host itself keeps busy (a test runner's), which are no work of the app.</summary>
        public static int HostBusyThreads { get; set; }

        /// <summary>Everything shown to the user, in order: toasts, alerts, dialogs, banners, pages, shares.</summary>
        public static readonly List<string> Shown = new List<string>();
        public static readonly List<AlertDialog> Alerts = new List<AlertDialog>();
        public static readonly List<DialogFragment> Dialogs = new List<DialogFragment>();
        public static readonly List<Exception> Crashes = new List<Exception>();
        public static readonly List<Intent> ExternalIntents = new List<Intent>();

        public static Activity CurrentActivity
        {
            get { lock (Activities) { return InBackground ? null : Activities.LastOrDefault(); } }
        }

        public static bool IsUiThread
        {
            get { return Thread.CurrentThread == uiThread; }
        }

        /// <summary>
        /// Boots the device with the app: the app's data folder becomes HOME, the Application is
        /// created and its OnCreate runs, then the launcher activity starts.
        /// </summary>
        public static void Start(Type applicationType, string dataFolder, string appFolder = null)
        {
            AppFolder = appFolder ?? AppContext.BaseDirectory;
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("HOME", dataFolder);
            // The app's personal folder lies under HOME; .NET reports it only once it exists.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            Resources = new ResourceTable(applicationType.Assembly, AppFolder);
            launcherType = applicationType.Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            HttpWatch.Start();
            running = true;
            uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            uiThread.Start();
            Run(() =>
            {
                var ctor = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) });
                Application = ctor != null ? (Application)ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer })
                    : (Application)Activator.CreateInstance(applicationType);
                Application.OnCreate();
            });
            OpenApp();
        }

        /// <summary>Taps the app's icon: a task in the background comes back, otherwise the launcher starts.</summary>
        public static void OpenApp()
        {
            Post(() =>
            {
                if (InBackground && Activities.Count > 0)
                {
                    InBackground = false;
                    Activities.Last().PerformRestart();
                    return;
                }
                Launch(new Intent(Intent.ActionMain).SetComponent(launcherType).AddCategory(Intent.CategoryLauncher));
            });
        }

        /// <summary>Opens a link that the launcher's view filters take (its intent data).</summary>
        public static void OpenLink(string url)
        {
            var intent = new Intent(Intent.ActionView).SetComponent(launcherType);
            intent.Data = global::Android.Net.Uri.Parse(url);
            Post(() => { InBackground = false; Launch(intent); });
        }

        /// <summary>
        /// Switches the device off: the UI thread ends, the screens, receivers and records are gone (the
        /// network switch stays), so Start can boot the app again, from a kept data folder too.
        /// </summary>
        public static void Stop()
        {
            running = false;
            queue.Add(() => { });
            uiThread?.Join();
            while (queue.TryTake(out _))
            {
            }
            lock (Activities) { Activities.Clear(); }
            lock (receivers) { receivers.Clear(); }
            lock (Shown) { Shown.Clear(); }
            lock (Notifications) { Notifications.Clear(); }
            Alerts.Clear();
            Dialogs.Clear();
            Crashes.Clear();
            InBackground = false;
        }

        public static void Post(Action action)
        {
            queue.Add(action);
        }

        /// <summary>Runs the action on the UI thread and waits for it; its exception comes back here.</summary>
        public static void Run(Action action)
        {
            if (IsUiThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { action(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null)
            {
                throw new TargetInvocationException(error);
            }
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default(T);
            Run(() => { result = func(); });
            return result;
        }

        /// <summary>
        /// Waits until the queue is empty, the UI thread is idle and no worker of the app (services,
        /// pool threads) is busy for a short quiet time; false when the timeout came first.
        /// </summary>
        public static bool RunUntilIdle(int timeoutMilliseconds = 20000)
        {
            var watch = Stopwatch.StartNew();
            int quiet = 0;
            while (watch.ElapsedMilliseconds < timeoutMilliseconds)
            {
                int maxWorkers, available, io;
                ThreadPool.GetMaxThreads(out maxWorkers, out io);
                ThreadPool.GetAvailableThreads(out available, out io);
                int own = Thread.CurrentThread.IsThreadPoolThread ? 1 : 0;
                bool idle = queue.Count == 0 && Volatile.Read(ref busy) == 0 && Volatile.Read(ref pendingWork) == 0 && HttpWatch.InFlight == 0
                    && ThreadPool.PendingWorkItemCount == 0 && maxWorkers - available <= own + HostBusyThreads;
                quiet = idle ? quiet + 1 : 0;
                if (quiet >= 8)
                {
                    return true;
                }
                Thread.Sleep(15);
            }
            return false;
        }

        private static int busy;

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext());
            while (running)
            {
                var action = queue.Take();
                Interlocked.Increment(ref busy);
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Crashes.Add(ex);
                    Console.Error.WriteLine("[device] crash on the UI thread: " + ex);
                }
                finally
                {
                    Interlocked.Decrement(ref busy);
                }
            }
        }

        /// <summary>Runs work of the app off the UI thread and counts it as pending until it ends.</summary>
        internal static void RunInBackground(Action action)
        {
            Interlocked.Increment(ref pendingWork);
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { Crashes.Add(ex); Console.Error.WriteLine("[device] crash in a service: " + ex); }
                finally { Interlocked.Decrement(ref pendingWork); }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        internal static void Record(string line)
        {
            lock (Shown)
            {
                Shown.Add(line);
            }
        }

        /// <summary>Back key: cancels the dialog in front when it is cancelable (a non-cancelable one keeps it), else goes to the activity.</summary>
        public static void Back()
        {
            Run(() =>
            {
                var dialog = Dialogs.LastOrDefault(d => d.Activity == CurrentActivity);
                if (dialog == null)
                {
                    CurrentActivity?.OnBackPressed();
                }
                else if (dialog.Dialog.Cancelable)
                {
                    dialog.Dismiss();
                }
            });
        }

        /// <summary>Notifications in the shade, oldest first.</summary>
        public static readonly List<Notification> Notifications = new List<Notification>();

        /// <summary>Delivers a push as GCM does: the app's listener service gets its data on a worker thread.</summary>
        public static void Push(IDictionary<string, string> data)
        {
            var bundle = new global::Android.OS.Bundle();
            foreach (var pair in data)
            {
                bundle.PutString(pair.Key, pair.Value);
            }
            var type = Application.GetType().Assembly.GetTypes().First(t => typeof(global::Android.Gms.Gcm.GcmListenerService).IsAssignableFrom(t));
            var service = (global::Android.Gms.Gcm.GcmListenerService)Activator.CreateInstance(type, true);
            service.Attach(Application);
            service.OnCreate();
            RunInBackground(() => service.OnMessageReceived("gcm", bundle));
        }

        internal static void PostNotification(Notification notification)
        {
            lock (Notifications) { Notifications.Add(notification); }
            Record("notification: " + notification.Title + " - " + notification.Text);
        }

        /// <summary>Taps a notification in the shade: it sends its intent and, when auto-cancel, goes away.</summary>
        public static void TapNotification(int index)
        {
            Notification notification;
            lock (Notifications) { notification = Notifications[index]; }
            if (notification.AutoCancel)
            {
                lock (Notifications) { Notifications.Remove(notification); }
            }
            Post(() => notification.ContentIntent.Send());
        }

        /// <summary>Switches the network and sends the connectivity broadcast.</summary>
        public static void SetNetwork(bool connected)
        {
            NetworkConnected = connected;
            SendBroadcast(new Intent(global::Android.Net.ConnectivityManager.ConnectivityAction));
        }

        internal static void StartActivity(Intent intent)
        {
            if (intent.ComponentType == null)
            {
                ExternalIntents.Add(intent);
                Record("opened outside the app: " + intent.Action + " " + intent.Data);
                return;
            }
            Post(() => Launch(intent));
        }

        private static void Launch(Intent intent)
        {
            InBackground = false;
            var type = intent.ComponentType;
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var top = Activities.LastOrDefault();
            bool clearTask = (intent.Flags & ActivityFlags.ClearTask) != 0;
            var existing = Activities.FirstOrDefault(a => a.GetType() == type);
            bool reuse = existing != null && !clearTask && (attribute?.LaunchMode == global::Android.Content.PM.LaunchMode.SingleTask
                || (intent.Flags & ActivityFlags.ClearTop) != 0);
            if (reuse)
            {
                foreach (var above in Activities.Skip(Activities.IndexOf(existing) + 1).Reverse().ToList())
                {
                    Destroy(above);
                }
                if (existing.IsResumed)
                {
                    existing.PerformPause();
                }
                existing.PerformNewIntent(intent);
                existing.PerformRestart();
                return;
            }

            if (top != null && top.IsResumed)
            {
                top.PerformPause();
            }
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Attach(Application, intent);
            lock (Activities) { Activities.Add(activity); }
            activity.PerformCreate();
            if (clearTask)
            {
                // A cleared task loses its old activities even when the new one finishes at once.
                foreach (var old in Activities.Where(a => a != activity).Reverse().ToList())
                {
                    Destroy(old);
                }
            }
            if (activity.IsFinishing)
            {
                Destroy(activity);
                if (top != null && !top.IsFinishing && Activities.Contains(top)) { top.PerformResume(); }
                return;
            }
            activity.PerformStart();
            activity.PerformResume();
            if (!clearTask && top != null && Activities.Contains(top))
            {
                top.PerformStop();
            }
        }

        /// <summary>Finish of an activity: the one below comes back when it was in front.</summary>
        internal static void Finish(Activity activity)
        {
            Post(() =>
            {
                if (!Activities.Contains(activity))
                {
                    return;
                }
                bool wasTop = Activities.Last() == activity;
                if (wasTop && activity.IsResumed)
                {
                    activity.PerformPause();
                }
                lock (Activities) { Activities.Remove(activity); }
                if (wasTop && Activities.Count > 0 && !InBackground)
                {
                    Activities.Last().PerformRestart();
                }
                activity.PerformStop();
                activity.PerformDestroy();
            });
        }

        private static void Destroy(Activity activity)
        {
            if (activity.IsResumed)
            {
                activity.PerformPause();
            }
            lock (Activities) { Activities.Remove(activity); }
            activity.PerformStop();
            activity.PerformDestroy();
        }

        internal static void MoveTaskToBack()
        {
            var top = Activities.LastOrDefault();
            InBackground = true;
            Record("app moved to the background");
            if (top != null && top.IsResumed)
            {
                top.PerformPause();
                top.PerformStop();
            }
        }

        internal static void StartService(Context context, Intent intent)
        {
            var service = (Service)Activator.CreateInstance(intent.ComponentType, true);
            service.Attach(Application);
            service.OnCreate();
            var intentService = service as IntentService;
            if (intentService != null)
            {
                RunInBackground(() => intentService.HandleIntent(intent));
            }
        }

        internal static void RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) { receivers.Add(Tuple.Create(context, receiver, filter)); }
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
            {
                if (receivers.RemoveAll(r => r.Item2 == receiver) == 0)
                {
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
                }
            }
        }

        internal static void SendBroadcast(Intent intent)
        {
            Post(() =>
            {
                List<Tuple<Context, BroadcastReceiver, IntentFilter>> targets;
                lock (receivers) { targets = receivers.Where(r => r.Item3.Actions.Contains(intent.Action)).ToList(); }
                foreach (var target in targets)
                {
                    target.Item2.OnReceive(target.Item1, intent);
                }
            });
        }
    }

    /// <summary>Counts the app's HTTP requests in flight, so idle waits for the network as well.</summary>
    internal class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int inFlight;
        private static IDisposable subscription;

        public static int InFlight
        {
            get { return Volatile.Read(ref inFlight); }
        }

        public static void Start()
        {
            subscription = subscription ?? DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this, name => true);
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref inFlight);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }

    /// <summary>Posts continuations to the main looper, as Android's UI thread context does.</summary>
    internal class LooperSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            Device.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Device.Run(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
